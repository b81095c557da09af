/*
 * Downloads the files of an add-on program (KiesAirMessage.exe) into the install folder. The files
 * are fetched one after another from the update server that the setting ServerURL names, as
 * <ServerURL>/<file name>, into a temporary folder; once all have arrived they are moved into the
 * install folder. Progress counts the bytes of all files so far.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using Kies.Interface.Framework;

namespace Kies.Common.Util
{
    public class WebDownloader
    {
        /// <summary>
        /// The application ID of the add-on program KiesAirMessage.exe.
        /// </summary>
        public const int KIES_APPID_TYPE = 1;

        private static readonly string[] AirMessageFiles = { "KiesAirMessage.exe", "KiesAirMessageCtl.dll" };

        private readonly IEnvironVar _environVar;
        private WebClient _client;
        private Queue<string> _pendingFiles;
        private string _serverUrl;
        private string _tempFolder;
        private long _bytesDone;

        public event DownloadFileProgressChangedHandler DownloadProgressChanged;
        public event DownloadFileCompletedHandler Finished;

        public WebDownloader(IEnvironVar environVar)
        {
            _environVar = environVar;
        }

        public bool IsBusy
        {
            get { return _client != null; }
        }

        /// <summary>
        /// Starts the download of the application's files and returns true; Finished is raised
        /// when it ends. Returns false, and starts nothing, for an unknown application, without a
        /// ServerURL setting or while a download runs.
        /// </summary>
        public bool StartDownloadFiles(int appId)
        {
            string serverUrl = RegistryManager.GetValue(string.Empty, "ServerURL", string.Empty);
            if (IsBusy || appId != KIES_APPID_TYPE || string.IsNullOrEmpty(serverUrl))
            {
                return false;
            }

            _serverUrl = serverUrl.TrimEnd('/');
            _tempFolder = Path.Combine(Path.GetTempPath(), "SUABnR", "Download_" + appId);
            if (Directory.Exists(_tempFolder))
            {
                Directory.Delete(_tempFolder, true);
            }
            Directory.CreateDirectory(_tempFolder);
            _pendingFiles = new Queue<string>(AirMessageFiles);
            _bytesDone = 0;

            _client = new WebClient();
            _client.DownloadProgressChanged += Client_DownloadProgressChanged;
            _client.DownloadFileCompleted += Client_DownloadFileCompleted;
            DownloadNextFile();
            return true;
        }

        /// <summary>
        /// Stops the download; Finished then reports a failure.
        /// </summary>
        public void Cancel()
        {
            if (_client != null)
            {
                _client.CancelAsync();
            }
        }

        private void DownloadNextFile()
        {
            string fileName = _pendingFiles.Peek();
            _client.DownloadFileAsync(new Uri(_serverUrl + "/" + fileName), Path.Combine(_tempFolder, fileName));
        }

        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            DownloadFileProgressChangedHandler handler = DownloadProgressChanged;
            if (handler != null)
            {
                handler(this, _bytesDone + e.BytesReceived, _bytesDone + e.TotalBytesToReceive);
            }
        }

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            bool isSuccess = false;
            if (e.Cancelled)
            {
                THNRLogger.Log("[WebDownloader] Download cancelled");
            }
            else if (e.Error != null)
            {
                THNRLogger.Log("[WebDownloader] Download failed : " + e.Error.Message, LOG_LEVEL.ERR);
            }
            else
            {
                _bytesDone += new FileInfo(Path.Combine(_tempFolder, _pendingFiles.Dequeue())).Length;
                if (_pendingFiles.Count > 0)
                {
                    DownloadNextFile();
                    return;
                }

                try
                {
                    FileManager.FileMove(_tempFolder, _environVar.InstallPath);
                    isSuccess = true;
                }
                catch (IOException ex)
                {
                    THNRLogger.Log("[WebDownloader] Install failed : " + ex.Message, LOG_LEVEL.ERR);
                }
                catch (UnauthorizedAccessException ex)
                {
                    THNRLogger.Log("[WebDownloader] Install failed : " + ex.Message, LOG_LEVEL.ERR);
                }
            }

            _client.Dispose();
            _client = null;
            if (Directory.Exists(_tempFolder))
            {
                Directory.Delete(_tempFolder, true);
            }

            DownloadFileCompletedHandler handler = Finished;
            if (handler != null)
            {
                handler(this, isSuccess);
            }
        }
    }
}
