/*
 * The result carried by an ActionResponse: an error code with its text and, for file operations,
 * how many files were valid and their total size.
 */

namespace Kies.Interface.Framework
{
    public class ActionParameter
    {
        public BATErrorCode ErrorCode { get; set; }

        public string ErrorDescription { get; set; }

        public int ValidFileCount { get; set; }

        public long TotalValidFileSize { get; set; }
    }
}
