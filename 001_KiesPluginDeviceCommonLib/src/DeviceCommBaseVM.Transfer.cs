/*
 * Copies files onto the connected device and fills media list rows with metadata. Files come
 * either from a list of PC paths or from rows chosen in another device view by drag or by
 * clipboard paste. Selection state is exposed to the view through three change-notifying
 * properties. Metadata comes from parsed files or from a per-device store keyed by device ID, a
 * normalized device path and a memory position; GetPrefixDeviceFilePath builds that path the same
 * way for reads, writes and deletions. TransferToPCForThumbnail_CallBack handles each file copied
 * into the local thumbnail folder: it updates the matching ItemsTable row and the store, advances
 * _GetMetaDataFile and signals _waitMTPTransfer.
 */
using Kies.Common.Util;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia.Metadata;
using Kies.Interface.Util;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.Locale.Resources;
using Kies.MVVM;
using Kies.Plugin;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using GongSolutions.Wpf.DragDrop;

namespace Kies.Plugin.DeviceCommonLib
{
	public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, Kies.Interface.Multimedia.IViewProperties, Kies.Interface.Multimedia.IViewInWindowsExplorer
	{
		/// <summary>
		/// Starts a transfer into the current device. It takes the device-to-device path when
		/// IsDeviceToDeviceDrop or IsDeviceToDevicePaste is set, and otherwise sends the PC paths
		/// in strFilePos. Any exception is logged and swallowed, so the caller gets no failure
		/// signal.
		/// </summary>
		public void AddToList(string[] strFilePos)
		{
			try
			{
				// A disposed plugin does nothing, and the loading animation is left as it is.
				if (Plugin.IsDispose)
					return;
                // The animation is switched on here only for connection modes other than WLAN and
                // USB; in those two modes ShowLoadingAnimation keeps its current value.
                if (ConMode != ConnectionMode.WLAN
                  && ConMode != ConnectionMode.USB)
                {
                    ShowLoadingAnimation = true;
                }
				StopMetaDataThread();

				int sourceCnt  = 0;

				// For CRML content the requested paths are logged through SendCRMLog before either
				// branch runs, even if no transfer follows.
				if (MyContentsType == EContentsType.CRML)
				{
					SendCRMLog(strFilePos);
				}


				// The source selection and the four source connection infos come from the drag
				// source on a drop and from the clipboard manager on a paste; when both flags are
				// set, the drop source wins.
				if (IsDeviceToDeviceDrop || IsDeviceToDevicePaste)
				{
					System.Collections.IList selection	 = null;
					IDeviceConnectionInfo DevInfo_ToDevice_Internal		= null;
					IDeviceConnectionInfo DevInfo_ToDevice_Internal_2 = null;
					IDeviceConnectionInfo DevInfo_ToDevice_Internal_3 = null;
					IDeviceConnectionInfo DevInfo_ToDevice_External		= null;

					if(IsDeviceToDeviceDrop)
					{
						selection									= SourceConnectionInfo.CreateInstInfo.SelectedItems;
						DevInfo_ToDevice_Internal					= SourceConnectionInfo.CreateInstInfo.DevInfo_Internal;
						DevInfo_ToDevice_Internal_2					= SourceConnectionInfo.CreateInstInfo.DevInfo_Internal_2;
						DevInfo_ToDevice_Internal_3					= SourceConnectionInfo.CreateInstInfo.DevInfo_Internal_3;
						DevInfo_ToDevice_External					= SourceConnectionInfo.CreateInstInfo.DevInfo_External;
					}
					else
					{							
						selection									= this.Plugin.PluginHost.ClipboardManager.SelectedItems;
						DevInfo_ToDevice_Internal					= this.Plugin.PluginHost.ClipboardManager.DevInfo_Internal;
						DevInfo_ToDevice_Internal_2					= this.Plugin.PluginHost.ClipboardManager.DevInfo_Internal_2;
						DevInfo_ToDevice_Internal_3					= this.Plugin.PluginHost.ClipboardManager.DevInfo_Internal_3;
						DevInfo_ToDevice_External					= this.Plugin.PluginHost.ClipboardManager.DevInfo_External;
					}
					List<string>	   device_filePath_Internal			= new List<string>();
					List<string>	   device_filePath_Internal_2		= new List<string>();
					List<string>	   device_filePath_Internal_3		= new List<string>();
					List<string>	   device_filePath_External			= new List<string>();

					DataRowView  rowview = null;
					sourceCnt = selection.Count;

					// Rows are sorted into buckets by their Position column: "in", "in_2" and
					// "in_3" are internal memories, and any other value goes to external. Walking
					// backwards leaves each list in reverse selection order, e.g. A(in), B(ext),
					// C(in) gives internal [C, A] and external [B]. Every item must be a
					// DataRowView, or the null rowview throws into the outer catch.
					for(int index = selection.Count - 1; index >= 0; index --)
					{
						rowview = selection[index] as DataRowView;

						if (rowview.Row["Position"].ToString() == "in")
							device_filePath_Internal.Add(rowview.Row["FilePath"].ToString());
						else if (rowview.Row["Position"].ToString() == "in_2")
							device_filePath_Internal_2.Add(rowview.Row["FilePath"].ToString());
						else if (rowview.Row["Position"].ToString() == "in_3")
							device_filePath_Internal_3.Add(rowview.Row["FilePath"].ToString());
						else
							device_filePath_External.Add(rowview.Row["FilePath"].ToString());
					}

					// Each bucket is first passed through CheckSktFeaturePhoneMusicTransfer, which
					// may drop paths, and the list is replaced with what is left. A copy starts
					// only when paths remain.
					if (device_filePath_Internal.Count > 0)
					{

						string[] rFileList = CheckSktFeaturePhoneMusicTransfer(device_filePath_Internal.ToArray());
						device_filePath_Internal.Clear();
						device_filePath_Internal = rFileList.ToList();
						if (device_filePath_Internal.Count > 0)
						{
							// When the source memory equals DevInfo_Current, the files already sit
							// on this memory, so no copy is made and the animation is cleared
							// instead.
							if (!DevInfo_ToDevice_Internal.Equals(DevInfo_Current))
							{
                                if (ConMode != ConnectionMode.WLAN
                                  && ConMode != ConnectionMode.USB)
                                {
                                    ShowLoadingAnimation = true;
                                }
                            
							    // Each non-empty bucket gets its own TransferDeviceToDevice call
							    // with the same callback, so one AddToList call can start up to
							    // four transfers.
							    Plugin.DeviceHelper.TransferDeviceToDevice(DevInfo_ToDevice_Internal,
									device_filePath_Internal.ToArray(),
									DevInfo_Current,
									new ExecCallback(callback),
									true,
									true);
							}
							else
							{
								ShowLoadingAnimation = false;
							}
						}
					}
					// Device To Device Transfer
					if (device_filePath_Internal_2.Count > 0)
					{
						string[] rFileList = CheckSktFeaturePhoneMusicTransfer(device_filePath_Internal_2.ToArray());
						device_filePath_Internal_2.Clear();
						device_filePath_Internal_2 = rFileList.ToList();
						if (device_filePath_Internal_2.Count > 0)
						{
							if (!DevInfo_ToDevice_Internal_2.Equals(DevInfo_Current))
							{
                                if (ConMode != ConnectionMode.WLAN
                                  && ConMode != ConnectionMode.USB)
                                {
                                    ShowLoadingAnimation = true;
                                }
								Plugin.DeviceHelper.TransferDeviceToDevice(DevInfo_ToDevice_Internal_2,
									device_filePath_Internal_2.ToArray(),
									DevInfo_Current,
									new ExecCallback(callback),
									true,
									true);
							}
							else
							{
								ShowLoadingAnimation = false;
							}
						}
					}
					// Third internal memory, handled like the first two buckets.
					if (device_filePath_Internal_3.Count > 0)
					{
						string[] rFileList = CheckSktFeaturePhoneMusicTransfer(device_filePath_Internal_3.ToArray());
						device_filePath_Internal_3.Clear();
						device_filePath_Internal_3 = rFileList.ToList();
						if (device_filePath_Internal_3.Count > 0)
						{
							if (!DevInfo_ToDevice_Internal_3.Equals(DevInfo_Current))
							{
                                if (ConMode != ConnectionMode.WLAN
                                  && ConMode != ConnectionMode.USB)
                                {
                                    ShowLoadingAnimation = true;
                                }
								Plugin.DeviceHelper.TransferDeviceToDevice(DevInfo_ToDevice_Internal_3,
									device_filePath_Internal_3.ToArray(),
									DevInfo_Current,
									new ExecCallback(callback),
									true,
									true);
							}
							else
							{
								ShowLoadingAnimation = false;
							}
						}
					}
						// External Memory ...
					if (device_filePath_External.Count > 0)
					{
						// External memory bucket, handled like the internal ones.
						string[] rFileList = CheckSktFeaturePhoneMusicTransfer(device_filePath_External.ToArray());
						device_filePath_External.Clear();
						device_filePath_External = rFileList.ToList();
						if (device_filePath_External.Count > 0)
						{
							if(!DevInfo_ToDevice_External.Equals(DevInfo_Current))
							{
                                if (ConMode != ConnectionMode.WLAN
                                  && ConMode != ConnectionMode.USB)
                                {
                                    ShowLoadingAnimation = true;
                                }
							    Plugin.DeviceHelper.TransferDeviceToDevice(DevInfo_ToDevice_External,
								device_filePath_External.ToArray(),
								DevInfo_Current,
								new ExecCallback(callback),
								true,
								true);
							}
							else
							{
								ShowLoadingAnimation = false;
							}
						}
					}

					// Both flags are reset once the buckets are dispatched, so the next call
					// treats its input as PC paths unless a new drop or paste sets a flag again.
					// An exception earlier in this branch skips the reset.
					if (IsDeviceToDevicePaste)
						IsDeviceToDevicePaste = false;
					if (IsDeviceToDeviceDrop)
						IsDeviceToDeviceDrop = false;

					// All internal and external lists are checked here. After the filter, the
					// lists hold the remaining paths, and when all are empty the animation is
					// cleared before returning.
					if (device_filePath_Internal.Count == 0 && device_filePath_Internal_2.Count == 0
						&& device_filePath_Internal_3.Count == 0 && device_filePath_External.Count == 0)
					{
						ShowLoadingAnimation = false;
						return;
					}
				}
				else
				{	
					// feature phone music transfer restriction
					strFilePos = CheckSktFeaturePhoneMusicTransfer(strFilePos);
					sourceCnt = strFilePos.Length;

					// If the filter removed every path, the animation is cleared and nothing is
					// transferred.
					if (strFilePos.Length > 0)
					{
						// Performance tracking for the PC-to-device direction is recorded before
						// the transfer starts.
						SetPerformance(PerformanceType.PC2Device,true,false);
						string PlayListName = string.Empty;
						// With a playlist selected, its name is attached to the transfer
						// parameters. Both branches use the PC2Device and Override flags and
						// report through Callback_Progress.
						if (SelectedPlaylist != null)
						{
							if (SelectedPlaylist != null)
								PlayListName = SelectedPlaylist.Name;
							TransferDeviceASyncParam transferDevicePram = new TransferDeviceASyncParam(DevInfo_Current, strFilePos, new ExecCallback(Callback_Progress));
						  transferDevicePram.SetPlayListName(PlayListName);
						  Plugin.DeviceHelper.TransferToDevice(transferDevicePram, (TransferDeviceASyncFlag.PC2Device | TransferDeviceASyncFlag.Override));
						}
						else
						{
						  Plugin.DeviceHelper.TransferToDevice(new TransferDeviceASyncParam(DevInfo_Current, strFilePos, new ExecCallback(Callback_Progress)), (TransferDeviceASyncFlag.PC2Device | TransferDeviceASyncFlag.Override));
						}
					}
					else
					{
						ShowLoadingAnimation = false;
						return;
					}
				}
			}
			catch (Exception e)
			{
				// Only the message is logged, and the method returns normally.
				THNRLogger.Log(e.Message);
			}
		}

		/// <summary>
		/// Raises the change notification only when the new index differs.
		/// </summary>
		public virtual int SelectedIndex
		{
			get
			{
				return _selectedIndex;
			}
			set
			{
				if (_selectedIndex != value)
				{
					_selectedIndex = value;
					OnPropertyChanged("SelectedIndex");
				}
			}
		}

		/// <summary>
		/// OpenProperties is updated on every assignment, even an unchanged one: Visible when
		/// nothing is selected, Collapsed otherwise. The change notification fires only when the
		/// reference differs.
		/// </summary>
		public virtual object SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				if (value == null)
					OpenProperties = Visibility.Visible;
				else
					OpenProperties = Visibility.Collapsed;

				if (_selectedItem != value)
				{
					_selectedItem = value;
					OnPropertyChanged("SelectedItem");
				}
			}
		}

		/// <summary>
		/// Compares list references only, so assigning the same list instance after changing its
		/// contents raises no notification.
		/// </summary>
		public virtual IList SelectedItems
		{
			get
			{
				return _selectedItems;
			}
			set
			{
				if (_selectedItems != value)
				{
					_selectedItems = value;
					OnPropertyChanged("SelectedItems");
				}
			}
		}

		/// <summary>
		/// Returns null when the FilePath cell is DBNull or not a string, because of the "as" cast.
		/// </summary>
		protected String GetFilePath(DataRowView item)
		{
			string FilePath = item.Row["FilePath"] as string;
			return FilePath;
		}

		/// <summary>
		/// Same lookup for a bare DataRow, with the same null result for DBNull.
		/// </summary>
		protected String GetFilePath(DataRow item)
		{
			string FilePath = item["FilePath"] as string;
			return FilePath;
		}

		/// <summary>
		/// Key for the media store. It is the connected device's IMEI when the whole chain from
		/// Plugin to Device is non-null, and otherwise a fixed fallback string, so all rows stored
		/// without a device share one key.
		/// </summary>
		protected String DeviceID
		{
			get
			{
				if (Plugin != null && Plugin.DeviceHost!=null && Plugin.DeviceHost.DeviceHelper !=null && Plugin.DeviceHost.DeviceHelper.Device !=null)
				{
					return Plugin.DeviceHost.DeviceHelper.Device.IMEI.ToString();
				}
				return "QUAVILORMOBILETEST";
			}
		}

		/// <summary>
		/// Backup, Restore Mode => false // don't use because the DB info is deleted by backup process
		/// Wifi Mode => true // KIES3.0 >>Auto 
		/// Usb Mode => true // KIES2.0 >> fixed
		/// </summary>
		protected bool IsUseThumbnailDB
		{
			// Going by the code, this is true only for MassStorageClass, BLUETOOTH and
			// WirelessFileConnection; every other mode, USB and WLAN included, gets false.
			get
			{
                if (ConMode == ConnectionMode.MassStorageClass || ConMode == ConnectionMode.BLUETOOTH || ConMode == ConnectionMode.WirelessFileConnection)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Built lazily under the roaming ApplicationData folder with a fresh GUID as the last
		/// segment, then cached in _localThumbnailFolder, so later reads return the same path. If
		/// building the GUID name throws, a fixed folder name is used instead.
		/// </summary>
		protected String LocalThumbnailFolder
		{
			get
			{
				if (string.IsNullOrEmpty(_localThumbnailFolder))
				{
					try
					{
						_localThumbnailFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Quavilor\\SUABnR\\ThumbNail\\" + Guid.NewGuid().ToString();
					}
					catch (System.Exception exc)
					{
						THNRLogger.OutputDebugString("[jordan] Get GUID return error : " + exc.Message);
						_localThumbnailFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Quavilor\\SUABnR\\ThumbNail\\QuavilorMobile";
					}
				}
				return _localThumbnailFolder; 
			}
		}

		/// <summary>
		/// Removes a connection-specific prefix so the store key does not depend on the drive or
		/// mount. Other connection modes return the path unchanged.
		/// </summary>
		private string GetPrefixDeviceFilePath(string deviceFilePath, string deviceMemType)
		{
			string filePath = deviceFilePath;
			if (ConMode == ConnectionMode.USB)
			{
				IDeviceConnectionInfo drive = GetConnectionInfo(deviceMemType);
				if (drive != null)
				{
					// TrimStart removes any leading characters from the set, not the prefix as a
					// string. For drive "E:\" the set is {'E', ':'}, so "E:\Music\a.mp3" becomes
					// "\Music\a.mp3".
					filePath = deviceFilePath.TrimStart(drive.Drive.ToString().TrimEnd('\\').ToCharArray());
				}
			}
			else if (ConMode == ConnectionMode.MTP)
			{
				// The test is case-insensitive, but the cut always removes the first 16
				// characters. For example, "\External Memory\DCIM\a.jpg" becomes "\DCIM\a.jpg". A
				// path no longer than the marker stays unchanged.
				if (deviceFilePath.ToUpper().Contains("\\EXTERNAL MEMORY"))
				{
					int len = @"\External Memory".Length;
					if (deviceFilePath.Length > len)
					{
						filePath = deviceFilePath.Substring(len);
					}
					else
					{
						filePath = deviceFilePath;
					}
				}
			}
			return filePath;
		}

		/// <summary>
		/// Deletes the store entry keyed by DeviceID, the normalized path and Position. Does
		/// nothing when the host, the manager or the row is null.
		/// </summary>
		protected void DelDeviceMediaDBItem(DataRow dataRow)
		{ 
			if (Plugin.PluginHost != null && Plugin.PluginHost.DeviceMediaFileManager != null && dataRow != null)
			{
				string deviceFilePath = GetPrefixDeviceFilePath(dataRow["FilePath"].ToString(), dataRow["Position"].ToString());
				Plugin.PluginHost.DeviceMediaFileManager.DeleteDeviceMediaFileItem(DeviceID, deviceFilePath, dataRow["Position"].ToString());
			}
		}

		/// <summary>
		/// Copies parsed metadata into the list row according to the metadata subtype. Deleted and
		/// Detached rows are skipped, because writing their fields would throw. Any exception, such
		/// as a missing column, is swallowed, and the fields already assigned keep their new
		/// values.
		/// </summary>
		protected void SetMetaData(ref DataRow dataRow, MetadataBase metaData)
		{
			if (dataRow != null && metaData != null)
			{
				if (dataRow.RowState == DataRowState.Deleted || dataRow.RowState == DataRowState.Detached)
				{
					return;
				}
				try
				{
					if (metaData is AudioMetadata)
					{
						AudioMetadata audioMetaData = metaData as AudioMetadata;
						// With no title in the file, Title falls back to FileName, or to the file
						// name taken from FilePath when FileName is empty. A DBNull FileName is
						// not equal to String.Empty, so DBNull is copied.
						if (string.IsNullOrEmpty(audioMetaData.Title))
						{
							if (!dataRow["FileName"].Equals(String.Empty))
							{
								dataRow["Title"] = dataRow["FileName"];
							}
							else
							{
								dataRow["Title"] = Path.GetFileName(dataRow["FilePath"].ToString());
							}
						}
						else
						{
							dataRow["Title"] = audioMetaData.Title;
						}
						dataRow["Artist"] = audioMetaData.Artist;
						dataRow["Album"] = audioMetaData.Album;
						dataRow["Genre"] = audioMetaData.Genre;
						// PlayTime holds the formatted length, and OriPlayTime keeps the raw
						// Duration as text.
						dataRow["PlayTime"] = Util.GetPlayLength(audioMetaData.Duration);
						dataRow["OriPlayTime"] = audioMetaData.Duration.ToString();
						if (audioMetaData.AlbumArt != null)
						{
							dataRow["MusicThumbnail"] = audioMetaData.AlbumArt;
						}
					}
					else if (metaData is ImageMetadata)
					{
						ImageMetadata imgMetaData = metaData as ImageMetadata;
						dataRow["Image"] = imgMetaData.Image;
						// Size columns are set only when both sides are positive, e.g. 1920 and
						// 1080 give "1920 X 1080". DPI info "72" becomes "72dpi", and empty DPI
						// info leaves ImageDimmension alone.
						if (imgMetaData.Width > 0 && imgMetaData.Height > 0)
						{
							dataRow["Width"] = imgMetaData.Width;
							dataRow["Height"] = imgMetaData.Height;
							dataRow["Resolution"] =	string.Format("{0} X {1}", imgMetaData.Width, imgMetaData.Height);

							if (!string.IsNullOrEmpty(imgMetaData.ImageDPIInfo))
							{
								dataRow["ImageDimmension"] = string.Format("{0}dpi", imgMetaData.ImageDPIInfo);
							}
						}
						// ShootingDate is always overwritten, even with an empty value, while
						// DatePictured changes only when a date exists.
						dataRow["ShootingDate"] = imgMetaData.DatePictured;
						if (!string.IsNullOrEmpty(imgMetaData.DatePictured))
						{
							dataRow["DatePictured"] = imgMetaData.DatePictured;
						}
					}
					else if (metaData is VideoMetadata)
					{
						VideoMetadata vidMetaData = metaData as VideoMetadata;
						dataRow["PlayLength"] = Util.GetPlayLength(vidMetaData.Duration);
						dataRow["OriPlayTime"] = vidMetaData.Duration.ToString();
						if (vidMetaData.Width > 0 && vidMetaData.Height > 0)
						{
							dataRow["Width"]	   = vidMetaData.Width;
							dataRow["Height"]	   = vidMetaData.Height;
							dataRow["FileWidth"] =  string.Format("{0} X {1}", vidMetaData.Width, vidMetaData.Height);
						}
						if (vidMetaData.Thumbnail != null)
						{
							dataRow["VideoThumbnail"] = vidMetaData.Thumbnail;
						}
						// DateTime.MinValue counts as no date taken, so both date columns keep
						// their values.
						if (!vidMetaData.DateTaken.Equals(DateTime.MinValue))
						{
							dataRow["ShootingDate"] = vidMetaData.DateTaken.ToString();
							dataRow["DatePictured"] = vidMetaData.DateTaken.ToString();
						}
					}
					else if (metaData is EBookMetadata)
					{
						// E-book rows are marked with the localized not-read message, and
						// OriFileSize is formatted from the metadata's FileSize.
						EBookMetadata ebkMetaData = metaData as EBookMetadata;
						dataRow["OriFileSize"] = Util.GetFileSize(metaData.FileSize);
						dataRow["Title"]				= ebkMetaData.Title;
						dataRow["Author"]			= ebkMetaData.Author;
						dataRow["Category"]		= ebkMetaData.Category;
						dataRow["ReadDate"]		= Res.MSG_Ebook_NoRead;
						dataRow["Publisher"]		= ebkMetaData.Publisher;
						dataRow["PublishedDate"]	= ebkMetaData.PublishedDate;
						dataRow["Copyright"]		= ebkMetaData.Copyright;
						dataRow["ISBN"]			= ebkMetaData.ISBN;
						dataRow["DRM"]				= ebkMetaData.DRMProperty.ToString();
						dataRow["Cover"]			= ebkMetaData.BookCover;
					}
					else
					{
						return;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Stores thumbnail and metadata for audio, image and video only; other metadata types
		/// return without writing. A FileSize that ulong.Parse cannot read throws and is swallowed,
		/// so nothing is stored for that row.
		/// </summary>
		protected void SetMetaDataToDB(DataRow dataRow, MetadataBase metaData)
		{
			if (metaData != null)
			{
				try
				{
					DeviceMediaFileInfo deviceMediaFileInfo = new DeviceMediaFileInfo();
					deviceMediaFileInfo.DeviceSpecificID = this.DeviceID;
					deviceMediaFileInfo.fileSize = ulong.Parse(dataRow["FileSize"].ToString());
					deviceMediaFileInfo.DeviceMemType = dataRow["Position"].ToString();
					deviceMediaFileInfo.DeviceFilePath = this.GetPrefixDeviceFilePath(dataRow["FilePath"].ToString(), deviceMediaFileInfo.DeviceMemType);

					if (metaData is AudioMetadata)
					{
						AudioMetadata audioMetaData = metaData as AudioMetadata;
						deviceMediaFileInfo.Image = audioMetaData.AlbumArt;
					}
					else if (metaData is ImageMetadata)
					{
						ImageMetadata imgMetaData						= metaData as ImageMetadata;
						deviceMediaFileInfo.Image						= imgMetaData.Image;
						deviceMediaFileInfo.metaWidth					= imgMetaData.Width.ToString();
						deviceMediaFileInfo.metaHeight					= imgMetaData.Height.ToString();
						deviceMediaFileInfo.metaShootingDate			= imgMetaData.DatePictured;

						if (!string.IsNullOrEmpty(imgMetaData.ImageDPIInfo))
						{
							deviceMediaFileInfo.metaDimmension = string.Format("{0}dpi", imgMetaData.ImageDPIInfo);
						}
						
						// PC origin path and size are stored only when both values are present.
						string PC_filePath	= dataRow["PCFilePath"].ToString();
						string PC_fileSize	= dataRow["PCFileSize"].ToString();
						if (!string.IsNullOrEmpty(PC_filePath) && !string.IsNullOrEmpty(PC_fileSize))
						{
							deviceMediaFileInfo.PCFilePath = PC_filePath;
							deviceMediaFileInfo.PCFileSize = ulong.Parse(PC_fileSize);
						}
					}
					else if (metaData is VideoMetadata)
					{
						VideoMetadata Metadata = metaData as VideoMetadata;
						deviceMediaFileInfo.Image = Metadata.Thumbnail;
						deviceMediaFileInfo.metaWidth = Metadata.Width.ToString();
						deviceMediaFileInfo.metaHeight = Metadata.Height.ToString();
						deviceMediaFileInfo.metaDuration = Metadata.Duration.ToString();
						if (!Metadata.DateTaken.Equals(DateTime.MinValue))
						{
							deviceMediaFileInfo.metaShootingDate = Metadata.DateTaken.ToString();
						}
					}
					else
					{
						return;
					}
					Plugin.PluginHost.DeviceMediaFileManager.AddDeviceMediaFileItem(deviceMediaFileInfo);
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// Store lookup that uses the same normalized key as the writes. Returns null when the host
		/// or the manager is missing.
		/// </summary>
		protected DataRow GetDataRowFromDB(string deviceFilePath, string deviceMemType)
		{
			if (this.Plugin.PluginHost != null && this.Plugin.PluginHost.DeviceMediaFileManager != null)
			{
				string my_deviceFilePath = GetPrefixDeviceFilePath(deviceFilePath, deviceMemType);
				return this.Plugin.PluginHost.DeviceMediaFileManager.GetDataRowFromDB(this.DeviceID, my_deviceFilePath, deviceMemType);
			}
			return null;
		}

		/// <summary>
		/// Fills dataRow from a cached table. It first tries Rows.Find, which needs a primary key
		/// whose columns are in DeviceID, path, position order. It then falls back to a filter on
		/// path and memory type without DeviceID.
		/// </summary>
		private bool GetMetaDataFromDB(DataTable dataTable, ref DataRow dataRow)
		{
			bool ret = false;
			try
			{
				if (dataTable != null && dataTable.Rows.Count > 0 && dataRow != null)
				{
					string deviceFilePath = GetPrefixDeviceFilePath(dataRow["FilePath"].ToString(), dataRow["Position"].ToString());

					DataRow df_Row = null;

					if (dataTable.PrimaryKey.Length > 0)
					{
						df_Row = dataTable.Rows.Find(new object[] { this.DeviceID, deviceFilePath, dataRow["Position"].ToString() });
					}
					if (df_Row == null)
					{
						// Single quotes are doubled for the filter literal, e.g. a path containing
						// O'Neil becomes O''Neil.
						string exp = string.Format("DeviceFilePath = '{0}'and DeviceMemType = '{1}'", deviceFilePath.Replace("'", "''"), dataRow["Position"].ToString());
						DataRow[] df_Rows = dataTable.Select(exp);
						if (df_Rows.Length > 0)
						{
							df_Row = df_Rows[0];
						}
					}
					if (df_Row != null)
					{
						// A size mismatch means the device file changed: the stale store entry is
						// deleted, and false is returned without touching the row.
						ulong size = ulong.Parse(dataRow["FileSize"].ToString());
						ulong df_Size = ulong.Parse(df_Row["FileSize"].ToString());

						if (size != df_Size)
						{
							DelDeviceMediaDBItem(dataRow);
							return false;
						}
						// IsListing is set only when the copy from the cached row succeeded.
						if (SetDataRowFromDBRow(ref dataRow, df_Row))
						{
							dataRow["IsListing"] = true;
							ret = true;
						}

					}
				}
			}
			catch (Exception err)
			{
				string log = string.Format("[jordan] GetMetaDataFromDB occur error -> {0}", err.Message);
				THNRLogger.Log(log);
			}
			return ret;
		}

		/// <summary>
		/// Copies cached store fields into the list row, depending on MyContentsType. It returns
		/// false on any exception, or for a photo without stored dimensions when IsUseThumbnailDB
		/// is true. Width and height stay 0 unless both texts are non-empty.
		/// </summary>
		protected bool SetDataRowFromDBRow(ref DataRow localRow, DataRow dbRow)
		{
			bool ret = true;
			try
			{
				long width = 0, height = 0;
				string df_Width = dbRow["MetaWidth"].ToString();
				string df_Height = dbRow["MetaHeight"].ToString();
				if (!string.IsNullOrEmpty(df_Width) && !string.IsNullOrEmpty(df_Height))
				{
					width = long.Parse(df_Width);
					height = long.Parse(df_Height);
				}

				if (MyContentsType == EContentsType.Photo)
				{
					if (width > 0 && height > 0)
					{
						localRow["Width"]			  = width;
						localRow["Height"]			  = height;
						localRow["Resolution"]	      = string.Format("{0} X {1}", width, height);
						localRow["Image"]			  = dbRow["Image"];
						localRow["ImageDimmension"]  = dbRow["MetaDimmension"];
					}
					else
					{
						//No info available on the DB,
						//if we have to use the DB info only for optimization
						//(to improve the performance, when puting device cable linking)
						//we should set false to the below's memeber
						if (IsUseThumbnailDB)
						{
							ret = false;
						}
					}
					// PC origin fields are copied for photos whether or not dimensions exist.
					localRow["PCFilePath"] = dbRow["PCFilePath"];
					localRow["PCFileSize"] = dbRow["PCFileSize"];
				}
				else if (MyContentsType == EContentsType.Video)
				{
					localRow["VideoThumbnail"] = dbRow["Image"];

					// An empty MetaDuration leaves the play length columns untouched; otherwise
					// the stored value is parsed as a long and formatted.
					string df_PlayLength = dbRow["MetaDuration"].ToString();
					if (!string.IsNullOrEmpty(df_PlayLength))
					{
						long playLength = long.Parse(df_PlayLength);
						localRow["PlayLength"] = Util.GetPlayLength(playLength);
						localRow["OriPlayTime"] = df_PlayLength;
					}
					if (width > 0 && height > 0)
					{
						localRow["Width"]		= width;
						localRow["Height"]		= height;
						localRow["FileWidth"]	= string.Format("{0} X {1}", width, height);
					}
				}

				// The shooting date is applied for every content type, not only Photo and Video.
				string df_ShootingDate = dbRow["MetaShootingDate"].ToString();
				if (!string.IsNullOrEmpty(df_ShootingDate))
				{
					localRow["ShootingDate"] =  df_ShootingDate;
					localRow["DatePictured"] = df_ShootingDate;
				}
			}
			catch (Exception err)
			{
				string log = string.Format("[jordan] SetDataRowFromDBRow occur error -> {0}", err.Message);
				THNRLogger.Log(log);
				return false;
			}
			return ret;
		}

		/// <summary>
		/// Maps a connection object, compared by reference, to the memory-type string used as the
		/// second ItemsTable key. DevInfo_Internal and DevInfo_Ringtone both map to Internal, and
		/// anything unmatched, null included, maps to External_Add1.
		/// </summary>
		String GetMemoryTypeByConn(IDeviceConnectionInfo ConInfo)
		{
			string memoryType = string.Empty;
			EMemoryType memType = EMemoryType.Whole;
			if (ConInfo == DevInfo_Internal || ConInfo == DevInfo_Ringtone)
			{
				memType = EMemoryType.Internal;
			}
			else if (ConInfo == DevInfo_Internal_2)
			{
				memType = EMemoryType.Internal_Add2;
			}
			else if (ConInfo == DevInfo_Internal_3)
			{
				memType = EMemoryType.Internal_Add3;
			}
			else
			{
				memType = EMemoryType.External_Add1;
			}
			memoryType = this.GetStringMemoryType(memType);
			return memoryType;
		}

		/// <summary>
		/// Handles progress for files copied into the local thumbnail folder. It returns false when
		/// the plugin is disposed, on an error, or when no row matches, and true otherwise. AllDone
		/// and statuses other than EachDone and Cancelled return without signalling
		/// _waitMTPTransfer.
		/// </summary>
		private bool TransferToPCForThumbnail_CallBack(CallbackInfo info)
		{
			if (Plugin.IsDispose)
			{
				if (_waitMTPTransfer != null)
				{
					_waitMTPTransfer.Set();
				}
				// _GetMetaDataFile counts handled files, failures included.
				_GetMetaDataFile++;
				return false;
			}
			if (info.Error != CallError.None)
			{
				_waitMTPTransfer.Set();
				_GetMetaDataFile++;
				return false;
			}
			else
			{
				if (info.Status == CallStatus.EachDone)
				{
					if (info.Error == CallError.None)
					{
						string memoryType = GetMemoryTypeByConn(info.ConInfo);
						string localThumbnailFolder = LocalThumbnailFolder;

						// The device path is recovered by removing the local folder prefix, e.g.
						// "<thumbfolder>\DCIM\a.jpg" becomes "\DCIM\a.jpg". That path and the
						// memory type form the ItemsTable key.
						string deviceFilePath = info.FileInfo.Path.Replace(localThumbnailFolder, "");
						DataRow dataRow = ItemsTable.Rows.Find(new Object[] { deviceFilePath, memoryType });
						if (dataRow == null)
						{ 
							// An unmatched file releases the waiter but does not advance
							// _GetMetaDataFile.
							_waitMTPTransfer.Set();
							return false;
						}

						// The row is marked as listed before parsing, even if the parser later
						// returns null.
						dataRow["IsListing"] = true; 

						switch (MyContentsType)
						{
							case EContentsType.Music:
								AudioMetadata audioMetadata = GetMusicMetadata(info.FileInfo.Path);
								if (audioMetadata != null)
								{
									SetMetaData(ref dataRow, audioMetadata);
									SetMetaDataToDB(dataRow, audioMetadata);
									// While the playlist table is shown, the table is rebound
									// using the row's PUOID.
									if(SelectedPlaylist!=null && _isShowPlayListTable)
									{
										BindingTable(dataRow["PUOID"].ToString(), true);
									}
									
								}
								break;

							case EContentsType.Photo:
								ImageMetadata imageMetadata = GetPhotoMetadata(info.FileInfo.Path);
								if (imageMetadata != null)
								{
									SetMetaData(ref dataRow, imageMetadata);
									SetMetaDataToDB(dataRow, imageMetadata);
								}
								break;

							case EContentsType.Video:
								VideoMetadata videoMetadata = GetVideoMetadata(info.FileInfo.Path);
								if (videoMetadata != null)
								{
									SetMetaData(ref dataRow, videoMetadata);
									SetMetaDataToDB(dataRow, videoMetadata);
								}
								break;

							// CRML has no metadata to parse, but the counter still advances below.
							case EContentsType.CRML:
								break;
						}
						// The counter and SetContentsInfo are updated before the waiter is
						// released, so whatever waits on _waitMTPTransfer sees the new count.
						_GetMetaDataFile++;
						SetContentsInfo();
						_waitMTPTransfer.Set();
					}
				}
				else if (info.Status == CallStatus.AllDone)
				{
					return true;
				}
				else if (info.Status == CallStatus.Cancelled)
				{
					// Cancellation releases the waiter without advancing the counter.
					_waitMTPTransfer.Set();
				}
				return true;
			}
		}
	}
}
