/*
 * The host's common dialogs for choosing files and folders on the PC.
 */

namespace Kies.Interface.MainUI
{
    public interface ICommonDialog
    {
        IOpenFileDialog OpenFileDlg { get; }

        IOpenFolderDialog OpenFolderDlg { get; }
    }
}
