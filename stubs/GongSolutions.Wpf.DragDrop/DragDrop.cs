/*
 * Stand-in for the GongSolutions.Wpf.DragDrop library (old concrete-class API): the attached
 * properties that make an element a drag source or a drop target. The element's data context is
 * the handler: an IDragSource starts the drag, an IDropTarget answers drag-over and drop.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDropTargetChanged));

        // The drag recorded at mouse-down, started once the mouse moves far enough.
        private static DragInfo _pendingDrag;
        private static Point _dragStart;

        // The selected row a plain press kept the selection on; selected alone on release when no
        // drag started.
        private static object _keptSelectionItem;

        // The drag in progress in this application, handed to every DropInfo while it runs.
        private static DragInfo _currentDrag;

        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        public static void SetIsDropTarget(UIElement target, bool value)
        {
            target.SetValue(IsDropTargetProperty, value);
        }

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseDown += DragSource_PreviewMouseDown;
                element.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
                element.PreviewMouseMove += DragSource_PreviewMouseMove;
            }
            else
            {
                element.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseDown -= DragSource_PreviewMouseDown;
                element.PreviewMouseLeftButtonUp -= DragSource_PreviewMouseLeftButtonUp;
                element.PreviewMouseMove -= DragSource_PreviewMouseMove;
            }
        }

        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            if ((bool)e.NewValue)
            {
                element.DragOver += DropTarget_DragOver;
                element.Drop += DropTarget_Drop;
            }
            else
            {
                element.DragOver -= DropTarget_DragOver;
                element.Drop -= DropTarget_Drop;
            }
        }

        /// <summary>
        /// Records a possible drag. The innermost drag source under the mouse wins; a press on a
        /// scroll bar or a double click starts none.
        /// </summary>
        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UIElement source = (UIElement)sender;
            if (e.ClickCount != 1 || IsInScrollBar(e.OriginalSource as DependencyObject, source))
            {
                _pendingDrag = null;
                return;
            }

            FrameworkElement hit = e.OriginalSource as FrameworkElement ?? source as FrameworkElement;
            _pendingDrag = new DragInfo(source, hit != null ? hit.DataContext : null);
            _dragStart = e.GetPosition(source);
        }

        /// <summary>
        /// A plain press (no Ctrl or Shift) on a row of a multi-row selection keeps the selection,
        /// so a drag carries every selected row. The press is marked handled here, after the
        /// element's own PreviewMouseLeftButtonDown handlers (WPF raises those first), so that
        /// they all still see it and only the list's selecting of the row is left out.
        /// </summary>
        private static void DragSource_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            _keptSelectionItem = null;
            if (listBox != null && e.ChangedButton == MouseButton.Left && _pendingDrag != null && _pendingDrag.VisualSource == sender
                && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0
                && listBox.SelectedItems.Count > 1 && listBox.SelectedItems.Contains(_pendingDrag.SourceItem))
            {
                _keptSelectionItem = _pendingDrag.SourceItem;
                e.Handled = true;
            }
        }

        /// <summary>
        /// A press that kept the selection and started no drag selects just its row on release.
        /// </summary>
        private static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox != null && _keptSelectionItem != null && _pendingDrag != null && _pendingDrag.VisualSource == sender)
            {
                listBox.UnselectAll();
                listBox.SelectedItem = _keptSelectionItem;
            }
            _keptSelectionItem = null;
        }

        /// <summary>
        /// Once the mouse has moved the system drag distance with the button down, asks the
        /// source's IDragSource for the data and effects and runs the drag.
        /// </summary>
        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_pendingDrag == null || _pendingDrag.VisualSource != sender)
            {
                return;
            }
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _pendingDrag = null;
                return;
            }

            Point position = e.GetPosition((IInputElement)sender);
            if (Math.Abs(position.X - _dragStart.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(position.Y - _dragStart.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            DragInfo dragInfo = _pendingDrag;
            _pendingDrag = null;

            IDragSource handler = GetDataContext(sender) as IDragSource;
            if (handler == null)
            {
                return;
            }

            handler.StartDrag(dragInfo);
            if (dragInfo.Data == null || dragInfo.Effects == DragDropEffects.None)
            {
                return;
            }

            _currentDrag = dragInfo;
            try
            {
                System.Windows.DragDrop.DoDragDrop(dragInfo.VisualSource, dragInfo.Data, dragInfo.Effects);
            }
            finally
            {
                _currentDrag = null;
            }
        }

        private static void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            IDropTarget handler = GetDataContext(sender) as IDropTarget;
            if (handler == null)
            {
                return;
            }

            DropInfo dropInfo = new DropInfo((UIElement)sender, e, _currentDrag);
            handler.DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void DropTarget_Drop(object sender, DragEventArgs e)
        {
            IDropTarget handler = GetDataContext(sender) as IDropTarget;
            if (handler == null)
            {
                return;
            }

            DropInfo dropInfo = new DropInfo((UIElement)sender, e, _currentDrag);
            handler.Drop(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static object GetDataContext(object element)
        {
            FrameworkElement frameworkElement = element as FrameworkElement;
            return frameworkElement != null ? frameworkElement.DataContext : null;
        }

        private static bool IsInScrollBar(DependencyObject hit, UIElement source)
        {
            while (hit is Visual && hit != source)
            {
                if (hit is ScrollBar)
                {
                    return true;
                }
                hit = VisualTreeHelper.GetParent(hit);
            }
            return false;
        }
    }
}
