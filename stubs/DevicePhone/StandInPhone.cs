/*
 * Stand-in for the phone and the native file service behind it (the DevFileService COM server
 * that 003_DevFileServiceLib describes). The phone's storage is a plain folder on this machine,
 * the one named by KIES_STANDIN_PHONE_DIR (see PhoneService). Phone paths are full paths inside
 * that folder. Optional entries at the folder's root:
 *   phone.ini   lines "Key=Value" with the phone's properties (ModelName, PhoneNumber, IMEI,
 *               MusicFormats=.mp3,.wma, ...), read when the phone connects; it may also change
 *               what the device service reports of every phone (Type, DeviceConnectionMode,
 *               ConnectionMode, IsDummyDevice, IsForeignClassic, Services), whose plain values
 *               are the defaults below
 *   phone.lock  while present the phone is locked
 *   Card\       the phone's memory card: while the folder is there the card is inserted
 *   Playlists\  one "<name>.m3u" file per playlist, one item path (relative to the root) a line
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DevicePhone
{
    public class StandInPhone : IDisposable
    {
        public const string InfoFileName = "phone.ini";
        public const string LockFileName = "phone.lock";
        public const string PlaylistFolderName = "Playlists";
        public const string CardFolderName = "Card";
        private const string PlaylistExtension = ".m3u";

        private readonly FileSystemWatcher _watcher;

        /// <summary>
        /// Raised with the phone and the full path of a file that appeared, changed or went away
        /// on it while it is connected.
        /// </summary>
        public event Action<StandInPhone, string> FileCreated;
        public event Action<StandInPhone, string> FileChanged;
        public event Action<StandInPhone, string> FileDeleted;

        public StandInPhone(string folder)
        {
            Root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            Info = ReadInfo();

            _watcher = new FileSystemWatcher(Root);
            _watcher.IncludeSubdirectories = true;
            _watcher.Created += new FileSystemEventHandler(Watcher_Created);
            _watcher.Changed += new FileSystemEventHandler(Watcher_Changed);
            _watcher.Deleted += new FileSystemEventHandler(Watcher_Deleted);
            _watcher.Renamed += new RenamedEventHandler(Watcher_Renamed);
            _watcher.EnableRaisingEvents = true;
        }

        private void Watcher_Created(object sender, FileSystemEventArgs e)
        {
            Raise(FileCreated, e.FullPath);
        }

        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            Raise(FileChanged, e.FullPath);
        }

        private void Watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            Raise(FileDeleted, e.FullPath);
        }

        private void Watcher_Renamed(object sender, RenamedEventArgs e)
        {
            Raise(FileDeleted, e.OldFullPath);
            Raise(FileCreated, e.FullPath);
        }

        /// <summary>
        /// Full path of the phone's storage folder, without a trailing separator.
        /// </summary>
        public string Root { get; private set; }

        public bool IsLocked
        {
            get { return File.Exists(Path.Combine(Root, LockFileName)); }
        }

        /// <summary>
        /// Full path of the card folder, whether or not the card is in.
        /// </summary>
        public string CardRoot
        {
            get { return Path.Combine(Root, CardFolderName); }
        }

        public bool HasCard
        {
            get { return Directory.Exists(CardRoot); }
        }

        /// <summary>
        /// The phone's properties from phone.ini as it was when the phone connected; empty when
        /// there is no such file.
        /// </summary>
        public Dictionary<string, string> Info { get; private set; }

        #region What the device service reports

        /// <summary>
        /// The kind of device, a name of DeviceType: a plain folder is mass storage.
        /// </summary>
        public string Type
        {
            get { return GetInfo("Type", "MassStorage"); }
        }

        /// <summary>
        /// How the phone as a whole is connected, a name of DeviceConnectMode: over MTP, so that
        /// its pages share one listing from its root.
        /// </summary>
        public string DeviceConnectionMode
        {
            get { return GetInfo("DeviceConnectionMode", "Connected_MTP"); }
        }

        /// <summary>
        /// How the phone's memories are reached, a name of ConnectionMode: MTP, whose files carry
        /// a PUOID and an object ID by which the pages find them again.
        /// </summary>
        public string ConnectionMode
        {
            get { return GetInfo("ConnectionMode", "MTP"); }
        }

        /// <summary>
        /// True for a placeholder shown while a phone is still being identified; the stand-in is
        /// known in full as soon as it connects.
        /// </summary>
        public bool IsDummyDevice
        {
            get { return bool.Parse(GetInfo("IsDummyDevice", bool.FalseString)); }
        }

        public bool IsForeignClassic
        {
            get { return bool.Parse(GetInfo("IsForeignClassic", bool.FalseString)); }
        }

        /// <summary>
        /// The services the phone offers, a comma list of DeviceServiceEnum names: the media
        /// players, e-books and playlists that the stand-in carries out, and the media server that
        /// a dropped playlist is made again on.
        /// </summary>
        public string Services
        {
            get { return GetInfo("Services", "PodMusicPlayer,PodVideoPlayer,PodPhoto,POD_EBOOK,PODPlayList,Playlist,SUPPORT_APP_CP,CONTENTS_MEDIA_SERVER"); }
        }

        private string GetInfo(string key, string defaultValue)
        {
            string value;
            return Info.TryGetValue(key, out value) ? value : defaultValue;
        }

        #endregion

        private void Raise(Action<StandInPhone, string> handler, string path)
        {
            if (handler != null && !IsControlFile(path))
                handler(this, path);
        }

        private bool IsControlFile(string path)
        {
            return string.Equals(Path.GetDirectoryName(path), Root, StringComparison.OrdinalIgnoreCase) &&
                (string.Equals(Path.GetFileName(path), InfoFileName, StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(Path.GetFileName(path), LockFileName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Turns a path relative to the phone's root into a full path; full paths stay as they are.
        /// </summary>
        public string GetFullPath(string phonePath)
        {
            return Path.GetFullPath(Path.Combine(Root, phonePath));
        }

        private Dictionary<string, string> ReadInfo()
        {
            Dictionary<string, string> info = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string infoFile = Path.Combine(Root, InfoFileName);
            if (File.Exists(infoFile))
            {
                foreach (string line in File.ReadAllLines(infoFile))
                {
                    int index = line.IndexOf('=');
                    if (index > 0)
                        info[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }
            return info;
        }

        #region Files

        /// <summary>
        /// Lists the files (not folders) under a phone folder, without the phone's own control files.
        /// </summary>
        public string[] ListFiles(string phoneFolder, bool recursive)
        {
            string folder = GetFullPath(phoneFolder);
            if (!Directory.Exists(folder))
                return new string[0];

            return Directory.GetFiles(folder, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Where(path => !IsControlFile(path))
                .ToArray();
        }

        /// <summary>
        /// Copies a file from the PC (or from another place on the phone) into a phone folder and
        /// returns the new phone path; null when the file is there already and overwrite is false.
        /// </summary>
        public string Import(string sourceFile, string phoneFolder, bool overwrite)
        {
            return Copy(sourceFile, GetFullPath(phoneFolder), overwrite);
        }

        /// <summary>
        /// Copies a phone file into a PC folder and returns the PC path; null when the file is
        /// there already and overwrite is false.
        /// </summary>
        public string Export(string phonePath, string pcFolder, bool overwrite)
        {
            return Copy(GetFullPath(phonePath), pcFolder, overwrite);
        }

        private static string Copy(string sourceFile, string targetFolder, bool overwrite)
        {
            string target = Path.Combine(targetFolder, Path.GetFileName(sourceFile));
            if (!overwrite && File.Exists(target))
                return null;

            Directory.CreateDirectory(targetFolder);
            File.Copy(sourceFile, target, true);
            return target;
        }

        public void Delete(string phonePath)
        {
            string path = GetFullPath(phonePath);
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            else
                File.Delete(path);
        }

        /// <summary>
        /// Renames a phone file in its folder and returns the new phone path.
        /// </summary>
        public string Rename(string phonePath, string newName)
        {
            string path = GetFullPath(phonePath);
            string target = Path.Combine(Path.GetDirectoryName(path), newName);
            File.Move(path, target);
            return target;
        }

        /// <summary>
        /// The phone's storage size is that of the disk holding its folder.
        /// </summary>
        public void GetSpace(out long total, out long free)
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Root));
            total = drive.TotalSize;
            free = drive.AvailableFreeSpace;
        }

        #endregion

        #region Playlists

        public string GetPlaylistPath(string name)
        {
            return Path.Combine(Root, PlaylistFolderName, name + PlaylistExtension);
        }

        public string[] ListPlaylists()
        {
            string folder = Path.Combine(Root, PlaylistFolderName);
            if (!Directory.Exists(folder))
                return new string[0];

            return Directory.GetFiles(folder, "*" + PlaylistExtension)
                .Select(Path.GetFileNameWithoutExtension)
                .ToArray();
        }

        /// <summary>
        /// Creates an empty playlist unless one of that name exists; returns false in that case.
        /// </summary>
        public bool CreatePlaylist(string name)
        {
            string file = GetPlaylistPath(name);
            if (File.Exists(file))
                return false;

            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, string.Empty);
            return true;
        }

        public void DeletePlaylist(string name)
        {
            File.Delete(GetPlaylistPath(name));
        }

        /// <summary>
        /// Returns the full phone paths of a playlist's items, in order.
        /// </summary>
        public string[] ListPlaylistItems(string name)
        {
            string file = GetPlaylistPath(name);
            if (!File.Exists(file))
                return new string[0];

            return File.ReadAllLines(file)
                .Where(line => line.Length > 0)
                .Select(GetFullPath)
                .ToArray();
        }

        public void AddPlaylistItem(string name, string phonePath)
        {
            string file = GetPlaylistPath(name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.AppendAllLines(file, new[] { GetRelativePath(phonePath) });
        }

        public void RemovePlaylistItem(string name, string phonePath)
        {
            string file = GetPlaylistPath(name);
            string item = GetRelativePath(phonePath);
            List<string> lines = File.ReadAllLines(file).ToList();
            lines.RemoveAll(line => string.Equals(line, item, StringComparison.OrdinalIgnoreCase));
            File.WriteAllLines(file, lines);
        }

        private string GetRelativePath(string phonePath)
        {
            string path = GetFullPath(phonePath);
            return path.Substring(Root.Length).TrimStart(Path.DirectorySeparatorChar);
        }

        #endregion

        public void Dispose()
        {
            _watcher.Dispose();
        }
    }
}
