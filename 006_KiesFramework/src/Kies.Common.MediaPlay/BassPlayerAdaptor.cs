/*
 * Controls the playback of music files. The main window compares CurrentPlayControl.ToString()
 * with this type's full name to know that music is playing (media bar, licence check), so the name
 * is the one it looks for.
 */
using System.Windows.Threading;

namespace Kies.Common.MediaPlay
{
    public class BassPlayerAdaptor : MediaPlayerAdaptor
    {
        public BassPlayerAdaptor(Dispatcher dispatcher)
            : base(dispatcher)
        {
        }
    }
}
