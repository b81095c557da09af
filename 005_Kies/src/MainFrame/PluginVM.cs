/*
 * Wraps one plugin as a node in the plugin tree and keeps that node in step with the plugin. When
 * the plugin has a playlist list, each playlist is mirrored as a PluginPlaylistVM child.
 * PlaylistList_CollectionChanged carries list changes into Children, and AddChildren and
 * RemoveChildren carry tree changes back into the list. Selecting the node through OnSelected
 * unloads the tree's current plugin, loads this one and records it as PluginTree.CurrentPlugin, or
 * puts the old selection back for a device host that is not ready. DragOver sets drag effects and
 * drag-over highlights on this node, its parent category or its device host, then hands the drag
 * to the plugin; Drop clears those highlights and sends the drop to this plugin or to a sibling.
 */
using System.Collections.Specialized;
using System.Windows;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.Util;
using Kies.Locale.Resources;
using GongSolutions.Wpf.DragDrop;

namespace Kies.MainFrame
{
    public class PluginVM : PluginTreeItemVM
    {
        /// <summary>
        /// The wrapped plugin. LoadChildren and OnDispose read it directly, and the Plugin setter
        /// changes it and raises a change notification.
        /// </summary>
        protected IPlugin _plugin;
        private bool _IsDragOver;

        /// <summary>
        /// PluginTree is copied from the parent only when one is given, and it must be set before
        /// OnSelected runs because OnSelected reads it without a null check.
        /// </summary>
        public PluginVM(IPlugin plugin, PluginTreeItemVM categoryVM)
            : base(categoryVM, false)
        {
            this._plugin = plugin;
            if (categoryVM != null)
            {
                PluginTree = categoryVM.PluginTree;
            }
                      
            // Runs after _plugin is assigned because LoadChildren decides from the plugin's type
            // whether to build playlist children.
            LoadChildren();
        }

        /// <summary>
        /// Always yields the wrapped plugin, and assignments are ignored, so the plugin itself is
        /// what the view binds to.
        /// </summary>
        public override object DataContext
        {
            get
            {
                return Plugin;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Builds one child per playlist, in list order, then subscribes to the list so that later
        /// changes come through PlaylistList_CollectionChanged. A plugin that is not an
        /// IPlaylistFramework gets no children here. The subscription is undone in OnDispose.
        /// </summary>
        protected override void LoadChildren()
        {           
            if (_plugin is IPlaylistFramework)
            {
                foreach (IPluginPlaylist p in ((IPlaylistFramework)_plugin).PlaylistList)
                {
                    Children.Add(new PluginPlaylistVM(p, this));
                }
                ((IPlaylistFramework)_plugin).PlaylistList.CollectionChanged += PlaylistList_CollectionChanged;
            }

        }

        /// <summary>
        /// Applies each list change to Children by position, so it relies on child i matching
        /// playlist i in PlaylistList.
        /// </summary>
        private void PlaylistList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int location;
            PluginPlaylistVM ipVM;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Added items go in one after another from the starting index, so two
                    // playlists added at index 3 become children 3 and 4.
                    location = e.NewStartingIndex;
                    ipVM = null;
                    foreach (IPluginPlaylist p in e.NewItems)
                    {
                        ipVM = new PluginPlaylistVM(p, this);
                        Children.Insert(location++, ipVM);                        
                    }
                    break;
                // Removal matches children by playlist Name, not by index. A name with no matching
                // child removes nothing, and when names repeat the first matching child is the one
                // removed.
                case NotifyCollectionChangedAction.Remove:
                    foreach (IPluginPlaylist p in e.OldItems)
                    {
                        PluginPlaylistVM matchip = FindPluginPlaylistVM(p.Name);
                        if (matchip != null)
                            Children.Remove(matchip);
                    }
                    break;
                // Moves one child from the old index to the new index.
                case NotifyCollectionChangedAction.Move:
                    this.Children.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                // Existing children are overwritten in place from NewStartingIndex, one new view
                // model for each new playlist.
                case NotifyCollectionChangedAction.Replace:
                    int index = e.NewStartingIndex;
                    foreach (IPluginPlaylist p in e.NewItems)
                    {
                        Children[index++] = new PluginPlaylistVM(p, this);
                    }
                    break;
                // Reset only empties Children and does not read the list again.
                case NotifyCollectionChangedAction.Reset:
                    Children.Clear();
                    break;
            }
        }

