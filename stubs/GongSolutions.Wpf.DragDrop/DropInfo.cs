/*
 * Stand-in for the GongSolutions.Wpf.DragDrop library (old concrete-class API): one drag-over or
 * drop on an element marked DragDrop.IsDropTarget, handed to IDropTarget. ActualDropTarget,
 * DropTarget and CurrentPosition are local additions.
 */
using System.Windows;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public class DropInfo
    {
        public DropInfo(UIElement dropTarget, DragEventArgs e, DragInfo dragInfo)
        {
            DropTarget = dropTarget;
            VisualTarget = dropTarget;
            ActualDropTarget = FindActualDropTarget(dropTarget, e.OriginalSource as DependencyObject);
            CurrentPosition = e.GetPosition(dropTarget);
            Data = e.Data;
            Effects = e.Effects;
            DragInfo = dragInfo;
        }

        /// <summary>
        /// The dragged data; a handler may replace it before passing the drop on.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// The drag started in this application, or null for a drag from outside.
        /// </summary>
        public DragInfo DragInfo { get; private set; }

        /// <summary>
        /// The effect to show or to carry out; set by the handler.
        /// </summary>
        public DragDropEffects Effects { get; set; }

        /// <summary>
        /// The element marked as drop target.
        /// </summary>
        public UIElement VisualTarget { get; private set; }

        /// <summary>
        /// The element marked as drop target, for hit tests at CurrentPosition.
        /// </summary>
        public object DropTarget { get; private set; }

        /// <summary>
        /// The mouse position relative to DropTarget.
        /// </summary>
        public Point CurrentPosition { get; private set; }

        /// <summary>
        /// The innermost element under the mouse, template parts skipped, whose data context is
        /// an IDropTarget (a tree node's item, a list view); the drop target if there is none.
        /// </summary>
        public object ActualDropTarget { get; private set; }

        private static object FindActualDropTarget(UIElement dropTarget, DependencyObject hit)
        {
            while (hit != null && hit != dropTarget)
            {
                FrameworkElement element = hit as FrameworkElement;
                if (element != null && element.TemplatedParent == null && element.DataContext is IDropTarget)
                {
                    return element;
                }
                hit = hit is Visual ? VisualTreeHelper.GetParent(hit) : LogicalTreeHelper.GetParent(hit);
            }
            return dropTarget;
        }
    }
}
