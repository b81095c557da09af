/*
 * Stand-in for the CabLib cabinet extractor: hands each cabinet to the cabextract tool (Debian
 * package cabextract), which must be on the PATH.
 */
using System.Diagnostics;
using System.IO;

namespace CabLib
{
    public class Extract
    {
        /// <summary>
        /// Unpacks every file of the cabinet at cabPath into targetDir. An IOException carries
        /// cabextract's message when it fails.
        /// </summary>
        public void ExtractFile(string cabPath, string targetDir)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("cabextract");
            startInfo.Arguments = "-q -d \"" + targetDir + "\" \"" + cabPath + "\"";
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardError = true;

            using (Process process = Process.Start(startInfo))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException("cabextract failed on " + cabPath + ": " + error.Trim());
                }
            }
        }
    }
}
