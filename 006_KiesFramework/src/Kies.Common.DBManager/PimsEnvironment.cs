/*
 * Names the places used by the personal-information (phonebook) data. Phonebook pictures are
 * unpacked into a temporary folder that the program deletes on exit.
 */
using System.IO;

namespace Kies.Common.DBManager
{
    public static class PimsEnvironment
    {
        public static readonly string _defaultTempFolderPath = Path.Combine(Path.GetTempPath(), "SUABnR", "PimsTemp");
    }
}
