/*
 * Handles each playlist callback from the device during a BAT run. Per-operation statuses update
 * the local playlist collections and add lines to BATStringBuilder, while END statuses move the
 * batch counters. The flags isDeleteAllPlaylist, isFirstListPlaylist, isAddAllPlaylist and
 * isAddTolist are shared fields that the callback reads and resets. So are BATProgressCount,
 * BATSuccessCount and BATTotalCount, and a batch finishes through EndTest once progress reaches
 * the total. Errors and exceptions usually end the test at once, but inside a batch they count as
 * one finished operation. The file also declares small nested helper types and a Visibility
 * converter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Data;

using System.IO;

using GongSolutions.Wpf.DragDrop;

using Kies.MVVM;
using Kies.Common.Util;

using Kies.Interface.MainUI;
using Kies.Interface.Device;

using Kies.Interface.Framework;
using Kies.Interface.Multimedia;

using Kies.Interface.Util;
namespace Kies.Plugin.DeviceCommonLib
{
    public abstract partial class DeviceCommBaseVM : Kies.MVVM.ViewModelBase, IDropTarget, IDragSource, Kies.Interface.Util.IDropCallBackObject, Kies.Interface.Util.IDragInfoObject, Kies.Interface.MainUI.IShowLoadingAnimation, Kies.Interface.Multimedia.IViewProperties, Kies.Interface.Multimedia.IViewInWindowsExplorer
    {
        /// <summary>
        /// Returns false when the plugin is disposed, on any error or exception, and for a created
        /// playlist whose path has no extension; every other path returns true.
        /// </summary>
        bool BATPlayListCallBack(CallbackInfo info)
        {
            try
            {
                // A disposed plugin ends the test at once, before info is examined, whatever batch
                // is running.
                if (Plugin.IsDispose)
                {
                    this.BATStringBuilder.Append("Fail - Remove Device.\n");
                    this.EndTest(BATErrorCode.Unknown_Error, this.BATStringBuilder.ToString());
                    return false;
                }

                if (info.Error == CallError.None)
                {
                    if (info.Status == CallStatus.DELETE_PLAYLIST_OK)
                    {
                        // In delete-all, success is counted here for each deleted playlist while
                        // progress is counted on END, so the two match only if every delete
                        // reported this status.
                        BATSuccessCount++;

                        // The name is the file name without extension, e.g. "Road.m3u" gives
                        // "Road", and it keys both removals below.
                        string PlaylistName = Path.GetFileNameWithoutExtension(info.FileInfo.Path);
                        PlaylistList.Remove(FindPluginPlaylist(PlaylistName));
                        this.PlaylistItemMgr.Remove(FindPlaylistItemMgr(PlaylistName, PlaylistFindType.Name));
                        PlaylistMenuItems = null;
                        this.BATStringBuilder.Append("Delete Playlist - " + PlaylistName + "\n");
                        THNRLogger.Log("Delete PlayList", LOG_LEVEL.INFO);

                    }//Delete playlist success
                    else if (info.Status == CallStatus.CREATE_PLAYLIST_OK)
                    {
                        // A path without an extension returns false before anything is added, and
                        // no EndTest is called for it.
                        if (String.IsNullOrEmpty(Path.GetExtension(info.FileInfo.Path))) { return false; }

                        string PlaylistName = Path.GetFileNameWithoutExtension(info.FileInfo.Path);
                        AddToPlayListTable(info.FileInfo.Path, EPlaylistType.MTP_ITEM);

                        // The table entry takes its name from the path, as PlaylistName does, so
                        // a name such as "a.b" from "a.b.m3u" is the same in both.
                        PlayListItemManager PlayListMgr = new PlayListItemManager(PlaylistName, info.FileInfo.ObjectID, info.FileInfo.PUOID);
                        PlaylistItemMgr.Add(PlayListMgr);
                        this.BATStringBuilder.Append("Create Playlist - " + PlaylistName + "\n");
                        THNRLogger.Log("Create PlayList", LOG_LEVEL.INFO);

                    }//Create playlist
                    else if (info.Status == CallStatus.PLAYLIST_FILE_INFO_OK)
                    {
                        // An empty path skips the item, yet the callback still returns true.
                        if (!string.IsNullOrEmpty(info.FileInfo.Path))
                        {
                            AddtoPlayList(info.FileInfo.Path, info.FileInfo.ObjectID, info.FileInfo.PUOID, CallStatus.PLAYLIST_FILE_INFO_OK);
                        }
                    }//Add To playlist
                    else if (info.Status == CallStatus.INSERT_PLAYLIST_ITEM_OK)
                    {

                    }//Insert Playlist item Success
                    else if (info.Status == CallStatus.END)
                    {
                        // The flags are checked in this order and only the first one set is
                        // handled; with none set, the single operation ends the test as a success.
                        if (isDeleteAllPlaylist)
                        {
                            BATProgressCount++;
                            // The batch ends only once END or an error has arrived for every
                            // operation, e.g. a total of 3 needs progress 3.
                            if (BATProgressCount == BATTotalCount)
                            {
                                // Example: 3 playlists with one DELETE_PLAYLIST_OK missing gives
                                // success 2 of 3 and a failing result.
                                if (BATSuccessCount == BATTotalCount)
                                {
                                    this.BATStringBuilder.Append("Success - Delete All Playlist\n");
                                    this.EndTest(BATErrorCode.None, this.BATStringBuilder.ToString());
                                }
                                else
                                {
                                    this.BATStringBuilder.Append("Fail - Delete All Playlist\n");
                                    this.EndTest(BATErrorCode.Unknown_Error, this.BATStringBuilder.ToString());
                                }
                                // Clearing the flag lets later END callbacks fall through to the
                                // next check in order.
                                isDeleteAllPlaylist = false;
                            }
                        }
                        else if (isFirstListPlaylist)
                        {
                            // A first listing only releases any wait on _waitListPlaylistEvent and
                            // reports no result to the test.
                            isFirstListPlaylist = false;
                            _waitListPlaylistEvent.Set();
                        }
                        else if (isAddAllPlaylist)
                        {
                            // Both counters rise on each END, so success lags progress only
                            // through the error branch: a total of 3 with one error gives progress
                            // 3, success 2 and a failing result.
                            BATProgressCount++;
                            BATSuccessCount++;
                            if (BATProgressCount == BATTotalCount)
                            {
                                if (BATSuccessCount == BATTotalCount)
                                {
                                    this.BATStringBuilder.Append("Success - Add All Playlist\n");
                                    this.EndTest(BATErrorCode.None, this.BATStringBuilder.ToString());
                                }
                                else
                                {
                                    this.BATStringBuilder.Append("Fail - Add All Playlist\n");
                                    this.EndTest(BATErrorCode.Unknown_Error, this.BATStringBuilder.ToString());
                                }
                                isAddAllPlaylist = false;
                            }
                        }
                        else if (isAddTolist)
                        {
                            // Counts the same way as add-all, but the finished result adds no
                            // summary line to the log.
                            BATProgressCount++;
                            BATSuccessCount++;
                            if (BATProgressCount == BATTotalCount)
                            {
                                if (BATSuccessCount == BATTotalCount) { this.EndTest(BATErrorCode.None, this.BATStringBuilder.ToString()); }
                                else { this.EndTest(BATErrorCode.Unknown_Error, this.BATStringBuilder.ToString()); }
                                isAddTolist = false;
                            }
                        }
                        else
                        {
                            this.BATStringBuilder.Append("Success\n");
                            this.EndTest(BATErrorCode.None, this.BATStringBuilder.ToString());
                        }
                    }//End
                }
                else
                {
                    // In a batch, an error counts as one finished operation without a success.
                    // Only when it is the last one is its message appended and the test ended, so
                    // earlier error texts reach only THNRLogger.
                    if (isDeleteAllPlaylist || isAddAllPlaylist || isAddTolist)
                    {
                        BATProgressCount++;
                        if (BATProgressCount == BATTotalCount)
                        {
                            this.BATStringBuilder.Append("Fail - " + info.ErrorMessage + "\n");
                            this.EndTest(BATErrorCode.Unknown_Error, this.BATStringBuilder.ToString());

                            // All three batch flags are cleared here.
                            isDeleteAllPlaylist = false;
                            isAddAllPlaylist = false;
                            isAddTolist = false;
                        }
                    }
                    else
                    {
                        // Outside a batch, any error ends the test immediately.
                        this.BATStringBuilder.Append("Fail - " + info.ErrorMessage + "\n");
                        this.EndTest(BATErrorCode.Unknown_Error, this.BATStringBuilder.ToString());
                    }
                    THNRLogger.Log(info.ErrorMessage, LOG_LEVEL.ERR);

                    return false;
                }
            }
            catch (Exception e)
            {
                // During delete-all an exception advances progress and ends the test as failed
                // only when the last operation arrives.
                if (isDeleteAllPlaylist)
                {
                    BATProgressCount++;
                    if (BATProgressCount == BATTotalCount)
                    {
                        this.BATStringBuilder.Append("Fail - Delete All Playlist\n");
                        this.EndTest(BATErrorCode.Unknown_Error, this.BATStringBuilder.ToString());
                        isDeleteAllPlaylist = false;
                    }
                }
                else
                {
                    // Outside delete-all, including add-all and add-to-list batches, an exception
                    // ends the test immediately with its message.
                    this.BATStringBuilder.Append("Fail - " + e.Message + "\n");
                    // As in the other failure paths, the test result holds the accumulated
                    // BATStringBuilder log.
                    this.EndTest(BATErrorCode.Unknown_Error, this.BATStringBuilder.ToString());
                }
                THNRLogger.Log(e.Message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Pairs a description with an extension; the constructor takes the description first, and
        /// both are read-only afterwards.
        /// </summary>
        public class fileFilter
        {
            public string Ext { get; private set; }
            public string Desc { get; private set; }

            public fileFilter(string desc, string ext)
            {
                this.Desc = desc;
                this.Ext = ext;
            }
        }

        /// <summary>
        /// Unknown is the zero default; the others follow as 1, 2 and 3.
        /// </summary>
        public enum PerformanceType
        {
            Unknown = 0,
            PC2Device,
            Device2PC,
            Delete,
        }

        protected delegate void NoParamTimerDelegete();
        protected delegate void RenewDelegete(object obj);

        private delegate void DataThreadProcDelegate(string strFilePos, IDeviceConnectionInfo _connMode, DataRow dtRow, CallStatus status);

        protected enum ManagerType
        {
            Null = 0,
            Photo,
            Video,
            Music,
            Podcast
        }

        /// <summary>
        /// The three non-None values mirror the identifiers a PlayListItemManager stores; the
        /// delete branch above uses Name to find a manager.
        /// </summary>
        public enum PlaylistFindType
        {
            None = 0, Name, ObjectID, PUOID
        }

        private delegate void PlayListhreadProcDelegate(string PlayListName);
    }

    /// <summary>
    /// Its Convert unboxes the bound value as a Visibility, so the source must already hold one.
    /// </summary>
    public class StepVisibilityConverter : IValueConverter
    {
        #region Converter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing throws InvalidCastException for a value that is not a Visibility and
            // NullReferenceException for null.
            return (System.Windows.Visibility)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Ignores its input and always yields an empty string.
            return "";
        }

        #endregion
    }
}
