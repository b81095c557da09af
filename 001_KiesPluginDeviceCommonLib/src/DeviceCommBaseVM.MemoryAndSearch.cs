/*
 * Finds the device's storage volumes, lets the user pick one, and filters the media list by search
 * text and volume. GetDeviceInformation, GetDeviceInformationWM and SetMemoryMenu read the
 * device's connections into the DevInfo_* slots and set the bound names and existence flags. They
 * also choose DevInfo_Current and _addMemoryPosiotion, the position tag of the volume that added
 * files go to. ReflashData_MemType and the memory menu's command switch that volume. SearchData
 * turns the search text and the viewed volume into a RowFilter on MusicTable. Setting SearchText
 * starts a BackgroundWorker that waits until input pauses, then calls SearchRealTime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GongSolutions.Wpf.DragDrop;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.MainUI;
using Kies.Interface.Multimedia;
using Kies.Interface.Util;
using Kies.Locale.Resources;
using Kies.MVVM;
using Kies.Common.Util;

namespace Kies.Plugin.DeviceCommonLib
{
	public abstract partial class DeviceCommBaseVM : ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer
	{
		/// <summary>
		/// Ignores both arguments and only clears _isItemsAdded; an exception is logged and not
		/// rethrown.
		/// </summary>
		private void MultimediaSync_FileSyncCompleted(bool flag, List<string> ebookFilePath)
		{
			try
			{
				this._isItemsAdded = false;
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// These five caption properties are written by the ConnectedMemory setter, which adds a
		/// down-arrow marker when a volume must be picked, and each setter raises change
		/// notification for binding.
		/// </summary>
		public string MusicAddFileContent
		{
			get
			{
				return this._MusicAddFileContent;
			}
			set
			{
				this._MusicAddFileContent = value;
				base.OnPropertyChanged("MusicAddFileContent");
			}
		}

		public string PhotoAddFileContent
		{
			get
			{
				return this._PhotoAddFileContent;
			}
			set
			{
				this._PhotoAddFileContent = value;
				base.OnPropertyChanged("PhotoAddFileContent");
			}
		}

		public string VideoAddFileContent
		{
			get
			{
				return this._VideoAddFileContent;
			}
			set
			{
				this._VideoAddFileContent = value;
				base.OnPropertyChanged("VideoAddFileContent");
			}
		}

		public string EBookAddFileContent
		{
			get
			{
				return this._EBookAddFileContent;
			}
			set
			{
				this._EBookAddFileContent = value;
				base.OnPropertyChanged("EBookAddFileContent");
			}
		}

		public string RingToneAddFileContent
		{
			get
			{
				return this._RingToneAddFileContent;
			}
			set
			{
				this._RingToneAddFileContent = value;
				base.OnPropertyChanged("RingToneAddFileContent");
			}
		}

		/// <summary>
		/// The first read with no backing collection creates an empty one and returns it. Later
		/// reads return the collection only when Memorymenu has two or more items. With exactly one
		/// item the getter also clears _bDragAndDropContextOpened and returns null. With no menu,
		/// null Items or zero items it returns null, so bindings only see a list when there is a
		/// real choice.
		/// </summary>
		public ObservableCollection<MenuItem> ConnectedMemory
		{
			get
			{
				if (this._ConnectedMemory == null)
				{
					this._ConnectedMemory = new ObservableCollection<MenuItem>();
					return this._ConnectedMemory;
				}
				if (this.Memorymenu != null && this.Memorymenu.Items != null)
				{
					if (this.Memorymenu.Items.Count == 1)
					{
						this._bDragAndDropContextOpened = false;
						return null;
					}
					if (this.Memorymenu.Items.Count >= 2)
					{
						return this._ConnectedMemory;
					}
				}
				return null;
			}
			set
			{
				// Any previous collection is emptied before it is replaced. The stored collection
				// becomes the caller's own instance, which must not be null because its Count is
				// read next.
				if (this._ConnectedMemory != null)
				{
					this._ConnectedMemory.Clear();
					this._ConnectedMemory = null;
				}
				if (this._ConnectedMemory == null)
				{
					this._ConnectedMemory = new ObservableCollection<MenuItem>();
				}
				this._ConnectedMemory = value;
				// Example: two volumes in Whole view give captions such as the add-music text
				// followed by the arrow. One volume, or a single-volume view, gives plain captions
				// and empties the caller's collection, so the getter hands out nothing to choose
				// from.
				if (this._ConnectedMemory.Count > 1 && this.UseViewEMemoryType == EMemoryType.Whole)
				{
					this.MusicAddFileContent = string.Format("{0} {1}", Res.MNU_AddMusic, "▼");
					this.PhotoAddFileContent = string.Format("{0} {1}", Res.MNU_AddPhoto, "▼");
					this.VideoAddFileContent = string.Format("{0} {1}", Res.MNU_AddVideo, "▼");
					this.EBookAddFileContent = string.Format("{0} {1}", Res.MSG_Ebook_Add, "▼");
					this.RingToneAddFileContent = string.Format("{0} {1}", Res.MNU_AddRingtone, "▼");
				}
				else
				{
					this.MusicAddFileContent = Res.MNU_AddMusic;
					this.PhotoAddFileContent = Res.MNU_AddPhoto;
					this.VideoAddFileContent = Res.MNU_AddVideo;
					this.EBookAddFileContent = Res.MSG_Ebook_Add;
					this.RingToneAddFileContent = Res.MNU_AddRingtone;
					this._ConnectedMemory.Clear();
				}
				base.OnPropertyChanged("ConnectedMemory");
			}
		}

		/// <summary>
		/// Created once on first read and always executable; the parameter is the position tag that
		/// SetMemoryMenu puts on each menu item.
		/// </summary>
		public ICommand MemorySelectCommand_File
		{
			get
			{
				if (this._MemorySelectCommand_File == null)
				{
					this._MemorySelectCommand_File = new RelayCommand(delegate(object canexecute)
					{
						this.MemorySelectCommand_File_Execute(canexecute);
					}, (object canexecute) => true);
				}
				return this._MemorySelectCommand_File;
			}
		}

		/// <summary>
		/// Does nothing after plugin disposal. DevInfo_Current is set from the tag before the
		/// add-files flow runs, so that flow sees the chosen volume.
		/// </summary>
		public void MemorySelectCommand_File_Execute(object param)
		{
			if (this.Plugin.IsDispose)
			{
				return;
			}
			this.DevInfo_CurrentSetting(param);
			this.AddFilesCommand_Exec();
		}

		/// <summary>
		/// Maps a position tag to its DevInfo slot. The same tags appear as Position values in
		/// FieldToMemPosString. A non-string or unknown parameter leaves both the tag and
		/// DevInfo_Current unchanged.
		/// </summary>
		private void DevInfo_CurrentSetting(object param)
		{
			string text = param as string;
			if (text == null)
			{
				return;
			}
			if (text.Equals("in"))
			{
				this._addMemoryPosiotion = "in";
				this.DevInfo_Current = this.DevInfo_Internal;
				return;
			}
			if (text.Equals("in_2"))
			{
				this._addMemoryPosiotion = "in_2";
				this.DevInfo_Current = this.DevInfo_Internal_2;
				return;
			}
			if (text.Equals("in_3"))
			{
				this._addMemoryPosiotion = "in_3";
				this.DevInfo_Current = this.DevInfo_Internal_3;
				return;
			}
			if (text.Equals("out_add1"))
			{
				this._addMemoryPosiotion = "out_add1";
				this.DevInfo_Current = this.DevInfo_External;
			}
		}

		/// <summary>
		/// Created once on first read; its can-execute check always returns true.
		/// </summary>
		public ICommand PreviewMouseLeftButtonDownCommand
		{
			get
			{
				if (this._PreviewMouseLeftButtonDownCommand == null)
				{
					this._PreviewMouseLeftButtonDownCommand = new RelayCommand(delegate(object sender)
					{
						this.PreviewMouseLeftButtonDownCommand_Execute(sender);
					}, (object sender) => this.PreviewMouseLeftButtonDownCommand_CanExecute(sender));
				}
				return this._PreviewMouseLeftButtonDownCommand;
			}
		}

		public bool PreviewMouseLeftButtonDownCommand_CanExecute(object sender)
		{
			return true;
		}

		/// <summary>
		/// Passes the clicked element to the host's drag-drop helper, which checks whether it is on
		/// a draggable control and whether the point lies inside SelectedItems. The checks run only
		/// when the argument is a MouseButtonEventArgs and the host is present.
		/// </summary>
		public void PreviewMouseLeftButtonDownCommand_Execute(object sender)
		{
			if (this.Plugin.IsDispose)
			{
				return;
			}
			MouseButtonEventArgs mouseButtonEventArgs = sender as MouseButtonEventArgs;
			if (mouseButtonEventArgs != null && this.Plugin != null && this.Plugin.PluginHost != null)
			{
				this.Plugin.PluginHost.DragDropHelper.CheckIsOnDraggableControl(mouseButtonEventArgs.OriginalSource as FrameworkElement);
				this.Plugin.PluginHost.DragDropHelper.CheckPointIsInSelecteItems(mouseButtonEventArgs.OriginalSource as FrameworkElement, this.SelectedItems);
			}
		}

		/// <summary>
		/// The device probes and SetMemoryMenu set these flags; each setter raises change
		/// notification.
		/// </summary>
		public bool IsExistInternalMemory
		{
			get
			{
				return this._isExistInternalMemory;
			}
			set
			{
				this._isExistInternalMemory = value;
				base.OnPropertyChanged("IsExistInternalMemory");
			}
		}

		public bool IsExistInternalMemory_2
		{
			get
			{
				return this._isExistInternalMemory_2;
			}
			set
			{
				this._isExistInternalMemory_2 = value;
				base.OnPropertyChanged("IsExistInternalMemory_2");
			}
		}

		public bool IsExistInternalMemory_3
		{
			get
			{
				return this._isExistInternalMemory_3;
			}
			set
			{
				this._isExistInternalMemory_3 = value;
				base.OnPropertyChanged("IsExistInternalMemory_3");
			}
		}

		public bool IsExistExternalMemory
		{
			get
			{
				return this._isExistExternalMemory;
			}
			set
			{
				this._isExistExternalMemory = value;
				base.OnPropertyChanged("IsExistExternalMemory");
			}
		}

		public bool IsShowMemorySelectTool
		{
			get
			{
				return this._isShowMemorySelectTool;
			}
			set
			{
				this._isShowMemorySelectTool = value;
				base.OnPropertyChanged("IsShowMemorySelectTool");
			}
		}

		/// <summary>
		/// Display names of the volumes, filled from DisplayVolumeName or menu headers by the
		/// probes; the _2 and _3 names add a storage name property in parentheses.
		/// </summary>
		public string ExternalMemoryDirveName
		{
			get
			{
				return this._externalMemoryDirveName;
			}
			set
			{
				this._externalMemoryDirveName = value;
				base.OnPropertyChanged("ExternalMemoryDirveName");
			}
		}

		public string InternalMemoryDirveName
		{
			get
			{
				return this._internalMemoryDirveName;
			}
			set
			{
				this._internalMemoryDirveName = value;
				base.OnPropertyChanged("InternalMemoryDirveName");
			}
		}

		public string InternalMemoryDirveName_2
		{
			get
			{
				return this._internalMemoryDirveName_2;
			}
			set
			{
				this._internalMemoryDirveName_2 = value;
				base.OnPropertyChanged("InternalMemoryDirveName_2");
			}
		}

		public string InternalMemoryDirveName_3
		{
			get
			{
				return this._internalMemoryDirveName_3;
			}
			set
			{
				this._internalMemoryDirveName_3 = value;
				base.OnPropertyChanged("InternalMemoryDirveName_3");
			}
		}

		/// <summary>
		/// Called lazily from RunBgwSearch, so the worker exists only once a search is requested.
		/// </summary>
		private void InitializeBackgroundWorker()
		{
			this.bgwSearch = new BackgroundWorker();
			this.bgwSearch.DoWork += new DoWorkEventHandler(this.OnBgwSearchDoWork);
			this.bgwSearch.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnBgwSearchRunWorkerCompleted);
		}

		/// <summary>
		/// Waits for typing to pause. Each pass clears the pending flag and sleeps 150 ms. A
		/// SearchText change during the sleep sets the flag again, so the loop repeats. Example:
		/// with keystrokes every 100 ms the worker keeps running, and the filter runs 150 to 300 ms
		/// after the last keystroke.
		/// </summary>
		private void OnBgwSearchDoWork(object sender, DoWorkEventArgs e)
		{
			do
			{
				this._filterPendingFlag = false;
				Thread.Sleep(150);
			}
			while (this._filterPendingFlag);
		}

		/// <summary>
		/// BackgroundWorker refuses a second RunWorkerAsync while busy. A busy worker therefore
		/// only gets its pending flag set, which extends the current wait instead of starting
		/// another run.
		/// </summary>
		protected virtual void RunBgwSearch()
		{
			if (this.bgwSearch == null)
			{
				this.InitializeBackgroundWorker();
			}
			if (this.bgwSearch.IsBusy)
			{
				this._filterPendingFlag = true;
				return;
			}
			this.bgwSearch.RunWorkerAsync();
		}

		/// <summary>
		/// BackgroundWorker raises completion on the context captured when RunWorkerAsync was
		/// called, so a search started from the UI filters on the UI thread. It reads _searchText
		/// at completion, so the latest typed value is used.
		/// </summary>
		private void OnBgwSearchRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.SearchRealTime(this._searchText.Trim());
			this._filterPendingFlag = false;
		}

		/// <summary>
		/// The debounce starts before the change notification; the filter itself runs later, from
		/// the completion handler.
		/// </summary>
		public string SearchText
		{
			get
			{
				return this._searchText;
			}
			set
			{
				this._searchText = value;
				this.RunBgwSearch();
				base.OnPropertyChanged("SearchText");
			}
		}

		/// <summary>
		/// Wraps the single field in an array for the multi-field overload.
		/// </summary>
		public DataTable SearchData(string searchField, string searchText, bool bCancel)
		{
			string[] searchFields = new string[]
			{
				searchField
			};
			return this.SearchData(searchFields, searchText, bCancel);
		}

		/// <summary>
		/// Builds one RowFilter. Each field becomes "field like '%text%'", the parts are joined
		/// with " OR ", and the last four characters drop the trailing " OR ". A volume clause
		/// joined with AND comes after. Example: FileName, text ab, Internal view gives "FileName
		/// like '%ab%'AND Position = 'in'". Empty or all-space text leaves only the volume clause,
		/// and in Whole view no clause at all, so every row shows. An empty field array or null
		/// text throws inside the try. The exception is logged, the previous RowFilter stays, and
		/// MusicTable is still returned.
		/// </summary>
		public DataTable SearchData(string[] searchField, string searchText, bool bCancel)
		{
			string filter = string.Empty;
			try
			{
				if (searchText.Length > 0 && searchText.Replace(" ", "") != string.Empty)
				{
					string escapedText = DeviceCommBaseVM.EscapeRowFilterLikeValue(searchText);
					foreach (string field in searchField)
					{
						filter = string.Concat(new string[]
						{
							filter,
							field,
							" like '%",
							escapedText,
							"%' OR "
						});
					}
					filter = filter.Substring(0, filter.Length - 4);
					filter += this.FieldToMemPosString(this.UseViewEMemoryType, true);
				}
				else
				{
					filter += this.FieldToMemPosString(this.UseViewEMemoryType, false);
				}
				this.MusicTable.DefaultView.RowFilter = filter;
			}
			catch (Exception)
			{
				if (this.Plugin.PluginHost != null)
				{
					this.Plugin.PluginHost.KiesLogger.Log("##QXZ can not Search List");
				}
			}
			return this.MusicTable;
		}

		/// <summary>
		/// Makes text match literally inside a quoted LIKE pattern. Brackets, * and % are wrapped
		/// in square brackets, and a single quote is doubled so the string literal stays closed.
		/// Example: 50%'s becomes 50[%]''s.
		/// </summary>
		private static string EscapeRowFilterLikeValue(string value)
		{
			StringBuilder builder = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				if (c == '[' || c == ']' || c == '*' || c == '%')
				{
					builder.Append('[').Append(c).Append(']');
				}
				else if (c == '\'')
				{
					builder.Append("''");
				}
				else
				{
					builder.Append(c);
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Records the viewed type, then rebuilds the menu with bReflash true so SetMemoryMenu does
		/// not choose DevInfo_Current itself. SetMemoryMenu refills the DevInfo slots, and only
		/// then does the switch read them. Whole prefers internal memory and falls back to
		/// external. An unlisted type throws. The list is then refiltered on FileName with the
		/// current search text. Returns null after disposal.
		/// </summary>
		public DataTable ReflashData_MemType(EMemoryType memoryType)
		{
			if (this.Plugin.IsDispose)
			{
				return null;
			}
			this._UseViewMemorytype = memoryType;
			this.SetMemoryMenu(true);
			switch (memoryType)
			{
			case EMemoryType.Whole:
				if (this.DevInfo_Internal == null)
				{
					this._addMemoryPosiotion = "out_add1";
					this.DevInfo_Current = this.DevInfo_External;
				}
				else
				{
					this._addMemoryPosiotion = "in";
					this.DevInfo_Current = this.DevInfo_Internal;
				}
				break;
			case EMemoryType.Internal:
				this._addMemoryPosiotion = "in";
				this.DevInfo_Current = this.DevInfo_Internal;
				break;
			case EMemoryType.Internal_Add2:
				this._addMemoryPosiotion = "in_2";
				this.DevInfo_Current = this.DevInfo_Internal_2;
				break;
			case EMemoryType.Internal_Add3:
				this._addMemoryPosiotion = "in_3";
				this.DevInfo_Current = this.DevInfo_Internal_3;
				break;
			case EMemoryType.External_Add1:
				this._addMemoryPosiotion = "out_add1";
				this.DevInfo_Current = this.DevInfo_External;
				break;
			default:
				throw new Exception("not find memory type!!");
			}
			return this.SearchData("FileName", this._searchText.Trim(), false);
		}

		/// <summary>
		/// Returns true whatever the device state.
		/// </summary>
		public bool IsExternalMemory()
		{
			return true;
		}

		/// <summary>
		/// Maps a memory type to a Position clause. Whole and any unlisted type give an empty
		/// string, so the filter does not restrict by volume. bAddAnd prefixes AND for joining onto
		/// a search clause. Example: Internal_Add2 with true gives "AND Position = 'in_2'". Without
		/// AND the result keeps a leading space.
		/// </summary>
		protected string FieldToMemPosString(EMemoryType memoryType, bool bAddAnd)
		{
			string result = string.Empty;
			if (memoryType == EMemoryType.External_Add1)
			{
				result = string.Format("{0} Position = 'out_add1'", bAddAnd ? "AND" : "");
			}
			else if (memoryType == EMemoryType.Internal)
			{
				result = string.Format("{0} Position = 'in'", bAddAnd ? "AND" : "");
			}
			else if (memoryType == EMemoryType.Internal_Add2)
			{
				result = string.Format("{0} Position = 'in_2'", bAddAnd ? "AND" : "");
			}
			else if (memoryType == EMemoryType.Internal_Add3)
			{
				result = string.Format("{0} Position = 'in_3'", bAddAnd ? "AND" : "");
			}
			return result;
		}

		/// <summary>
		/// This probe tells internal volumes apart by HardwareIndex 0, 1 and 2. It clears all four
		/// slots first, so a volume missing from the list leaves its slot null.
		/// </summary>
		protected void GetDeviceInformationWM()
		{
			try
			{
				if (this.Plugin.IsDispose)
				{
					return;
				}
				this.DevInfo_External = (this.DevInfo_Internal_3 = (this.DevInfo_Internal_2 = (this.DevInfo_Internal = null)));
				using (List<IDeviceConnectionInfo>.Enumerator enumerator = this.Plugin.DeviceHost.DeviceHelper.Device.DeviceConnectionList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IDeviceConnectionInfo deviceConnectionInfo = enumerator.Current;
						// A null entry returns at once and skips everything after the loop,
						// including the choice of DevInfo_Current and the menu reset.
						if (deviceConnectionInfo == null)
						{
							return;
						}
						if (deviceConnectionInfo.CanBeBrowsed)
						{
							if (deviceConnectionInfo.VolumeInfo == VolumeInfo.Internal && deviceConnectionInfo.HardwareIndex == 0)
							{
								this.DevInfo_Internal = deviceConnectionInfo;
								this.InternalMemoryDirveName = deviceConnectionInfo.DisplayVolumeName;
							}
							else if (deviceConnectionInfo.VolumeInfo == VolumeInfo.Internal && deviceConnectionInfo.HardwareIndex == 1)
							{
								this.DevInfo_Internal_2 = deviceConnectionInfo;
								// The second and third internal volumes are labelled with
								// StorageName1 and StorageName2 from the device database.
								string deviceDBProperty = deviceConnectionInfo.GetDeviceDBProperty("StorageName1");
								this.InternalMemoryDirveName_2 = string.Format("{0} ({1})", deviceConnectionInfo.DisplayVolumeName, deviceDBProperty);
							}
							else if (deviceConnectionInfo.VolumeInfo == VolumeInfo.Internal && deviceConnectionInfo.HardwareIndex == 2)
							{
								this.DevInfo_Internal_3 = deviceConnectionInfo;
								string deviceDBProperty2 = deviceConnectionInfo.GetDeviceDBProperty("StorageName2");
								this.InternalMemoryDirveName_3 = string.Format("{0} ({1})", deviceConnectionInfo.DisplayVolumeName, deviceDBProperty2);
							}
							else if (deviceConnectionInfo.VolumeInfo == VolumeInfo.External)
							{
								bool flag = false;
								this.DevInfo_External = deviceConnectionInfo;
								long totalSize = 0L;
								long freeSize = 0L;
								this.Plugin.DeviceHelper.GetMemorySize(this.DevInfo_External, ref totalSize, ref freeSize);
								// A card counts as usable only if free space is nonzero. Example:
								// total 8 GB with 0 free leaves DevInfo_External null and its name
								// unchanged.
								if (freeSize != 0L)
								{
									flag = true;
								}
								if (flag)
								{
									this.DevInfo_External = deviceConnectionInfo;
									this.ExternalMemoryDirveName = deviceConnectionInfo.DisplayVolumeName;
								}
								else
								{
									this.DevInfo_External = null;
								}
							}
						}
					}
				}
				this.DeviceType = this.Plugin.DeviceHelper.Device.Type;
				this.IsSupportMusicPlayList = this.Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.SUPPORT_APP_CP);
				// This probe always resets the current volume, preferring internal. It only sets
				// the _2 and _3 flags to true and never clears them.
				if (this.DevInfo_Internal == null)
				{
					this.DevInfo_Current = this.DevInfo_External;
					this._addMemoryPosiotion = "out_add1";
					this.IsExistInternalMemory = false;
				}
				else
				{
					this.DevInfo_Current = this.DevInfo_Internal;
					this._addMemoryPosiotion = "in";
					this.IsExistInternalMemory = true;
					if (this.DevInfo_Internal_2 != null)
					{
						this.IsExistInternalMemory_2 = true;
						this.IsShowMemorySelectTool = true;
					}
					if (this.DevInfo_Internal_3 != null)
					{
						this.IsExistInternalMemory_3 = true;
					}
				}
				// External memory is reported as present only when internal memory also exists;
				// external alone is just the current volume.
				if (this.DevInfo_Internal != null && this.DevInfo_External != null)
				{
					this.IsExistExternalMemory = true;
					this.IsShowMemorySelectTool = true;
				}
				else
				{
					this.IsExistExternalMemory = false;
				}
				// Dropping the menu makes the ConnectedMemory getter return null until
				// SetMemoryMenu builds a new one.
				this.Memorymenu = null;
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// This probe does not use hardware indexes. Any browsable internal volume fills
		/// DevInfo_Internal, so the last one in the list wins. Null entries are skipped rather than
		/// ending the scan.
		/// </summary>
		protected void GetDeviceInformation()
		{
			try
			{
				if (!this.Plugin.IsDispose)
				{
					this.DevInfo_External = (this.DevInfo_Internal = null);
					using (List<IDeviceConnectionInfo>.Enumerator enumerator = this.Plugin.DeviceHost.DeviceHelper.Device.DeviceConnectionList.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							IDeviceConnectionInfo deviceConnectionInfo = enumerator.Current;
							if (deviceConnectionInfo != null)
							{
								if (deviceConnectionInfo.CanBeBrowsed)
								{
									if (deviceConnectionInfo.VolumeInfo == VolumeInfo.Internal)
									{
										this.DevInfo_Internal = deviceConnectionInfo;
										if (deviceConnectionInfo.ConnectionMode == ConnectionMode.MTP || deviceConnectionInfo.ConnectionMode == ConnectionMode.MassStorageClass)
										{
											// For MTP and mass storage the name keeps the first
											// two characters of Drive; for example, Drive E:\
											// gives "Phone (E:)".
											this.InternalMemoryDirveName =
												deviceConnectionInfo.DisplayVolumeName +
												" (" + deviceConnectionInfo.Drive.Remove(2) + ")";
										}
										else
										{
											this.InternalMemoryDirveName = deviceConnectionInfo.DisplayVolumeName;
										}
									}
									else if (deviceConnectionInfo.VolumeInfo == VolumeInfo.External)
									{
										bool flag = false;
										this.DevInfo_External = deviceConnectionInfo;
										// The readiness test depends on the view model's ConMode,
										// not the entry's mode. MTP and mass storage use
										// IsDriveReady, and other modes need nonzero free space.
										if (this.ConMode == ConnectionMode.MTP || this.ConMode == ConnectionMode.MassStorageClass)
										{
											if (this.Plugin.DeviceHelper.IsDriveReady(this.DevInfo_External))
											{
												flag = true;
											}
										}
										else
										{
											long totalSize = 0L;
											long freeSize = 0L;
											this.Plugin.DeviceHelper.GetMemorySize(this.DevInfo_External, ref totalSize, ref freeSize);
											if (freeSize != 0L)
											{
												flag = true;
											}
										}
										if (flag)
										{
											this.DevInfo_External = deviceConnectionInfo;
											if (deviceConnectionInfo.ConnectionMode == ConnectionMode.MTP ||
												deviceConnectionInfo.ConnectionMode == ConnectionMode.MassStorageClass)
											{
												this.ExternalMemoryDirveName =
													deviceConnectionInfo.DisplayVolumeName +
													" (" + deviceConnectionInfo.Drive.Remove(2) + ")";
											}
											else
											{
												this.ExternalMemoryDirveName = deviceConnectionInfo.DisplayVolumeName;
												// Only PC-suite external volumes are watched for
												// removal through OpenStateEvent.
												if (deviceConnectionInfo.ConnectionMode == ConnectionMode.Pcsuite)
												{
													this.DevInfo_External.OpenStateEvent += new
														EventHandler<DeviceConnectionEventArgs>(
															this.DevInfo_External_OpenStateEvent);
												}
											}
										}
										else
										{
											this.DevInfo_External = null;
										}
									}
								}
							}
						}
					}
					this.DeviceType = this.Plugin.DeviceHelper.Device.Type;
					this.IsSupportMusicPlayList =
						this.Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.SUPPORT_APP_CP);
					// Unlike the WM probe, an existing DevInfo_Current is kept, so a re-probe does
					// not move the user off the chosen volume.
					if (this.DevInfo_Current == null)
					{
						if (this.DevInfo_Internal == null)
						{
							this.DevInfo_Current = this.DevInfo_External;
							this._addMemoryPosiotion = "out_add1";
							this.IsExistInternalMemory = false;
						}
						else
						{
							this.DevInfo_Current = this.DevInfo_Internal;
							this._addMemoryPosiotion = "in";
							this.IsExistInternalMemory = true;
						}
					}
					if (this.DevInfo_Internal != null && this.DevInfo_External != null)
					{
						this.IsExistExternalMemory = true;
						this.IsShowMemorySelectTool = true;
					}
					else
					{
						this.IsExistExternalMemory = false;
					}
					this.Memorymenu = null;
				}
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Reacts only to the InternalDiskRemoval error code; other codes are ignored. It
		/// unsubscribes and drops the external volume at once. The flag changes and the switch to
		/// Whole are queued to the UI dispatcher. RefreshList and UIUpdate run on the event's own
		/// thread without waiting for the queued block.
		/// </summary>
		private void DevInfo_External_OpenStateEvent(object sender, DeviceConnectionEventArgs e)
		{
			try
			{
				if (this.Plugin.IsDispose || this.DevInfo_External == null)
				{
					return;
				}
				if (e.ErrorCode == DeviceConnectionErrorCode.InternalDiskRemoval)
				{
					this.DevInfo_External.OpenStateEvent -= new EventHandler<DeviceConnectionEventArgs>(this.DevInfo_External_OpenStateEvent);
					this.DevInfo_External = null;
					Application.Current.Dispatcher.BeginInvoke((Action)delegate()
					{
						this.IsExistExternalMemory = false;
						this.IsShowMemorySelectTool = false;
						if (this.DevInfo_Internal != null)
						{
							this.SetMemoryType(EMemoryType.Whole);
						}
					}, new object[0]);
					this.RefreshList();
					this.UIUpdate = true;
				}
			}
			catch (Exception e2)
			{
				THNRLogger.Log(e2.Message);
			}
		}

		/// <summary>
		/// Overridable hook; the base just reselects the volume and refilters.
		/// </summary>
		protected virtual void SetMemoryType(EMemoryType type)
		{
			this.ReflashData_MemType(type);
		}

		/// <summary>
		/// Rebuilds the volume context menu from the host's connection menu items. The old menu's
		/// Opened and Closed handlers are removed before it is dropped, so they do not keep firing
		/// into this view model.
		/// </summary>
		protected void SetMemoryMenu(bool bReflash)
		{
			try
			{
				if (!this.Plugin.IsDispose)
				{
					if (this.Memorymenu != null)
					{
						this.Memorymenu.Opened -= new RoutedEventHandler(this.Memorymenu_Opened);
						this.Memorymenu.Closed -= new RoutedEventHandler(this.Memorymenu_Closed);
						this.Memorymenu = null;
					}
					if (!this.Plugin.IsDispose)
					{
						if (this.Memorymenu == null)
						{
							this.Memorymenu = new ContextMenu();
							this.Memorymenu.Opened += new RoutedEventHandler(this.Memorymenu_Opened);
							this.Memorymenu.Closed += new RoutedEventHandler(this.Memorymenu_Closed);
						}
						ObservableCollection<MenuItem> observableCollection = new ObservableCollection<MenuItem>();
						// Each source item's CommandParameter is read as its
						// IDeviceConnectionInfo. A parameter of another type gives null, and the
						// VolumeInfo read throws. That exception is logged and leaves the menu
						// partly built.
						ObservableCollection<MenuItem> deviceConnectionMenuItems = this.Plugin.PluginHost.DeviceCenter.GetDeviceConnectionMenuItems(this.Plugin.DeviceHost.DeviceHelper.Device, this.MemorySelectCommand_File);
						// All slots are cleared so only volumes still offered by the host remain
						// set after the loop.
						this.DevInfo_External = null;
						this.DevInfo_Internal_3 = (this.DevInfo_Internal_2 = (this.DevInfo_Internal = null));
						this.DevInfo_External = null;
						this.DevInfo_Internal_3 = (this.DevInfo_Internal_2 = (this.DevInfo_Internal = null));
						if (this.ConMode == ConnectionMode.WindowsMobile)
						{
							foreach (MenuItem menuItem in deviceConnectionMenuItems)
							{
								MenuItem menuItem2 = menuItem;
								IDeviceConnectionInfo deviceConnectionInfo = menuItem2.CommandParameter as IDeviceConnectionInfo;
								if (deviceConnectionInfo.VolumeInfo == VolumeInfo.Internal && deviceConnectionInfo.HardwareIndex == 0)
								{
									this.InternalMemoryDirveName = menuItem2.Header.ToString();
									this.DevInfo_Internal = deviceConnectionInfo;
									this._addMemoryPosiotion = "in";
								}
								else if (deviceConnectionInfo.VolumeInfo == VolumeInfo.Internal && deviceConnectionInfo.HardwareIndex == 1)
								{
									string deviceDBProperty = deviceConnectionInfo.GetDeviceDBProperty("StorageName1");
									this.InternalMemoryDirveName_2 = string.Format("{0} ({1})", deviceConnectionInfo.DisplayVolumeName, deviceDBProperty);
									menuItem2.Header = this.InternalMemoryDirveName_2;
									this.DevInfo_Internal_2 = deviceConnectionInfo;
									this._addMemoryPosiotion = "in_2";
									this.IsShowMemorySelectTool = true;
								}
								else if (deviceConnectionInfo.VolumeInfo == VolumeInfo.Internal && deviceConnectionInfo.HardwareIndex == 2)
								{
									string deviceDBProperty2 = deviceConnectionInfo.GetDeviceDBProperty("StorageName2");
									this.InternalMemoryDirveName_3 = string.Format("{0} ({1})", deviceConnectionInfo.DisplayVolumeName, deviceDBProperty2);
									menuItem2.Header = this.InternalMemoryDirveName_3;
									this.DevInfo_Internal_3 = deviceConnectionInfo;
									this._addMemoryPosiotion = "in_3";
								}
								else if (deviceConnectionInfo.VolumeInfo == VolumeInfo.External)
								{
									this.ExternalMemoryDirveName = menuItem2.Header.ToString();
									this.DevInfo_External = deviceConnectionInfo;
									this._addMemoryPosiotion = "out_add1";
								}
								// Two copies are made because a WPF MenuItem can have only one
								// parent: one goes to ConnectedMemory and one to Memorymenu. Each
								// carries the position tag just set, so the command receives a tag
								// string rather than the connection object. An item matching no
								// branch takes the tag left by the previous item.
								MenuItem newItem = new MenuItem();
								newItem.Header = menuItem2.Header;
								newItem.Command = this.MemorySelectCommand_File;
								newItem.CommandParameter = this._addMemoryPosiotion;
								observableCollection.Add(newItem);
								MenuItem newItem2 = new MenuItem();
								newItem2.Header = menuItem2.Header;
								newItem2.Command = this.MemorySelectCommand_File;
								newItem2.CommandParameter = this._addMemoryPosiotion;
								this.Memorymenu.Items.Add(newItem2);
							}
						}
						else
						{
							foreach (MenuItem menuItem3 in deviceConnectionMenuItems)
							{
								MenuItem menuItem4 = menuItem3;
								IDeviceConnectionInfo deviceConnectionInfo2 = menuItem4.CommandParameter as IDeviceConnectionInfo;
								if (deviceConnectionInfo2.VolumeInfo == VolumeInfo.Internal)
								{
									this.InternalMemoryDirveName = menuItem4.Header.ToString();
									this.DevInfo_Internal = deviceConnectionInfo2;
									this._addMemoryPosiotion = "in";
								}
								else if (deviceConnectionInfo2.VolumeInfo == VolumeInfo.External)
								{
									this.ExternalMemoryDirveName = menuItem4.Header.ToString();
									this.DevInfo_External = deviceConnectionInfo2;
									this._addMemoryPosiotion = "out_add1";
								}
								MenuItem newItem3 = new MenuItem();
								newItem3.Header = menuItem4.Header;
								newItem3.Command = this.MemorySelectCommand_File;
								newItem3.CommandParameter = this._addMemoryPosiotion;
								observableCollection.Add(newItem3);
								MenuItem newItem4 = new MenuItem();
								newItem4.Header = menuItem4.Header;
								newItem4.Command = this.MemorySelectCommand_File;
								newItem4.CommandParameter = this._addMemoryPosiotion;
								this.Memorymenu.Items.Add(newItem4);
							}
						}
						// After the loop _addMemoryPosiotion holds the last item's tag; callers
						// such as ReflashData_MemType overwrite it. This setter may empty the
						// collection when there is only one volume or the view is not Whole.
						this.ConnectedMemory = observableCollection;
						if (this.DevInfo_Internal == null)
						{
							this.IsExistInternalMemory = false;
						}
						else
						{
							this.IsExistInternalMemory = true;
							if (this.DevInfo_Internal_2 != null)
							{
								this.IsExistInternalMemory_2 = true;
								this.IsShowMemorySelectTool = true;
							}
							if (this.DevInfo_Internal_3 != null)
							{
								this.IsExistInternalMemory_3 = true;
							}
						}
						// Only a non-refresh build picks DevInfo_Current here; the refresh path
						// picks it in ReflashData_MemType.
						if (!bReflash)
						{
							this.DevInfo_Current = this.GetCurrentConnectionInfo();
						}
						if (this.DevInfo_Internal != null && this.DevInfo_External != null)
						{
							this.IsExistExternalMemory = true;
							this.IsShowMemorySelectTool = true;
						}
						else
						{
							this.IsExistExternalMemory = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Uses the mass-storage connection for ringtones and makes it current; if several match,
		/// the last one wins. A null entry throws, and the exception is logged.
		/// </summary>
		private void GetDeviceInformationForRingtone()
		{
			try
			{
				if (!this.Plugin.IsDispose)
				{
					using (List<IDeviceConnectionInfo>.Enumerator enumerator = this.Plugin.DeviceHost.DeviceHelper.Device.DeviceConnectionList.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							IDeviceConnectionInfo deviceConnectionInfo = enumerator.Current;
							if (deviceConnectionInfo.ConnectionMode == ConnectionMode.MassStorageClass)
							{
								this.DevInfo_Ringtone = deviceConnectionInfo;
								this.DevInfo_Current = this.DevInfo_Ringtone;
								this.ConMode = deviceConnectionInfo.ConnectionMode;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Tracks whether the memory menu is open; the ConnectedMemory getter also resets this flag
		/// when only one volume remains.
		/// </summary>
		private void Memorymenu_Opened(object sender, RoutedEventArgs e)
		{
			this._bDragAndDropContextOpened = true;
		}

		private void Memorymenu_Closed(object sender, RoutedEventArgs e)
		{
			this._bDragAndDropContextOpened = false;
		}

		/// <summary>
		/// Plain wrapper with no change notification; the menu is not bound directly.
		/// </summary>
		private ContextMenu Memorymenu
		{
			get
			{
				return this._memoryMenu;
			}
			set
			{
				this._memoryMenu = value;
			}
		}

		/// <summary>
		/// Shows the loading animation and disposes any earlier load timer, so only one timer
		/// drives list loading. The System.Threading.Timer fires at once and then every 5000 ms on
		/// pool threads. Windows Mobile uses tmListLoadWM with no state. Other modes pass "Refresh"
		/// or an empty string to tmListLoad.
		/// </summary>
		private void ReLoadListData(bool IsRefresh)
		{
			try
			{
				if (!this.Plugin.IsDispose)
				{
					this.ShowLoadingAnimation = true;
					if (this._timerListLoad != null)
					{
						this._timerListLoad.Dispose();
					}
					string text = string.Empty;
					if (IsRefresh)
					{
						text = "Refresh";
					}
					if (this.ConMode == ConnectionMode.WindowsMobile)
					{
						this._timerListLoad = new Timer(new TimerCallback(this.tmListLoadWM), null, 0, 5000);
					}
					else
					{
						this._timerListLoad = new Timer(new TimerCallback(this.tmListLoad), text, 0, 5000);
					}
				}
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Same as ReLoadListData except that the animation is shown through the device host.
		/// </summary>
		private void ReLoadListDataRoot(bool IsRefresh)
		{
			try
			{
				if (!this.Plugin.IsDispose)
				{
					this.Plugin.DeviceHost.ShowLoadingAnimationofDevicePlugin(true);
					if (this._timerListLoad != null)
					{
						this._timerListLoad.Dispose();
					}
					string text = string.Empty;
					if (IsRefresh)
					{
						text = "Refresh";
					}
					if (this.ConMode == ConnectionMode.WindowsMobile)
					{
						this._timerListLoad = new Timer(new TimerCallback(this.tmListLoadWM), null, 0, 5000);
					}
					else
					{
						this._timerListLoad = new Timer(new TimerCallback(this.tmListLoad), text, 0, 5000);
					}
				}
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Acts only for music contents on devices that support SUPPORT_APP_CP. It clears the
		/// playlist collections, sets both flags, and asks the device for playlists, whose results
		/// arrive through PlayListProcCallBack.
		/// </summary>
		protected void ListPlayList()
		{
			if (this.Plugin.IsDispose)
			{
				return;
			}
			if (this.MyContentsType == EContentsType.Music && this.Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.SUPPORT_APP_CP))
			{
				if (this.PlaylistList != null)
				{
					this.PlaylistList.Clear();
				}
				if (this.PlaylistItemMgr != null)
				{
					this.PlaylistItemMgr.Clear();
				}
				this._playListFlag = true;
				this._listPlayList = true;
				this.Plugin.DeviceHelper.ListPlaylist(EContentsType.Playlist, new ExecCallback(this.PlayListProcCallBack));
			}
		}
	}
}
