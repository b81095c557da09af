/*
 * Builds the tree node for a connected device host or a disc host. The constructor calls
 * MakeDeviceToolTip, which caches the plugin as DeviceHost and builds its tooltip text. The close
 * and task-cancel commands need that cached DeviceHost. Child PluginVMs are kept in step with the
 * host's DevicePluginList when they are loaded, added or removed. Drag-over and drop on the node
 * are passed on to one child plugin: podcast data goes to the device podcast child, and other data
 * goes to the first child that is not the phonebook plugin.
 */
using Kies.Common.Util;
using Kies.Interface.Device;
using Kies.Interface.Framework;
using Kies.Interface.Util;
using Kies.Locale.Resources;
using Kies.MVVM;
using Kies.UI;
using Kies.UI.Dialogs;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Kies.MainFrame
{
    public class DeviceHostVM : PluginVM
    {
        #region private method
        /// <summary>
        /// Set only by MakeDeviceToolTip, and only when Plugin is an IDeviceHost, so it stays null
        /// for disc hosts; the close and cancel commands check it before use.
        /// </summary>
        private IDeviceHost DeviceHost
        {
            get;
            set;
        }
        #endregion

        #region private variable
        private RelayCommand _androidPatternCorrectCommand;
        private RelayCommand _DeviceCloseCommand;
        private RelayCommand _TaskCancelCommand;
        private string _ToolTipStringDisConnection;
        private RelayCommand _DevicePreviewDragEnterCommand;
        private RelayCommand _DevicePreviewDragLeaveCommand;
        private RelayCommand _DevicePreviewDropCommand;
        
        private bool _IsDragOver;

        private string _androidPatternPassword = string.Empty;
        private string _DeviceToolTip = "";
        #endregion

        #region public method
        public DeviceHostVM(IPlugin plugin, PluginTreeItemVM categoryVM)
            : base(plugin, categoryVM)
        {
            MakeDeviceToolTip();
        }

        /// <summary>
        /// Public, so it can be called again to rebuild the tooltip. With no DeviceHelper the
        /// tooltip is just the plugin name. Otherwise, a display name "Phone" with phone number
        /// "010" gives "Phone (010)", and an empty number gives "Phone". A disc host always shows
        /// its plugin name.
        /// </summary>
        public void MakeDeviceToolTip()
        {
            if (Plugin is IDeviceHost)
            {
                DeviceHost = Plugin as IDeviceHost;

                if (DeviceHost != null)
                {
                    if (DeviceHost.DeviceHelper == null)
                    {
                        DeviceToolTip = Plugin.PluginName;
                        return;
                    }

                    if (DeviceHost.DeviceHelper.Device.PhoneNumber.Length > 0)
                    {
                        DeviceToolTip = DeviceHost.DeviceHelper.Device.DisplayName + " (" + DeviceHost.DeviceHelper.Device.PhoneNumber + ")";
                    }
                    else
                    {
                        DeviceToolTip = DeviceHost.DeviceHelper.Device.DisplayName;
                    }

                    // A dummy device sets the host's IsLoading to true after the tooltip is built.
                    if (DeviceHost.DeviceHelper.Device.IsDummyDevice)
                    {
                        DeviceHost.IsLoading = true;
                    }
                }
            }
            else if (Plugin is IDiscHost)
            {
                IDiscHost discHost = Plugin as IDiscHost;
                if (discHost != null)
                {
                    DeviceToolTip = discHost.PluginName;
                }
            }
        }

        /// <summary>
        /// Children are built only when a DeviceHelper exists. Each entry in DevicePluginList is
        /// wrapped in a PluginVM with this node as its parent.
        /// </summary>
        protected override void LoadChildren()
        {
            if (Plugin is IDeviceHost && ((IDeviceHost)Plugin).DeviceHelper != null)
            {
                foreach (IDevicePlugin devicePlugin in ((IDeviceHost)_plugin).DevicePluginList)
                {
                    Children.Add(new PluginVM(devicePlugin, this));
                }
            }
        }

        /// <summary>
        /// Keeps the tree and DevicePluginList in step. For a plugin that is not an IDeviceHost,
        /// the child is not added at all, because base.AddChildren is skipped. A PluginVM child
        /// must wrap an IDevicePlugin, or the cast throws after the child is already in the tree.
        /// </summary>
        public override void AddChildren(PluginTreeItemVM children)
        {
            if (Plugin is IDeviceHost)
            {
                base.AddChildren(children);
                if (children is PluginVM)
                {
                    ((IDeviceHost)Plugin).DevicePluginList.Add((IDevicePlugin)((PluginVM)children).Plugin);
                }
            }
        }

        /// <summary>
        /// As in AddChildren, only PluginVM children are removed from the host list.
        /// </summary>
        public override void RemoveChildren(PluginTreeItemVM children)
        {
            // For a disc host nothing is removed, not even from the tree.
            if (Plugin is IDeviceHost)
            {
                base.RemoveChildren(children);
                if (children is PluginVM)
                {
                    ((IDeviceHost)Plugin).DevicePluginList.Remove((IDevicePlugin)((PluginVM)children).Plugin);
                }
            }
        }

        /// <summary>
        /// Matches by reference against the wrapped plugin and returns the first match in Children
        /// order. Returns null when this is not a device host or nothing matches.
        /// </summary>
        public PluginVM FindPluginVM(IDevicePlugin findDevicePlugin)
        {
            if (Plugin is IDeviceHost)
            {
                foreach (PluginVM pluginVM in Children.OfType<PluginVM>())
                {
                    if (pluginVM.Plugin == findDevicePlugin)
                    {
                        return pluginVM;
                    }
                }
            }
            return null;
        }
        #endregion

        #region public variable

        public string AndroidPatternPassword
        {
            get { return _androidPatternPassword; }
            set
            {
                _androidPatternPassword = value;
                OnPropertyChanged("AndroidPatternPassword");
            }
        }

        public ICommand AndroidPatternCorrectCommand
        {
            get
            {
                if (_androidPatternCorrectCommand == null)
                {
                    // Created once on first get and then reused; it can always execute.
                    _androidPatternCorrectCommand = new RelayCommand(param => this.AndroidPatternCorrectCommand_Execute(param),
                        canexecute => true);
                }

                return _androidPatternCorrectCommand;
            }
        }

        public void AndroidPatternCorrectCommand_Execute(object sender)
        {
            if (sender is bool)
            {
                bool isResult = (bool)sender;
            }
        }

        public ICommand DeviceCloseCommand
        {
            get
            {
                if (_DeviceCloseCommand == null)
                {
                    _DeviceCloseCommand = new RelayCommand(param => this.DeviceCloseCommand_Execute(param),
                        canexecute => true);
                }

                return _DeviceCloseCommand;
            }
        }

        /// <summary>
        /// When a task is running, the first call only cancels operations and returns, so a later
        /// call is needed to close the device. When idle but GetCurrentTask reports a task, the
        /// user is asked first: No keeps the device open, and Yes cancels and then closes.
        /// Exceptions in this part are swallowed, and the close or eject still runs below.
        /// </summary>
        public void DeviceCloseCommand_Execute(object Sender)
        {
            if (DeviceHost != null && DeviceHost.DeviceHelper != null)
            {
                try
                {
                    if (DeviceHost.IsTaskWorking)
                    {
                        DeviceHost.DeviceHelper.CancelOperations();
                        return;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(DeviceHost.DeviceHelper.GetCurrentTask()))
                        {
                            // The prompt is the current task text, a line break, then the closing
                            // question, titled with the device name.
                            if (KiesMessageBox.Show(DeviceHost.DeviceHelper.GetCurrentTask() + "\r\n" + Res.MSG_AskClosing, DeviceHost.DeviceHelper.DeviceName,
                                MessageBoxButton.YesNo) == MessageBoxResult.No)
                            {
                                return;
                            }
                            DeviceHost.DeviceHelper.CancelOperations();
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }

            if (Plugin is IDeviceHost)
            {
                IDeviceHost deviceHost = Plugin as IDeviceHost;
                // The close is recorded as a manual disconnection by the user.
                if (deviceHost != null && deviceHost.DeviceHelper != null && deviceHost.DeviceHelper.Device != null)
                    deviceHost.DeviceHelper.Device.Close(DisconnectionOrigin.USER_MANUAL);
            }
            else if (Plugin is IDiscHost)
            {
                IDiscHost discHost = Plugin as IDiscHost;
                if (discHost != null)
                {
                    // The command parameter picks the action: any non-null parameter cancels the
                    // disc operation, and a null parameter ejects the disc.
                    if (Sender != null)
                    {
                        discHost.CanCel();
                    }
                    else
                        discHost.Eject();
                }
            }
        }

        public ICommand TaskCancelCommand
        {
            get
            {
                if (_TaskCancelCommand == null)
                {
                    _TaskCancelCommand = new RelayCommand(execute => TaskCancelCommand_Execute(), canexecute => true);
                }

                return _TaskCancelCommand;
            }
        }

        /// <summary>
        /// SkipOnSelectedOnce and IsTaskCanceled are set before CancelOperations, so anything
        /// CancelOperations triggers can already see them. SetForceTaskCanceled runs last. Any
        /// exception is logged rather than thrown.
        /// </summary>
        public void TaskCancelCommand_Execute()
        {
            try
            {
                if (DeviceHost != null && DeviceHost.DeviceHelper != null)
                {
                    // Set before cancelling so that the host can see the skip flag during
                    // cancellation.
                    DeviceHost.SkipOnSelectedOnce = true;
                    DeviceHost.DeviceHelper.IsTaskCanceled = true;
                    DeviceHost.DeviceHelper.CancelOperations();
                    DeviceHost.SetForceTaskCanceled();
                }
            }
            catch (Exception ex)
            {
                THNRLogger.Log( ex.ToString() );
            }
        }

        public string DeviceToolTip
        {
            get { return _DeviceToolTip; }
            set
            {
                _DeviceToolTip = value;
                OnPropertyChanged("DeviceToolTip");
            }
        }

        public override string DisplayName
        {
            get { return base.DisplayName; }
            set { base.DisplayName = value; }
        }

        /// <summary>
        /// Picks the eject-CD text for a disc host and the disconnect-device text for a device
        /// host. For other plugin types it stays null and is checked again on each get. A value set
        /// through the setter takes precedence.
        /// </summary>
        public string ToolTipStringDisConnection
        {
            get
            {
                if (_ToolTipStringDisConnection == null)
                {
                    if (Plugin is IDiscHost)
                    {
                        _ToolTipStringDisConnection = Res.MNU_EjectCD;
                    }
                    else if (Plugin is IDeviceHost)
                    {
                        _ToolTipStringDisConnection = Res.MNU_DisconnectDevice;
                    }
                }

                return _ToolTipStringDisConnection;
            }

            set
            {
                _ToolTipStringDisConnection = value;
                OnPropertyChanged("ToolTipStringDisConnection");
            }
        }

        public ICommand DevicePreviewDragEnterCommand
        {
            get
            {
                if (_DevicePreviewDragEnterCommand == null)
                {
                    _DevicePreviewDragEnterCommand = new RelayCommand(execute => DragEnterCommand_Execute(), canexecute => true);
                }
                return _DevicePreviewDragEnterCommand;
            }
        }

        /// <summary>
        /// Raised from the preview drag-enter binding; it turns on the node's drag highlight
        /// through IsDragOver.
        /// </summary>
        public void DragEnterCommand_Execute()
        {
            IsDragOver = true;
        }

        public ICommand DevicePreviewDragLeaveCommand
        {
            get
            {
                if (_DevicePreviewDragLeaveCommand == null)
                {
                    _DevicePreviewDragLeaveCommand = new RelayCommand(execute => DragLeaveCommand_Execute(), canexecute => true);
                }
                return _DevicePreviewDragLeaveCommand;
            }
        }

        public void DragLeaveCommand_Execute()
        {
            IsDragOver = false;
        }

        public ICommand DevicePreviewDropCommand
        {
            get
            {
                if (_DevicePreviewDropCommand == null)
                {
                    _DevicePreviewDropCommand = new RelayCommand(execute => DevicePreviewDropCommand_Execute(), canexecute => true);
                }
                return _DevicePreviewDropCommand;
            }
        }

        /// <summary>
        /// Clears the highlight only if it was set, so no change notification is raised otherwise.
        /// </summary>
        public void DevicePreviewDropCommand_Execute()
        {
            if (IsDragOver)
            {
                IsDragOver = false;

            }
        }

        /// <summary>
        /// Always reads false, while the setter redirects to IsDragOver. Drag handling on this node
        /// therefore changes only the IsDragOver highlight.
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
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public override bool IsDragOver
        {
            get
            {
                return this._IsDragOver;
            }
            set
            {
                this._IsDragOver = value;
                this.OnPropertyChanged("IsDragOver");
            }
        }

        /// <summary>
        /// Returns the first child plugin whose runtime type full name is not the phonebook plugin,
        /// in Children order. For example, children [Phonebook, Music] give Music, and [Phonebook]
        /// alone gives null. Disc hosts always get null.
        /// </summary>
        IPlugin GetDevicePlugin()
        {
            if (Plugin is IDeviceHost)
            {
                foreach (PluginVM pluginVM in Children.OfType<PluginVM>())
                {
                    if (pluginVM.Plugin != null 
                        && pluginVM.Plugin.GetType().FullName.Equals( "Kies.Plugin.Phonebook.PhonebookPlugin")
                        == false)
                    {
                        return pluginVM.Plugin;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Drag&Drop
        /// <summary>
        /// A drag whose source device name equals this host's plugin name is refused with no
        /// effect. Podcast data is passed to the device podcast child VM, if it exists. Other data
        /// goes to GetDevicePlugin. If the dragged data is not a DataObject, only the highlight is
        /// set and Effects is left unchanged.
        /// </summary>
        public override void DragOver(GongSolutions.Wpf.DragDrop.DropInfo dropInfo)
        {
            IsDragOverPluginTreeItem = true;

            if (dropInfo.DragInfo != null)
            {
                // Compares the host's plugin name with the drag source's device name, so a drag
                // that comes from this same device is stopped here.
                if (Plugin.PluginName.Equals(dropInfo.DragInfo.DeviceName))
                {
                    dropInfo.Effects = DragDropEffects.None;
                    return;
                }
            }

            DataObject dataObj = null;
            dataObj = dropInfo.Data as DataObject;
            if (dataObj != null)
            {
                if (dataObj.GetDataPresent("Kies.Podcast"))
                {
                    PluginVM destinationPlugin = base.FindPluginVM("Kies.Plugin.DevicePodcast.DevicePodcastPlugin");
                    if (destinationPlugin != null)
                    {
                        destinationPlugin.DragOver(dropInfo);
                    }
                }
                else
                {
                    DragFromType dragFrom = GetDragFrom(dropInfo);
                    if (dragFrom != DragFromType.MEDIA)
                    {
                        // For drags that do not come from MEDIA, this option is stored in the data
                        // object as false before forwarding, so the receiving plugin reads it from
                        // the data.
                        dataObj.SetData(DragDropOptions.IsCheckContentsType.Name, false);
                    }
                    IPlugin devicePlugin = GetDevicePlugin();
                    if (devicePlugin != null)
                    {
                        devicePlugin.DragOver(dropInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same routing as DragOver, but it has no same-device check and does not set the
        /// MEDIA option here.
        /// </summary>
        public override void Drop(GongSolutions.Wpf.DragDrop.DropInfo dropInfo)
        {
           
            IsDragOverPluginTreeItem = false;

            DataObject dataObj = null;
            dataObj = dropInfo.Data as DataObject;

            if (dataObj != null)
            {
                if (dataObj.GetDataPresent("Kies.Podcast"))
                {
                    PluginVM destinationPlugin = base.FindPluginVM("Kies.Plugin.DevicePodcast.DevicePodcastPlugin");
                    if (destinationPlugin != null)
                    {
                        destinationPlugin.Drop(dropInfo);
                    }
                }
                else
                {
                    IPlugin devicePlugin = GetDevicePlugin();
                    if (devicePlugin != null)
                    {
                        devicePlugin.Drop(dropInfo);
                    }
                }
            }

            // Runs whatever the route was, including non-DataObject data, so the highlight is
            // always cleared after a drop.
            IsDragOver = false;
        }
        #endregion
    }
}
