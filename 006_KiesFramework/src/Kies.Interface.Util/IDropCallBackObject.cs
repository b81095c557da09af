/*
 * A drop target that takes a drop later: DoDrop runs it, and FileRegisterCallback then receives
 * the files that were added, with CallbackParam passed along.
 */
using System;
using System.Collections.Generic;

namespace Kies.Interface.Util
{
    public interface IDropCallBackObject
    {
        Action<IEnumerable<string>> FileRegisterCallback { get; set; }

        object CallbackParam { get; set; }

        bool DoDrop();
    }
}