        /// <summary>
        /// Linear search comparing each child's playlist Name with ordinal equality. It returns
        /// null for a plugin that is not an IPlaylistFramework and when no name matches. The
        /// foreach casts every child to PluginPlaylistVM.
        /// </summary>
        public PluginPlaylistVM FindPluginPlaylistVM(string name)
        {
            if (_plugin is IPlaylistFramework)
            {
                foreach (PluginPlaylistVM vm in Children)
                {
                    if (vm.PluginPlaylist.Name == name)
                        return vm;
                }
            }
            return null;
        }



        /// <summary>
        /// The setter raises "Plugin" only when the reference actually changes.
        /// </summary>
        public IPlugin Plugin
        {
            get
            {
                return _plugin;
            }
            set
            {
                if (_plugin == value)
                    return;
                _plugin = value;
                OnPropertyChanged("Plugin");
            }
        }
        /// <summary>
        /// Queued on the UI dispatcher at Normal priority so it runs after the current selection
        /// change has finished. It then deselects this node, tells its plugin it is unselected,
        /// navigates the tree back to the current plugin and marks that plugin selected again.
        /// </summary>
        private void RevertSelectedTreeViewItem()
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (this != null)
                {
                    IsSelected = false;
                    Plugin.IsPluginTreeItemSelected = false;
                    Plugin.OnPluginTreeItemSelected(false);
                }

