/*
 * Tells Windows Media DRM files (WMDRM). A Windows Media file (ASF) is protected when its header
 * holds a content encryption object. The program cannot look into the Windows Media licence store,
 * so a protected file is never reported as licensed.
 */
using System;
using System.IO;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.DRM;

namespace Kies.Common.Metadata.DRM
{
    public class DRMManager : IDRMManager
    {
        private static readonly Guid ASF_HEADER_OBJECT = new Guid("75B22630-668E-11CF-A6D9-00AA0062CE6C");
        private static readonly Guid ASF_CONTENT_ENCRYPTION_OBJECT = new Guid("2211B3FB-BD23-11D2-B4B7-00C04FB8BE3B");
        private static readonly Guid ASF_EXTENDED_CONTENT_ENCRYPTION_OBJECT = new Guid("298AE614-2622-4C17-B935-DAE07EE9289C");

        /// <summary>
        /// None for a file that is not on this PC or not a protected Windows Media file.
        /// </summary>
        public eDRMType GetDRMType(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return eDRMType.None;
            }

            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(filePath)))
                {
                    // Header object: GUID, size, number of objects, two reserved bytes; then the
                    // objects, each a GUID and a size that counts the GUID and the size too.
                    if (reader.BaseStream.Length < 30 || new Guid(reader.ReadBytes(16)) != ASF_HEADER_OBJECT)
                    {
                        return eDRMType.None;
                    }
                    reader.ReadUInt64();
                    uint count = reader.ReadUInt32();
                    reader.ReadBytes(2);

                    for (uint i = 0; i < count && reader.BaseStream.Length - reader.BaseStream.Position >= 24; i++)
                    {
                        Guid id = new Guid(reader.ReadBytes(16));
                        ulong size = reader.ReadUInt64();
                        if (id == ASF_CONTENT_ENCRYPTION_OBJECT || id == ASF_EXTENDED_CONTENT_ENCRYPTION_OBJECT)
                        {
                            return eDRMType.WMDRM;
                        }
                        if (size < 24)
                        {
                            break;
                        }
                        reader.BaseStream.Seek((long)size - 24, SeekOrigin.Current);
                    }
                }
            }
            catch (IOException)
            {
                return eDRMType.None;
            }
            return eDRMType.None;
        }

        /// <summary>
        /// A file without DRM needs no licence; a protected one has none the program can find.
        /// </summary>
        public bool IsLicenseExist(string filePath)
        {
            return GetDRMType(filePath) == eDRMType.None;
        }
    }
}
