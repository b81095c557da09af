/*
 * Example view model of a device content plug-in: the device's music as a list. All it gives
 * DeviceCommBaseVM is its content type and the columns of its table.
 */
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Plugin.DeviceCommonLib;

namespace Kies.Plugin.ExampleDevice
{
    public class ExampleMusicVM : DeviceCommBaseVM
    {
        public ExampleMusicVM(DevicePluginBase plugin)
            : base(plugin, EContentsType.Music)
        {
        }

        /// <summary>
        /// In the order in which DeviceCommBaseVM adds the values of a music row (EMusicColumnType
        /// between PlayState and PUOID); FilePath and Position are the table's key.
        /// </summary>
        protected override string[] MakeDataColumns
        {
            get
            {
                return new string[]
                {
                    "IsListing", "LinkError", "PlayState", "FileName", "FileSize", "Title", "Artist", "Album", "Genre",
                    "PlayTime", "Position", "FilePath", "OriPlayTime", "VolumeInfo", "PUOID", "MusicThumbnail", "ObjectID"
                };
            }
        }
    }
}
