/*
 * Fills the view model's item list from the device and keeps it in step with later device changes.
 * Timer callbacks poll until the present memories report a usable size, or drive or modem
 * readiness, then dispose _timerListLoad and queue ListAllFiles on the UI dispatcher for each
 * memory; _listCount records how many listings were sent. SetColumnSet builds ItemsTable, keyed by
 * FilePath and Position, and subscribes the device-center handlers. Those handlers route direct
 * create, update and delete events into row edits, file-cache changes and playlist-tree changes.
 * Small helpers convert memory types to and from short strings and escape values for
 * DataTable.Select filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Threading;

using Kies.Common.Util;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.Interface.Util;
using Kies.MVVM;

using GongSolutions.Wpf.DragDrop;

using File = System.IO.File;
using Path = System.IO.Path;

namespace Kies.Plugin.DeviceCommonLib
{
	public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer
	{
		/// <summary>
		/// Timer callback that waits until every present memory reports a positive total size, then
		/// disposes the timer and lists each memory on the UI thread. A size of -1 disposes the
		/// timer without listing anything. Zero or any other non-positive size just returns, so the
		/// next tick tries again. With both internal and external present, both sizes must be
		/// positive: sizes of 64 and 0 retry on the next tick.
		/// </summary>
		private void tmListLoadWM(object obj)
		{
			try
			{
				// A tick arriving after the plugin is disposed returns before touching any device
				// state.
				if (Plugin.IsDispose)
					return;

				if (DevInfo_Internal != null && DevInfo_External != null)
				{
					Plugin.DeviceHelper.GetMemorySize(DevInfo_Internal, ref _inTotalSize, ref _inFreeSzie);
					Plugin.DeviceHelper.GetMemorySize(DevInfo_External, ref _exTotalSize, ref _exFreeSzie);
					if (_inTotalSize <= 0 || _exTotalSize <= 0)
					{
						if (_inTotalSize == -1 || _exTotalSize == -1)
							_timerListLoad.Dispose();
						return;
					}
					_timerListLoad.Dispose();

					// Reset here; the queued action adds one after each ListAllFiles call. With
					// internal, second internal and external memories present, it ends at 3.
					_listCount = 0;
					// BeginInvoke only queues the listing. The DeviceHelper null check is
					// therefore repeated inside the action, for the moment it actually runs on the
					// UI thread.
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						if (Plugin.DeviceHelper == null)
							return;

						// Every listing shares Callback_ListProgress as its progress callback.
						Plugin.DeviceHelper.ListAllFiles(DevInfo_Internal, MyContentsType, new ExecCallback(Callback_ListProgress));
						_listCount++;
						if (DevInfo_Internal_2 != null)
						{
							Plugin.DeviceHelper.ListAllFiles(DevInfo_Internal_2, MyContentsType, new ExecCallback(Callback_ListProgress));
							_listCount++;
						}
						if (DevInfo_Internal_3 != null)
						{
							Plugin.DeviceHelper.ListAllFiles(DevInfo_Internal_3, MyContentsType, new ExecCallback(Callback_ListProgress));
							_listCount++;
						}
						Plugin.DeviceHelper.ListAllFiles(DevInfo_External, MyContentsType, new ExecCallback(Callback_ListProgress));
						_listCount++;
					}));
				}
				else if (DevInfo_Internal != null)
				{
					Plugin.DeviceHelper.GetMemorySize(DevInfo_Internal, ref _inTotalSize, ref _inFreeSzie);
					if (_inTotalSize <= 0)
					{
						if (_inTotalSize == -1)
							_timerListLoad.Dispose();
						return;
					}
					_timerListLoad.Dispose();

					_listCount = 0;
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						if (Plugin.DeviceHelper == null)
							return;

						Plugin.DeviceHelper.ListAllFiles(DevInfo_Internal, MyContentsType, new ExecCallback(Callback_ListProgress));
						_listCount++;
						if (DevInfo_Internal_2 != null)
						{
							Plugin.DeviceHelper.ListAllFiles(DevInfo_Internal_2, MyContentsType, new ExecCallback(Callback_ListProgress));
							_listCount++;
						}
						if (DevInfo_Internal_3 != null)
						{
							Plugin.DeviceHelper.ListAllFiles(DevInfo_Internal_3, MyContentsType, new ExecCallback(Callback_ListProgress));
							_listCount++;
						}
					}));
				}
				else if (DevInfo_External != null)
				{
					Plugin.DeviceHelper.GetMemorySize(DevInfo_External, ref _exTotalSize, ref _exFreeSzie);
					if (_exTotalSize <= 0)
					{
						if (_exTotalSize == -1)
							_timerListLoad.Dispose();
						return;
					}
					_timerListLoad.Dispose();

					_listCount = 0;
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						if (Plugin.DeviceHelper == null)
							return;

						Plugin.DeviceHelper.ListAllFiles(DevInfo_External, MyContentsType, new ExecCallback(Callback_ListProgress));
						_listCount++;
					}));
				}
				else
				{
					// With no memory connected, the view is marked as listed at once and the
					// loading animation is turned off.
					SetStatusOfListed();
					ShowLoadingAnimation = false;
				}
			}
			catch (Exception ex)
			{
				THNRLogger.Log("tmListLoadWM Exception - " + ex.Message);
			}
		}

		/// <summary>
		/// Timer callback that decides, by connection mode, when the memories can be listed. In
		/// Modem mode it waits for the host's IsModemListing flag, in MassStorageClass mode for
		/// every present drive to be ready, and otherwise for positive memory sizes as tmListLoadWM
		/// does. The state object is read as a string and passed on as isRefresh, so any non-string
		/// state becomes null.
		/// </summary>
		private void tmListLoad(object obj)
		{
			try
			{
				if (Plugin.IsDispose)
					return;

				// Ringtone lists use only DevInfo_Ringtone, and the timer keeps ticking until it
				// exists. IsListed is set before ListAllFiles is sent, and _listCount is not used
				// on this path.
				if (MyContentsType == EContentsType.Ringtone)
				{
					if (DevInfo_Ringtone != null)
					{
						_timerListLoad.Dispose();
						Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
						{
							if (Plugin.DeviceHelper != null)
							{
								IsListed = true;
								Plugin.DeviceHelper.ListAllFiles(DevInfo_Ringtone, MyContentsType, new ExecCallback(Callback_ListProgress));
							}
						}));
					}
					return;
				}

				string isRefresh = obj as string;

				if (DevInfo_Internal != null && DevInfo_External != null)
				{
					if (ConMode == ConnectionMode.Modem)
					{
						if (!Plugin.DeviceHost.IsModemListing)
							return;
						_timerListLoad.Dispose();
					}
					else if (ConMode == ConnectionMode.MassStorageClass)
					{
						// Both drives must be ready; if either is not, the tick returns and the
						// next tick checks again.
						if (!(Plugin.DeviceHelper.IsDriveReady(DevInfo_Internal) && Plugin.DeviceHelper.IsDriveReady(DevInfo_External)))
							return;
						_timerListLoad.Dispose();
					}
					else
					{
						Plugin.DeviceHelper.GetMemorySize(DevInfo_Internal, ref _inTotalSize, ref _inFreeSzie);
						Plugin.DeviceHelper.GetMemorySize(DevInfo_External, ref _exTotalSize, ref _exFreeSzie);
						if (_inTotalSize <= 0 || _exTotalSize <= 0)
						{
							if (_inTotalSize == -1 || _exTotalSize == -1)
								_timerListLoad.Dispose();
							return;
						}
						_timerListLoad.Dispose();
					}

					_listCount = 0;
					// The chosen List*MemoryFiles method runs on the UI thread and counts the
					// listings it sends itself.
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ListAllMemoryFiles(isRefresh)));
				}
				else if (DevInfo_Internal != null)
				{
					if (ConMode == ConnectionMode.Modem)
					{
						if (!Plugin.DeviceHost.IsModemListing)
							return;
						_timerListLoad.Dispose();
					}
					else if (ConMode == ConnectionMode.MassStorageClass)
					{
						if (!Plugin.DeviceHelper.IsDriveReady(DevInfo_Internal))
							return;
						_timerListLoad.Dispose();
					}
					else
					{
						Plugin.DeviceHelper.GetMemorySize(DevInfo_Internal, ref _inTotalSize, ref _inFreeSzie);
						if (_inTotalSize <= 0)
						{
							if (_inTotalSize == -1)
								_timerListLoad.Dispose();
							return;
						}
						_timerListLoad.Dispose();
					}

					_listCount = 0;
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ListInternalMemoryFiles(isRefresh)));
				}
				else if (DevInfo_External != null)
				{
					if (ConMode == ConnectionMode.Modem)
					{
						if (!Plugin.DeviceHost.IsModemListing)
							return;
						_timerListLoad.Dispose();
					}
					else if (ConMode == ConnectionMode.MassStorageClass)
					{
						if (!Plugin.DeviceHelper.IsDriveReady(DevInfo_External))
							return;
						_timerListLoad.Dispose();
					}
					else
					{
						Plugin.DeviceHelper.GetMemorySize(DevInfo_External, ref _exTotalSize, ref _exFreeSzie);
						if (_exTotalSize <= 0)
						{
							if (_exTotalSize == -1)
								_timerListLoad.Dispose();
							return;
						}
						_timerListLoad.Dispose();
					}

					_listCount = 0;
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ListExternalMemoryFiles(isRefresh)));
				}
				else
				{
					SetStatusOfListed();
					ShowLoadingAnimation = false;
				}
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		private void ListAllMemoryFiles(string isRefresh)
		{
			// Passes all four memory slots; ListMemoryFiles skips any that are null.
			ListMemoryFiles(isRefresh, DevInfo_Internal, DevInfo_Internal_2, DevInfo_Internal_3, DevInfo_External);
		}

		private void ListInternalMemoryFiles(string isRefresh)
		{
			// Internal slots only, including the second and third internal memories when they are
			// present.
			ListMemoryFiles(isRefresh, DevInfo_Internal, DevInfo_Internal_2, DevInfo_Internal_3);
		}

		private void ListExternalMemoryFiles(string isRefresh)
		{
			ListMemoryFiles(isRefresh, DevInfo_External);
		}

		/// <summary>
		/// Lists the given memories as tmListLoadWM does: one ListAllFiles per present memory, each
		/// counted in _listCount before it is sent, so the callback that ends the last one turns the
		/// loading state off. A refresh (state "Refresh") also lists the music playlists again,
		/// because RefreshList cleared them (InitListFlag) and lists them itself only from root.
		/// </summary>
		private void ListMemoryFiles(string isRefresh, params IDeviceConnectionInfo[] conInfos)
		{
			// Checked again here because this runs later, from the dispatcher queue.
			if (Plugin.IsDispose || Plugin.DeviceHelper == null)
				return;

			foreach (IDeviceConnectionInfo conInfo in conInfos)
			{
				if (conInfo == null)
					continue;
				_listCount++;
				Plugin.DeviceHelper.ListAllFiles(conInfo, MyContentsType, new ExecCallback(Callback_ListProgress));
			}

			// A null isRefresh, or any other value, skips the playlist relisting.
			if (isRefresh == "Refresh" && !Plugin.DeviceHost.IsListingFromRoot)
				ListPlayList();
		}

		private void SetStatusOfListed()
		{
			if (Plugin.IsDispose)
				return;

			// While the host lists from root, the listed state is reported to the host instead of
			// being set on this view.
			if (Plugin.DeviceHost.IsListingFromRoot)
				Plugin.DeviceHost.SetListedStatusofDevicePlugin();
			else
				IsListed = true;
		}

		/// <summary>
		/// Subscribes to device file events, addable connections and the device center's direct
		/// create, delete and update events, then builds ItemsTable's columns from MakeDataColumns.
		/// </summary>
		private void SetColumnSet()
		{
			if (Plugin.IsDispose)
				return;

			Plugin.DeviceHelper.FileEvent += new EventHandler<FileServiceEventArgs>(DeviceHelper_FileEvent);
			Plugin.DeviceHelper.Device.AddableConnectionEvent += new EventHandler(AddableConnection_Event);
			Plugin.PluginHost.DeviceCenter.OnDirectCreated += new DirectEventHandler(DeviceCenter_OnDirectCreated);
			Plugin.PluginHost.DeviceCenter.OnDirectDeleted += new DirectEventHandler(DeviceCenter_OnDirectDeleted);
			Plugin.PluginHost.DeviceCenter.OnDirectUpdated += new DirectEventHandler(DeviceCenter_OnDirectUpdated);

			foreach (string columnName in MakeDataColumns)
			{
				Type columnType;
				// Sizes, play state and pixel dimensions are stored as long, two flags as bool,
				// and cover and thumbnail images as byte arrays.
				if (columnName == "FileSize" || columnName == "PlayState" || columnName == "Width" || columnName == "Height")
				{
					columnType = typeof(long);
				}
				else if (columnName == "LinkError" || columnName == "IsListing")
				{
					columnType = typeof(bool);
				}
				else if (columnName == "Cover" || columnName == "Image" || columnName == "MusicThumbnail" || columnName == "VideoThumbnail")
				{
					columnType = typeof(byte[]);
				}
				else
				{
					// Any other name is added by name alone, which makes a string column.
					ItemsTable.Columns.Add(columnName);
					continue;
				}

				DataColumn column = new DataColumn(columnName, columnType);
				// New rows get PlayStates.UNKNOWN as their play state until one is set.
				if (columnName == "PlayState")
					column.DefaultValue = (int)PlayStates.UNKNOWN;
				ItemsTable.Columns.Add(column);
			}

			// The key is the pair FilePath and Position, so one path may appear once per memory.
			// OverlappedRow passes its values to Rows.Find in this same order.
			ItemsTable.PrimaryKey = new DataColumn[] { ItemsTable.Columns["FilePath"], ItemsTable.Columns["Position"] };
		}

		private void DeviceCenter_OnDirectDeleted(object sender, FileServiceEventArgs e)
		{
			if (Plugin.IsDispose)
				return;

			// Events whose connection belongs to another device's helper are ignored. The row is
			// then found by PUOID together with the position string of the event's connection.
			if (Plugin.PluginHost.DeviceCenter.GetDeviceHelper(e.FileInfo.ConInfo.Parent) != Plugin.DeviceHelper)
				return;

			string filter = string.Format("PUOID='{0}' AND Position='{1}'", EscapeFilterValue(e.FileInfo.PUOID), EscapeFilterValue(GetMemoryTypeByConn(e.FileInfo.ConInfo)));
			DataRow[] rows = ItemsTable.Select(filter);
			if (rows != null && rows.Length > 0)
			{
				// A running metadata load is stopped before the row is removed, and
				// NeedMTPPhotoMetadata is left true.
				if (PluginLoaded && ShowThumbnailStatusBar && !UserStoppedMetadataLoading)
				{
					UserStoppedMetadataLoading = true;
					StopMetaDataThread();
					if (!NeedMTPPhotoMetadata)
						NeedMTPPhotoMetadata = true;
				}

				// The cache delete needs a media type, which comes from the path stored in the
				// first matching row; an Unknown type deletes no cache entry.
				EMediaType mediaType = Plugin.DeviceHelper.RetrieveFileMediaType(rows[0]["FilePath"].ToString());
				if (mediaType != EMediaType.Unknown)
					Plugin.DeviceHelper.DeleteCacheFile(e.FileInfo, mediaType, CompareDuplicateCache.PUOID);

				FileEvent(e);
			}
			else if (MyContentsType == EContentsType.Music)
			{
				// When no row matched in a music view, the PUOID may belong to a playlist. That
				// playlist is removed at idle priority on the UI thread.
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => RemoveDeletedPlaylist(e)));
			}
		}

		private void DirectInsert(FileServiceEventArgs e, bool IsPlaylist, EMediaType eType)
		{
			// Returns when the cache already holds this file, so a repeated create event adds no
			// second row or cache entry.
			if (Plugin.DeviceHelper.CheckExistCache(e.FileInfo))
				return;

			if (IsPlaylist)
			{
				// Playlists are matched by file name without extension. For example, "Road.pla" in
				// any folder matches an existing playlist named Road and is not added.
				PlayListItemManager playlistManager = FindPlaylistItemMgr(Path.GetFileNameWithoutExtension(e.FileInfo.Path), PlaylistFindType.Name);
				// New playlists are added only while _listPlayList is set, and adding one also
				// ends the playlist-item loading state.
				if (playlistManager == null && _listPlayList)
				{
					AddtoPlayList(e.FileInfo.Path, e.FileInfo.ObjectID, e.FileInfo.PUOID, CallStatus.Success);
					_isPlaylistItmeListing = false;
					ShowLoadingAnimation = false;
				}
			}
			else
			{
				// Once the plugin is loaded, a new media file shows the thumbnail status bar and
				// stops any running metadata load.
				if (PluginLoaded)
				{
					if (!ShowThumbnailStatusBar)
						ShowThumbnailStatusBar = true;
					UserStoppedMetadataLoading = true;
					StopMetaDataThread();
					if (!NeedMTPPhotoMetadata)
						NeedMTPPhotoMetadata = true;
				}
				// The row event is raised before the file's cache entry is added.
				FileEvent(e);
				Plugin.DeviceHelper.AddCacheFile(e.FileInfo);
			}
		}

		private void DirectUpdate(FileServiceEventArgs e, bool IsPlaylist, EMediaType eType)
		{
			if (IsPlaylist)
			{
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => UpdateDirectPlaylist(e)));
				return;
			}

			// Rows are matched by ObjectID because the row's PUOID and path are the values about
			// to be replaced.
			string filter = string.Format("ObjectID = '{0}' ", EscapeFilterValue(e.FileInfo.ObjectID));
			DataRow[] rows = ItemsTable.Select(filter);
			// No match, or more than one, leaves both the table and the cache untouched.
			if (rows.Length != 1)
				return;

			// The old cache entry is rebuilt from the event data with the row's old PUOID.
			// DeleteCacheFile compares by that PUOID, so the stale entry is removed before the new
			// one is added.
			FileInfo_ previousFile = new FileInfo_(e.FileInfo.ConInfo, e.FileInfo.Path, rows[0]["PUOID"].ToString(), e.FileInfo.ObjectID, e.FileInfo.Size, e.FileInfo.CreatedTime, e.FileInfo.ModifiedTime, false);
			Plugin.DeviceHelper.DeleteCacheFile(previousFile, eType, CompareDuplicateCache.PUOID);

			DataRow row = rows[0];
			// BeginEdit and EndEdit apply the field changes as a single edit of the row.
			row.BeginEdit();
			row["PUOID"] = e.FileInfo.PUOID;
			row["FileName"] = Path.GetFileName(e.FileInfo.Path);
			row["FilePath"] = e.FileInfo.Path;
			if (MyContentsType == EContentsType.Photo || MyContentsType == EContentsType.Video)
				row["GroupingPath"] = e.FileInfo.ConInfo.DisplayVolumeName + e.FileInfo.Path;
			row.EndEdit();

			Plugin.DeviceHelper.AddCacheFile(e.FileInfo);
		}

		/// <summary>
		/// A deleted music file that is no row of the list may be a playlist. It is found by PUOID,
		/// since a delete event may carry no path, and removed from the tree and the item cache as
		/// after a playlist delete sent from this view (PlayListProcCallBack).
		/// </summary>
		private void RemoveDeletedPlaylist(FileServiceEventArgs e)
		{
			try
			{
				if (Plugin.IsDispose || PlaylistList == null)
					return;

				PlayListItemManager playlistManager = FindPlaylistItemMgr(e.FileInfo.PUOID, PlaylistFindType.PUOID);
				if (playlistManager == null)
					return;

				PlaylistList.Remove(FindPluginPlaylist(playlistManager.PlaylistName));
				PlaylistItemMgr.Remove(playlistManager);
				// PlaylistMenuItems is cleared and the selection reset, so nothing keeps showing
				// the removed playlist.
				PlaylistMenuItems = null;
				OnPlaylistSelected(null, false);
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// A playlist changed on the device keeps its ObjectID, as files do in DirectUpdate. Its
		/// tree entry and item cache take the new name, path and PUOID, and its items are listed
		/// again the next time it is selected.
		/// </summary>
		private void UpdateDirectPlaylist(FileServiceEventArgs e)
		{
			try
			{
				if (Plugin.IsDispose || PlaylistList == null)
					return;

				PlayListItemManager playlistManager = FindPlaylistItemMgr(e.FileInfo.ObjectID, PlaylistFindType.ObjectID);
				if (playlistManager == null)
					return;

				string playlistName = Path.GetFileNameWithoutExtension(e.FileInfo.Path);
				// The tree entry is looked up by the old name, so it must be found before
				// PlaylistName is overwritten below.
				PluginPlaylist playlist = FindPluginPlaylist(playlistManager.PlaylistName);
				if (playlist != null)
				{
					playlist.Name = playlistName;
					playlist.FullPath = e.FileInfo.Path;
				}
				playlistManager.PlaylistName = playlistName;
				playlistManager.PlaylistPUOID = e.FileInfo.PUOID;
				playlistManager.IsNeedUpdate = true;

				// Re-sorted because the new name can change the playlist's place in the order.
				PlaylistSort();
				PlaylistMenuItems = null;
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Sorts a direct create or update by this view's content type and passes it on. Events for
		/// other devices, other content types or other event modes are dropped.
		/// </summary>
		private void DirectInsertUpdate(FileServiceEventArgs e)
		{
			if (Plugin.IsDispose)
				return;

			if (Plugin.PluginHost.DeviceCenter.GetDeviceHelper(e.FileInfo.ConInfo.Parent) != Plugin.DeviceHelper)
				return;

			bool isPlaylist = false;
			bool isMyContent = false;
			EMediaType mediaType = Plugin.DeviceHelper.RetrieveFileMediaType(e.FileInfo.Path);

			// Each branch also checks MyContentsType. A file flagged both Image and Video
			// therefore counts in a photo view and in a video view.
			if ((mediaType & EMediaType.Image) == EMediaType.Image && MyContentsType == EContentsType.Photo)
			{
				isMyContent = true;
			}
			else if ((mediaType & EMediaType.Music) == EMediaType.Music && (mediaType & EMediaType.PLAYLIST) != EMediaType.PLAYLIST && MyContentsType == EContentsType.Music)
			{
				isMyContent = true;
			}
			else if ((mediaType & EMediaType.Video) == EMediaType.Video && MyContentsType == EContentsType.Video)
			{
				isMyContent = true;
			}
			else if (MyContentsType == EContentsType.Music && ((mediaType & EMediaType.PLAYLIST) == EMediaType.PLAYLIST || Path.GetExtension(e.FileInfo.Path).ToLower().Equals(".pla")))
			{
				// Music files with the PLAYLIST flag skip the music branch above and land here. A
				// .pla extension, in any letter case, counts as a playlist even when the media
				// type has neither flag.
				isPlaylist = true;
				isMyContent = true;
			}

			if (!isMyContent)
				return;

			// Only Created and Updated are handled here; deletes arrive through
			// DeviceCenter_OnDirectDeleted.
			if (e.EventMode == EventMode.Created)
				DirectInsert(e, isPlaylist, mediaType);
			else if (e.EventMode == EventMode.Updated)
				DirectUpdate(e, isPlaylist, mediaType);
		}

		private void AddableConnection_Event(object sender, EventArgs e)
		{
			// The list is rebuilt first. If the external memory then reports a non-zero total
			// size, its display name is taken and its open-state event is subscribed.
			RefreshList();
			UIUpdate = true;

			if (DevInfo_External != null)
			{
				long freeSize = 0;
				long totalSize = 0;
				Plugin.DeviceHelper.GetMemorySize(DevInfo_External, ref totalSize, ref freeSize);
				if (totalSize != 0)
				{
					ExternalMemoryDirveName = DevInfo_External.DisplayVolumeName;
					DevInfo_External.OpenStateEvent += new EventHandler<DeviceConnectionEventArgs>(DevInfo_External_OpenStateEvent);
				}
			}
		}

		private void DeviceCenter_OnDirectUpdated(object sender, FileServiceEventArgs e)
		{
			DirectInsertUpdate(e);
		}

		private void DeviceCenter_OnDirectCreated(object sender, FileServiceEventArgs e)
		{
			DirectInsertUpdate(e);
		}

		private bool CanExecuteDisable_Command()
		{
			// Commands that use this are enabled when one or more items are selected.
			return SelectedItems != null && SelectedItems.Count >= 1;
		}

		private string GetStringMemoryType(EMemoryType type)
		{
			// Any type not mapped below, such as Whole, gives an empty string.
			string memType = string.Empty;
			if (type == EMemoryType.Internal)
				memType = "in";
			else if (type == EMemoryType.Internal_Add2)
				memType = "in_2";
			else if (type == EMemoryType.Internal_Add3)
				memType = "in_3";
			else if (type == EMemoryType.External_Add1)
				memType = "out_add1";
			return memType;
		}

		protected EMemoryType GetMemoryType(string memType)
		{
			// Reverse of GetStringMemoryType, and case-insensitive: "IN_2" gives Internal_Add2.
			// Null, empty or unknown strings give Whole, so Whole round-trips through the empty
			// string.
			EMemoryType type = EMemoryType.Whole;
			if (!string.IsNullOrEmpty(memType))
			{
				string lowered = memType.ToLowerInvariant();
				if (lowered.Equals("in"))
					type = EMemoryType.Internal;
				else if (lowered.Equals("in_2"))
					type = EMemoryType.Internal_Add2;
				else if (lowered.Equals("in_3"))
					type = EMemoryType.Internal_Add3;
				else if (lowered.Equals("out_add1"))
					type = EMemoryType.External_Add1;
			}
			return type;
		}

		private void OverlappedRow(string MemType, string strFilePos)
		{
			// Values go in key order, FilePath then Position, so strFilePos is the path and
			// MemType the position. Nothing happens if no row has that key.
			DataRow row = ItemsTable.Rows.Find(new object[] { strFilePos, MemType });
			if (row != null)
				ItemsTable.Rows.Remove(row);
		}

		private void SendCRMLog(string[] strFilePos)
		{
			if (Plugin.IsDispose)
				return;

			// Records at most one ebook transfer action per format, however many files are passed.
			// Three .txt paths and one .EPUB path give one TXT action and one EPUB action, because
			// extensions are compared in upper case.
			bool hasEpub = false;
			bool hasText = false;
			foreach (string filePath in strFilePos)
			{
				string extension = new System.IO.FileInfo(filePath).Extension.ToUpper();
				if (extension == ".TXT")
					hasText = true;
				else if (extension == ".EPUB")
					hasEpub = true;
			}

			if (hasText)
				Plugin.PluginHost.CRMManager.AddAction(CRM_Category.Ebook, DEbookAction.Transfer, "TXT", true);
			if (hasEpub)
				Plugin.PluginHost.CRMManager.AddAction(CRM_Category.Ebook, DEbookAction.Transfer, "EPUB", true);
		}

		private static string EscapeFilterValue(object value)
		{
			// Doubles single quotes so a value can sit inside a quoted DataTable.Select literal:
			// it's becomes it''s, and null gives an empty string.
			return value == null ? string.Empty : value.ToString().Replace("'", "''");
		}
	}
}
