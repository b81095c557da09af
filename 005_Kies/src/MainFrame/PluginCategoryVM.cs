/*
 * Represents one plugin category as a root node of the plugin tree. Its children are PluginVM
 * wrappers of the category's plugins, kept at the same positions as in PluginCategory.PluginList
 * and inserted in OrderInCategory order. Removing the current plugin moves the selection to a
 * neighbouring child, or clears the tree's current plugin when the category becomes empty. Drag
 * and drop is routed by category type: local-content drags go to the first child, and device-host
 * and store drags go to the tree item under the cursor, found by hit-testing. IsDragOver drives
 * the category highlight; the drag overrides and the enter, leave and preview-drop commands set
 * and clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Kies.MVVM;
using Kies.Interface;
using Kies.Interface.Util;
using System.Windows.Input;
using Kies.Interface.Framework;
using System.Windows.Controls;
using Kies.Interface.Device;
using Kies.Interface.Multimedia;
using System.Windows.Media;
using GongSolutions.Wpf.DragDrop;
namespace Kies.MainFrame
{
    public class PluginCategoryVM : PluginTreeItemVM
    {
        /// <summary>
        /// The model whose name, type and plugin list this node mirrors; AddChildren and
        /// RemoveChildren edit PluginList in step with Children.
        /// </summary>
        public readonly PluginCategory _pluginCategory;
        private bool _IsDragOver = false;

        #region DragEnter

        private RelayCommand _DragEnterCommand;
        private RelayCommand _DragLeaveCommand;

        #endregion

        /// <summary>
        /// Passes a null parent to the base, so a category is always a root. The tree reference is
        /// used to read and clear the current plugin when a child is removed.
        /// </summary>
        public PluginCategoryVM(PluginCategory pluginCategory, IPluginTree pluginTree)
            : base(null, false)
        {
            _pluginCategory = pluginCategory;
            this.PluginTree = pluginTree;
        }

        public string Name
        {
            get { return _pluginCategory.Name; }
        }

        public PluginCategoryEnum CategoryType
        {
            get { return _pluginCategory.Type; }
        }

        /// <summary>
        /// Wraps plugins in list order, so Children index i matches PluginList index i. AddChildren
        /// relies on this when it inserts into both lists at the same position.
        /// </summary>
        protected override void LoadChildren()
        {
            foreach(IPlugin plugin in _pluginCategory.PluginList)
            {
                this.Children.Add(new PluginVM(plugin, this));
            }
        }

        public override void AddChildren(PluginTreeItemVM pluginTreeItemVM)
        {
            IPlugin plugin = ((PluginVM)pluginTreeItemVM).Plugin;
            
            // Finds the first child with a larger OrderInCategory, so a new plugin goes after any
            // existing plugins with the same order. Example: with orders 1, 3, 5 and a new plugin
            // of order 3, i ends at 2, between the 3 and the 5; with no larger order the plugin is
            // appended.
            int i = 0;
            foreach(PluginVM vm in Children)
            {
                if(plugin.OrderInCategory < vm.Plugin.OrderInCategory)
                {
                    break;
                }
                i++;
            }

            this.Children.Insert(i, pluginTreeItemVM);
            this._pluginCategory.PluginList.Insert(i, ((PluginVM)pluginTreeItemVM).Plugin);

            // A newly added device host opens the category so the host can be seen.
            if (pluginTreeItemVM is DeviceHostVM)
            {
                this.IsExpanded = true;
            }
        }

        public override void RemoveChildren(PluginTreeItemVM pluginTreeItemVM)
        {
            // Taken before the base removal, because afterwards IndexOf no longer finds the item;
            // the value is -1 if the item was not a child.
            int currentIndex = Children.IndexOf(pluginTreeItemVM);
            base.RemoveChildren(pluginTreeItemVM);
            this._pluginCategory.PluginList.Remove(((PluginVM)pluginTreeItemVM).Plugin);

            
            if(this.PluginTree.CurrentPlugin == ((PluginVM)pluginTreeItemVM).Plugin)
            {
                if (Children.Count > 0)
                {
                    // The index now names the item after the removed one. Example: removing index
                    // 1 of 3 leaves 2 children, and the selection moves to the old index 2, now
                    // index 1; removing the last child moves it to the new last child.
                    if (currentIndex >= Children.Count)
                        currentIndex = Children.Count - 1;

                    // Also covers the -1 case, where the removed item was not among the children
                    // and no selection is made.
                    if (currentIndex >= 0 && currentIndex < Children.Count)
                        ((PluginVM)Children[currentIndex]).IsSelected = true;
                }
                else
                {
                    // With no children left, nothing in this category can take over, so the tree
                    // has no current plugin.
                    this.PluginTree.CurrentPlugin = null;
                }
                
            }

        }

        /// <summary>
        /// Hit-tests at the drop position beneath the drop target. It returns the DataContext of
        /// the first visited FrameworkElement whose DataContext is a T and stops the walk there; it
        /// returns null when none is found. Only the filter callback does the work, and hit results
        /// are ignored.
        /// </summary>
        private T FindPluginVM<T>(DropInfo dropInfo) where T : PluginTreeItemVM
        {
            T hostVM = null;
            VisualTreeHelper.HitTest(dropInfo.DropTarget as Visual,
                        p =>
                        {
                            if (p is FrameworkElement)
                            {
                                object target = (p as FrameworkElement).DataContext;
                                if (target != null && target is T)
                                {
                                    hostVM = (T)target;
                                    return HitTestFilterBehavior.Stop;
                                }
                            }

                            return HitTestFilterBehavior.Continue;
                        },
                        r => HitTestResultBehavior.Continue,
                        new PointHitTestParameters(dropInfo.CurrentPosition));

            return hostVM;
        }

        public override void DragOver(DropInfo dropInfo)
        {
            base.DragOver(dropInfo);

            // Each branch forwards to a child's own DragOver, which sets dropInfo.Effects; any
            // other category type gets only the base handling.
            if(this.CategoryType == PluginCategoryEnum.LOCAL_CONTENT)
            {
                this.IsDragOver = true;

                DragFromType dragFrom = GetDragFrom(dropInfo);
                // A sidebar category dragged onto local content is refused.
                if(dragFrom == DragFromType.FromSidebar_Category)
                {
                    dropInfo.Effects = DragDropEffects.None;
                    return;
                }

                // A local-content drag always goes to the first child plugin, wherever the cursor
                // is.
                PluginVM puginVM = Children.FirstOrDefault() as PluginVM;
                if(puginVM != null)
                {
                    puginVM.DragOver(dropInfo);
                }
            }
            else if(this.CategoryType == PluginCategoryEnum.DeviceHost)
            {
                // Device-host categories show no category highlight; the device under the cursor
                // gives the feedback.
                this.IsDragOver = false;

                DeviceHostVM hostVm = FindPluginVM<DeviceHostVM>(dropInfo);
                if (hostVm != null)
                {
                    hostVm.DragOver(dropInfo);
                }
            }
            else if(this.CategoryType == PluginCategoryEnum.STORE)
            {
                this.IsDragOver = true;

                PluginVM pluginVM = FindPluginVM<PluginVM>(dropInfo);
                if (pluginVM != null)
                {
                    pluginVM.DragOver(dropInfo);
                }
            }
        }

        public override void Drop(DropInfo dropInfo)
        {
            base.Drop(dropInfo);

            // Cleared before routing so the highlight ends whichever branch runs; the routing then
            // matches DragOver.
            this.IsDragOver = false;
            if(this.CategoryType == PluginCategoryEnum.LOCAL_CONTENT)
            {
                PluginVM puginVM = Children.FirstOrDefault() as PluginVM;
                if(puginVM != null)
                {
                    puginVM.Drop(dropInfo);
                }
            }
            else if(this.CategoryType == PluginCategoryEnum.DeviceHost)
            {
                DeviceHostVM hostVm = FindPluginVM<DeviceHostVM>(dropInfo);
                if (hostVm != null)
                {
                    hostVm.Drop(dropInfo);
                }
                
            }
            else if(CategoryType == PluginCategoryEnum.STORE)
            {
                // As in DragOver, the drop goes to the plugin under the cursor.
                PluginVM puginVM = FindPluginVM<PluginVM>(dropInfo);
                if (puginVM != null)
                {
                    puginVM.Drop(dropInfo);
                }
            }
        }

        #region PluginTreeItemVM

        /// <summary>
        /// Always reads false. Writes go to IsDragOver, which is how DragLeaveCommand_Execute
        /// clears each child's highlight through the base type.
        /// </summary>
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
            // Raises the change notification on every set, even when the value is unchanged.
            set
            {
                _IsDragOver = value;
                this.OnPropertyChanged("IsDragOver");
            }
        }

        /// <summary>
        /// DragEnter 처리를 위한 Command
        /// </summary>
        public ICommand CategoryDragEnterCommand
        {
            get
            {
                // Created on first access and then reused; it can always execute.
                if (_DragEnterCommand == null)
                    _DragEnterCommand = new RelayCommand(param => this.DragEnterCommand_Execute(param), param => true);
                return _DragEnterCommand;
            }
        }

        /// <summary>
        /// Highlights this category only when the parameter is a TreeViewItem whose Header is a
        /// local-content PluginCategoryVM, and ignores any other parameter. The flag is set on this
        /// instance, not on the header's view model.
        /// </summary>
        public void DragEnterCommand_Execute(object obj)
        {
            TreeViewItem selected = obj as TreeViewItem;
            if(selected != null)
            {
                PluginCategoryVM pluginCategoryVM = selected.Header as PluginCategoryVM;
                if(pluginCategoryVM != null)
                {
                    if (pluginCategoryVM.CategoryType == PluginCategoryEnum.LOCAL_CONTENT)
                    {
                        this.IsDragOver = true;
                    }
                }
            }
        }

        /// <summary>
        /// Unconditional overload; the command property calls the one-argument version instead.
        /// </summary>
        public void DragEnterCommand_Execute()
        {
            this.IsDragOver = true;
        }

        /// <summary>
        /// DragLeave 처리를 위한 Command
        /// </summary>
        public ICommand CategoryDragLeaveCommand
        {
            get
            {
                if (_DragLeaveCommand == null)
                    _DragLeaveCommand = new RelayCommand(execute => this.DragLeaveCommand_Execute(), canexecute => true);
                return _DragLeaveCommand;
            }
        }

        /// <summary>
        /// Also clears every child's highlight, so no child stays highlighted after the drag leaves
        /// the category.
        /// </summary>
        public void DragLeaveCommand_Execute()
        {
            this.IsDragOver = false;

            foreach (PluginTreeItemVM vm in Children)
            {
                vm.IsDragOverPluginTreeItem = false;
            }
        }

        private RelayCommand _CategoryPreviewDropCommand;
        public ICommand CategoryPreviewDropCommand
        {
            get
            {
                if (_CategoryPreviewDropCommand == null)
                    _CategoryPreviewDropCommand = new RelayCommand(execute => this.CategoryPreviewDropCommand_Execute(), canexecute => true);
                return _CategoryPreviewDropCommand;
            }
        }

        public void CategoryPreviewDropCommand_Execute()
        {
            // Checking first avoids a change notification when nothing is highlighted.
            if (this.IsDragOver)
                this.IsDragOver = false;
        }

        #endregion
    }
}
