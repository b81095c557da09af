/*
 * One device file on the clipboard: its path and the memory it lives in ("in", "in_2", "in_3" for
 * the internal memories, "out_add1" for the memory card).
 */
using System;

namespace Kies.Interface.Framework
{
    [Serializable]
    public class MediaFilePath
    {
        public MediaFilePath(string filePath, string memoryType)
        {
            FilePath = filePath;
            MemoryType = memoryType;
        }

        public string FilePath { get; private set; }

        public string MemoryType { get; private set; }
    }
}
