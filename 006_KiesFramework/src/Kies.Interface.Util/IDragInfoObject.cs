/*
 * The object that started a drag, stored in the DataObject under typeof(IDragInfoObject).
 */
using Kies.Interface.Multimedia;

namespace Kies.Interface.Util
{
    public interface IDragInfoObject
    {
        DragFromType DragFrom { get; }

        EContentsType DragContentsType { get; }
    }
}
