/*
 * Provides the host's image helper, handed to the music, photo and video databases.
 */
using Kies.Interface.Multimedia.Imaging;

namespace Kies.Common.Util
{
    public class ImageUtility : IImageHelper
    {
    }
}
