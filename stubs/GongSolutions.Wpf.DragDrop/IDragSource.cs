/*
 * Stand-in for the GongSolutions.Wpf.DragDrop library (old concrete-class API): the view model
 * that starts a drag from an element marked DragDrop.IsDragSource.
 */
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDragSource
    {
        void StartDrag(DragInfo dragInfo);
    }
}
