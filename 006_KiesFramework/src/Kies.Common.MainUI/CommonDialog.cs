/*
 * Hands plug-ins the standard pickers. Each read gives a fresh dialog, so a filter or a start
 * folder set by one caller does not carry over to the next.
 */
using Kies.Interface.MainUI;

namespace Kies.Common.MainUI
{
    public class CommonDialog : ICommonDialog
    {
        public IOpenFileDialog OpenFileDlg
        {
            get { return new OpenFileDialog(); }
        }

        public IOpenFolderDialog OpenFolderDlg
        {
            get { return new OpenFolderDialog(); }
        }
    }
}
