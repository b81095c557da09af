/*
 * Moves the files of the program's downloads and installs.
 */
using System.IO;

namespace Kies.Common.Util
{
    public static class FileManager
    {
        /// <summary>
        /// Moves every file under sourceDir to the same place under targetDir, replacing files
        /// that are there, then removes sourceDir.
        /// </summary>
        public static void FileMove(string sourceDir, string targetDir)
        {
            string sourceRoot = Path.GetFullPath(sourceDir).TrimEnd(Path.DirectorySeparatorChar);
            foreach (string sourceFile in Directory.GetFiles(sourceRoot, "*", SearchOption.AllDirectories))
            {
                string targetFile = Path.Combine(targetDir, sourceFile.Substring(sourceRoot.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
                if (File.Exists(targetFile))
                {
                    File.Delete(targetFile);
                }
                File.Move(sourceFile, targetFile);
            }
            Directory.Delete(sourceRoot, true);
        }
    }
}
