/*
 * Tests of a file's DRM (Kies.Common.Metadata.DRM.DRMManager).
 */
using System;
using System.IO;
using Kies.Common.Metadata.DRM;
using Kies.Interface.Multimedia.DRM;
using Xunit;

namespace Kies.Tests
{
    public class DRMManagerTests
    {
        // A Windows Media header holding one object of the given kind.
        internal static void WriteAsf(string file, string objectId)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
            {
                // Header id, 8-byte size 54, 4-byte object count 1 and two more bytes make 30
                // bytes; the one object is a 16-byte id plus its 8-byte size 24 with no body, and
                // 30 + 24 = 54.
                writer.Write(new Guid("75B22630-668E-11CF-A6D9-00AA0062CE6C").ToByteArray());
                writer.Write(54UL);
                writer.Write(1);
                writer.Write((short)0);
                writer.Write(new Guid(objectId).ToByteArray());
                writer.Write(24UL);
            }
        }

        [Fact]
        public void ProtectedWindowsMediaFileHasNoLicence()
        {
            string file = Path.GetTempFileName();
            DRMManager drm = new DRMManager();

            WriteAsf(file, "2211B3FB-BD23-11D2-B4B7-00C04FB8BE3B");
            Assert.Equal(eDRMType.WMDRM, drm.GetDRMType(file));
            Assert.False(drm.IsLicenseExist(file));
            // Rewriting the same path with the other object kind flips IsLicenseExist on the same
            // DRMManager, so the answer is read from the file each time.
            WriteAsf(file, "8CABDCA1-A947-11CF-8EE4-00C00C205365");
            Assert.True(drm.IsLicenseExist(file));
            File.Delete(file);
        }
    }
}
