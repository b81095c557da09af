/*
 * What a renderer is told about a song it plays.
 */
using System;

namespace Kies.Interface.AllShare
{
    public class AllShareMusicMetaData
    {
        public string Title { get; set; }

        public string Artist { get; set; }

        public string Genre { get; set; }

        public DateTime AlbumDate { get; set; }

        public string AlbumArtPath { get; set; }

        public string UserName { get; set; }
    }
}
