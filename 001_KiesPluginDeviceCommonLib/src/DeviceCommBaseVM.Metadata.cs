/*
 * Builds and fills the item rows behind the device views, and wires the main menu and the list
 * commands to them. Files reported by a mass-storage transfer callback become new rows, laid out
 * per media type. Audio, image and video metadata are read through the host's MetadataManager.
 * E-book metadata follows a chain: a scan-status query, a one-second polling timer that ends on a
 * finished scan or a tick limit, a load whose XML reply is parsed into ItemsTable rows, and then a
 * pass that copies download-folder metadata by file name. The timer and its tick count are shared
 * state, and every path that stops polling resets them.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Kies.Locale.Resources;
using GongSolutions.Wpf.DragDrop;
using Kies.UI.Controls;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Kies.Interface;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.Metadata;
using Kies.Interface.Util;
using Kies.Interface.MainUI;
using Kies.Locale;
using Kies.MVVM;
using Kies.Common.Util;
using System.IO.Compression;
using System.Xml;
using System.Reflection;
using Kies.Interface.DeviceDataService;
using System.Text;
using Kies.Interface.Device;
using Kies.UI.Dialogs;
using System.Collections;
using System.Windows.Media;

namespace Kies.Plugin.DeviceCommonLib
{
    /// <summary>
    /// 멀티미디어용 뷰모델입니다.
    /// </summary>
    public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer
    {
        #region Add MetaData

        /// <summary>
        /// Adds one row to dataTable for a music, image or video file, passing the values by
        /// position, so their order must match the table's column order for that media type. The
        /// new row goes back through dtRow. For any other media type no row is added and dtRow
        /// keeps the value the caller passed in. strFilePath is passed by ref but only read here.
        /// </summary>
        private void InsertDataRowMSC(DataTable dataTable, EMediaType dataType, CallbackInfo callbackinfo, string strName, 
            ref string strFilePath, string MemType, ref DataRow dtRow)
        {
            try
            {
                // Returns before any row is added when the plugin is disposed or the file has no
                // connection info, because every branch reads VolumeInfo from ConInfo.
                if (this.Plugin.IsDispose || callbackinfo.FileInfo.ConInfo == null) return;

                if (dataType == EMediaType.Music)
                {
                    // Title and FileName both get strName. Album, Artist, PlayTime, Genre and
                    // TrackNumber start empty so that metadata can be filled in later, and
                    // VolumeInfo is stored as the volume's string form.
                    dtRow = dataTable.Rows.Add(
                        false, // IsChecked
                        false, // IsSelected
                        (int)PlayStates.UNKNOWN, //PlayState
                        strName, // Title
                        (long)callbackinfo.FileInfo.Size, // FileSize
                        strName, // FileName
                        "", // Album
                        "", // Artist
                        "", // PlayTime
                        "", // Genre
                        MemType, // MemoryType
                        strFilePath, // FilePath
                        "", // TrackNumber
                        callbackinfo.FileInfo.ConInfo.VolumeInfo.ToString(), //VolumeInfo
                        "", // FilterShared
                        null,
                        ""// ViewOnIphone
                        );

                    // When IsItemPlayed returns true, the playState it wrote replaces the UNKNOWN
                    // state that the row was added with. Otherwise the row stays UNKNOWN.
                    PlayStates playState = PlayStates.UNKNOWN;
                    if (IsItemPlayed(strFilePath, MemType, ref playState))
                    { dtRow["PlayState"] = (int)playState; }
                }
                else if (dataType == EMediaType.Image)
                {
                    // Photo rows (the EPhotoColumnType order, as in InsertDataRowOthers) leave
                    // PlayState as DBNull, and Width and Height as 0, until metadata is read. The
                    // modified time and the file path are stored a second time in the Filter
                    // columns.
                    dtRow = dataTable.Rows.Add(
                        false, // IsChecked
                        false, // IsSelected
                        System.DBNull.Value, //PlayState
                        strName, // Title
                        callbackinfo.FileInfo.CreatedTime.ToString(),  // CreatedTime
                        callbackinfo.FileInfo.ModifiedTime.ToString(), //ModifiedTime
                        (long)callbackinfo.FileInfo.Size, // FileSize
                        0, //Width
                        0, //Height
                        "",
                        MemType, // MemoryType
                        strFilePath, // FilePath
                        callbackinfo.FileInfo.ConInfo.VolumeInfo.ToString(), //VolumeInfo
                        "", //Thumbnail
                        "", //ThumbnailThumb
                        "", //ThumbnailSearchLarge
                        "", //ThumbnailSmall
                        callbackinfo.FileInfo.ModifiedTime.ToString(), // FilterModifyDate
                        strFilePath, // FilterFilePath
                        "", // FilterShared
                        "" // ViewOnIphone
                        );
                    

                    // The PC-side columns are filled only while the callback reports WORKING. For
                    // any other status the photo row keeps just the device-side values.
                    if (callbackinfo.Status == CallStatus.WORKING)
                    {
                        // A null or empty source path, or one that contains the system temp folder
                        // path, gets no PCFilePath or PCFileSize.
                        if (!String.IsNullOrEmpty(callbackinfo.FileInfo.SourcePath)
                            && !callbackinfo.FileInfo.SourcePath.Contains(System.IO.Path.GetTempPath()))
                        {
                            dtRow["PCFilePath"] = callbackinfo.FileInfo.SourcePath;
                            // FileInfo.Length reads the source file's size from disk, and that
                            // size is stored as a string. If the file cannot be read, the
                            // exception reaches the outer catch after the row has already been
                            // added.
                            FileInfo fileInfo = new FileInfo(callbackinfo.FileInfo.SourcePath);
                            dtRow["PCFileSize"] = fileInfo.Length.ToString();
                            // The row, now carrying its PC path and size, is passed to
                            // SaveDeviceDBForPreListing.
                            SaveDeviceDBForPreListing(dtRow);
                        }
                    }
                }
                else if (dataType == EMediaType.Video)
                {
                    // Video rows (the EVideoColumnType order, as in InsertDataRowOthers) start as
                    // not played and leave PlayLength, Width and Height empty or zero for later
                    // metadata. A Filter column starts out as the modified time.
                    dtRow = dataTable.Rows.Add(
                        false, // IsChecked
                        false, // IsSelected
                        (int)ImgPlayState.NONE, //PlayState
                        strName, // Title
                        "", // PlayLength
                        callbackinfo.FileInfo.CreatedTime.ToString(),  // CreatedTime
                        callbackinfo.FileInfo.ModifiedTime.ToString(), //ModifiedTime
                        (long)callbackinfo.FileInfo.Size, // FileSize
                        0, //Width
                        0, //Height
                        "",
                        MemType, // MemoryType
                        strFilePath, // FilePath
                        "", // Thumbnail
                        callbackinfo.FileInfo.ConInfo.VolumeInfo.ToString(), //VolumeInfo
                        "",
                        DBNull.Value,
                        "",
                        callbackinfo.FileInfo.ModifiedTime.ToString(),
                        strFilePath,// FilterFilePath
                        ""//FilterShared
                        );
                }

            }
            catch (Exception e)
            {
                // Only the message is logged. A row added before the failing step stays in the
                // table, and dtRow still refers to it.
                OBRARENLogger.Log(e.Message);
            }
        }

        #endregion

        #region TransferEnd

        /// <summary>
        /// Reports a device-to-PC transfer from the _SuccessCnt_PC and _FailCnt_PC counters,
        /// records the outcome with SetPerformance, and then zeroes both counters. No message is
        /// shown when nothing failed.
        /// </summary>
        protected virtual void TransferEnd_PC()
        {
            if (this.Plugin.IsDispose)
                return;
            if (_FailCnt_PC > 0)
            {
                // When every item failed, only the storage-shortage text is shown, with no counts.
                if (_SuccessCnt_PC == 0)
                {
                    // 모든 콘텐츠 에러로 처리된 경우
                    KiesMessageBox.Show(string.Format("{0}\n{1}", Res.MSG_SaveShortage, Res.MSG_SaveShortage2),
                                        Res.MNU_Notice, MessageBoxButton.OK);
                }
                else
                {
                    // Shows success over total, then the failure count. For example, 3 successes
                    // and 2 failures show "3/5" on the success line and "2" on the failure line.
                    KiesMessageBox.Show(string.Format("{0}\n\n{1}:{2}/{3}개\n{4}:{5}개",
                                                       Res.MSG_SaveShortage3,
                                                       Res.MNU_SuccessTransport, _SuccessCnt_PC, _SuccessCnt_PC + _FailCnt_PC,
                                                       Res.MNU_CannotTransport, _FailCnt_PC),
                                                       Res.MNU_Notice,
                                                       MessageBoxButton.OK);
                }

                // Update Performance
                SetPerformance(PerformanceType.Device2PC, false, true);
            }
            else
            {
                // With no failures, the performance record gets false as its last flag. When
                // something failed, the call above passes true.
                SetPerformance(PerformanceType.Device2PC, false, false);
            }

            // Both counters are cleared so that the next transfer is counted from zero.
            _FailCnt_PC = _SuccessCnt_PC = 0;
        }

        #endregion

        #region Debug ... (remove in release)

        /// <summary>
        /// Lists every public property of the metadata object as a "Name = value" line and shows
        /// the list in a message box titled with the runtime type name. A getter that throws is
        /// skipped without a line, and a null argument shows nothing.
        /// </summary>
        private void PrintMeataData(MetadataBase meta)
        {
            if (meta != null)
            {
                StringBuilder strBuilder = new StringBuilder();

                PropertyInfo[] infos = meta.GetType().GetProperties();

                foreach (PropertyInfo pInfo in infos)
                {
                    try
                    {
                        strBuilder.AppendFormat("{0} = {1}", pInfo.Name, pInfo.GetValue(meta, null));
                        strBuilder.AppendLine();
                    }
                    catch { }
                }
                KiesMessageBox.Show(strBuilder.ToString(), meta.GetType().Name);
            }
        }

        #endregion
      
        #region Music Metadata

        /// <summary>
        /// Returns null when the plugin is disposed, or whenever the metadata manager leaves its
        /// out argument null.
        /// </summary>
        public AudioMetadata GetMusicMetadata(string strFilePath)
        {
            if (this.Plugin.IsDispose)
                return null;
            AudioMetadata metaData = null;
            
            this.Plugin.PluginHost.MetadataManager.GetAudioMetadata(strFilePath, out metaData);
            

            return metaData;
        }

        /// <summary>
        /// Hands a newly constructed AudioMetadata with default values to the manager's SetMetadata
        /// for the given path.
        /// </summary>
        public void SetMusicMetadata(string strFilePath)
        {
            if (this.Plugin.IsDispose)
                return;
            AudioMetadata metaData = new AudioMetadata();
            this.Plugin.PluginHost.MetadataManager.SetMetadata(strFilePath, metaData);
        }

        #endregion

        #region Photo Metadata

        /// <summary>
        /// Follows the same pattern as the music getter. The result is null on dispose or when the
        /// manager writes nothing to the out argument.
        /// </summary>
        public Kies.Interface.Multimedia.Metadata.ImageMetadata GetPhotoMetadata(string strFilePath)
        {
            if (this.Plugin.IsDispose)
                return null;
            Kies.Interface.Multimedia.Metadata.ImageMetadata metaData = null;

            this.Plugin.PluginHost.MetadataManager.GetImageMetadata(strFilePath, out metaData);

            return metaData;
        }

        public void SetPhotoMetadata(string strFilePath)
        {
        }

        #endregion

        #region Video Metadata

        /// <summary>
        /// Starts metadata as null and passes it by ref together with true. The method returns
        /// whatever the manager leaves in it.
        /// </summary>
        public VideoMetadata GetVideoMetadata(string strFilePath)
        {
            if (this.Plugin.IsDispose)
                return null;
            VideoMetadata metaData = null;

            this.Plugin.PluginHost.MetadataManager.GetVideoMetadata(strFilePath, ref metaData, true);

            return metaData;
        }

        #region Playlist

        public void SetVideoMetadata()
        {
        }

        #endregion // Playlist

        #endregion

        #region Ebook Metadata

        public void SetEbookMetadata()
        {
            //nothing
        }

        /// <summary>
        /// Begins the e-book metadata chain by asking the service for scan status. The reply
        /// arrives in GetScanResultCallback.
        /// </summary>
        private void GetEbookMetadata(object obj)
        {
            EBookDataService.CheckScan(new CheckScanDataHandler(GetScanResultCallback));
        }

        /// <summary>
        /// Handles a scan-status reply. Status 0 stops any polling and loads the data. Status 2
        /// starts the polling timer if it is not running. Any other value stops polling and
        /// de-initialises the service without loading anything.
        /// </summary>
        private void GetScanResultCallback(uint scanStatus)
        {
            if (this.Plugin.IsDispose)
                return;
            if (scanStatus == 0)
            {
                // Disposing and nulling the timer stops further ticks. Resetting the tick count
                // lets a later scan start a fresh timer.
                if (_eBookScanTimer != null) _eBookScanTimer.Dispose();
                _eBookScanTimer = null;
                _eBookCheckScanCount = 0;
                
                EBookDataService.Load(new LoadDataHandler(GetResponseDataCallback));
            }
            else if (scanStatus == 2)
            {
                // Each poll calls CheckScan again, and its reply comes back here with status 2
                // while the scan is still running. After the first tick the count is nonzero and
                // the timer exists, so those replies create no second timer.
                if (_eBookCheckScanCount == 0 && _eBookScanTimer == null)
                {
                    // The first tick fires at once (due time 0), and later ticks follow every 1000
                    // ms on a thread-pool thread.
                    _eBookScanTimer = new System.Threading.Timer(new System.Threading.TimerCallback(CheckScanMetadata), null, 0, 1000);
                }
            }
            else
            {
                if (_eBookScanTimer != null) _eBookScanTimer.Dispose();
                _eBookScanTimer = null;
                _eBookCheckScanCount = 0;
                // On a status other than 0 or 2 the service is de-initialised, and no Load call is
                // made.
                EBookDataService.DeInit();
            }

        }

        /// <summary>
        /// Runs on each timer tick. The timeout is a number of ticks, read from the registry value
        /// eBookScanTimeOut, with 180 ticks of one second as the default. With a value of 60, ticks
        /// 1 to 61 raise the count to 61 and poll, and tick 62 sees 61 &gt; 60 and loads.
        /// </summary>
        private void CheckScanMetadata(object status)
        {
            if (this.Plugin.IsDispose)
                return;
            string scanTimeOutStr = RegistryManager.GetValue(string.Empty, "eBookScanTimeOut", string.Empty);
            ulong scanTimeOut = 180;    //default 3 minutes
            if (!string.IsNullOrEmpty(scanTimeOutStr))
            {
                scanTimeOut = ulong.Parse(scanTimeOutStr);
            }

            // Once the tick limit is passed, polling stops and the data is loaded without waiting
            // for a finished-scan status.
            if (_eBookCheckScanCount > scanTimeOut)
            {
                _eBookScanTimer.Dispose();
                _eBookScanTimer = null;
                _eBookCheckScanCount = 0;
                
                EBookDataService.Load(new LoadDataHandler(GetResponseDataCallback));
            }
            else
            {
                // Counts this tick and polls again. A status-0 reply to this poll ends polling
                // early through GetScanResultCallback.
                _eBookCheckScanCount++;
                EBookDataService.CheckScan(new CheckScanDataHandler(GetScanResultCallback));
            }
        }

        /// <summary>
        /// Asks the e-book service to scan when the service exists. EBookJob is cleared either way.
        /// </summary>
        private void ScanEbookMetadata(object obj)
        {
            if (this.Plugin.IsDispose)
                return;
            if (EBookDataService != null) EBookDataService.EbookScan();
            EBookJob = null;
        }

        /// <summary>
        /// Handles loaded e-book data. Response 1 is parsed without other changes. Response 0 also
        /// hides the loading animation and clears EBookJob before parsing. Any other response is
        /// ignored.
        /// </summary>
        private void GetResponseDataCallback(long response, byte[] retData)
        {
            if (this.Plugin.IsDispose)
                return;
            if (response == 1)
            {
                EBookResponseParser(retData);
            }
            else if (response == 0)
            {
                this.ShowLoadingAnimation = false;
                EBookJob = null;
                EBookResponseParser(retData);
            }
        }

        /// <summary>
        /// Copies metadata from EBookDownloadFolderMetaList onto every ItemsTable row whose
        /// FileName equals the entry's file name, so rows that share a name all get the same
        /// values. ReadDate is always set to the not-read text, and Cover is replaced only when a
        /// cover exists.
        /// </summary>
        private void UpdateDBTableForDownloadFolder()
        {
            try
            {
                if (this.Plugin.IsDispose)
                    return;
                foreach (EBookMetadata metadata in EBookDownloadFolderMetaList)
                {
                    // An equality comparison keeps characters such as * and % literal, so each
                    // name matches only rows with that exact file name.
                    string query = string.Format("FileName = '{0}'", (metadata.FileName ?? string.Empty).Replace("'", "''"));
                    // The query above doubles each single quote so that a name such as it's.epub
                    // stays inside the literal as FileName = 'it''s.epub'.
                    DataRow[] result = ItemsTable.Select(query);

                    foreach (DataRow dtRow in result)
                    {
                        if (dtRow == null) return;

                        if (metadata != null)
                        {
                            dtRow["Title"] = metadata.Title;
                            dtRow["Author"] = metadata.Author;
                            dtRow["Category"] = metadata.Category;
                            dtRow["Copyright"] = metadata.Copyright;
                            dtRow["Publisher"] = metadata.Publisher;
                            // Stored as text in year-month-day order with two-digit month and day,
                            // so the column sorts as a string in date order.
                            dtRow["PublishedDate"] = metadata.Date.ToString("yyyy-MM-dd");
                            dtRow["ISBN"] = metadata.ISBN;
                            dtRow["ReadDate"] = Res.MSG_Ebook_NoRead;
                            if (metadata.BookCover != null) dtRow["Cover"] = metadata.BookCover;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OBRARENLogger.Log(e.Message);
            }
        }

        /// <summary>
        /// Streams the XML reply and fills ItemsTable rows. A path element sets the volume and the
        /// drive-based folder. A filename element appends the file name and finds the row by its
        /// (path, volume) key, and the following field elements write into that row. The close of
        /// each mediaitem fills an empty ReadDate and raises the change notification. The finally
        /// block runs the download-folder pass when it has been requested.
        /// </summary>
        private void EBookResponseParser(byte[] retData)
        {
            using (XmlTextReader reader = new XmlTextReader(new MemoryStream(retData)))
            {
                // A null resolver makes the reader fetch no external DTDs or entities named in the
                // reply.
                reader.XmlResolver = null;

                // dtRow and path1 carry over from one element to the next. Field elements go to
                // the row found by the latest filename, and all of them are skipped while no row
                // has been found.
                DataRow dtRow = null;

                string volumeInfo = string.Empty;
                string path1 = string.Empty;

                try
                {
                    while (reader.Read())
                    {
                        // Names are lowercased, so "Title", "TITLE" and "title" all match the same
                        // case.
                        string elementName = reader.Name.ToLowerInvariant();

                        switch (reader.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                if (elementName.Equals("path"))
                                {
                                    // ReadString returns the element's text content and moves the
                                    // reader past it.
                                    string path = reader.ReadString();
                                    // A path with the internal prefix maps to volume "in". Every
                                    // other path is treated as external, volume "out_add1". The
                                    // prefix becomes the memory's drive, which starts the rows'
                                    // paths: "internal:/Books" becomes "E:\Books" on drive "E:\".
                                    if (path.Contains("internal:/"))
                                    {
                                        volumeInfo = "in";
                                        path1 = path.Replace("internal:/", DevInfo_Internal.Drive);
                                    }
                                    else
                                    {
                                        volumeInfo = "out_add1";
                                        path1 = path.Replace("external:/", DevInfo_External.Drive);
                                    }
                                    path1 = path1.Replace("/", "\\");
                                }

                                if (elementName.Equals("filename"))
                                {
                                    // Extends the current folder with the file name. For example,
                                    // "E:\Books" plus "a.epub" gives "E:\Books\a.epub". Rows.Find
                                    // needs the table's primary key to be exactly these two
                                    // columns in this order, and it returns null when no row
                                    // matches.
                                    path1 = path1 + "\\" + reader.ReadString();
                                    dtRow = ItemsTable.Rows.Find(new object[] { path1, volumeInfo });
                                }

                                if (dtRow != null)
                                {
                                    if (elementName.Equals("title")) dtRow["Title"] = reader.ReadString();
                                    if (elementName.Equals("author")) dtRow["Author"] = reader.ReadString();
                                    if (elementName.Equals("series")) dtRow["Category"] = reader.ReadString();
                                    if (elementName.Equals("readtime")) dtRow["ReadDate"] = reader.ReadString();
                                    if (elementName.Equals("publisher")) dtRow["Publisher"] = reader.ReadString();
                                    if (elementName.Equals("publishdate")) dtRow["PublishedDate"] = reader.ReadString();
                                    if (elementName.Equals("isbn")) dtRow["ISBN"] = reader.ReadString();
                                    if (elementName.Equals("rights")) dtRow["Copyright"] = reader.ReadString();
                                    if (elementName.Equals("drm")) dtRow["drm"] = reader.ReadString();
                                    if (elementName.Equals("image"))
                                    {
                                        // GetAttribute(0) returns the value of the first
                                        // attribute, not its name. The cover path is taken only
                                        // when that value reads "path" in any letter case.
                                        if (reader.GetAttribute(0).ToLower().Equals("path"))
                                        {
                                            string strValue = reader.ReadString();
                                            // Removes the volume prefixes without putting a drive
                                            // in their place. For example, "internal:/Books/c.jpg"
                                            // becomes "\Books\c.jpg", unlike the row paths, which
                                            // start with a drive.
                                            strValue = strValue.Replace("internal:", "");
                                            strValue = strValue.Replace("external:", "");
                                            strValue = strValue.Replace("/", "\\");
                                            dtRow["CoverPath"] = strValue;
                                        }
                                    }
                                }

                                break;

                            case System.Xml.XmlNodeType.EndElement:
                                if (elementName.Equals("mediaitem"))
                                {
                                    // A row whose ReadDate is still empty when its item closes
                                    // gets the not-read text. The notification is raised once per
                                    // item, so the view refreshes while parsing is still going on.
                                    if (dtRow != null && dtRow["ReadDate"].ToString() == string.Empty) dtRow["ReadDate"] = Res.MSG_Ebook_NoRead;

                                    OnPropertyChanged("ItemsTable");
                                }
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                    // The rethrow keeps the original stack, and the finally block below still runs
                    // first.
                    throw;
                }
                finally
                {
                    // bRefresh is cleared before the pass, so the download-folder metadata is
                    // applied once each time the flag is set, after the rows from this reply are
                    // in place.
                    if ((EBookDownloadFolderMetaList.Count > 0) && bRefresh)
                    {
                        bRefresh = false;
                        UpdateDBTableForDownloadFolder();
                    }
                }
            }
        }

        #endregion

        #region List View Help

        #region Commands
        /// <summary>
        /// Created on first access and then reused. CanExecute is always true.
        /// </summary>
        public System.Windows.Input.ICommand ItemSelectionChangedCommand
        {
            get
            {
                if (_itemSelectionChangedCommand == null)
                {
                    _itemSelectionChangedCommand = new RelayCommand(param => ItemSelectionChangedCommand_Execute(param), param => true);
                }

                return _itemSelectionChangedCommand;
            }
        }

        /// <summary>
        /// Works out IsAllSelected from the list view that raised the event. An empty list clears
        /// it, a selection covering every item sets it, and a partial selection clears it only if
        /// it was set. SelectedItems then takes the view's selection. SetContentsInfo runs for any
        /// non-null sender, even when the sender is not a selection event.
        /// </summary>
        public virtual void ItemSelectionChangedCommand_Execute(object sender)
        {
            // Nothing to do?
            if (sender == null)
                return;

            lock (this)
            {
                var args = sender as SelectionChangedEventArgs;
                if (args != null)
                {
                    var listView = args.OriginalSource as MultiDragListView;
                    if (listView != null)
                    {
                        // Check Empty List
                        if (listView.Items != null)
                        {
                            if (listView.Items.Count == 0)
                            {
                                IsAllSelected = false;
                            }
                            else
                            {
                                // Check IsAllSelected
                                if (listView.SelectedItems != null)
                                {
                                    if (listView.Items.Count == listView.SelectedItems.Count)
                                    {
                                        IsAllSelected = true;
                                    }
                                    else
                                    {
                                        // The write happens only when the flag is true, so a
                                        // partial selection does not raise a redundant change
                                        // notification.
                                        if (IsAllSelected == true)
                                        {
                                            IsAllSelected = false;
                                        }
                                    }
                                }
                            }
                        }

                        IList list = listView.SelectedItems;
                        SelectedItems = list;
                    }
                    else
                    {
                        IList list = sender as IList;
                        SelectedItems = list;
                    }
                }
            }

            // Called outside the lock, after SelectedItems and IsAllSelected have been updated.
            SetContentsInfo();
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsAllSelected
        {
            get
            {
                return _isAllSelected;
            }
            set
            {
                _isAllSelected = value;
                OnPropertyChanged("IsAllSelected");
            }
        }

        #endregion Commands

        #region Set Contents Info.

        /// <summary>
        /// Empty by default. ItemSelectionChangedCommand_Execute calls it after each selection
        /// change, so an override can refresh its summary there.
        /// </summary>
        public virtual void SetContentsInfo()
        {
        }

        #endregion // Set Contents Info.

        public virtual void ViewChangeByConnectionMode()
        { 
            // nothing to do
        }

        #endregion // List View Help

        #region Playlist Help

        /// <summary>
        /// Photo albums, and plugins that keep no playlists, expose no playlist; other views give
        /// the plugin's selected playlist.
        /// </summary>
        public IPluginPlaylist SelectedPlaylist
        {
            get
            {
                if (this.Plugin.IsDispose)
                    return null;
                if (MyContentsType == EContentsType.PHOTO_ALBUM)
                    return null;
                if (this.Plugin is IPlaylistFramework)
                    return ((IPlaylistFramework)this.Plugin).SelectedPlaylist;
                else
                    return null;
            }
            set
            {
                if ((this.Plugin != null) && (this.Plugin.IsDispose == false))
                    ((IPlaylistFramework)this.Plugin).SelectedPlaylist = value;
            }
        }

        /// <summary>
        /// A plain pass-through over the _playedPlaylist field. It is not tied to the framework's selection.
        /// </summary>
        public IPluginPlaylist PlayedPlaylist
        {
            get { return _playedPlaylist; }
            set { _playedPlaylist = value; }
        }

        public virtual void InitPluginContextMenu()
        {
        }

        /// <summary>
        /// When a playlist is selected, clears the shown items, finds the playlist's item manager
        /// by name, and then either asks the device to list the items, which go to
        /// PlayListItemListingCallBack, or binds the cached items at once. In the USB accessory and
        /// UMS/MTP modes the call is ignored while an upload is running. SearchText is cleared on
        /// both selection and deselection, unless an early return or an exception comes first.
        /// </summary>
        public virtual void OnPlaylistSelected(IPluginPlaylist playlist, bool isSelected)
        {
            try
            {
                if (this.Plugin.IsDispose || DevInfo_Current == null)
                    return;
                if (ConMode == ConnectionMode.ABOVEGINGERBREADUSBACCESSARY
                    || ConMode == ConnectionMode.USBACCESSARY
                    || ConMode == ConnectionMode.UMS_MTP)
                {
                    if (DevInfo_Current.Parent.CheckWorking(DeviceOperation.UPLOAD))
                    {
                        return;
                    }
                }
                if (isSelected)
                {
                    // For List Update with empty list
                    if (_PlayListItemsTable != null)
                    {
                        // Clearing first leaves the view empty while the items load, and also when
                        // no manager is found for the name.
                        _PlayListItemsTable.Clear();
                    }

                    // Load list from the device
                    PlayListItemManager mgr = FindPlaylistItemMgr(playlist.Name, PlaylistFindType.Name);
                    if (mgr == null)
                        return;
                    // Check cached information

                    // CU Don't show loading animation if ecMode is CU
                    if (ConMode != ConnectionMode.WLAN
                        && ConMode != ConnectionMode.BLUETOOTH   //ecMode use
                        )
                    {
                        // The loading animation is not shown over WLAN or Bluetooth, so in those
                        // modes this flag stays unset.
                        _isPlaylistItmeListing = true;
                        ShowLoadingAnimation = true;
                    }

                    // When the manager needs an update, its cached items are cleared before the
                    // device listing starts, and the animation stays on until the listing
                    // completes. Otherwise the cached items are bound at once.
                    if (mgr.IsNeedUpdate)
                    {
                        //Clear Cache Table
                        mgr.iteminPlaylist.Clear();

                        // Listing from device
                        this.Plugin.DeviceHelper.ListPlaylistItem(
                            EContentsType.Playlist, playlist.Name, PlayListItemListingCallBack);
                    }
                    else
                    {
                        BindPlaylistItemtoTable(playlist.Name);

                        if (_isPlaylistItmeListing)
                        {
                            // Just to hide progress bar
                            _isPlaylistItmeListing = false;
                            ShowLoadingAnimation = false;
                        }
                        // Runs whether or not the flag was set, so the animation is also off after
                        // a cached bind over WLAN or Bluetooth.
                        ShowLoadingAnimation = false;
                    }
                }
                SearchText = string.Empty;
            }
            catch (Exception ex)
            {
                OBRARENLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// A null playlist is ignored. Otherwise the device helper is asked to delete the playlist
        /// by name, and the result goes to PlayListProcCallBack.
        /// </summary>
        public virtual void OnDeletePlaylist(IPluginPlaylist playlist)
        {
            if (this.Plugin.IsDispose || playlist == null)
                return;
            this.Plugin.DeviceHelper.DeletePlaylist(
                EContentsType.Playlist, playlist.Name, PlayListProcCallBack);
        }

        #endregion // Playlist Help

        #region OnClick

        /// <summary>
        /// Rebuilds the main menu for this view. While an upload is running and the host is not
        /// reading metadata, a listed, non-wireless view starts a wait timer with the loading
        /// animation. It then hides the four PC-side creation commands, shows device playlist
        /// creation labelled with the device name, binds the Edit and View commands, sets the view
        /// check marks and binds the sort commands. Any exception is logged, and the remaining
        /// steps are skipped.
        /// </summary>
        protected void SetMainMenuCommand(bool SetMemoryMenu)
        {
            try
            {
                if (this.Plugin.IsDispose || DevInfo_Current == null)
                    return;
                if (DevInfo_Current != null)
                {
                    if ((DevInfo_Current.Parent.CheckWorking(DeviceOperation.UPLOAD)) && (!this.Plugin.DeviceHost.IsGetMetaData))
                    {
                        if ((ConMode != ConnectionMode.BLUETOOTH) && (ConMode != ConnectionMode.WLAN) && (IsListed))
                        {
                            // CU
                            if (_timerWaitForNoOperation == null)
                            {
                                ShowLoadingAnimation = true;
                                // The timer is created only if none exists. The first tick runs
                                // tmWaitForNoOperation at once, and later ticks follow every 2000
                                // ms.
                                _timerWaitForNoOperation = new System.Threading.Timer(new System.Threading.TimerCallback(tmWaitForNoOperation), null, 0, 2000);
                            }
                        }
                    }
                    else
                    {
                        // Reached whenever no upload is running, or the host is reading metadata.
                        IsPLdeleting = false;
                    }
                }

                if (SetMemoryMenu)
                    this.SetMemoryMenu(false);

                StatusMessageOwner = true;

                this.Plugin.PluginHost.MainMenu.HideMenuCommand(Res.MNU_File, Res.MNU_NewMusicPlaylist);
                this.Plugin.PluginHost.MainMenu.HideMenuCommand(Res.MNU_File, Res.MNU_NewPhotoAlbum);
                this.Plugin.PluginHost.MainMenu.HideMenuCommand(Res.MNU_File, Res.MNU_NewSmartMusicPlaylist);
                this.Plugin.PluginHost.MainMenu.HideMenuCommand(Res.MNU_File, Res.MNU_NewVideoPlaylist);

                // File - Create playlist em
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_File, Res.MNU_DeviceCreateMusicPlayList, AddPlaylistCommand);
                this.Plugin.PluginHost.MainMenu.ShowMenuCommand(Res.MNU_File, Res.MNU_DeviceCreateMusicPlayList);
                // The resource text is used as a format string, so its placeholder receives
                // CheckedDeviceName and the label names the device.
                this.Plugin.PluginHost.MainMenu.ChangeDisplayMenuName(Res.MNU_File, Res.MNU_DeviceCreateMusicPlayList, string.Format(Res.MNU_DeviceCreateMusicPlayList, CheckedDeviceName));
                // Edit
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Edit, Res.MNU_Copy, CopyCommand);
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Edit, Res.MNU_Paste, PasteCommand);
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Edit, Res.MNU_Delete, DelFilesCommand);
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Edit, Res.MNU_SelectAll, SelecteAllCommand);
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Edit, Res.MNU_DeselectAll, DeSelectAllCommand);

                // View - List,Tumbnail Views
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_ListView, ShowListViewCommand);
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_ThumbnailView, ShowThumbnailViewCommand);

                // Set items isCheckable and isChecked
                MenuItem itemListView = this.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ListView);
                if (itemListView != null)
                {
                    itemListView.IsCheckable = true;
                    itemListView.IsChecked = true;
                }

                MenuItem itemThumbView = this.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ThumbnailView);
                if (itemThumbView != null)
                {
                    itemThumbView.IsCheckable = true;
                    itemThumbView.IsChecked = false;
                }

                // Sort
                MenuItem itemThumbnailSort = this.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ThumbnailSort);
                MenuItem itemIncreaseSort = this.Plugin.PluginHost.MainMenu.GetSubMenu(Res.MNU_SortIncrease, itemThumbnailSort);
                MenuItem itemDecreaseSort = this.Plugin.PluginHost.MainMenu.GetSubMenu(Res.MNU_SortDecrease, itemThumbnailSort);
                // Only the ascending and descending items are made checkable. Their checked state
                // is not set here.
                if (itemIncreaseSort != null)
                {
                    itemIncreaseSort.IsCheckable = true;
                }
                if (itemDecreaseSort != null)
                {
                    itemDecreaseSort.IsCheckable = true;
                }

                this.Plugin.PluginHost.MainMenu.SetMenuCommand(itemThumbnailSort, ThumbnailSortCommand);
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(itemIncreaseSort, ThumbnailIncreaseSortCommand);
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(itemDecreaseSort, ThumbnailDecreaseSortCommand);
            }
            catch (Exception ex)
            {
                OBRARENLogger.Log(ex.Message);
            }
        }

        #endregion // SetMainMenuCommand

        #region Thumbnail view

        /// <summary>
        /// Stores the choice, rebinds both view commands, and checks exactly one of the List and
        /// Thumbnail menu items to match it. If either item cannot be found, neither check mark
        /// changes.
        /// </summary>
        public virtual bool IsThumbnailViewSelected
        {
            get
            {
                return _isThumbnailViewSelected;
            }
            set
            {
                _isThumbnailViewSelected = value;

                // Make menu items check/uncheck
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_ListView, ShowListViewCommand);
                this.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_ThumbnailView, ShowThumbnailViewCommand);

                MenuItem itemListView = this.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ListView);
                MenuItem itemThumbView = this.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ThumbnailView);
                if ((itemListView != null)  && (itemThumbView != null))
                {
                    if (_isThumbnailViewSelected == false)
                    {
                        itemListView.IsChecked = true;
                        itemThumbView.IsChecked = false;
                    }
                    else
                    {
                        itemListView.IsChecked = false;
                        itemThumbView.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Created on first access and then reused. Whether it can run is decided by
        /// ShowThumbnailViewCommand_CanExecute.
        /// </summary>
        public ICommand ShowThumbnailViewCommand
        {
            get
            {
                if (this._showThumbnailViewCommand == null)
                {
                    this._showThumbnailViewCommand = new RelayCommand(param => ShowThumbnailViewCommand_Execute(param), param => ShowThumbnailViewCommand_CanExecute(param));
                }

                return this._showThumbnailViewCommand;
            }
        }
        
        #endregion // ShowThumbnailViewCommand
    }
}
