/*
 * Stand-in for a local addition to the GongSolutions.Wpf.DragDrop library: options carried with
 * dragged data. The property's Name is the DataObject format of a bool that says whether the
 * target checks the dropped files' content type.
 */
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDropOptions
    {
        public static readonly DependencyProperty IsCheckContentsType =
            DependencyProperty.RegisterAttached("IsCheckContentsType", typeof(bool), typeof(DragDropOptions), new PropertyMetadata(true));
    }
}
