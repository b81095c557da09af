/*
 * Represents a playlist as a tree node under its plugin's PluginVM, supplying the playlist's
 * icons, context menu and rename rule to the sidebar. Selecting the node makes the parent plugin
 * current with this playlist selected. As a drop target, it accepts files only when at least one
 * matches the media type implied by the parent plugin's name. On drop, it narrows the file list to
 * those matches before the plugin's OnDrop runs. All drag work goes through the parent plugin as
 * IPlaylistFramework and is refused when the plugin does not implement it.
 */
using System;
using Kies.MVVM;
using Kies.Interface.Multimedia;
using Kies.Interface.Framework;
using System.Windows;
using GongSolutions.Wpf.DragDrop;
using System.Collections.Specialized;
using System.Windows.Controls;
using Kies.Interface;
using Kies.UI;
using Kies.Theme;
using Kies.Interface.Util;
using Kies.Common;
using Kies.Locale;
using Kies.Locale.Resources;

namespace Kies.MainFrame
{
    public class PluginPlaylistVM : PluginTreeItemVM, IDragSource
    {
        private IPluginPlaylist _pluginPlaylist;
        private bool _IsDragOver = false;

        #region PluginPlaylist

        public IPluginPlaylist PluginPlaylist
        {
            get { return _pluginPlaylist; }
            set 
            { 
                // The same reference skips the notification.
                if(_pluginPlaylist == value) 
                    return;
                _pluginPlaylist = value;
                this.OnPropertyChanged("PluginPlaylist");
            }
        }

        /// <summary>
        /// Falls back to the theme's default star icon when the playlist gives no path, treating
        /// null and empty alike; the selected-icon property below does the same.
        /// </summary>
        public string PluginTreeIcon
        {
            get
            {
                string icon = "";
                if (this.PluginPlaylist.TreeIconPath == null || this.PluginPlaylist.TreeIconPath == "")
                {
                    icon = "pack://application:,,,/Kies.Theme;Component/Images/Main/sidebar_star_icon.png";
                }
                else
                {
                    icon = PluginPlaylist.TreeIconPath;
                }
                return icon;
            }
        }

        public string PluginTreeIconSelected
        {
            get
            {
                string icon = "";
                if (string.IsNullOrEmpty(this.PluginPlaylist.TreeIconSelectedPath))
                {
                    icon = "pack://application:,,,/Kies.Theme;Component/Images/Main/sidebar_star_icon.png";
                }
                else
                {
                    icon = PluginPlaylist.TreeIconSelectedPath;
                }
                return icon;
            }
        }
        #endregion

        #region PluginTreeItemVM

        public override bool IsDragOverPluginTreeItem
        {
            get
            {
                return false;
            }
            set
            {
                this.IsDragOver = value;
            }
        }

        #endregion

        #region Drag

        public bool IsDragOver
        {
            get { return _IsDragOver; }
            set
            {
                _IsDragOver = value;
                this.OnPropertyChanged("IsDragOver");
            }
        }
        #endregion


        protected bool _isInEditMode;

