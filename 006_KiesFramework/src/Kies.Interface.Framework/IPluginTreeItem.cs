/*
 * An entry of the sidebar tree.
 */

namespace Kies.Interface.Framework
{
    public interface IPluginTreeItem
    {
        object DataContext { get; }

        bool IsInEditMode { get; set; }
    }
}
