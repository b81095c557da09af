/*
 * Tests of a file's media type (Kies.Common.Metadata.FileFormat).
 */
using Kies.Common.Metadata;
using Kies.Interface.Multimedia;
using Xunit;

namespace Kies.Tests
{
    public class FileFormatTests
    {
        [Fact]
        public void ExtensionDecidesTheTypeWhateverItsCase()
        {
            FileFormat format = new FileFormat();

            // Only the extension decides the type: an upper-case ".JPEG" behind a folder path is
            // still JPEG.
            Assert.Equal(EMediaType.Photo_JPEG, format.RetrieveFileMediaType(@"C:\a\B.JPEG"));
            Assert.Equal(EMediaType.Unknown, format.RetrieveFileMediaType("notes.txt"));
            // An empty path gives Unknown rather than throwing.
            Assert.Equal(EMediaType.Unknown, format.RetrieveFileMediaType(string.Empty));
        }
    }
}
