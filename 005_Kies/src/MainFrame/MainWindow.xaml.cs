/*
 * Runs the main application window. At construction it restores the window's size and position
 * from saved user settings; at closing it saves them back and writes to the registry which monitor
 * the window is on. On load it starts the view model's device detect thread, runs the view model's
 * load command, binds the main menu items to view-model commands and shows the window unless
 * shutdown has begun. Most view events go to commands of MainWindowVM, reached through
 * DataContext, or of the side-bar node view models. Tree selection is kept here: a press can hide
 * the current plugin view, a 700 ms timer blocks single clicks while a plugin loads, and the
 * mouse-up selects the pressed item.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Management;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using Kies.Common.Util;

using Kies.UI.Util;
using Kies.UI.Controls;
using Kies.Interface.MainUI;
using Kies.Locale.Resources;
using System.Windows.Markup;
using Microsoft.Win32;
using Kies.UI.Dialogs;
using Assembly = System.Reflection.Assembly;
using Kies.Interface.Framework;
using System.Windows.Threading;

namespace Kies.MainFrame
{
    public partial class MainWindow : Window, IPopupFrameCount, IPopupFramePluginHost
    {
        /// <summary>
        /// Set only by ChangeFullModeKiesUI and ChangeLiteModeKiesUI and read by IsFullKies; the
        /// window starts out in lite mode.
        /// </summary>
        private bool _isFullKies = false;

        /// <summary>
        /// Set while the SelectedItemChanged handler walks the tree and sets IsSelected flags; any
        /// nested SelectedItemChanged in that span is marked handled and ignored.
        /// </summary>
        private bool IsSelectedBusy = false;
        /// <summary>
        /// The item recorded at the last mouse-down. A mouse-up selects it only if it is the same
        /// item, then clears it; the timer tick gives it focus.
        /// </summary>
        private TreeViewItem mouseDownItem;
        /// <summary>
        /// The item focused at the previous press. It decides whether the shown plugin view must be
        /// hidden and which playlist leaves name-edit mode.
        /// </summary>
        private TreeViewItem lastSelectionTreeViewItem;
        /// <summary>
        /// True from a press that starts the 700 ms timer until that timer ticks; single clicks in
        /// that span are swallowed.
        /// </summary>
        private bool isLoadingPlugin;
        private bool bEndStoryBoard;

        public MainWindow(object DataContext)
        {
            // During shutdown the constructor returns before InitializeComponent, so no named
            // controls, handlers or size settings are set up.
            if (((App)(Application.Current)).IsShutDown)
            {
                return;
            }
            // For the startup run the window also stays off the taskbar, SetWindowSizeFromSetting
            // gives it zero size, and MainWindow_Closing saves nothing.
            if (((App)(Application.Current)).IsStartUpExecute)
            {
                this.ShowInTaskbar = false;
            }
            #region Add for Clone

            this.DataContext = DataContext;
            this.Initialized += new EventHandler(MainWindow_Initialized);

            #endregion //Clone

            this.DataContext = DataContext;
            // Must come before the splitter handler and the size setup below, which use the named
            // controls and size properties that the XAML creates.
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);

            Closing += MainWindow_Closing;
            Closed += MainWindow_Closed;
            // The splitter marks its own drags handled, so the side-bar width is taken from them
            // with handledEventsToo.
            ui_sidebarSplitter.AddHandler(System.Windows.Controls.Primitives.Thumb.DragDeltaEvent,
                new System.Windows.Controls.Primitives.DragDeltaEventHandler(ui_sidebarSplitter_DragDelta), true);

            // If reading the settings fails, the window keeps its XAML size and position, and the
            // monitor position below is still written.
            try
            {
                SetWindowSizeFromSetting();
            }
            catch (ConfigurationException)
            {
                //원격 데스크톱 연결을 통해 config 파일에 접근하는데 운영체제가 윈도우 7인경우 settings파일의 게터가 exception 발생함
                THNRLogger.Log("Settings ConfigurationException - user.config 파일 삭제 후 정상 실행가능 합니다.");
            }
            // Writes nothing unless Application.Current.MainWindow is a MainWindow.
            SetCurrentMonitorPos();

        } //end of constructor

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can be raised more than once in WPF, so the handler removes itself first and
            // the setup below runs only once.
            this.Loaded -= new RoutedEventHandler(MainWindow_Loaded);
            BindingOperations.ClearAllBindings(this);  // 2015.09.21 : 메인 윈도우 바인딩 Clear

            #region Auto Run Thread Control

            // In full mode the side bar is switched on at ContextIdle priority, after pending
            // layout work. Nothing happens if DataContext is by then not a MainWindowVM.
            if (((App)(Application.Current)).IsKiesFullMode)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(
                    () =>
                    {
                        var vm = this.DataContext as MainWindowVM;
                        if (vm != null)
                        {
                            ChangeFullModeKiesUI();
                        }
                    }
                ));
            }

            #endregion Auto Run Thread Control

            // A device that connects before the detect time ends counts as connected before the
            // start (KiesPluginHost.IsDeviceDetectTime).
            Thread deviceDetectTimeThread = new Thread(VM.DeviceDetectTimeThread);
            // A background thread does not keep the process alive at exit.
            deviceDetectTimeThread.IsBackground = true;
            deviceDetectTimeThread.Start();

            // LoadedCommand hides the window while the plug-ins load behind the splash window, and
            // may shut the application down; otherwise the window comes back once they are loaded.
            MainWindowVM mainWindowVM = VM;
            mainWindowVM.LoadedCommand.Execute(null);
            mainWindowVM.splashWindowClose();
            if (!((App)(Application.Current)).IsShutDown)
            {
                // Each call gives the menu item named by the second resource string, under the
                // menu named by the first, a view-model command. This runs only after loading,
                // when the plug-in host is in place.
                mainWindowVM.PluginHost.MainMenu.SetMenuCommand(Res.MNU_File, Res.MNU_ConnectedDevice, mainWindowVM.SerialSearchCommand);
                mainWindowVM.PluginHost.MainMenu.SetMenuCommand(Res.MNU_File, Res.MNU_AirMessage, mainWindowVM.ExecKiesAirMessageCommand);
                mainWindowVM.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_DefaultTheme, mainWindowVM.DefaultThemeCommand);
                mainWindowVM.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_SimpleTheme, mainWindowVM.SimpleThemeCommand);
                mainWindowVM.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Help, Res.MNU_Help, mainWindowVM.KiesHelpCommand);
                mainWindowVM.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Help, Res.MNU_VideoGuide, mainWindowVM.ExecKiesVideoGuideCommand);
                mainWindowVM.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Help, Res.MNU_AllShareWeb, mainWindowVM.ExecAllShareCommand);
                mainWindowVM.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Help, Res.MNU_ForceCrash, mainWindowVM.ForceCrashMenuCommand);
                Show();
            }
        }

        void MainWindow_Closed(object sender, EventArgs e)
        {
            // Runs before the clearing below, because VM reads DataContext and clearing the
            // DataContext property makes it null.
            VM.ClosedCommand.Execute(null);

            // Detaching through a new delegate works because delegates with the same target and
            // method compare equal.
            this.Closing -= new CancelEventHandler(MainWindow_Closing);
            this.Closed -= new EventHandler(MainWindow_Closed);

            // ClearValues
            ClearValue(DataContextProperty);
            // Clearing the local values of DataContext, content, template, style and effect drops
            // the window's references to the view model and its content.
            ClearValue(ContentControl.ContentTemplateProperty);
            ClearValue(ContentControl.ContentProperty);
            ClearValue(StyleProperty);
            ClearValue(EffectProperty);

            ClearValue(FrameworkElement.DataContextProperty);
            ClearValue(UIElement.EffectProperty);
            ClearValue(UserControl.TemplateProperty);
            ClearValue(StyleProperty);
        }

        void ui_pluginTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.IsSelectedBusy)
            {
                e.Handled = true;
                return;
            }

            // Only view-model items are handled; any other selection leaves every IsSelected flag
            // as it is.
            PluginTreeItemVM newItem = e.NewValue as PluginTreeItemVM;
            if (newItem == null) return;
            TreeView tempTreeView = sender as TreeView;
            if (tempTreeView == null) return;

            this.IsSelectedBusy = true;

            // Walks three levels (categories, their children and the grandchildren), setting
            // IsSelected true on the new item and false on every other, and focuses the tree when
            // it finds the match. Example: picking a child under the second item of the first
            // category sets the category and both items to false and that child to true.
            foreach (PluginCategoryVM categoryVM in tempTreeView.ItemsSource)
            {
                // The cast to object makes this a reference comparison.
                if ((object)newItem != (object)categoryVM)
                {
                    categoryVM.IsSelected = false;
                }
                else
                {
                    categoryVM.IsSelected = true;
                    tempTreeView.Focus();
                }

                foreach (PluginTreeItemVM itemVM in categoryVM.Children)
                {
                    if (newItem != itemVM)
                    {
                        itemVM.IsSelected = false;
                    }
                    else
                    {
                        itemVM.IsSelected = true;
                        tempTreeView.Focus();
                    }

                    foreach (PluginTreeItemVM childVM in itemVM.Children)
                    {
                        if (newItem != childVM)
                        {
                            childVM.IsSelected = false;
                        }
                        else
                        {
                            childVM.IsSelected = true;
                            tempTreeView.Focus();
                        }
                    } //end of inner foreach
                } //end of middle foreach
            } //end of outer foreach

            this.IsSelectedBusy = false;
        }

        void MainWindow_Initialized(object sender, EventArgs e)
        {
        }

        void ui_pluginTreeView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // For the startup run nothing is saved and no monitor position is written.
            if (((App)(Application.Current)).IsStartUpExecute)
            {
                return;
            }

            // Bounds are saved only when the window is not maximized. When it is maximized only
            // the minimized flag is stored, so the last normal bounds stay in the settings.
            if (!Kies.Properties.Settings.Default.IsMaximaized)
            {
                // In lite mode the saved width gets 120 (24+96) added, so the stored value is
                // always a full-mode width; SetWindowSizeFromSetting takes off the same 120 in
                // lite mode. Example: a 900-wide lite window saves 1020, a later lite start opens
                // at 900 and a full-mode start at 1020.
                if (((App)(Application.Current)).IsKiesFullMode)
                {
                    Kies.Properties.Settings.Default.MainWidth = this.ActualWidth;
                }
                else
                {
                    //del 키스라이트에서SideMenu(120까지포함) 있는 것처럼 처리//여기서 PluginSidebar8Control 의 ColumnDefinition 조절
                    Kies.Properties.Settings.Default.MainWidth = this.ActualWidth + ((24+96));

                }
                Kies.Properties.Settings.Default.MainHeight = this.ActualHeight;
                Kies.Properties.Settings.Default.MainLeft = this.Left;
                Kies.Properties.Settings.Default.MainTop = this.Top;
                if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
                {
                    Kies.Properties.Settings.Default.IsMinimaized = true;
                }
                else
                {
                    Kies.Properties.Settings.Default.IsMinimaized = false;
                }
            }
            else
            {
                if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
                {
                    Kies.Properties.Settings.Default.IsMinimaized = true;
                }
                else
                {
                    Kies.Properties.Settings.Default.IsMinimaized = false;
                }
            }

            try
            {
                // A failed save is only traced, and the close goes on.
                Kies.Properties.Settings.Default.Save();
            }
            catch (Exception Ex)
            {
                Trace.WriteLine(Ex.Message + Ex.StackTrace);
            }

            // Written again at close so the registry holds the window's last position.
            SetCurrentMonitorPos();
        }

        public void SetCurrentMonitorPos()
        {
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            if (mw == null) return;

            // With several monitors the window counts as on the primary screen when its horizontal
            // centre plus 50 lies left of the primary width. Example with a primary width of 1920:
            // Left 1400 and width 800 gives 1850, so 0 is written; Left 1500 gives 1950, so 1 is
            // written.
            if (System.Windows.Forms.SystemInformation.MonitorCount > 1)
            {
                if (SystemParameters.FullPrimaryScreenWidth > mw.Left + mw.ActualWidth / 2 + 50)
                {
                    //MainWindow is in Primary (0-index base)
                    RegistryManager.SetValue(String.Empty, "MonitorPosition", 0, RegistryValueKind.DWord);
                }
                else
                {
                    //MainWindow is not in Primary, Simple Check just (Thank RDC.)
                    RegistryManager.SetValue(String.Empty, "MonitorPosition", 1, RegistryValueKind.DWord);
                }
            }
            else
            {
                // With a single monitor the value written is 0.
                RegistryManager.SetValue(String.Empty, "MonitorPosition", 0, RegistryValueKind.DWord);
            }

        } //end of SetCurrentMonitorPos

        private void ui_EditableTextBlockDeivceName_EditableTextChanged(object sender, EditableTextChangedEventArgs e)
        {
            var editableTb = sender as Kies.UI.Controls.EditableTextBlock;
            // After the device name is edited, the device's view model rebuilds its tooltip.
            // Senders without a DeviceHostVM context are ignored.
            if (editableTb != null)
            {
                DeviceHostVM vm = editableTb.DataContext as DeviceHostVM;
                if (vm != null)
                {
                    vm.MakeDeviceToolTip();
                }
            }
        }

        private void OnSidebarMenuPluginMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Completes a press from OnPluginVmPreviewMouseButtonDown. It selects the item only
            // when the mouse-up lands on the item recorded at mouse-down, and clears that record
            // so a mouse-up with no matching press does nothing.
            TreeViewItem tvi = VisualTreeSearch.FindParentControlOfType(sender, typeof(TreeViewItem)) as TreeViewItem;

            if (tvi == null)
            {
                // AnimationTreeViewItem is assignable to TreeViewItem, so the second search for
                // that subtype fills the same variable.
                tvi = VisualTreeSearch.FindParentControlOfType(sender, typeof(AnimationTreeViewItem)) as AnimationTreeViewItem;
            }

            if (tvi != null)
            {
                if (mouseDownItem == tvi)
                {
                    if (!tvi.IsSelected)
                    {
                        tvi.IsSelected = true;
                    }
                    mouseDownItem = null;
                }
            }
        }

        private void OnPluginVmPreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            AnimationTreeViewItem treeViewItem = VisualTreeSearch.FindParentControlOfType(sender, typeof(AnimationTreeViewItem)) as AnimationTreeViewItem;

            // A double click on a playlist that is not being edited switches it to name-edit mode
            // and stops. Other double clicks go on like a single press. Single presses while a
            // plugin loads are swallowed, so no other node can be picked during the 700 ms span.
            if (e.ClickCount > 1)
            {
                if (treeViewItem != null)
                {
                    PluginPlaylistVM vm = treeViewItem.DataContext as PluginPlaylistVM;
                    if (vm != null && !vm.IsInEditMode)
                    {
                        vm.IsInEditMode = true;
                        return;
                    }
                }
            }
            else
            {
                if (this.isLoadingPlugin)
                {
                    e.Handled = true;
                    return;
                }
            }

            if (treeViewItem == null) return;

            // A second press on the item already recorded (no mouse-up yet) does nothing more. A
            // right-button press on a playlist header also stops here.
            if (treeViewItem == mouseDownItem) return;
            if (treeViewItem.Header is PluginPlaylistVM && e.ChangedButton == MouseButton.Right) return;

            // Each press that gets this far makes its own timer. isLoadingPlugin is set now and
            // cleared by SleepTimer_Tick 700 ms later.
            DispatcherTimer dt = new DispatcherTimer();
            dt.Interval = TimeSpan.FromMilliseconds(700);
            dt.Tick += SleepTimer_Tick;

            if (!dt.IsEnabled)
            {
                this.isLoadingPlugin = true;
                dt.Start();
            }

            if (sender != null)
            {
                // The nearest TreeViewItem ancestor of the sender is preferred; otherwise the
                // AnimationTreeViewItem found above is used.
                TreeViewItem item = VisualTreeSearch.FindParentControlOfType(sender, typeof(TreeViewItem)) as TreeViewItem;
                if (item == null)
                {
                    item = treeViewItem;
                }

                if (item != null)
                {
                    MainWindowVM vm = this.DataContext as MainWindowVM;

                    // While authoring work is open the user must confirm leaving it. No cancels
                    // the press. Yes posts the message constant below to the top-level window with
                    // the given title, if such a window exists, and clears IsAuthorWork.
                    if (vm != null && vm.PluginHost.IsAuthorWork == true)
                    {
                        if (
                            KiesMessageBox.Show(Res.MSG_CollageCancelGuide_1, Res.MNU_Notice, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            IntPtr handle = Win32Api.FindWindow(null, "Kies     ");

                            if (handle != IntPtr.Zero)
                            {
                                uint KIES_SLIDESHOWINFO = (uint)0x554;
                                Win32Api.PostMessage(handle, KIES_SLIDESHOWINFO, (uint)0, (uint)0);
                            }
                            vm.PluginHost.IsAuthorWork = false;
                        }
                    }

                    // Recorded before the focus logic, so the mouse-up and the timer tick can use
                    // it.
                    this.mouseDownItem = item;
                    // The hide and focus steps run only for an item that is not yet focused;
                    // pressing the focused item changes nothing more.
                    if (item.IsFocused == false)
                    {
                        // Any exception in these checks is swallowed by the empty catch, so the
                        // press still goes on to focus the item.
                        try
                        {
                            if (vm != null)
                            {
                                // isSame tells whether the plugin view now shown may stay. It does
                                // when the same item is pressed again, when a device node follows
                                // a device node or a plugin in LOCAL_CONTENT, NoCategory or STORE,
                                // when the item is the last selected playlist, or when the item's
                                // plugin is already current. Otherwise the current view is
                                // collapsed. Example: moving from a library plugin to a device
                                // node keeps the view.
                                bool isSame = false;
                                if (this.lastSelectionTreeViewItem == item)
                                {
                                    isSame = true;
                                }

                                DeviceHostVM tempDevice = item.Header as DeviceHostVM;
                                if (!isSame && tempDevice != null)
                                {
                                    DeviceHostVM lastDevice = this.lastSelectionTreeViewItem.Header as DeviceHostVM;
                                    if (lastDevice != null)
                                    {
                                        isSame = true;
                                    }
                                    else if (this.lastSelectionTreeViewItem.DataContext is PluginVM)
                                    {
                                        PluginVM plugin = this.lastSelectionTreeViewItem.DataContext as PluginVM;
                                        if (plugin != null && plugin.Plugin != null)
                                        {
                                            if (plugin.Plugin.CategoryType == PluginCategoryEnum.LOCAL_CONTENT || plugin.Plugin.CategoryType == PluginCategoryEnum.NoCategory || plugin.Plugin.CategoryType == PluginCategoryEnum.STORE)
                                            {
                                                isSame = true;
                                            }
                                        }
                                    }
                                }

                                if (!isSame && vm.PluginHost.PluginTree.LastSelectedPlayListTreeItem != null && vm.PluginHost.PluginTree.LastSelectedPlayListTreeItem is PluginPlaylistVM && vm.PluginHost.PluginTree.LastSelectedPlayListTreeItem == item.DataContext)
                                {
                                    isSame = true;
                                }

                                // The hard cast needs the item's DataContext to be a PluginVM; any
                                // other type throws here and the empty catch skips the hiding
                                // step.
                                if (!isSame && vm.PluginHost.PluginTree.LastSelectedPlayListTreeItem == null && vm.PluginHost.PluginTree.CurrentPlugin == ((PluginVM)item.DataContext).DataContext)
                                {
                                    isSame = true;
                                }

                                if (!isSame)
                                {
                                    // DevicePaint는 Restore 못하도록
                                    var tempPlugin = vm.PluginHost.PluginTree.CurrentPlugin;
                                    if (tempPlugin != null)
                                    {
                                        tempPlugin.MainView.Visibility = Visibility.Collapsed;
                                        vm.IsCurrentSetting = false;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        //mouseDown이 먼저 되는데
                        // 실재 shedulerplugin을 위한 treeitem을 걸어주는 부분이 TreeView - Item 의 PreviewMouseDown 에서 이루어져서.
                        //맨처음 Shedulehave Plugin에 대한 lat structure을 가질 수 없게 된다. 그렇다고 TreeView의 PreviewMouseDown에서 treeviewitem을 가져오는 것은 의미가 없다.
                        // 그래서  TreeView 의 PreviewMouseDown 에서 가져온 treeviewItem 을 TreeView의 Focused에 set하고
                        // 이후 TreeView - Item 의 PreviewMouseDown 까지 가게 되고. TreeViewItem 지정해준다. (기존에는 이게 없었다. 지금와서 왜 바꿨냐면. Nav에서 SceneControl에서 TreeView를 넘어서 Child Item을 focus 시켜줘야 하기 떄문에만든다.)
                        item.Focus();

                        // Leaving a playlist that is in name-edit mode ends its edit mode.
                        if (this.lastSelectionTreeViewItem != null && this.lastSelectionTreeViewItem.DataContext is PluginPlaylistVM)
                        {
                            PluginPlaylistVM pvm = this.lastSelectionTreeViewItem.DataContext as PluginPlaylistVM;
                            if (pvm != null && pvm.IsInEditMode)
                            {
                                pvm.IsInEditMode = false;
                            }
                        }

                        // Kept for the comparisons of the next press.
                        this.lastSelectionTreeViewItem = item;

                    }
                }
            }
        }

        private void SleepTimer_Tick(object sender, EventArgs e)
        {
            // The handler removes itself and stops the timer, so each timer ticks once. It then
            // ends the loading block, enables the tree again and gives focus back to the pressed
            // item.
            DispatcherTimer dt = sender as DispatcherTimer;
            dt.Tick -= SleepTimer_Tick;
            dt.Stop();
            this.isLoadingPlugin = false;

            if (this.ui_pluginTreeView == null) return;
            this.ui_pluginTreeView.IsEnabled = true;

            if (this.mouseDownItem != null)
            {
                this.mouseDownItem.Focus();
            }
        }

        private void TreeView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The numeric-keypad '*' is marked handled so the tree does not act on it. The
            // character is instead inserted by hand when the key comes from a LenTextBox.
            if (e.Key == Key.Multiply)
            {
                e.Handled = true;

                LenTextBox textbox = e.OriginalSource as LenTextBox;

                if (textbox == null)
                    return;

                try
                {
                    string txt = textbox.Text;
                    var pos = textbox.SelectionStart;

                    // The selection is replaced with '*' and the caret put after it. Example:
                    // "abc" with "b" selected (start 1, length 1) becomes "a*c" with the caret at
                    // 2. An exception leaves the text unchanged.
                    txt = txt.Remove(textbox.SelectionStart, textbox.SelectionLength);
                    txt = txt.Insert(textbox.SelectionStart, "*");

                    textbox.Text = txt;
                    textbox.SelectionStart = pos + 1;
                }
                catch
                {
                    e.Handled = true;
                }
            }
        }

        public bool IsFullKies()
        {
            return _isFullKies;
        }
        /// <summary>
        /// Full mode shows the side bar at its saved width, which the splitter then changes; lite
        /// mode has no side bar, so the side column (Auto) shrinks to nothing.
        /// </summary>
        public void ChangeFullModeKiesUI()
        {
            _isFullKies = true;
            _sideColumn.Width = new GridLength(VM.SideBarWidth);
            VisibilityMainTree(Visibility.Visible);
        }
        public void ChangeLiteModeKiesUI()
        {
            // Lite mode clears the flag, lets the Auto side column shrink and collapses the main
            // tree.
            _isFullKies = false;
            _sideColumn.Width = GridLength.Auto;
            VisibilityMainTree(Visibility.Collapsed);
        }
        public void VisibilityMainTree(System.Windows.Visibility visibilty)
        {
            MainTree.Visibility = visibilty;
        }

        public void SideBarMoveAniMation()
        {
        }

        private void _StoryBoard1_Completed(object sender, EventArgs e)
        {
        }

        public void ShowAnimation(double StartPercent, double EndPercent, int Time, bool Start)
        {
        }

       

        private void _StoryBoard_Completed(object sender, EventArgs e)
        {
        }

        private void ui_InitializeColumn(object sender, RoutedEventArgs e)
        {
        }

        #region View events handed to the view model's commands

        private MainWindowVM VM
        {
            // A hard cast. It throws when DataContext is another type and gives null when
            // DataContext is null, as it is after MainWindow_Closed clears it.
            get { return (MainWindowVM)this.DataContext; }
        }

        /// <summary>
        /// Alt+F4 is marked handled once the view model has started its close flow, so the window
        /// closes only when that flow, which first asks about running device tasks, closes it.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            VM.PreviewKeyDownCommand.Execute(e);
            // The modifiers must be exactly Alt, so Alt+Shift+F4 is not caught. While Alt is held,
            // WPF reports the real key in SystemKey, not Key.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
        }

        private void MainWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            VM.PreviewMouseLeftButtonDownCommand.Execute(e);
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            VM.ActivatedCommand.Execute(e);
        }

        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            VM.DeactivatedCommand.Execute(e);
        }

        private void ui_titleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The window itself, not the event args, is the command parameter.
            VM.TitlebarMouseLeftButtonDownCommand.Execute(this);
        }

        private void ui_statusBar_Loaded(object sender, RoutedEventArgs e)
        {
            VM.StatusBarLoadedCommand.Execute(sender);
        }

        private void ui_mediaController_Loaded(object sender, RoutedEventArgs e)
        {
            VM.MediaControllerLoadedCommand.Execute(sender);
        }

        private void ui_playerSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((MediaControllerVM)ui_mediaController.DataContext).PlayerSliderPreviewMouseLeftButtonDownCommand.Execute(e);
        }

        private void ui_playerSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((MediaControllerVM)ui_mediaController.DataContext).PlayerSliderPreviewMouseLeftButtonUpCommand.Execute(e);
        }

        private void ui_playToComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((MediaControllerVM)ui_mediaController.DataContext).PlayToSelectionChangedCommand.Execute(e);
        }

        private void ui_mainPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            VM.SizeChangedCommand.Execute(e);
        }

        private void ui_contentArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            VM.ContentAreaSizeChangedCommand.Execute(e);
        }

        private void ui_sidebarSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // This also gets drags the splitter has marked handled, because the constructor
            // registers it with handledEventsToo.
            VM.SidebarDragDeltaCommand.Execute(e);
        }

        private void ui_rightThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            VM.RightThumbResizeDragDeltaCommand.Execute(e);
        }

        #region Side bar nodes

        private static PluginTreeItemVM SidebarItem(object sender)
        {
            // Hard casts: the sender must be a FrameworkElement whose DataContext is a
            // PluginTreeItemVM, or an InvalidCastException is thrown. Every side-bar node handler
            // below goes through this.
            return (PluginTreeItemVM)((FrameworkElement)sender).DataContext;
        }

        private void OnSidebarItemPreviewDragEnter(object sender, DragEventArgs e)
        {
            SidebarItem(sender).PreviewDragEnterCommand.Execute(e);
        }

        private void OnSidebarItemPreviewDragLeave(object sender, DragEventArgs e)
        {
            SidebarItem(sender).PreviewDragLeaveCommand.Execute(e);
        }

        private void OnSidebarItemPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SidebarItem(sender).PreviewMouseRightButtonUpCommand.Execute(e);
        }

        /// <summary>
        /// A node without a context menu (a playlist that offers none) opens nothing.
        /// </summary>
        private void OnSidebarItemContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ContextMenu contextMenu = ((FrameworkElement)sender).ContextMenu;
            if (contextMenu != null)
            {
                SidebarItem(sender).ContextMenuOpeningCommand.Execute(contextMenu);
            }
        }

        private void OnSidebarItemContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            SidebarItem(sender).ContextMenuClosingCommand.Execute(e);
        }

        /// <summary>
        /// The category's own item (the sender) tells whether it is the library category.
        /// </summary>
        private void OnCategoryPreviewDragEnter(object sender, DragEventArgs e)
        {
            ((PluginCategoryVM)SidebarItem(sender)).CategoryDragEnterCommand.Execute(sender);
        }

        private void OnCategoryPreviewDragLeave(object sender, DragEventArgs e)
        {
            ((PluginCategoryVM)SidebarItem(sender)).CategoryDragLeaveCommand.Execute(e);
        }

        private void OnCategoryPreviewDrop(object sender, DragEventArgs e)
        {
            ((PluginCategoryVM)SidebarItem(sender)).CategoryPreviewDropCommand.Execute(e);
        }

        /// <summary>
        /// An edited playlist name goes to the RenamePlaylistCommand of its plugin's page, which
        /// renames the playlist on the device or puts the old name back.
        /// </summary>
        private void ui_EditableTextBlockPlaylistName_EditableTextChanged(object sender, EditableTextChangedEventArgs e)
        {
            // The playlist node's Parent must be a PluginVM. A plugin with no main view, or no
            // DataContext on it, ignores the edit.
            IPlugin plugin = ((PluginVM)SidebarItem(sender).Parent).Plugin;
            if (plugin.MainView == null || plugin.MainView.DataContext == null)
            {
                return;
            }

            object pageVM = plugin.MainView.DataContext;
            // The command is found by name through reflection, so any page view model with a
            // public RenamePlaylistCommand property of type ICommand works. A missing property, a
            // value that is not a command or a false CanExecute leaves the edit unhandled.
            PropertyInfo propInfo = pageVM.GetType().GetProperty("RenamePlaylistCommand");
            if (propInfo != null)
            {
                ICommand command = propInfo.GetValue(pageVM, null) as ICommand;
                if (command != null && command.CanExecute(e))
                {
                    command.Execute(e);
                }
            }
        }

        #endregion

        #endregion

        public int GetPopupFrameCount
        {
            get
            {
                // Reads the static count kept on the popup frame class, which every popup frame
                // shares.
                return KiesPopupFrame.KiesPopupFrameCount;
            }
        }


        public IPluginHost GetPluginHost
        {
            get
            {
                // Null when DataContext is not a MainWindowVM, for example after MainWindow_Closed
                // has cleared it.
                MainWindowVM vm = this.DataContext as MainWindowVM;
                if (vm != null)
                {
                    return vm.PluginHost;
                }
                return null;
            }
        }


        private void SetWindowSizeFromSetting()
        {
            if (((App)(Application.Current)).IsStartUpExecute)
            {
                // The startup run gets zero size and no minimum sizes, and no saved bounds are
                // read.
                Width = 0;
                Height = 0;
                return;
            }

            // Set before restoring, so WPF never lays the window out smaller than 720 by 460
            // whatever the saved values are.
            MinHeight = 460; // 757 이전 버전 사용자 호환을 위해 값 변경
            MinWidth = 720;

            #region Window's Size

            if (!Kies.Properties.Settings.Default.IsMaximaized)
            {
                // A saved width of 0 means no width was stored. Then only Top is centred from the
                // XAML height. In lite mode the 120 added by MainWindow_Closing is taken off
                // again.
                if (Kies.Properties.Settings.Default.MainWidth != 0)
                {
                    if (((App)(Application.Current)).IsKiesFullMode)
                    {
                        Width = Kies.Properties.Settings.Default.MainWidth;
                    }
                    else
                    {
                        Width = Kies.Properties.Settings.Default.MainWidth - ((24 + 96));
                    }
                    this.Left = Kies.Properties.Settings.Default.MainLeft;
                }
                else
                {
                    var mainTop = SystemParameters.FullPrimaryScreenHeight - this.Height;
                    this.Top = mainTop / 2;
                }

                // A saved height of 0 likewise means no height was stored; then Left is centred
                // from the width.
                if (Kies.Properties.Settings.Default.MainHeight != 0)
                {
                    Height = Kies.Properties.Settings.Default.MainHeight;
                    Top = Kies.Properties.Settings.Default.MainTop;
                }
                else
                {
                    var mainLineft = SystemParameters.FullPrimaryScreenWidth - this.Width;
                    this.Left = mainLineft / 2;
                }

                // The window is centred on the primary screen when its position is exactly (0, 0),
                // or when there is one monitor and it sticks out left, right or above, or its top
                // is below the screen. Example on a 1920x1080 primary: Width 1000 and Left 1200
                // gives 2200, which is past 1920, so Left becomes 460.
                if (Left == 0 && Top == 0
                    || System.Windows.Forms.SystemInformation.MonitorCount == 1 &&
                    (Left < 0 || Left + this.Width > SystemParameters.FullPrimaryScreenWidth || Top < 0 || Top > SystemParameters.FullPrimaryScreenHeight))
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;

                    double mainLineft = SystemParameters.FullPrimaryScreenWidth - this.Width;
                    this.Left = mainLineft / 2;
                    double mainTop = SystemParameters.FullPrimaryScreenHeight - this.Height;
                    this.Top = mainTop / 2;
                }

                // Last, bounds running past the primary screen's right or bottom edge are clamped:
                // the window takes the full primary width or height and moves to Left or Top 0.
                // Only the primary screen's size is used.
                try
                {
                    double primaryScreenWidth = SystemParameters.FullPrimaryScreenWidth;
                    double primaryScreenHeight = SystemParameters.FullPrimaryScreenHeight;

                    if (this.Width + this.Left > primaryScreenWidth)
                    {
                        this.Width = primaryScreenWidth;
                        this.Left = 0;
                    }

                    if (this.Height + this.Top > primaryScreenHeight)
                    {
                        this.Height = primaryScreenHeight;
                        this.Top = 0;
                    }
                }
                catch (Exception Ex)
                {
                    THNRLogger.Log(Ex.Message);
                }
            }
            else
            {
                // A maximized window takes its size from the view model, not from the saved
                // bounds. DataContext is already set when the constructor calls this.
                MainWindowVM vm = this.DataContext as MainWindowVM;
                if (vm != null)
                {
                    vm.InitWindowFullSize(this);
                }
            }
            #endregion
        }
    }
}
