/*
 * Lets the user pick a firmware tar or md5 file, and confirms it only when the file exists next to
 * an SS_DL.DLL. When the control loads, the text box is filled from a per-user registry value; the
 * user can replace it through the injected open-file dialog. Confirm copies the path into
 * FilePath, FolderName and FileExt, sets DialogResult to true and raises Closed. Cancel raises
 * Closed with DialogResult false.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Kies.Interface.MainUI;
using Kies.UI.Dialogs;
using Microsoft.Win32;

namespace Kies.MainFrame.Popup
{
    public partial class FirmUpSelect : UserControl, IPopupFrame
    {
        public FirmUpSelect(object IopenFileDlg)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(FirmUpSelect_Loaded);

            // The dialog arrives as object and is cast with as, so anything that does not
            // implement IOpenFileDialog leaves the field null and skips the filter setup.
            iOpenFileDlg = IopenFileDlg as IOpenFileDialog;
            if (iOpenFileDlg != null)
            {
                // The filter offers tar and md5 files first, with All Files as a fallback, and
                // allows a single selection only.
                iOpenFileDlg.Filter = "Tar File(*.tar, *.md5)|*.tar;*.md5|All Files(*.*)|*.*";
                iOpenFileDlg.IsMultiSelect = false;
            }
        }

        void FirmUpSelect_Loaded(object sender, RoutedEventArgs e)
        {
            ui_TextFilePath.Text = LoadRecentDir();
            btn_Confirm.Focus();

        }

        #region IPopupFrame 멤버

        public event UI.Dialogs.Close Closed                         // 닫기
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }
        private UI.Dialogs.Close _closed;
        public event UI.Dialogs.SetTitle TitleChange                 // 타이틀 변경
        {
            add { _titleChange += value; }
            remove { _titleChange -= value; }
        }
        private UI.Dialogs.SetTitle _titleChange;
        public bool DialogResult { get; set; }                       // DialogResult 처럼 Popup을 닫았을때 실행결과

        private string _fileExt = "";
        public string FileExt
        {
            get { return _fileExt; }
            set { _fileExt = value; }
        }

        private string _folderName = "";
        public string FolderName
        {
            get { return _folderName; }
            set { _folderName = value; }
        }

        private string _filePath = "";
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }


        private string LoadRecentDir()
        {
            string recentDir = string.Empty;
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\QUAVILOR\\FUS");
            if (key != null)
            {
                // Registry.GetValue takes the full key name; the as cast yields null instead of
                // throwing when the value is not a string, and a missing key leaves the empty
                // string.
                recentDir = Registry.GetValue(key.Name, "LocalBinary", "") as string;
                key.Close();
            }

            return recentDir;
        }

        public void SetTitle(string title)
        {
            if (_titleChange != null)
                _titleChange(title);
        }
        #endregion


        private void btn_Choice_Click(object sender, RoutedEventArgs e)
        {
            bool? result = iOpenFileDlg.ShowDialog();
            // Only an explicit true from the dialog replaces the path; a cancel or null result
            // leaves the text unchanged.
            if (result != null && result == true)
            {
                ui_TextFilePath.Text = iOpenFileDlg.FileName;
            }
        }



        private void btn_Confirm_Click(object sender, RoutedEventArgs e)
        {

            FilePath = ui_TextFilePath.Text;
            if (string.IsNullOrWhiteSpace(FilePath))
            {
                KiesMessageBox.Show("해당 Tar File이 존재하지 않습니다.", "Caution");
                return;
            }
            FileInfo fileInfo;
            try
            {
                // FileInfo's constructor throws on paths it cannot parse, such as ones containing
                // illegal characters.
                fileInfo = new FileInfo(FilePath);
            }
            catch (System.Exception)
            {
                // A path that is not well formed names no file either.
                KiesMessageBox.Show("해당 Tar File이 존재하지 않습니다.", "Caution");
                return;
            }
            // FolderName and FileExt are assigned before the existence check, so they keep these
            // values even when a later check rejects the file.
            FolderName = fileInfo.DirectoryName;
            FileExt = fileInfo.Extension;

            if (!fileInfo.Exists)
            {
                KiesMessageBox.Show("해당 Tar File이 존재하지 않습니다.", "Caution");
                return;
            }

            // The DLL must sit in the same folder as the chosen file: C:\fw\a.tar leads to a
            // lookup of C:\fw\SS_DL.DLL.
            string SS_DL_Path = FolderName + "\\" + "SS_DL.DLL";
            FileInfo ssdlFileInfo = new FileInfo(SS_DL_Path);
            if (!ssdlFileInfo.Exists)
            {
                KiesMessageBox.Show("해당 디렉토리에 SS_DL File이 존재하지 않습니다.", "Caution");
                return;
            }

            DialogResult = true;
            Close();
        }


        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        public void Close()
        {
            if (_closed != null)
                _closed();
        }

        private IOpenFileDialog iOpenFileDlg;
    }
}
