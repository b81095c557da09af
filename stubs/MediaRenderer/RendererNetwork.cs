/*
 * Stand-in for the network that the media renderers are found on (what a DLNA search for media
 * renderers would answer). The renderers on it are the folders under one folder on this machine,
 * the one named by the environment variable KIES_STANDIN_RENDERER_DIR: each folder is one
 * renderer, named by the folder's name. Making or removing a folder turns a renderer on or off.
 */
using System;
using System.IO;

namespace MediaRenderer
{
    public static class RendererNetwork
    {
        /// <summary>
        /// Environment variable that names the folder holding one folder per renderer.
        /// </summary>
        public const string FolderVariable = "KIES_STANDIN_RENDERER_DIR";

        /// <summary>
        /// The folders of the renderers that are on now; none without the setting or its folder.
        /// </summary>
        public static string[] Search()
        {
            string folder = Environment.GetEnvironmentVariable(FolderVariable);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.GetDirectories(folder);
        }
    }
}
