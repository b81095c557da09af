/*
 * Backs one node of a WPF plugin tree with bindable state for expansion, selection, context menu,
 * drag highlight and update badges, and serves as the base for the tree's node types. Children are
 * loaded lazily: a shared placeholder child is inserted at construction, and the first change to
 * IsExpanded swaps it for real children through the LoadChildren override. Expansion propagates up
 * through Parent, and selection changes notify the parent so its IsSelectedIncludeChildren is
 * re-evaluated. Input commands from the view are cached RelayCommands that always allow execution.
 * The drop handlers refuse every drop until a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using GongSolutions.Wpf.DragDrop;

using Kies.Interface.Framework;
using Kies.Interface.Util;
using Kies.MVVM;
using Kies.UI.Controls;

namespace Kies.MainFrame
{
    public class PluginTreeItemVM : ViewModelBase, IPluginTreeItem, IDropTarget
    {
        // For lazy loading reasons.
        private static PluginTreeItemVM DummyChild;

        private readonly ObservableCollection<PluginTreeItemVM> _children;
        /// <summary>
        /// Fixed at construction; AddChildren never changes a child's parent, so a child's Parent
        /// is whatever it was built with.
        /// </summary>
        private readonly PluginTreeItemVM _parent;

        private bool _isExpanded;
        private bool _isSelected;
        private bool _IsContextMenuOpen;
        private int _UpdateItemCount;
        private bool _IsUsedUpdateAnimation;
        private bool _IsVisiblityOfCancelButton;

        /// <summary>
        /// The command fields below start null and are each created once by their property getter,
        /// then reused on every later get.
        /// </summary>
        private RelayCommand _ContextMenuOpeningCommand;

        private RelayCommand _ContextMenuClosingCommand;

        private RelayCommand _previewMouseLeftButtonUpCommand;

        private RelayCommand _PreviewDragEnterCommand;

        private RelayCommand _PreviewDragLeaveCommand;

        private RelayCommand _PreviewMouseRightButtonUpCommand;

        public IPluginTree PluginTree { get; set; }

        public PluginTreeItemVM Parent
        {
            get { return _parent; }
        }

        public ObservableCollection<PluginTreeItemVM> Children
        {
            get { return _children; }
        }

        public virtual object DataContext { get; set; }

        public virtual ContextMenu ContextMenu { get; set; }

        /// <summary>
        /// True only when the placeholder is the sole child, i.e. the node was built for lazy
        /// loading and has not yet been expanded or given real children.
        /// </summary>
        public bool HasDummyChild
        {
            get
            {
                if (DummyChild == null)
                {
                    DummyChild = new PluginTreeItemVM();
                }

                return (Children.Count == 1 && this.Children[0] == DummyChild);
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                // Notification fires only on a real change, but the upward propagation and the
                // lazy-load check below run on every set, including a set to false.
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // Expand all the way up to the root.
                if (_isExpanded && _parent != null)
                {
                    // Recursion walks to the root: expanding a grandchild sets its parent, which
                    // sets its own parent, each raising IsExpanded once if it was collapsed.
                    _parent.IsExpanded = true;
                }

                // Lazy load the child items, if necessary.
                if (this.HasDummyChild)
                {
                    // The placeholder must go before LoadChildren runs, otherwise the loaded items
                    // would sit beside it and HasDummyChild would already be false on the next
                    // expand.
                    this.Children.Remove(DummyChild);
                    this.LoadChildren();
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                    // The combined property depends on IsSelected, so it is raised together with
                    // it.
                    OnPropertyChanged("IsSelectedIncludeChildren");

                    //do not callback when app is not Running.
                    if (Application.Current == null)
                        return;

                    // OnSelected is queued at Render priority rather than called inline, so it
                    // runs after the current input handling returns; with no running Application
                    // the early return above skips both this and the parent notification.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, (Action)(() =>
                    {
                        this.OnSelected();
                    }));

                    //IsSelected값 변경이 있을 경우 IsSelectedIncludeChildren 의 확인을 위하여 ParentItem에게도 알려줌.
                    if (null != Parent)
                    {
                        // Lets the parent re-read its IsSelectedIncludeChildren, which depends on
                        // this child's selection.
                        Parent.OnPropertyChanged("IsSelectedIncludeChildren");
                    }
                }
            }
        }

        /// <summary>
        /// Looks one level down only: a node whose grandchild is selected but whose direct children
        /// are not reports false.
        /// </summary>
        public bool IsSelectedIncludeChildren
        {
            get
            {
                if (IsSelected == false)
                {
                    return Children.Any(child => child.IsSelected);
                }
                return true;
            }
        }

        /// <summary>
        /// For lazy loading reasons. This constructor does not load the
        /// children of the current item.
        /// </summary>
        protected PluginTreeItemVM(
            #region PARAM -----------------------------------------------------------------

                PluginTreeItemVM parent

            #endregion ------------------------------------------------ END OF PARAM

            , bool isLazyLoadChildren)
        {
            _parent = parent;
            _children = new ObservableCollection<PluginTreeItemVM>();

            if (DummyChild == null)
            {
                DummyChild = new PluginTreeItemVM();
            }

            // If we dont do this then dummy child will never get added
            if (isLazyLoadChildren)
            {
                // The placeholder gives the node one child so the tree shows an expander before
                // any real data is loaded; without it the node would look like a leaf.
                _children.Add(DummyChild);
            }
        }

        /// <summary>
        /// Used only to build the shared placeholder; it leaves the children collection unassigned.
        /// </summary>
        private PluginTreeItemVM()
        {
        }

        /// <summary>
        /// Loads the children of this object.
        /// </summary>
        protected virtual void LoadChildren()
        {
        }

        public virtual void AddChildren(
            #region PARAM -----------------------------------------------------------------

                PluginTreeItemVM children

            #endregion ------------------------------------------------ END OF PARAM
            )
        {
            // Drops the placeholder first so the collection ends up holding only real items and a
            // later expand does not call LoadChildren again.
            if (this.HasDummyChild)
            {
                this.Children.Remove(DummyChild);
            }

            this.Children.Add(children);
        }

        public virtual void RemoveChildren(
            #region PARAM -----------------------------------------------------------------

                PluginTreeItemVM children

            #endregion ------------------------------------------------ END OF PARAM
            )
        {
            this.Children.Remove(children);
        }

        /// <summary>
        /// Hook for subclasses, reached asynchronously from the IsSelected setter after each
        /// selection change in either direction.
        /// </summary>
        protected virtual void OnSelected()
        {
        }

        public bool IsContextMenuOpen
        {
            get
            {
                return _IsContextMenuOpen;
            }
            set
            {
                if (_IsContextMenuOpen != value)
                {
                    _IsContextMenuOpen = value;
                    OnPropertyChanged("IsContextMenuOpen");
                }
            }
        }

        /// <summary>
        /// These are plain virtual auto-properties that raise no change notification in this class.
        /// </summary>
        public virtual bool IsEditable { get; set; }
        public virtual bool IsDragOverPluginTreeItem { get; set; }
        public virtual bool IsInEditMode { get; set; }
        /// <summary>
        /// Number shown on the node's update badge; notifies only when the value actually changes.
        /// </summary>
        public int UpdateItemCount
        {
            get
            {
                return _UpdateItemCount;
            }
            set
            {
                if (_UpdateItemCount != value)
                {
                    _UpdateItemCount = value;
                    OnPropertyChanged("UpdateItemCount");
                }
            }
        }
        public bool IsUsedUpdateAnimation
        {
            get
            {
                return _IsUsedUpdateAnimation;
            }
            set
            {
                if (_IsUsedUpdateAnimation != value)
                {
                    _IsUsedUpdateAnimation = value;
                    OnPropertyChanged("IsUsedUpdateAnimation");
                }
            }
        }
        public bool IsVisiblityOfCancelButton
        {
            get
            {
                return _IsVisiblityOfCancelButton;
            }
            set
            {
                if (_IsVisiblityOfCancelButton != value)
                {
                    _IsVisiblityOfCancelButton = value;
                    OnPropertyChanged("IsVisiblityOfCancelButton");
                }
            }
        }

        public ICommand ContextMenuOpeningCommand
        {
            get
            {
                if (_ContextMenuOpeningCommand == null)
                    _ContextMenuOpeningCommand = new RelayCommand(ContextMenuOpeningCommand_Execute, canexecute => true);

                return _ContextMenuOpeningCommand;
            }
        }
        public void ContextMenuOpeningCommand_Execute(object sender)
        {
            var cm = sender as ContextMenu;
            if (cm != null)
            {
                // Subscribed here and removed in cm_Opened, so focus is moved to the menu once per
                // opening.
                cm.Opened += cm_Opened;
            }

            // Clears the open flag on every sibling, this node included, so at most one node under
            // the same parent shows its menu as open.
            if (Parent != null)
            {
                foreach (var child in Parent.Children)
                {
                    child.IsContextMenuOpen = false;
                }
            }

            foreach (var child in Children)
            {
                // Either check leaves the whole method, so the deferred selection and setting
                // IsContextMenuOpen below are skipped as well.
                if (child.Parent.GetType().Equals(typeof(DeviceHostVM)) == true)
                    return;

                if (child.IsContextMenuOpen == true)
                    return;

                // Deselects children so that, after the deferred call below, this node is the
                // selection rather than one of its children.
                child.IsSelected = false;
            }

            // Queued at Loaded priority so the node is selected after the pending layout work for
            // the opening menu.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                if (this != null)
                {
                    this.IsSelected = true;
                }
            }));

            IsContextMenuOpen = true;
        }

        private void cm_Opened(object sender, RoutedEventArgs e)
        {
            var cm = sender as ContextMenu;
            if (cm != null)
            {
                cm.Focus();
                // Unsubscribing keeps the handler from accumulating across repeated openings of
                // the same menu.
                cm.Opened -= cm_Opened;
            }
        }

        public ICommand ContextMenuClosingCommand
        {
            get
            {
                if (_ContextMenuClosingCommand == null)
                    _ContextMenuClosingCommand = new RelayCommand(execute => ContextMenuClosingCommand_Execute(), canexecute => true);

                return _ContextMenuClosingCommand;
            }
        }
        public void ContextMenuClosingCommand_Execute()
        {
            IsContextMenuOpen = false;
        }

        public ICommand PreviewMouseLeftButtonUpCommand
        {
            get
            {
                if (_previewMouseLeftButtonUpCommand == null)
                    _previewMouseLeftButtonUpCommand = new RelayCommand(PreviewMouseLeftButtonUpCommand_Execute, canexecute => true);

                return _previewMouseLeftButtonUpCommand;
            }
        }
        public void PreviewMouseLeftButtonUpCommand_Execute(object sender)
        {
            // Releasing the left button ends any drag highlight on this node.
            IsDragOverPluginTreeItem = false;
        }

        public ICommand PreviewDragEnterCommand
        {
            get
            {
                if (_PreviewDragEnterCommand == null)
                    _PreviewDragEnterCommand = new RelayCommand(execute => PreviewDragEnterCommand_Execute(), canexecute => true);

                return _PreviewDragEnterCommand;
            }
        }
        public virtual void PreviewDragEnterCommand_Execute()
        {
            // Only playlist nodes react: the grandparent category or device host loses its drag
            // highlight and the playlist takes it, so only the innermost hovered node is
            // highlighted.
            if (this is PluginPlaylistVM)
            {
                var plugin = this.Parent as PluginVM;
                if (plugin != null)
                {
                    var pluginCategory = plugin.Parent as PluginCategoryVM;
                    if (pluginCategory != null)
                    {
                        pluginCategory.IsDragOver = false;
                    }
                    else
                    {
                        // Checked only when the plugin's parent is not a category.
                        var deviceHost = plugin.Parent as DeviceHostVM;
                        if (deviceHost != null)
                        {
                            deviceHost.IsDragOver = false;
                        }
                    }
                }

                this.IsDragOverPluginTreeItem = true;
            }
        }

        public ICommand PreviewDragLeaveCommand
        {
            get
            {
                if (_PreviewDragLeaveCommand == null)
                    _PreviewDragLeaveCommand = new RelayCommand(PreviewDragLeaveCommand_Execute, canexecute => true);

                return _PreviewDragLeaveCommand;
            }
        }
        public void PreviewDragLeaveCommand_Execute(object sender)
        {
            IsDragOverPluginTreeItem = false;
        }

        public ICommand PreviewMouseRightButtonUpCommand
        {
            get
            {
                if (_PreviewMouseRightButtonUpCommand == null)
                    _PreviewMouseRightButtonUpCommand = new RelayCommand(PreviewMouseRightButtonUpCommand_Execute, canexecute => true);

                return _PreviewMouseRightButtonUpCommand;
            }
        }

        /// <summary>
        /// The parameter is the mouse event args, not a sender.
        /// </summary>
        public void PreviewMouseRightButtonUpCommand_Execute(object sender)
        {
            // Prevent EditableTextBlock from losing edit mode
            // when context menu pops up by PreviewMouseRightButton
            var mouseEvent = sender as MouseButtonEventArgs;
            if (mouseEvent != null)
            {
                // For a Border hit, the DockPanel is its direct child; for an Image hit, the
                // DockPanel is its parent.
                var border = mouseEvent.OriginalSource as Border;
                if (border != null)
                {
                    var playlist = border.DataContext as PluginPlaylistVM;
                    if (playlist != null && playlist.IsInEditMode == true)
                    {
                        var panel = border.Child as DockPanel;
                        if (panel != null)
                        {
                            // Every EditableTextBlock in the panel is focused in turn, so the last
                            // one found keeps focus.
                            foreach (var control in panel.Children)
                            {
                                var textblock = control as EditableTextBlock;
                                if (textblock != null)
                                    textblock.Focus();
                            }
                        }
                    }
                }
                else
                {
                    //for PluginCategoryInactive
                    var image = mouseEvent.OriginalSource as System.Windows.Controls.Image;
                    if (image != null)
                    {
                        var playlist = image.DataContext as PluginPlaylistVM;
                        if (playlist != null && playlist.IsInEditMode == true)
                        {
                            var panel = image.Parent as DockPanel;
                            if (panel != null)
                            {
                                foreach (var control in panel.Children)
                                {
                                    var textblock = control as EditableTextBlock;
                                    if (textblock != null)
                                        textblock.Focus();
                                }
                            }
                        }
                    }
                }


            }
        }

        protected bool IsDragFromKies(DropInfo dropInfo)
        {
            // True only when the drag data is a DataObject that carries an IDragInfoObject entry;
            // anything else counts as an outside drag.
            var data = dropInfo.Data as DataObject;
            if (data != null)
            {
                if (data.GetDataPresent(typeof(IDragInfoObject)))
                {
                    return true;
                }
            }
            return false;
        }
        protected DragFromType GetDragFrom(DropInfo dropInfo)
        {
            // Falls back to the default DragFromType when the drag is not from inside the
            // application or the stored entry is not an IDragInfoObject.
            if (IsDragFromKies(dropInfo) == true)
            {
                var data = dropInfo.Data as DataObject;
                if (data != null)
                {
                    var dragInfo = data.GetData(typeof(IDragInfoObject)) as IDragInfoObject;
                    if (dragInfo != null)
                    {
                        return dragInfo.DragFrom;
                    }
                }
                else
                {
                    return default(DragFromType);
                }
            }
            return default(DragFromType);
        }

        public virtual void DragOver(DropInfo dropInfo)
        {
            // The base node accepts no drop; subclasses override these to allow specific drop
            // effects.
            dropInfo.Effects = DragDropEffects.None;
        }
        public virtual void Drop(DropInfo dropInfo)
        {
            dropInfo.Effects = DragDropEffects.None;
        }

        public PluginVM FindPluginVM(IPlugin findPlugin)
        {
            // Each child is cast to PluginVM by the foreach, so this requires every child to be a
            // PluginVM; the match is by reference, and the first match wins.
            foreach (PluginVM child in Children)
            {
                if (child.Plugin == findPlugin)
                    return child;
            }

            return null;
        }

        public PluginVM FindDummyPluginVM(IPlugin findPlugin, string dummytype)
        {
            foreach (PluginVM child in Children)
            {
                // Matches the first child whose plugin's PluginName equals dummytype exactly.
                if (child.Plugin.PluginName == dummytype)
                    return child;
            }

            return null;
        }

        public PluginVM FindPluginVM(string pluginTypeFullName)
        {
            foreach (PluginVM child in Children)
            {
                #region STATE : PCTV
                // Device host children are searched first, one level deep, so a matching plugin
                // under a host is returned before the host itself is tested.
                if (child is DeviceHostVM
                    && child.Children != null
                    && child.Children.Count > 0)
                {
                    foreach (PluginVM pctvDeviceChild in child.Children)
                    {
                        if (pctvDeviceChild.Plugin.GetType().FullName.Equals(pluginTypeFullName))
                            return pctvDeviceChild;
                    }
                }
                #endregion

                // Ordinal, case-sensitive comparison of the full type name, so "A.B.Plugin" does
                // not match "a.b.plugin"; returns null when nothing matches.
                if (child.Plugin.GetType().FullName.Equals(pluginTypeFullName))
                    return child;
            }

            return null;
        }
    }
}
