/*
 * A dialog for choosing a folder on the PC.
 */

namespace Kies.Interface.MainUI
{
    public interface IOpenFolderDialog
    {
        string SelectedPath { get; set; }

        bool ShowNewButton { set; }

        /// <summary>
        /// True when the user chose a folder.
        /// </summary>
        bool ShowDialog();
    }
}
