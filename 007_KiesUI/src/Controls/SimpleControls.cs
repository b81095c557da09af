using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Kies.UI.Controls
{
    /// <summary>
    /// The side bar's column; its width is the one the side-bar animation changes.
    /// </summary>
    public class AnimationSupportColumnDefinition : ColumnDefinition
    {
    }

    /// <summary>
    /// The side bar's tree; its items are AnimationTreeViewItems.
    /// </summary>
    public class AnimationTreeView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AnimationTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is AnimationTreeViewItem;
        }
    }

    public class AnimationTreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AnimationTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is AnimationTreeViewItem;
        }
    }

    /// <summary>
    /// A toggle button drawn by images (media controller buttons).
    /// </summary>
    public class ImageToggleButton : ToggleButton
    {
    }

    /// <summary>
    /// A text box for names: its MaxLength limits the text the user can type.
    /// </summary>
    public class LenTextBox : TextBox
    {
    }

    /// <summary>
    /// A list view with extended selection, so several rows can be dragged at once: as a drag
    /// source (DragDrop.IsDragSource) a plain press on a selected row keeps the selection.
    /// </summary>
    public class MultiDragListView : ListView
    {
        public MultiDragListView()
        {
            SelectionMode = SelectionMode.Extended;
        }
    }

    /// <summary>
    /// Indeterminate loading indicator shown while the program starts.
    /// </summary>
    public class Loading : ProgressBar
    {
        public Loading()
        {
            IsIndeterminate = true;
            Height = 8;
            MinWidth = 120;
        }
    }
}
