/*
 * A dialog for choosing one or more files on the PC. The filter is either a file-dialog filter
 * string or built from media types.
 */
using Kies.Interface.Multimedia;

namespace Kies.Interface.MainUI
{
    public interface IOpenFileDialog
    {
        string Filter { set; }

        bool IsMultiSelect { set; }

        string FileName { get; }

        string[] FileNames { get; }

        void SetFilter(params EMediaType[] types);

        /// <summary>
        /// True when the user chose files.
        /// </summary>
        bool ShowDialog();
    }
}