                // Each link in the chain is checked before GotoPlugin is called on the current
                // plugin's host tree.
                if (PluginTree != null && PluginTree.CurrentPlugin != null && PluginTree.CurrentPlugin.PluginHost != null && PluginTree.CurrentPlugin.PluginHost.PluginTree != null)
                {
                    PluginTree.CurrentPlugin.PluginHost.PluginTree.GotoPlugin(PluginTree.CurrentPlugin);
                    
                    PluginTree.CurrentPlugin.IsPluginTreeItemSelected = true;
                    PluginTree.CurrentPlugin.OnPluginTreeItemSelected(true);
                }
            }), System.Windows.Threading.DispatcherPriority.Normal);

        }
        /// <summary>
        /// Handles both selecting and deselecting. Plugin switching happens only when the node
        /// becomes selected and holds a plugin other than the current one; every other case only
        /// passes IsSelected on to the plugin.
        /// </summary>
        protected override void OnSelected()
        {
            if (this.Plugin == null)
                return;

            try
            {
                if (IsSelected && this.Plugin != PluginTree.CurrentPlugin)
                {
                    // A device host whose contents are still loading, or which asked to skip one
                    // selection, is refused and the old selection is put back.
                    if (Plugin.CategoryType == PluginCategoryEnum.DeviceHost && !Plugin.IsLoading && Plugin is IDeviceHost && (Plugin as IDeviceHost).DeviceHelper != null)
                    {
                        // This check applies only when the plugin also implements
                        // ILoadingDeviceContents; without that interface the contents are treated
                        // as loaded.
                        ILoadingDeviceContents contents = Plugin as ILoadingDeviceContents;
                        if (contents != null && !contents.isContentsLoadingCompleted)
                        {
                            RevertSelectedTreeViewItem();
                            return;
                        }

                        // The flag is cleared before the revert, so only one selection is skipped
                        // and the next one goes ahead.
                        if ((Plugin as IDeviceHost).SkipOnSelectedOnce)
                        {
                            (Plugin as IDeviceHost).SkipOnSelectedOnce = false;
                            RevertSelectedTreeViewItem();
                            return;
                        }
                    }

                    // A plugin without a host leaves the tree unchanged and receives no selection
                    // notification.
                    if (Plugin != null && Plugin.PluginHost == null)
                        return;

                    if (PluginTree.CurrentPlugin != null)
                    {
                        // Null names are turned into empty strings so that Equals on the next
                        // lines cannot be called on null.
                        if(Plugin.PluginName == null)
                        {
                            Plugin.PluginName = "";
                        }
                        if(PluginTree.CurrentPlugin.PluginName == null)
                        {
                            PluginTree.CurrentPlugin.PluginName = "";
                        }
                        // With equal names the old plugin is unloaded before the new one is
                        // loaded, and the method returns early after sending the same
                        // notifications as the general path.
                        if (Plugin.PluginName.Equals(PluginTree.CurrentPlugin.PluginName))
                        {
                            PluginTree.CurrentPlugin.UnloadPlugin();
                            Plugin.LoadPlugin();
                            PluginTree.CurrentPlugin = Plugin;
                            Plugin.IsPluginTreeItemSelected = IsSelected;
                            Plugin.OnPluginTreeItemSelected(IsSelected);
                            PluginTree.IsPlayListSelected = true;
                            return;
                        }
                    }

                    // In the general path the order is reversed: the new plugin is loaded first,
                    // then the old one is unloaded and cleared, and then the new one becomes
                    // current.
                    if (Plugin != null)
                    {
                     Plugin.LoadPlugin();
                    }
                    if (PluginTree.CurrentPlugin != null)
                    {
                        PluginTree.CurrentPlugin.UnloadPlugin();
                        PluginTree.CurrentPlugin = null;
                    }
                    PluginTree.CurrentPlugin = Plugin;
                }

                // Also reached on deselection, in which case false is passed to the plugin.
                Plugin.IsPluginTreeItemSelected = IsSelected;
                Plugin.OnPluginTreeItemSelected(IsSelected);

                PluginTree.IsPlayListSelected = true;
            }
            catch (System.Exception e)
            {
                // Only the exception message is logged and nothing is rethrown, so a failure
                // partway leaves the tree in whatever state it reached.
                KiesLogger.Log("PluginVM OnSelect() Exception : " + e.Message);
            }
        }
        /// <summary>
        /// Adding a playlist child also adds its playlist to the plugin's list. The
        /// collection-changed handler is detached during that add, so the child is not added twice.
        /// </summary>
        public override void AddChildren(PluginTreeItemVM children)
        {
            base.AddChildren(children);

            if (children is PluginPlaylistVM && Plugin is IPlaylistFramework)
            {
                IPlaylistFramework ipf = (IPlaylistFramework)Plugin;
                ipf.PlaylistList.CollectionChanged -= PlaylistList_CollectionChanged;
                try
                {
                    ipf.PlaylistList.Add(((PluginPlaylistVM)children).PluginPlaylist);
                }
                finally
                {
                    ipf.PlaylistList.CollectionChanged += PlaylistList_CollectionChanged;
                }
            }
        }
        /// <summary>
        /// Here the list handler stays subscribed, so removing the playlist from PlaylistList also
        /// raises the Remove case of PlaylistList_CollectionChanged, which looks for a child by
        /// name.
        /// </summary>
        public override void RemoveChildren(PluginTreeItemVM children)
        {
            base.RemoveChildren(children);

            if (children is PluginPlaylistVM && Plugin is IPlaylistFramework)
            {
                IPlaylistFramework ipf = (IPlaylistFramework)Plugin;
                ipf.PlaylistList.Remove(((PluginPlaylistVM)children).PluginPlaylist);
            }
        }

       

        protected override void OnDispose()
        {
            // The handler is detached before Plugin is set to null, because the detach reads
            // _plugin; setting Plugin to null also raises a "Plugin" notification.
            base.OnDispose();

            if (Plugin is IPlaylistFramework)
            {
                ((IPlaylistFramework)_plugin).PlaylistList.CollectionChanged -= PlaylistList_CollectionChanged;
            }

            Plugin = null;
        }
        /// <summary>
        /// Always reads false. Writes are forwarded to IsDragOver, so a child that sets its
        /// parent's IsDragOverPluginTreeItem turns this node's highlight on or off.
        /// </summary>
        public override bool IsDragOverPluginTreeItem
        {
            get
            {
                return false;
            }
            set
            {
                IsDragOver = value;
	
            }
        }
        /// <summary>
        /// Raises a change notification on every set, even when the value does not change.
        /// </summary>
        public virtual bool IsDragOver
        {
            get
            {
                return _IsDragOver;
            }
            set
            {
                _IsDragOver = value;
                OnPropertyChanged("IsDragOver");
            }
        }

        /// <summary>
        /// Keeps only the dropped paths whose media type, as classified by the host's file format
        /// manager, has the music, image, video or document flag. If at least one path qualifies,
        /// dropInfo.Data is replaced by a new DataObject holding only those paths, so the later
        /// Drop sees the filtered list. If none qualify, the data is left as it was and false is
        /// returned. Example: three files, one of which has none of the four flags, leave a
        /// two-file list and return true.
        /// </summary>
        public bool CheckIsVaildFile(DropInfo dropInfo)
        {
            DataObject dataObject = dropInfo.Data as DataObject;
            System.Collections.Specialized.StringCollection droppedList = dataObject.GetFileDropList();
            System.Collections.Specialized.StringCollection mediaDropList = new System.Collections.Specialized.StringCollection();
            bool result = false;            

            foreach (string file in droppedList)
            {
                Kies.Interface.Multimedia.EMediaType mediaType = Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(file);
                // Each test masks a single flag, so a type that combines flags qualifies when any
                // one of the four is set.
                bool music = (mediaType & Kies.Interface.Multimedia.EMediaType.Music) > 0;
                bool image = (mediaType & Kies.Interface.Multimedia.EMediaType.Image) > 0;
                bool video = (mediaType & Kies.Interface.Multimedia.EMediaType.Video) > 0;
                bool document = (mediaType & Kies.Interface.Multimedia.EMediaType.Document) > 0;

                if (music || image || video || document)
                {
                    mediaDropList.Add(file);
                    result = true;
                }
            }

            if (result)
            {
                DataObject tempObj = new DataObject(DataFormats.FileDrop, mediaDropList);
                tempObj.SetFileDropList(mediaDropList);
                dropInfo.Data = tempObj;
            }
            
            return result;
        }

     

        public override void DragOver(DropInfo dropInfo)
        {   
            // Extension plugins handle drags separately: the drop target's PluginVM and its parent
            // category are looked up, and only a source item whose text contains MusicStore gets
            // Copy and is passed to this plugin; any other source gets None.
            if (Plugin.CategoryType == PluginCategoryEnum.EXTENSION)
            {
                FrameworkElement elem = dropInfo.ActualDropTarget as FrameworkElement;
                PluginVM p = elem.DataContext as PluginVM;
                if (p != null)
                {
                    // pc is null when the target's parent is not a PluginCategoryVM, and it is
                    // dereferenced below without a check.
                    PluginCategoryVM pc = p.Parent as PluginCategoryVM;
                    if (dropInfo.DragInfo != null)
                    {
                        if (dropInfo.DragInfo.SourceItem.ToString().Contains("MusicStore"))
                        {
                            pc.IsDragOver = true;
                            dropInfo.Effects = DragDropEffects.Copy;
                            Plugin.DragOver(dropInfo);
                        }
                        else
                        {
                            pc.IsDragOver = true;
                            
                            dropInfo.Effects = DragDropEffects.None;
                        }
                        if (p.Plugin.PluginName == Res.MNU_MusicStore && pc != null)
                        {                                
                            return;       
                        }                                                                       
                    }
                    else
                    {
                        dropInfo.Effects = DragDropEffects.None;
                        pc.IsDragOver = true;

                        return;
                    }  
                }
            }            
            else
            {
                // Sources are classified by GetDragFrom. UNKNOWN is treated as an external file
                // drop, while PC and DEVICE are internal drags.
                DragFromType from = GetDragFrom(dropInfo);

                // For an external drop, this node's highlight goes off and the parent's goes on.
                // If no file passes CheckIsVaildFile, the drag is refused before the plugin sees
                // it.
                if (from == DragFromType.UNKNOWN)
                {
                    IsDragOver = false;
                    if (Parent != null)
                    {
                        Parent.IsDragOverPluginTreeItem = true;
                    }

                    if (!CheckIsVaildFile(dropInfo))
                    {
                        dropInfo.Effects = DragDropEffects.None;
                        return;
                    }
                }
                else if (Parent != null)
                {
                    // For an internal drag onto a local-content or store plugin, the container of
                    // the target is highlighted: its category if it has one, otherwise its device
                    // host.
                    FrameworkElement target = dropInfo.ActualDropTarget as FrameworkElement;
                    if (target != null)
                    {
                        bool isPluginOrCategory = target.DataContext is DeviceHostVM || target.DataContext is PluginCategoryVM;
                        if (target != null && isPluginOrCategory == false)
                        {
                            PluginVM targetPlugin = target.DataContext as PluginVM;
                            if (targetPlugin != null)
                            {
                                if (targetPlugin.Plugin.CategoryType == PluginCategoryEnum.LOCAL_CONTENT ||
                                    targetPlugin.Plugin.CategoryType == PluginCategoryEnum.STORE)
                                {
                                    PluginCategoryVM targetPluginCategory = targetPlugin.Parent as PluginCategoryVM;
                                    if (targetPluginCategory != null)
                                    {
                                        targetPluginCategory.IsDragOver = true;
                                    }
                                    else
                                    {
                                        DeviceHostVM targetDeviceHostDragOver = targetPlugin.Parent as DeviceHostVM ;
                                        if (targetDeviceHostDragOver != null)
                                        {
                                            //drag from device local content same device case
                                            Kies.Plugin.DeviceHost.DeviceHost dragFromDeviceHost = targetDeviceHostDragOver.DataContext as Kies.Plugin.DeviceHost.DeviceHost;
                                            // A drag from a device onto that same device's local
                                            // content is recognised by comparing the host's
                                            // PluginName with DragInfo.DeviceName, and it is
                                            // refused.
                                            if (((dropInfo.DragInfo != null) && (dragFromDeviceHost != null) && (dragFromDeviceHost.PluginName.Equals(dropInfo.DragInfo.DeviceName))) == true)
                                            {
                                                targetDeviceHostDragOver.IsDragOver = true;

                                                //drag and copy forbidden
                                                dropInfo.Effects = DragDropEffects.None;
                                                return;
                                            }

                                            targetDeviceHostDragOver.IsDragOver = true;
                                        }

                                    }
                                }
                            }                            
                        }
                    }
                }
                if (Plugin != null)
                {
                    PluginCategoryEnum thisplugincategory = Plugin.CategoryType;
                    // Copy is set only for local-content or store targets dragged from PC or
                    // DEVICE; for other categories Effects keeps its earlier value.
                    if (from == DragFromType.PC)
                    {
                        if (thisplugincategory == PluginCategoryEnum.LOCAL_CONTENT  || thisplugincategory == PluginCategoryEnum.STORE)
                        {
                            dropInfo.Effects = DragDropEffects.Copy;
                        }
                    }
                    else if (from == DragFromType.DEVICE)
                    {
                        if (thisplugincategory == PluginCategoryEnum.LOCAL_CONTENT || thisplugincategory == PluginCategoryEnum.STORE)
                        {
                            dropInfo.Effects = DragDropEffects.Copy;
                        }
                    }
                    else
                    {
                        // An external drop that passed the file check gets None here, so the
                        // plugin's own DragOver decides the final effect.
                        dropInfo.Effects = DragDropEffects.None;
                    }
                    // Internal drags mark the data object with IsCheckContentsType before the
                    // plugin sees it.
                    if (from != DragFromType.UNKNOWN)
                    {
                        DataObject objData = dropInfo.Data as DataObject;
                        if (objData != null)
                        {
                            objData.SetData(DragDropOptions.IsCheckContentsType.Name, true);
                        }
                    }

                    Plugin.DragOver(dropInfo);

                    
                }
                
            }
        }

        /// <summary>
        /// Returns true when the drag source element's DataContext equals the DataContext of this
        /// plugin's main view. It returns false when there is no drag info, when the source is not
        /// a FrameworkElement, or when there is no main view.
        /// </summary>
        private bool IsDragFromSamePlugin(DropInfo dropInfo)
        {
            if (dropInfo.DragInfo != null)
            {
                FrameworkElement elem = dropInfo.DragInfo.VisualSource as FrameworkElement;
                if (elem != null)
                {
                    object from = elem.DataContext;
                    if (Plugin.MainView != null)
                    {
                        object to = Plugin.MainView.DataContext;

                        return from.Equals(to);
                    }
                }
            }

            return false;
        }

        public override void Drop(DropInfo dropInfo)
        {
            // Highlights on this node and its parent are cleared first, whatever happens to the
            // drop.
            IsDragOver = false;
            if(Parent != null)
            {
                Parent.IsDragOverPluginTreeItem = false;
            }
                     

            if (Plugin != null)
            {
                DragFromType dragType = GetDragFrom(dropInfo);
                

                if (Parent != null)
                {
                    FrameworkElement target = dropInfo.ActualDropTarget as FrameworkElement;
                    if (target != null)
                    {
                        bool isPluginOrCategory = target.DataContext is DeviceHostVM || target.DataContext is PluginCategoryVM;
                        if (target != null && isPluginOrCategory == false)
                        {
                            PluginVM targetPlugin = target.DataContext as PluginVM;
                            if (targetPlugin != null)
                            {
                                // A drop from PC onto a local-content plugin is ignored
                                // completely.
                                if (targetPlugin.Plugin.CategoryType == PluginCategoryEnum.LOCAL_CONTENT)
                                {
                                    if (dragType == DragFromType.PC)
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    PluginCategoryEnum targetPluginType = targetPlugin.Plugin.CategoryType;
                                }
                            }
                        }
                    }
                }

                // Drops whose source item text contains MusicStore go to every sibling whose
                // plugin name is Res.MNU_MusicStore, not to this plugin; this path needs Parent to
                // be non-null.
                if (dropInfo.DragInfo != null && dropInfo.DragInfo.SourceItem != null && dropInfo.DragInfo.SourceItem.ToString().Contains("MusicStore"))
                {
                    // Assumes every child of the parent is a PluginVM; other shapes throw here.
                    var models = Parent.Children;
                    foreach (var model in models)
                    {
                        if (((PluginVM)model).Plugin.PluginName == Res.MNU_MusicStore)
                        {
                            // 원본이 Store Plugin
                            ((PluginVM)model).Plugin.Drop(dropInfo);
                        }
                    }
                }
                else if(dropInfo.DragInfo != null)
                {
                    FrameworkElement dragSource = dropInfo.DragInfo.VisualSource as FrameworkElement;
                    if(dragSource != null)
                    {
                        // A playlist dragged from the tree onto a node under a device host goes to
                        // the first sibling named Res.MNU_Music; anywhere else it goes to this
                        // plugin.
                        if(dragSource.DataContext is PluginPlaylistVM)
                        {
                            DeviceHostVM deviceParent = Parent as DeviceHostVM;
                            if (deviceParent != null)
                            {
                                var models = deviceParent.Children;
                                foreach (var model in models)
                                {
                                    if (((PluginVM)model).Plugin.PluginName == Res.MNU_Music)
                                    {
                                        // Drop On Local Contents
                                        ((PluginVM)model).Plugin.Drop(dropInfo);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                Plugin.Drop(dropInfo);
                            }
                        }
                        else
                        {
                            Plugin.Drop(dropInfo);
                        }
                    }
                }
                else
                {
                    // A drop with no drag info, such as external files, goes straight to this
                    // plugin, with data that CheckIsVaildFile may already have filtered during
                    // DragOver.
                    Plugin.Drop(dropInfo);
                }
            }
        }
    }
}
