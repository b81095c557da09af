/*
 * Shows a notice offering to update the firmware-update agent and, if the user agrees, launches
 * the updater executable from a background thread. The click handler starts that thread, then sets
 * DialogResult to true and raises Closed at once, so the popup closes without waiting for the
 * launch. The thread builds the updater path from the WorkingFolder setting and starts the
 * process. Only if the start succeeds does it switch back to the UI thread to run the main view
 * model's close-menu command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Kies.Locale.Resources;
using Kies.UI.Dialogs;
using Kies.Common.Util;
using System.Diagnostics;
using System.IO;

namespace Kies.MainFrame.Popup
{
    /// <summary>
    /// FUSAgentUpdateNotice.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FUSAgentUpdateNotice : UserControl, IPopupFrame
    {
        public FUSAgentUpdateNotice()
        {
            InitializeComponent();
            // The notice text joins three resource strings with single spaces.
            tbk_AgentUpdateNotice.Text = Res.MSG_FWU_ExistAgentFile + " " + Res.MSG_FWU_AgentUpdateGuide1 + " " + Res.MSG_FWU_AgentUpdateGuide3;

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
        public void Close()
        {
            try
            {
                // Exceptions thrown by Closed handlers are swallowed here, so closing never fails
                // back into the button handler.
                if (_closed != null)
                    _closed();
            }
            catch
            {
            }
        }

        public void SetTitle(string title)
        {
            if (_titleChange != null)
                _titleChange(title);
        }
        public bool DialogResult                                    // DialogResult 처럼 Popup을 닫았을때 실행결과
        {
            get;
            set;
        }
        public bool Topmost
        {
            get;
            set;
        }
        #endregion

        private static Action Closepopup;
        
        private void ui_btnUpdate_Click(object sender, RoutedEventArgs e)
        {

            // A new Thread is a foreground thread by default, so the application stays alive until
            // the launch attempt finishes.
            var thr = new Thread(StartUpdater);
            thr.Start();

            DialogResult = true;
            Close();
        }

        private void ui_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void StartUpdater()
        {
            string WorkingFolder = RegistryManager.GetValue(string.Empty, "WorkingFolder", System.Environment.CurrentDirectory);
            // The trailing backslash is ensured so plain concatenation works: a WorkingFolder of
            // C:\Kies gives C:\Kies\External\FirmwareUpdate\AgentUpdate.exe.
            if (!WorkingFolder.EndsWith("\\"))
                WorkingFolder = WorkingFolder + "\\";

            string UpdatePath = WorkingFolder + @"External\FirmwareUpdate\AgentUpdate.exe";

            if (File.Exists(UpdatePath))
            {
                try
                {
                    using (Process myProcess = new Process())
                    {
                        myProcess.StartInfo = new ProcessStartInfo(UpdatePath);
                        myProcess.Start();
                    }
                }
                catch (Exception)
                {
                    // If the process cannot be started, the menu is left open and no error is
                    // shown.
                    return;
                }

                // The main window and its view model belong to the UI thread, so this call goes
                // through the dispatcher; Invoke blocks this worker thread until the call has run.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MainWindowVM _mainVM = (MainWindowVM)System.Windows.Application.Current.MainWindow.DataContext;
                    _mainVM.CloseMenuCommand_Execute();

                }), null);
            }
        }
    }
}
