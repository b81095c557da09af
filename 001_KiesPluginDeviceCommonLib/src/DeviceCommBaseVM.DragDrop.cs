/*
 * Handles drag and drop for a device content view model. When something is dropped here, Drop
 * sends podcast and phonebook data to the device plugin that owns them. It filters dropped PC
 * files by media type, then transfers the files to device memory either directly or through a
 * memory-selection menu. When a drag starts here, StartDrag and PlayListDrag give the selected
 * rows to the host drag helper, which calls SetDropSource. SetDropSource marks the data object
 * with this view model and writes the connection info and selection into the shared
 * SourceConnectionInfo.CreateInstInfo, which a cross-device Drop later reads. The callback method
 * follows transfer status to hide the loading animation and clear the playlist flags that Drop
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Data;

using System.Windows;
using System.Windows.Controls;

using Kies.UI.Controls;

using Kies.Interface.Multimedia;
using Kies.Interface.MainUI;
using Kies.Interface.Device;
using Kies.Interface.Util;
using Kies.Interface.Framework;



using Kies.Locale.Resources;
using Kies.Common.Util;



using Microsoft.Win32;

using GongSolutions.Wpf.DragDrop;
using DragDrop = GongSolutions.Wpf.DragDrop;

namespace Kies.Plugin.DeviceCommonLib
{
    public abstract partial class DeviceCommBaseVM : Kies.MVVM.ViewModelBase, IDropTarget, IDragSource, IDropCallBackObject, IDragInfoObject, IShowLoadingAnimation, IViewProperties, IViewInWindowsExplorer
    {
        /// <summary>
        /// Reads and writes _managerType directly, with no check on the value assigned.
        /// </summary>
        protected ManagerType Type { get { return _managerType; } set { _managerType = value; } }

        #region "Drag & Drop Methods"

        /// <summary>
        /// Returns true only when the file's media-type flags contain a kind this view supports.
        /// That kind must also match MyContentsType, unless isIgnoreCurrentPlugin is set. The
        /// branches are tried in order (music, video, image, document) and the first match decides,
        /// so a type carrying both the Music and Video bits is judged by the music branch alone.
        /// </summary>
        private Boolean IsValidMediaType(string fileName, Boolean isIgnoreCurrentPlugin)
        {
            // The type comes from the device helper. CheckSktFeaturePhoneMusicTransfer uses the
            // host's FileFormatManager instead.
            EMediaType fileMediaType = this.Plugin.DeviceHelper.RetrieveFileMediaType(fileName);

            if (_isSupportMusic && (fileMediaType & EMediaType.Music) == EMediaType.Music && (MyContentsType == EContentsType.Music || isIgnoreCurrentPlugin))
            {
                // (Group & t) == t holds when every bit of t lies inside Group, so a music type
                // that is only a group type is refused. The other branches skip this test;
                // DirSearch and Drop repeat it for every type themselves.
                if ((EMediaType.Group & fileMediaType) == fileMediaType)
                    return false;
                else
                    return true;
            }
            else if (_isSupportVideo && (fileMediaType & EMediaType.Video) == EMediaType.Video && (MyContentsType == EContentsType.Video || isIgnoreCurrentPlugin))
            {
                return true;
            }
            else if (_isSupportPhoto && (fileMediaType & EMediaType.Image) == EMediaType.Image && (MyContentsType == EContentsType.Photo || isIgnoreCurrentPlugin))
            {
                return true;
            }
            else if (_isSupportEbook && (fileMediaType & EMediaType.Document) == EMediaType.Document && (MyContentsType == EContentsType.EBook || isIgnoreCurrentPlugin))
            {
                return true;
            }

            // Also reached when the matching support flag is off, for example an image file while
            // _isSupportPhoto is false.
            return false;
        }

         /// <summary>
         /// Removes music files from a transfer list, but only for a current connection whose
         /// parent device has phone-info elements and whose operator string, upper-cased, contains
         /// the given code. In every other case the input array is returned as it is. The method
         /// returns null when the plugin is disposed, and an empty array when every file is music
         /// or the input is empty.
         /// </summary>
         private string[] CheckSktFeaturePhoneMusicTransfer(string[] TransferFiles)
        {
            if (this.Plugin.IsDispose) return null;

            ArrayList transferableList = new System.Collections.ArrayList();
            EMediaType fileMediaType = EMediaType.Music;

            //check contents type and fileMediaType
            if (DevInfo_Current != null)
            {
                // The Parent is cast to the device-management IDevice interface to reach
                // PhoneInfoHelper. The operator check is case-insensitive because of the ToUpper
                // call.
                if (((Kies.Common.DeviceServiceLib.Interface.DeviceManagement.IDevice)DevInfo_Current.Parent).PhoneInfoHelper.PhoneInfoElements.Count > 0 && DevInfo_Current.Parent.Operator.ToUpper().Contains("SKT"))
                {
                    foreach (String tf in TransferFiles)
                    {
                        fileMediaType = this.Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(tf);
                        // A file is kept only when its type lacks the Music bit. For example, if
                        // one of three files is music, a two-element array comes back.
                        if (!((fileMediaType & EMediaType.Music) == EMediaType.Music))
                        {
                            transferableList.Add(tf);
                        }
                    }
                    // The untyped ArrayList is turned back into a string array with
                    // ToArray(typeof(String)).
                    return (String[])transferableList.ToArray(typeof(String));
                }
                else
                {
                    return TransferFiles;
                }
            }
            else
            {
                return TransferFiles;
            }
        }
        /// <summary>
        /// Starts a drag of a whole playlist. It passes every row of _PlayListItemsTable, a path
        /// selector and a thumbnail getter to the host helper. The last lambda is run by the helper
        /// to fill the data object.
        /// </summary>
        public void PlayListDrag(DragInfo dragInfo, IPluginPlaylist playlist)
        {
            if (this.Plugin.IsDispose) return;

            // The property is always marked as music content, and the playlist's own type goes
            // along with it. Drop later refuses anything that is not a user playlist.
            PlaylistProperty property = new PlaylistProperty(playlist.Name, EContentsType.Music, playlist.PlaylistType);

            if (_PlayListItemsTable.Rows.Count > 0)
            {
                // The lambda selects all rows before SetDropSource, so the SelectedItems copied
                // into the shared source info cover the whole playlist. It matches the
                // SetDropSource(dobj, property) overload step by step.
                this.Plugin.PluginHost.DragDropHelper.OnStarPlaylistDrag<DataRow>(dragInfo, property, _PlayListItemsTable.Rows, obj => GetFilePath(obj), GetThumbnail, (dobj, pb) => 
                {
                    if (this.Plugin.IsDispose || _mdListView == null) return;
                    ((ListBox)_mdListView).SelectAll();
                    SetDropSource(dobj);
                    dobj.SetData(typeof(PlaylistProperty), pb);
                    dobj.SetData("Title", pb.Title);
                });
            }
            else
            {
            	// With an empty table no drag data is built, and the None effect refuses the drag.
            	dragInfo.Effects = System.Windows.DragDropEffects.None;
            }
        }


        /// <summary>
        /// Adds to fileList the files directly inside sDir that pass IsValidMediaType, ignoring the
        /// current contents type. Subfolders are not searched because Directory.GetFiles without a
        /// search option lists only the top level.
        /// </summary>
        private void DirSearch(string sDir, ref StringCollection fileList)
        {

            // Any exception is logged and swallowed. Files already added before the failure stay
            // in fileList, so the caller may get a partial list.
            try
            {
                if (this.Plugin.IsDispose) return;

                EMediaType fileMediaType = EMediaType.Unknown;

                foreach (var file in Directory.GetFiles(sDir))
                {
                    if (IsValidMediaType(file, true))
                    {
                        // Repeats the group test so that non-music types, which IsValidMediaType
                        // never checks against Group, are filtered as well.
                        fileMediaType = this.Plugin.DeviceHelper.RetrieveFileMediaType(file);
                        if ((EMediaType.Group & fileMediaType) != fileMediaType)
                        {
                            fileList.Add(file);
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                KiesLogger.Log(ex.ToString());
            }
        }



        /// <summary>
        /// Handles a drop in a fixed order: ignore drops onto the drag's own control, then podcast
        /// data, then phonebook data, then file drop lists. Files are split by origin into PC
        /// sending and cross-device, and both paths store the transfer paths in _arrDropFiles. Any
        /// exception is logged by message only, and the drop simply ends.
        /// </summary>
        public void Drop(DropInfo dropInfo)
        {
            try
            {
                if (this.Plugin.IsDispose) return;

                // A drop onto the same visual the drag started from, such as a reorder inside one
                // list, does nothing.
                if (dropInfo.DragInfo != null && dropInfo.DragInfo.VisualSource == dropInfo.VisualTarget)
                {
                    return;
                }

                //podcast D&D
                DataObject dobj = dropInfo.Data as DataObject;
                // Podcast data may arrive either under the PodcastDataObject key or as a
                // SendPodcastChannel type, so both are read.
                PodcastDataObject podobj = dobj.GetData(PodcastDataObject.DataObjectKey) as PodcastDataObject;
                Kies.Interface.Multimedia.Podcast.SendPodcastChannel sendpoddata = dobj.GetData(typeof(Kies.Interface.Multimedia.Podcast.SendPodcastChannel)) as Kies.Interface.Multimedia.Podcast.SendPodcastChannel;

                // If either podcast form is present, the drop goes to the first device plugin
                // whose name equals the localized podcast title. The method returns either way, so
                // podcast data never reaches the file handling, even when podcasts are not
                // supported or no plugin matches.
                if (podobj != null || sendpoddata != null)
                {
                    if (this.Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.CONTENTS_PODCAST))
                    {
                        foreach (IDevicePlugin plugin in this.Plugin.DeviceHost.DevicePluginList)
                        {
                            if (plugin.PluginName.Equals(Res.MNU_PodcastMainTitle))
                            {
                                plugin.Drop(dropInfo);
                                return;
                            }
                        }
                    }
                    return;
                }

                //Phonebook D&D
                if (dobj != null)
                {
                    // SetDropSource stores the drag source object under the IDragInfoObject type.
                    // Its namespace shows which plugin the drag came from.
                    IDragInfoObject iDragInfoObj = dobj.GetData(typeof(IDragInfoObject)) as IDragInfoObject;
                    if (iDragInfoObj != null)
                    {
                        // The drop is handed on only when the source is the phonebook plugin and
                        // the device supports phonebook content. If no plugin name matches the
                        // localized phonebook title, the code falls through to the file handling
                        // below.
                        if (iDragInfoObj.GetType().Namespace == "Kies.Plugin.Phonebook" && this.Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.CONTENTS_PHONEBOOK))
                        {
                            foreach (IDevicePlugin plugin in this.Plugin.DeviceHost.DevicePluginList)
                            {
                                if (plugin.PluginName.Equals(Res.MNU_Phonebook))
                                {
                                    plugin.Drop(dropInfo);
                                    return;
                                }
                            }

                        }
                    }
                }

                if (dobj != null && dobj.ContainsFileDropList())
                {
                    // A null or unlisted origin leaves both branches below untaken, so the drop
                    // has no effect.
                    Nullable<DragFromType> DragSourceType = this.Plugin.PluginHost.DragDropHelper.GetDropSourceType(dropInfo);

                    // 드랍되는 파일이 발신(PC-> Device)일 경우
                    if (DragSourceType != null && (DragFromType)DragSourceType == DragFromType.FromPCSending)
                    {
                        StringCollection droppedFiles = dobj.GetFileDropList();
                        var availableFiles = new StringCollection();
                        var fileMediaType = EMediaType.Unknown;

                        foreach (string _droppedFile in droppedFiles)
                        {
                            var fileAttr = FileAttributes.Normal;
                            // Each path has its own try, so one unreadable path is logged and
                            // skipped while the rest are still checked.
                            try
                            {
                                fileAttr = File.GetAttributes(_droppedFile);

                                // This matches whenever the Directory bit is set, so a folder
                                // with other attribute bits, such as read-only or hidden, is
                                // still treated as a folder.
                                if ((fileAttr & FileAttributes.Directory) == FileAttributes.Directory)
                                {
                                    // A folder is expanded only when it is the only dropped item.
                                    // With a folder and two files dropped together, only the two
                                    // files are considered.
                                    if (droppedFiles.Count == 1)
                                    {
                                        DirSearch(_droppedFile.ToString(), ref availableFiles);
                                    }
                                }
                                else
                                {
                                    // Loose files are checked exactly as DirSearch checks folder
                                    // contents: valid media type first, then the group test.
                                    if (IsValidMediaType(_droppedFile.ToString(), true))
                                    {
                                        fileMediaType = this.Plugin.DeviceHelper.RetrieveFileMediaType(_droppedFile.ToString());
                                        if ((EMediaType.Group & fileMediaType) != fileMediaType)
                                        {
                                            availableFiles.Add(_droppedFile);
                                        }
                                    }
                                }


                            }
                            catch (Exception ex)
                            {
                                KiesLogger.Log(ex.ToString());
                            }

                        }

                        // arrTempDropFiles holds the filtered list before the operator filter. It
                        // has zero length when nothing passed the checks.
                        arrTempDropFiles = new String[availableFiles.Count];
                        availableFiles.CopyTo(arrTempDropFiles, 0);

                        // _arrDropFiles receives the operator-filtered result. The ringtone path
                        // below passes it straight to TransferToDevice.
                        _arrDropFiles = CheckSktFeaturePhoneMusicTransfer(arrTempDropFiles);

                        // Ringtones go to the ringtone connection with no memory choice. The flags
                        // hide the result and end-error messages and allow overwriting existing
                        // files.
                        if (MyContentsType == EContentsType.Ringtone)
                        {
                            GetDeviceInformationForRingtone();
                            this.SetPerformance(PerformanceType.PC2Device, true);
                            this.Plugin.DeviceHelper.TransferToDevice(new TransferDeviceASyncParam(DevInfo_Ringtone, _arrDropFiles, Callback_Progress), (TransferDeviceASyncFlag.NoResultMessage | TransferDeviceASyncFlag.NoEndErrorMessage | TransferDeviceASyncFlag.HasOverwriteOption));
                        }

                        else
                        {
                            // The menu is set up before its Items.Count is read by every branch
                            // below.
                            this.SetMemoryMenu(false);

                            //Y8000
                            if (dobj.GetDataPresent(typeof(PlaylistProperty)))
                            {
                                // PlaylistProperty is present only when the drag came from a
                                // playlist, as set by PlayListDrag or the SetDropSource overload.
                                PlaylistProperty pbb = dobj.GetData(typeof(PlaylistProperty)) as PlaylistProperty;

                                if (pbb != null)
                                {

                                    // Only user playlists can be recreated on the device. Any
                                    // other kind aborts the whole drop.
                                    if (pbb.PlaylistType != EPlaylistType.USER_PL)
                                        return;

                                    if (pbb.ContentsType == EContentsType.Music)
                                    {
                                        // 사운드 플레이어 지원 단말일 때만 플레이리스트 추가 가능함.
                                        bool IsmediaServerSupport = this.Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.CONTENTS_MEDIA_SERVER);

                                        // Without media server support no playlist is created on
                                        // the device. The files are transferred through the memory
                                        // selection as for an ordinary drop.
                                        if (IsmediaServerSupport)
                                        {
                                            // If the checked name comes back empty, no playlist is
                                            // created. The transfer below still runs, with that
                                            // empty name set on its parameters.
                                            string playlist_title = CheckPlaylistName(pbb.Title);

                                            if (!string.IsNullOrEmpty(playlist_title))
                                            {
                                                // The title and flag are set before CreatePlaylist.
                                                // The callback clears both when the transfer reaches
                                                // END.
                                                ExternalPlayListTitle = playlist_title;
                                                PlayListExternalDND = true;
                                                this.Plugin.DeviceHelper.CreatePlaylist(EContentsType.None, playlist_title, PlayListProcCallBack);
                                                this.Plugin.PluginHost.CRMManager.AddAction(CRM_Category.CM_MediaServer, CRM_Actions.MS_MusicDragNdrop,true);
                                            }

                                            // The loading animation is kept off in the mini
                                            // connection modes.
                                            if (ConMode != ConnectionMode.WiFiInMiniMode && ConMode != ConnectionMode.USBInMiniMode)
                                                ShowLoadingAnimation = true;

                                            this.SetPerformance(PerformanceType.PC2Device, true);
                                            TransferDeviceASyncParam pcAsyncParam = null;
                                            // Internal memory is the target when connected;
                                            // otherwise external memory is used.
                                            if (DevInfo_Internal != null)
                                            {
                                                pcAsyncParam = new TransferDeviceASyncParam(DevInfo_Internal, _arrDropFiles, Callback_Progress);
                                            }
                                            else
                                            {
                                                pcAsyncParam = new TransferDeviceASyncParam(DevInfo_External, _arrDropFiles, Callback_Progress);
                                            }
                                            pcAsyncParam.SetPlayListName(playlist_title);
                                            this.Plugin.DeviceHelper.TransferToDevice(pcAsyncParam, (TransferDeviceASyncFlag.NoResultMessage | TransferDeviceASyncFlag.NoEndErrorMessage | TransferDeviceASyncFlag.HasOverwriteOption));
                                            // Flags an existing playlist manager of that name for
                                            // refresh. If none is found, nothing is marked.
                                            PlayListItemManager plitem = FindPlaylistItemMgr(playlist_title, PlaylistFindType.Name);
                                            if (plitem != null)
                                            {
                                                plitem.IsNeedUpdate = true;
                                            }
                                        }
                                        else
                                        {
                                            // A single memory, or a view set to one memory: the
                                            // internal memory (or the external one without it) is
                                            // used directly. Otherwise the menu opens so the user
                                            // can pick, but only when it has two or more entries.
                                            if (Memorymenu.Items.Count == 1 || UseViewEMemoryType != EMemoryType.Whole)
                                            {
                                                // The flag is set before the command runs, so the
                                                // command runs with it already true for this drop.
                                                this._bDragAndDropContextOpened = true;
                                                if (DevInfo_Internal != null)
                                                    MemorySelectCommand_File_Execute("in");
                                                else
                                                    MemorySelectCommand_File_Execute("out_add1");
                                            }
                                            else
                                            {
                                                if (Memorymenu.Items.Count >= 2)
                                                    Memorymenu.IsOpen = true;
                                            }
                                        }
                                    }
                                    else if (pbb.ContentsType == EContentsType.Photo && IsSupportPhotoAlbum)
                                    {// 포토앨범 처리 추가(11.10.05)
                                        IPluginPlaylist plugin_playlist = FindPluginPlaylist(pbb.Title);
                                    }
                                    else if (pbb.ContentsType == EContentsType.Video && IsSupportVideoPlayList)
                                    {// VIDEO플레이리스트 처리 추가 (12.04.16)
                                        IPluginPlaylist plugin_playlist = FindPluginPlaylist(pbb.Title);
                                    }
                                }
                            }
                            else if (dropInfo.ActualDropTarget.ToString().Contains("Kies.UI.Controls.MultiDragListView"))
                            {
                                // With several memories and a view limited to one, the memory
                                // comes from UseViewEMemoryType. Internal maps to "in",
                                // Internal_Add2 to "in_2", Internal_Add3 to "in_3" and
                                // External_Add1 to "out_add1". Any other value runs no command.
                                // For example, with two memories and a view on External_Add1,
                                // "out_add1" is chosen.
                                if (Memorymenu.Items.Count == 1 || UseViewEMemoryType != EMemoryType.Whole)
                                {
                                    this._bDragAndDropContextOpened = true;
                                    if (Memorymenu.Items.Count > 1)
                                    {
                                        if (UseViewEMemoryType == EMemoryType.Internal)
                                            MemorySelectCommand_File_Execute("in");
                                        else if (UseViewEMemoryType == EMemoryType.Internal_Add2)
                                            MemorySelectCommand_File_Execute("in_2");
                                        else if (UseViewEMemoryType == EMemoryType.Internal_Add3)
                                            MemorySelectCommand_File_Execute("in_3");
                                        else if (UseViewEMemoryType == EMemoryType.External_Add1)
                                            MemorySelectCommand_File_Execute("out_add1");
                                    }
                                    else
                                    {
                                        // A single memory means internal when connected, otherwise
                                        // the first external one.
                                        if (DevInfo_Internal != null)
                                            MemorySelectCommand_File_Execute("in");
                                        else
                                            MemorySelectCommand_File_Execute("out_add1");
                                    }
                                }
                                else
                                {
                                    // Reached only when the view covers all memories, so the user
                                    // picks one from the menu.
                                    if (Memorymenu.Items.Count >= 2)
                                        Memorymenu.IsOpen = true;
                                }

                            }
                            else
                            {
                                // Any other drop target ignores the view's memory type. Only the
                                // single-memory shortcut applies; otherwise the menu opens.
                                if (Memorymenu.Items.Count == 1)
                                {
                                    this._bDragAndDropContextOpened = true;
                                    if (DevInfo_Internal != null)
                                        MemorySelectCommand_File_Execute("in");
                                    else
                                        MemorySelectCommand_File_Execute("out_add1");
                                }
                                else
                                {
                                    if (Memorymenu.Items.Count >= 2)
                                        Memorymenu.IsOpen = true;
                                }
                            }
                        }
                    }
                    else if (DragSourceType != null && (DragFromType)DragSourceType == DragFromType.FromCrossDevice)
                    {
                        // Marks this as a device-to-device drop. The playlist branch below reads
                        // the mark and then resets it.
                        IsDeviceToDeviceDrop = true;

                        // Paths from another device are copied without any media-type or group
                        // filtering, unlike PC files, and only the operator filter is applied.
                        String[] arrSelected = new String[dobj.GetFileDropList().Count];
                        dobj.GetFileDropList().CopyTo(arrSelected, 0);


                        _arrDropFiles = CheckSktFeaturePhoneMusicTransfer(arrSelected);

                        // Ringtones from another device go through AddFilesCommand_Exec rather
                        // than a direct transfer.
                        if (MyContentsType == EContentsType.Ringtone)
                        {
                            GetDeviceInformationForRingtone();
                            _bDragAndDropContextOpened = true;
                            AddFilesCommand_Exec();
                        }
                        else
                        {
                            this.SetMemoryMenu(false);

                            //Y8000
                            if (dobj.GetDataPresent(typeof(PlaylistProperty)))
                            {
                                PlaylistProperty pbb = dobj.GetData(typeof(PlaylistProperty)) as PlaylistProperty;
                                if (pbb != null)
                                {
                                    // Only user playlists are accepted; any other kind ends the
                                    // drop.
                                    if (pbb.PlaylistType != EPlaylistType.USER_PL)
                                        return;

                                    if (pbb.ContentsType == EContentsType.Music)
                                    {
                                        // 사운드 플레이어 지원 단말일 때만 플레이리스트 추가 가능함.
                                        bool IsmediaServerSupport = this.Plugin.DeviceHelper.CheckSupportApp(DeviceServiceEnum.CONTENTS_MEDIA_SERVER);

                                        if (IsmediaServerSupport)
                                        {
                                            IList dropFromList = null;
                                            IDeviceConnectionInfo fromInternal = null;
                                            IDeviceConnectionInfo fromExternal = null;
                                            // The source's rows and connections are read from the
                                            // shared SourceConnectionInfo.CreateInstInfo, which
                                            // SetDropSource filled on the dragging side.
                                            if (IsDeviceToDeviceDrop)
                                            {
                                                dropFromList = SourceConnectionInfo.CreateInstInfo.SelectedItems;
                                                fromInternal = SourceConnectionInfo.CreateInstInfo.DevInfo_Internal;
                                                fromExternal = SourceConnectionInfo.CreateInstInfo.DevInfo_External;
                                            }

                                            // If the source connections equal this view's own, the
                                            // playlist was dropped back onto its own device. The
                                            // selection is cleared and nothing is transferred.
                                            if (fromInternal == DevInfo_Internal && fromExternal == DevInfo_External)
                                            {
                                                ((System.Windows.Controls.ListBox)_mdListView).UnselectAll();
                                                return;
                                            }
                                            else
                                            {
                                                List<string> listInLocation = new List<string>();
                                                List<string> listOutLocation = new List<string>();
                                                System.Data.DataRowView drv = null;
                                                // Splits the dragged rows by their Position column.
                                                // "in" rows go to the internal list and every other
                                                // value to the external list. Walking backwards
                                                // leaves each list in reverse selection order.
                                                for (int i = dropFromList.Count - 1; i >= 0; i--)
                                                {
                                                    drv = dropFromList[i] as System.Data.DataRowView;
                                                    //media server
                                                    if (drv.Row["Position"].ToString() == "in")
                                                    {
                                                        listInLocation.Add(drv.Row["FilePath"].ToString());
                                                    }
                                                    else
                                                    {
                                                        listOutLocation.Add(drv.Row["FilePath"].ToString());
                                                    }

                                                }

                                                if (IsDeviceToDeviceDrop)
                                                {
                                                    IsDeviceToDeviceDrop = false;
                                                }

                                                ExternalPlayListTitle = pbb.Title;
                                                PlayListExternalDND = true;
                                                // The playlist keeps the source title unchanged,
                                                // unlike the PC path, which runs it through
                                                // CheckPlaylistName.
                                                this.Plugin.DeviceHelper.CreatePlaylist(EContentsType.None, pbb.Title, PlayListProcCallBack);

                                                this.Plugin.PluginHost.CRMManager.AddAction(CRM_Category.CM_MediaServer, CRM_Actions.MS_MusicDragNdrop, true);

                                                if (ConMode != ConnectionMode.WiFiInMiniMode && ConMode != ConnectionMode.USBInMiniMode)
                                                    ShowLoadingAnimation = true;

                                                // Each non-empty list is sent from its own source
                                                // memory into one destination: internal if
                                                // connected, else external. With two "in" rows and
                                                // one other row, two transfers start.
                                                if (DevInfo_Internal != null)
                                                {
                                                    if (listInLocation.Count > 0)
                                                    {
                                                        this.Plugin.DeviceHelper.TransferDeviceToDevice(fromInternal, listInLocation.ToArray(), DevInfo_Internal, Callback_Progress, true, true);
                                                    }

                                                    if (listOutLocation.Count > 0)
                                                    {
                                                        this.Plugin.DeviceHelper.TransferDeviceToDevice(fromExternal, listOutLocation.ToArray(), DevInfo_Internal, Callback_Progress, true, true);
                                                    }
                                                }
                                                else
                                                {
                                                    if (listInLocation.Count > 0)
                                                    {
                                                        this.Plugin.DeviceHelper.TransferDeviceToDevice(fromInternal, listInLocation.ToArray(), DevInfo_External, Callback_Progress, true, true);
                                                    }

                                                    if (listOutLocation.Count > 0)
                                                    {
                                                        this.Plugin.DeviceHelper.TransferDeviceToDevice(fromExternal, listOutLocation.ToArray(), DevInfo_External, Callback_Progress, true, true);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Same memory choice as for a PC music drop without
                                            // media server support.
                                            if (Memorymenu.Items.Count == 1 || UseViewEMemoryType != EMemoryType.Whole)
                                            {
                                                this._bDragAndDropContextOpened = true;
                                                if (DevInfo_Internal != null)
                                                    MemorySelectCommand_File_Execute("in");
                                                else
                                                    MemorySelectCommand_File_Execute("out_add1");
                                            }
                                            else
                                            {
                                                if (Memorymenu.Items.Count >= 2)
                                                    Memorymenu.IsOpen = true;
                                            }
                                        }
                                    }
                                    else if (pbb.ContentsType == EContentsType.Photo && IsSupportPhotoAlbum)
                                    {// 포토앨범 처리 추가(11.10.05)
                                        IPluginPlaylist plugin_playlist = FindPluginPlaylist(pbb.Title);
                                    }
                                    else if (pbb.ContentsType == EContentsType.Video && IsSupportVideoPlayList)
                                    {// VIDEO플레이리스트 처리 추가 (12.04.16)
                                        IPluginPlaylist plugin_playlist = FindPluginPlaylist(pbb.Title);
                                    }
                                }
                            }
                            else
                            {
                                // Non-playlist items from another device only use the
                                // single-memory shortcut or the menu.
                                this.SetMemoryMenu(false);
                                if (Memorymenu.Items.Count == 1)
                                {
                                    this._bDragAndDropContextOpened = true;
                                    if (DevInfo_Internal != null)
                                        MemorySelectCommand_File_Execute("in");
                                    else
                                        MemorySelectCommand_File_Execute("out_add1");
                                }
                                else
                                {
                                    if (Memorymenu.Items.Count >= 2)
                                        Memorymenu.IsOpen = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Kies.Common.Util.THNRLogger.Log(e.Message);
            }


        }

        #endregion



        /// <summary>
        /// Receives transfer status from the device helper. Start with an error, END and COMPLETED
        /// all hide the loading animation, while Prepare and Finished do nothing. It returns false
        /// when the plugin is disposed or an exception occurs, and true otherwise.
        /// </summary>
        public bool callback(CallbackInfo info)
        {
            try
            {
                if (this.Plugin.IsDispose) return false;

                if (info.Status == CallStatus.Prepare)
                {
                }
                else if (info.Status == CallStatus.Start)
                {
                    if (info.Error == CallError.None)
                    {
                        if (PlayListExternalDND)
                        {
                            String location = String.Empty;
                            if (info.FileInfo.ConInfo == this.DevInfo_Internal)
                                location = "in";
                            else
                                location = "out_add1";

                            String playlist_title = this.Plugin.DeviceHelper.GetMakeTrimString("\"\\/:*?<>|", ExternalPlayListTitle);
                        }
                    }
                    else
                    {
                        ShowLoadingAnimation = false;
                    }
                }
                else if (info.Status == CallStatus.Finished)
                {
                }
                else if (info.Status == CallStatus.END)
                {
                    // Clears the playlist state set by Drop, so a later plain drop does not reuse
                    // the old title.
                    if (PlayListExternalDND)
                    {
                        PlayListExternalDND = false;
                        ExternalPlayListTitle = string.Empty;
                    }
                    ShowLoadingAnimation = false;
                    // EndTest is called after the playlist flags are cleared and the animation
                    // hidden, so it sees that cleared state.
                    EndTest(info);
                }
                else if (info.Status == CallStatus.COMPLETED)
                {
                    ShowLoadingAnimation = false;
                }
                return true;
            }
            catch (Exception e)
            {
                Kies.Common.Util.THNRLogger.Log(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Marks the data object with this view model as both drag-info and drop-callback source.
        /// It then overwrites the shared CreateInstInfo with this view's four connections and
        /// current selection. A later cross-device Drop reads that shared instance, so each new
        /// drag replaces the previous source info.
        /// </summary>
        public void SetDropSource(DataObject dobj)
        {
            dobj.SetData(typeof(IDragInfoObject), this);
            dobj.SetData(typeof(IDropCallBackObject), this);
            SourceConnectionInfo.CreateInstInfo.DevInfo_Internal = DevInfo_Internal;
            SourceConnectionInfo.CreateInstInfo.DevInfo_Internal_2 = DevInfo_Internal_2;
            SourceConnectionInfo.CreateInstInfo.DevInfo_Internal_3 = DevInfo_Internal_3;
            SourceConnectionInfo.CreateInstInfo.DevInfo_External = DevInfo_External;
            SourceConnectionInfo.CreateInstInfo.SelectedItems = SelectedItems;
        }

        /// <summary>
        /// Playlist overload. It does nothing when disposed or when there is no list view.
        /// Otherwise it selects all rows first, so the SelectedItems copied by SetDropSource cover
        /// the whole playlist.
        /// </summary>
        public void SetDropSource(DataObject dobj, PlaylistProperty property)
        {
            if (this.Plugin.IsDispose || _mdListView == null) return;
            ((ListBox)_mdListView).SelectAll();
            SetDropSource(dobj);
            dobj.SetData(typeof(PlaylistProperty), property);
            dobj.SetData("Title", property.Title);
        }

        public void StartDrag(DragInfo dragInfo)
        {
            try
            {
                if (this.Plugin.IsDispose) return;

                // The drag does not start if any link from the plugin to the drag helper, or the
                // device name, is missing.
                if (this.Plugin == null || this.Plugin.DeviceHost == null || this.Plugin.DeviceHost.PluginName == null || this.Plugin.PluginHost == null || this.Plugin.PluginHost.DragDropHelper == null) return;

                dragInfo.DeviceName = this.Plugin.DeviceHost.PluginName;

                // The helper calls this selector once per selected row to get its path.
                // GetThumbnail and SetDropSource are passed on for the helper to call while
                // building the data object.
                this.Plugin.PluginHost.DragDropHelper.OnStarFileDrag<DataRowView>(dragInfo, SelectedItems, obj =>
                {
                    DataRowView drv = obj;
                    string filepath = GetFilePath(drv);
                    if (!string.IsNullOrEmpty(filepath))
                    {
                        // DevInfo_Current is refreshed for each row as a side effect.
                        // CheckSktFeaturePhoneMusicTransfer also reads it.
                        DevInfo_Current = GetCurrentConnectionInfo();
                        if (DevInfo_Current != null && DevInfo_Current.ConnectionMode == ConnectionMode.WLAN)
                        {
                            {
                                // On a WLAN connection, a path that does not exist as a local file
                                // marks the row's LinkError. The path is still returned.
                                if (!File.Exists(filepath))
                                {
                                    drv.Row["LinkError"] = true;
                                }
                            }
                        }
                    }
                    return filepath;
                }, GetThumbnail, SetDropSource);
            }
            catch (Exception e)
            {
                // The full exception text is logged, and the drag is dropped without notice.
                Kies.Common.Util.THNRLogger.Log(e.ToString());
            }

        }
    }
}
