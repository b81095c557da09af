/*
 * Serves as the file picker that CommonDialog.OpenFileDlg hands out. It wraps WPF's
 * Microsoft.Win32.OpenFileDialog, owned by the main window; SetFilter builds the filter from media
 * types through the extension table of Kies.Common.Metadata.FileFormat.
 */
using System.Collections.Generic;
using System.Windows;
using Kies.Common.Metadata;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;

namespace Kies.Common.MainUI
{
    public class OpenFileDialog : IOpenFileDialog
    {
        private readonly Microsoft.Win32.OpenFileDialog _dialog = new Microsoft.Win32.OpenFileDialog();

        #region Properties
        public string FileName
        {
            get { return _dialog.FileName; }
        }

        public string[] FileNames
        {
            get { return _dialog.FileNames; }
        }

        public string Filter
        {
            set { _dialog.Filter = value; }
        }

        public bool IsMultiSelect
        {
            set { _dialog.Multiselect = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// One filter line per argument: a combined value (AUDIO_WAV | AUDIO_MPEG) gives one line
        /// with the extensions of all its types, separate arguments give separate lines.
        /// </summary>
        public void SetFilter(params EMediaType[] types)
        {
            List<string> lines = new List<string>();
            foreach (EMediaType type in types)
            {
                List<string> patterns = new List<string>();
                foreach (string extension in FileFormat.GetExtensions(type))
                {
                    patterns.Add("*" + extension);
                }

                if (patterns.Count > 0)
                {
                    string pattern = string.Join(";", patterns.ToArray());
                    lines.Add(pattern + "|" + pattern);
                }
            }
            _dialog.Filter = string.Join("|", lines.ToArray());
        }

        public bool ShowDialog()
        {
            Window owner = Application.Current != null ? Application.Current.MainWindow : null;
            bool? result = owner != null ? _dialog.ShowDialog(owner) : _dialog.ShowDialog();
            return result == true;
        }
        #endregion
    }
}