        /// <summary>
        /// Theme playlists can't be renamed. The setter ignores writes, so editability follows the
        /// playlist type alone.
        /// </summary>
        public override bool IsEditable
        {
            get
            {
                if (this.PluginPlaylist.PlaylistType == EPlaylistType.Theme) //Theme는 Rename 기능을 제공하지 않음.
                    return false;
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Exposes the playlist model itself as the data context; writes are ignored.
        /// </summary>
        public override object DataContext
        {
            get
            {
                return this.PluginPlaylist;
            }
            set
            {
            }
        }

        public override System.Windows.Controls.ContextMenu ContextMenu
        {
            get
            {
                return this._pluginPlaylist.ContextMenu;
            }
        }

        /// <summary>
        /// Notifies only on a real change.
        /// </summary>
        public override bool IsInEditMode
        {
            get
            {
                return _isInEditMode;
            }
            set
            {
                if (this._isInEditMode != value)
                {
                    this._isInEditMode = value;
                    OnPropertyChanged("IsInEditMode");
                }
            }
        }

        /// <summary>
        /// The parent is the plugin's node and the tree reference is read from it, so pluginVM must
        /// not be null.
        /// </summary>
        public PluginPlaylistVM(IPluginPlaylist pluginPlaylist, PluginVM pluginVM)
            : base(pluginVM, false)
        {
            this.PluginTree = pluginVM.PluginTree;
            this.PluginPlaylist = pluginPlaylist;

        }

        /// <summary>
        /// Selecting a playlist hands it to its plugin as the selected playlist and makes that
        /// plugin current (the new one loads before the old one unloads, as in PluginVM); the tree
        /// is then told a playlist was selected, which shows the plugin's view again.
        /// </summary>
        protected override void OnSelected()
        {
            if (!IsSelected)
                return;

            // The parent's plugin must implement IPlaylistFramework, because the cast on the next
            // line has no fallback.
            IPlugin plugin = ((PluginVM)Parent).Plugin;
            ((IPlaylistFramework)plugin).SelectedPlaylist = this.PluginPlaylist;
            if (PluginTree.CurrentPlugin != plugin)
            {
                plugin.LoadPlugin();
                if (PluginTree.CurrentPlugin != null)
                {
                    PluginTree.CurrentPlugin.UnloadPlugin();
                }
                PluginTree.CurrentPlugin = plugin;
            }
            PluginTree.IsPlayListSelected = true;
        }

        /// <summary>
        /// True only when the drag carries an IPluginPlaylist equal to this playlist, that is, a
        /// playlist dragged onto itself. Any other data, including data that is not a DataObject,
        /// gives false.
        /// </summary>
        private bool IsDragOnSelf(DropInfo dropInfo)
        {
            DataObject data = dropInfo.Data as DataObject;
            if (data != null)
            {
                bool isOnSelf = false;
                if (data.GetDataPresent(typeof(IPluginPlaylist)))
                {
                    IPluginPlaylist dragPlaylist = data.GetData(typeof(IPluginPlaylist)) as IPluginPlaylist;
                    if (dragPlaylist != null)
                    {
                    
                        isOnSelf = dragPlaylist.Equals(this.PluginPlaylist);
                    }
                }
                return isOnSelf;
            }
            return false;
        }



        /// <summary>
        /// True when at least one dropped path has a media type that shares a flag with type; the
        /// type comes from the parent plugin host's FileFormatManager. No matching file, or data
        /// that is not a DataObject, gives false. The drag data is left unchanged.
        /// </summary>
        public bool CheckIsVaildFileDragOver(DropInfo dropInfo, EMediaType type)
        {   

            DataObject data = dropInfo.Data as DataObject;
            if (data == null)
                return false;
            StringCollection filePathCollection = data.GetFileDropList();

            bool IsValidFile = false;

            foreach (string filepath in filePathCollection)
            {
                EMediaType currentFileType = ((PluginVM)this.Parent).Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(filepath);

                // A bitwise test, so a file type with several flags matches when any one of them
                // is also set in type.
                bool IsValidTypeFile = (currentFileType & type) > 0;

                if (IsValidTypeFile)
                {
                    IsValidFile = IsValidTypeFile;
                }
            }

          return IsValidFile;
        }

        /// <summary>
        /// Same test as the drag-over check, but when anything matches it also rewrites
        /// dropInfo.Data. The file list is replaced by only the matching paths, and every other
        /// format is copied across. Example: three dropped paths of which two match give the plugin
        /// a two-path list. With no match the data is left as is and false is returned.
        /// </summary>
        public bool CheckIsVaildFileDrop(DropInfo dropInfo, EMediaType type)
        {   
            DataObject data = dropInfo.Data as DataObject;
            if (data == null)
                return false;
            StringCollection filePathCollection = data.GetFileDropList();
            StringCollection outputCollection = new StringCollection();

            bool IsValidFile = false;

            foreach (string filepath in filePathCollection)
            {
                EMediaType currentFileType = ((PluginVM)this.Parent).Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(filepath);

                bool IsValidTypeFile = (currentFileType & type) > 0;

                if (IsValidTypeFile)
                {
                    outputCollection.Add(filepath);
                    IsValidFile = IsValidTypeFile;
                }
            }

            if (IsValidFile)
            {


                // Built with the filtered list, which is then also set as its file drop list.
                DataObject internalData = new DataObject(DataFormats.FileDrop, outputCollection);
                internalData.SetFileDropList(outputCollection);

                DataObject originalData = dropInfo.Data as DataObject;
                
                /*
                 * 추가적으로 FileDrop 이외의 포맷의 데이터가 추가되었다면 해당 포맷의 값도 복사.
                 */
                string[] formats = originalData.GetFormats();
                foreach (string format in formats)
                {
                    if (format.Equals(DataFormats.FileDrop))
                        continue;

                    {
                        internalData.SetData(format, originalData.GetData(format));
                    }
                }
                
                // Replacing the data is what lets plugin.OnDrop see only the accepted files.
                dropInfo.Data = internalData;
            }
            return IsValidFile;
        }

        /// <summary>
        /// Highlights this playlist, then refuses the drag unless three things hold: the parent
        /// plugin implements IPlaylistFramework, the drag is not another playlist's
        /// PlaylistProperty data, and the files suit the plugin. Only then does the plugin's
        /// OnDragOver set the final effects.
        /// </summary>
        public override void DragOver(DropInfo dropInfo)
        {
            this.IsDragOver = true;
            IPlaylistFramework plugin = ((PluginVM)this.Parent).Plugin as IPlaylistFramework;
            if (plugin != null)
            {
                DataObject data = dropInfo.Data as DataObject;
                if (data != null)
                {
                    // A playlist dragged onto itself skips the PlaylistProperty refusal and goes
                    // on to the file check.
                    bool isOnSelf = this.IsDragOnSelf(dropInfo);
                    if (!isOnSelf)
                    {
                        if (data.GetDataPresent(typeof(PlaylistProperty)))
                        {
                            dropInfo.Effects = DragDropEffects.None;
                            return;
                        }
                    }
                       
                }
                
                
                bool validFile = false;

                // The media type is chosen by comparing the plugin's name with localized menu
                // strings: Music maps to Music, Photo to Image and Video to Video. The music store
                // accepts anything, and any other plugin name leaves validFile false, so the drag
                // is refused.
                if (((PluginVM)this.Parent).Plugin.PluginName.Equals(Res.MNU_Music))
                {
                    validFile = this.CheckIsVaildFileDragOver(dropInfo, EMediaType.Music);
                }
                else if (((PluginVM)this.Parent).Plugin.PluginName.Equals(Res.MNU_Photo))
                {
                    validFile = this.CheckIsVaildFileDragOver(dropInfo, EMediaType.Image);
                }
                else if (((PluginVM)this.Parent).Plugin.PluginName.Equals(Res.MNU_Video))
                {
                    validFile = this.CheckIsVaildFileDragOver(dropInfo, EMediaType.Video);
                }
                else if (((PluginVM)this.Parent).Plugin.PluginName.Equals(Res.MNU_MusicStore))
                {
                    validFile = true;
                }

                if (!validFile)
                {
                    dropInfo.Effects = DragDropEffects.None;
                    return;
                }

                plugin.OnDragOver(dropInfo, this.PluginPlaylist);
                return;
            }
            dropInfo.Effects = DragDropEffects.None;
            
        }

        /// <summary>
        /// Unlike DragOver, a drop of this playlist onto itself is refused outright. The file check
        /// also filters the drag data before the plugin's OnDrop receives it.
        /// </summary>
        public override void Drop(DropInfo dropInfo)
        {
            this.IsDragOver = false;
            IPlaylistFramework plugin = ((PluginVM)this.Parent).Plugin as IPlaylistFramework;
            if (plugin != null)
            {
                bool isOnSelf = this.IsDragOnSelf(dropInfo);
                if (!isOnSelf)
                {
                    bool validFile = false;

                    // Same name-to-media-type mapping as in DragOver.
                    if (((PluginVM)this.Parent).Plugin.PluginName.Equals(Res.MNU_Music))
                    {
                        validFile = this.CheckIsVaildFileDrop(dropInfo, EMediaType.Music);
                    }
                    else if (((PluginVM)this.Parent).Plugin.PluginName.Equals(Res.MNU_Photo))
                    {
                        validFile = this.CheckIsVaildFileDrop(dropInfo, EMediaType.Image);
                    }
                    else if (((PluginVM)this.Parent).Plugin.PluginName.Equals(Res.MNU_Video))
                    {
                        validFile = this.CheckIsVaildFileDrop(dropInfo, EMediaType.Video);
                    }
                    else if (((PluginVM)this.Parent).Plugin.PluginName.Equals(Res.MNU_MusicStore))
                    {
                        validFile = true;
                    }

                    if (validFile)
                    {
                        plugin.OnDrop(dropInfo, this.PluginPlaylist);
                        return;
                    }
                    dropInfo.Effects = DragDropEffects.None;
                    return;
                }

                dropInfo.Effects = DragDropEffects.None;
                return;
            }
            dropInfo.Effects = DragDropEffects.None;
        }

        #region IDragSource Members

        /// <summary>
        /// Dragging a playlist starts through the plugin, which receives this playlist; without
        /// IPlaylistFramework the drag gets no effects.
        /// </summary>
        public void StartDrag(DragInfo dragInfo)
        {
            IPlaylistFramework plugin = ((PluginVM)this.Parent).Plugin as IPlaylistFramework;
            if (plugin != null)
            {
                plugin.OnStartDrag(dragInfo, this.PluginPlaylist);
                return;
            }
            dragInfo.Effects = DragDropEffects.None;
        }

        #endregion
    }
}
