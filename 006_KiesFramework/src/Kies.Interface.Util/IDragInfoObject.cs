/*
 * The object that started a drag, stored in the DataObject under typeof(IDragInfoObject).
 */

namespace Kies.Interface.Util
{
    public interface IDragInfoObject
    {
        DragFromType DragFrom { get; }
    }
}
