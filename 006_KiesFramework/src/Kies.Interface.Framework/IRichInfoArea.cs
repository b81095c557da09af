/*
 * A plugin view model with an information area whose width the main window follows; the event
 * gives the new width.
 */
using System;

namespace Kies.Interface.Framework
{
    public interface IRichInfoArea
    {
        event Action<double> RichInfoAreaWidthChanged;
    }
}
