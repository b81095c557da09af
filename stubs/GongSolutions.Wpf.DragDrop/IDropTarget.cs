/*
 * Stand-in for the GongSolutions.Wpf.DragDrop library (old concrete-class API): the view model
 * that answers drags over, and drops on, an element marked DragDrop.IsDropTarget.
 */
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        void DragOver(DropInfo dropInfo);

        void Drop(DropInfo dropInfo);
    }
}
