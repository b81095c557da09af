/*
 * Serves the e-book data of a stand-in phone. A scan collects the phone's e-book files, as the
 * first load does when no scan has run; Load hands their list over as the MedialLibrary XML that
 * the e-book page reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

using DevicePhone;
using Kies.Interface.Device;
using Kies.Interface.DeviceDataService;
using Kies.Interface.Multimedia;

namespace Kies.Common.DeviceService
{
    public class EBookService : IEBook
    {
        private const uint ScanDone = 0;
        private const uint Scanning = 2;

        private readonly StandInPhone _phone;
        private readonly DeviceHelper _helper;
        private List<string> _eBooks;
        private bool _isScanning;

        public EBookService(StandInPhone phone, DeviceHelper helper)
        {
            _phone = phone;
            _helper = helper;
        }

        public void EbookScan()
        {
            _isScanning = true;
            ThreadPool.QueueUserWorkItem(state =>
            {
                _eBooks = ListEBooks();
                _isScanning = false;
            });
        }

        private List<string> ListEBooks()
        {
            return _phone.ListFiles(string.Empty, true).Where(path => _helper.IsOfKind(path, EContentsType.EBook)).ToList();
        }

        public void CheckScan(CheckScanDataHandler handler)
        {
            handler(_isScanning ? Scanning : ScanDone);
        }

        /// <summary>
        /// Sends the whole list as the last part. Each book is named by its memory and its folder
        /// below that memory's root ("internal:/Ebook/import", "external:/Books") and its file
        /// name; its title is the file name without extension.
        /// </summary>
        public void Load(LoadDataHandler handler)
        {
            if (_eBooks == null)
                _eBooks = ListEBooks();

            XElement library = new XElement("MedialLibrary",
                _eBooks.Select(path => new XElement("MediaItem",
                    new XElement("Path", GetLibraryFolder(path)),
                    new XElement("Filename", Path.GetFileName(path)),
                    new XElement("Title", Path.GetFileNameWithoutExtension(path)))));
            handler(0, Encoding.UTF8.GetBytes(library.ToString()));
        }

        /// <summary>
        /// The book's folder in the library's form: its memory's prefix and the folder below that
        /// memory's Drive, written with '/'. A book is in the memory whose Drive holds it most
        /// closely.
        /// </summary>
        private string GetLibraryFolder(string path)
        {
            IDeviceConnectionInfo memory = _helper.Device.DeviceConnectionList
                .Where(conInfo => path.StartsWith(conInfo.Drive, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(conInfo => conInfo.Drive.Length)
                .First();
            string folder = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar;
            return (memory.VolumeInfo == VolumeInfo.Internal ? "internal:/" : "external:/") +
                folder.Substring(memory.Drive.Length).TrimEnd(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
        }

        /// <summary>
        /// The list of books just imported onto the phone: the phone takes them in by scanning
        /// again.
        /// </summary>
        public void Refresh(byte[] xml)
        {
            EbookScan();
        }

        /// <summary>
        /// Forgets the last scan; the next load lists the phone's e-books again.
        /// </summary>
        public void DeInit()
        {
            _eBooks = null;
        }
    }
}
