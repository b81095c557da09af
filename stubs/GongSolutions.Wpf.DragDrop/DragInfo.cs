/*
 * Stand-in for the GongSolutions.Wpf.DragDrop library (old concrete-class API): what a drag
 * started from, handed to IDragSource.StartDrag, which fills in Data and Effects. DeviceName is a
 * local addition: the device host the dragged items come from.
 */
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public class DragInfo
    {
        public DragInfo(UIElement visualSource, object sourceItem)
        {
            VisualSource = visualSource;
            SourceItem = sourceItem;
            Effects = DragDropEffects.None;
        }

        /// <summary>
        /// The element marked as drag source.
        /// </summary>
        public UIElement VisualSource { get; private set; }

        /// <summary>
        /// The data context of the element the drag started on.
        /// </summary>
        public object SourceItem { get; private set; }

        /// <summary>
        /// The data to drag; the drag runs only when StartDrag sets it.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// The allowed effects; None (the default) cancels the drag.
        /// </summary>
        public DragDropEffects Effects { get; set; }

        public string DeviceName { get; set; }
    }
}
