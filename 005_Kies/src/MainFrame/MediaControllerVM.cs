/*
 * Runs the shared media controller bar for the one player that the plugin host exposes. It mirrors
 * that player's state in bindable properties, turns clicks on the bar, the View menu and the
 * taskbar thumbnail buttons into player calls, and moves running playback between the local player
 * and AllShare devices. The constructor subscribes to the player's events, wires the View menu and
 * thumbnail buttons, pushes the repeat, order and volume read from the settings into the player,
 * and builds the device list. Player events then update IsPlayed, ButtonState, times and
 * visibilities and raise notices that re-query the commands, whose CanExecute methods also show or
 * hide menu items and enable the thumbnail buttons. IsPlayed, ButtonState and _isStopState
 * together decide whether the next play-button click plays, pauses or closes playback, and the
 * volume and mute setters call into each other, so the order of assignments in them matters.
 */
namespace Kies.MainFrame {
    using Kies.Common.MediaPlay.Video;
    using Kies.Interface.AllShare;
    using Kies.Interface.Framework;
    using Kies.Interface.MainUI;
    using Kies.Interface.Multimedia;
    using Kies.Interface.Multimedia.MediaPlay;
    using Kies.Interface.Util;
    using Kies.Locale.Resources;
    using Kies.MVVM;
    using Kies.ServiceManager;
    using Kies.UI.Controls;
    using Kies.UI.Dialogs;
    using Microsoft.WindowsAPICodePack.Taskbar;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    /// <summary>
    /// Built with the plugin host. It holds event subscriptions on the host's player, plugin tree,
    /// full-screen view and AllShareCenter. OnDispose removes those on the player, the plugin tree
    /// and the full-screen view. The finalizer removes only those on the full-screen view and the
    /// thumbnail buttons. Both save the play settings.
    /// </summary>
    public class MediaControllerVM : ViewModelBase
    {
        /// <summary>
        /// Play-button state as this class sets it. Play means the player plays for the current
        /// view. Pause means paused or not played. Stop is set while playback runs under a plugin
        /// other than the current one, or outside a player framework; a click in that state ends
        /// playback instead of pausing it.
        /// </summary>
        public enum ButtonStates
        {
            Play,
            Pause,
            Stop
        }

        /// <summary>
        /// Stored in the settings as its int, 0 for sequential and 1 for random, and mapped onto
        /// the player's PlayOrderType by the constructor and PlayTypeCommand_Execute.
        /// </summary>
        public enum PlayTypes
        {
            Sequential,
            Random
        }

        /// <summary>
        /// Stored in the settings as its int, 0 to 2 in this order, and mapped onto the player's
        /// RepeatType. RepeatStateCommand_Execute cycles through all three.
        /// </summary>
        public enum RepeatStates
        {
            NoRepeat,
            AllRepeat,
            OneSongRepeat
        }

        /// <summary>
        /// Values passed as CommandParameter by the View menu size items (see InitMainMenu) and
        /// compared in CheckContextMenuOfVideoSize to move the check mark.
        /// </summary>
        private enum VideoScreenSizeContextType
        {
            MainOriginalSize,
            MainScreenSize,
            OriginalSize,
            ScreenSize,
            HalfSize,
            DoubleSize,
            FullScreen
        }

        /// <summary>
        /// The bar starts collapsed. Player events and plugin switches decide when it shows, and
        /// full screen hides it.
        /// </summary>
        private Visibility _MCVisibility = Visibility.Collapsed;
        private double _MediaControllerHeight = 67;
        private Visibility _VideoPlayModeViewVisibility = Visibility.Collapsed;
        /// <summary>
        /// Backing field of AllShareVisibility. Its setter writes the field without checking for a
        /// change.
        /// </summary>
        private Visibility _allShareVisibility = Visibility.Collapsed;

        /// <summary>
        /// Icons for the taskbar play/pause button, keyed by the state they stand for.
        /// InitializeThumbnailToolbarButtons fills it, and the ButtonState setter picks from it. It
        /// stays empty when the taskbar API is not supported, because the fill only runs under
        /// IsWindows7.
        /// </summary>
        private Dictionary<MediaControllerVM.ButtonStates, Icon> ThumbnailToolbarButtonIcons = new Dictionary<MediaControllerVM.ButtonStates, Icon>();

        /// <summary>
        /// The field initializers have already read volume, mute, repeat and play order from the
        /// settings when this body runs. The body subscribes to the player first and then pushes
        /// those values into it.
        /// </summary>
        public MediaControllerVM(IPluginHost pluginHost)
        {
            this.PluginHost = pluginHost;
            PluginHost.PluginTree.PropertyChanged += new PropertyChangedEventHandler(PluginTree_PropertyChanged);

            // Each handler attached here is removed in OnDispose with a new delegate for the same
            // method and target. That delegate compares equal, which is what makes each removal
            // take effect.
            Player.Ended += new Action<IMediaPlayControl>(Player_Ended);
            Player.Closed += new Action<IMediaPlayControl>(Player_Closed);
            Player.Played += new Action<IMediaPlayControl>(MediaControllerVM_Played);
            Player.Paused += new Action<IMediaPlayControl>(MediaControllerVM_Paused);
            Player.Stopped += new Action<IMediaPlayControl>(MediaControllerVM_Stopped);

            Player.DisplayMessageMainChanged += new Action<IPlayerControl, string>(Player_DisplayMessageMainChanged);
            Player.DisplayMessageSubChanged += new Action<IPlayerControl, string>(Player_DisplayMessageSubChanged);
            Player.MuteStatusChanged += new Action<IPlayerControl, bool>(Player_MuteStatusChanged);
            Player.IsRefreshrequired += new Action<IPlayerControl, bool>(Player_IsRefreshrequired);

            Player.NextItemPlayed += new Action<IPlayListControl, string>(Player_NextItemPlayed);
            Player.PrevItemPlayed += new Action<IPlayListControl, string>(Player_PrevItemPlayed);
            Player.SpecificItemPlayed += new Action<IPlayListControl, int, string>(Player_SpecificItemPlayed);
            Player.CurrentItemPlayed += new Action<IPlayListControl, string>(Player_CurrentItemPlayed);
            Player.PlayListProviderChanged += new Action<IPlayListControl>(Player_PlayListProviderChanged);

            Player.RepeatTypeChanged += new Action<IPlayerControl, RepeatTypeEnum>(Player_RepeatTypeChanged);

            Player.PlayStarted += new Action<IMediaPlayControl>(Player_PlayStarted);
            Player.Failed += new Action<IMediaPlayControl, Exception>(Player_Failed);

            // VolumeChanged and ProgressUpdated exist only on the concrete PlayerControl. A player
            // of another type sends no volume or progress updates to this model, so the slider and
            // time texts stay put.
            Common.MainUI.PlayerControl mediaControl = Player as Common.MainUI.PlayerControl;
            if (mediaControl != null)
            {
                mediaControl.VolumeChanged += new Action<IMediaPlayControl, double>(MediaControllerVM_VolumeChanged);
                mediaControl.ProgressUpdated += new Action<IMediaPlayControl>(MediaControllerVM_ProgressUpdated);
            }

            // Binds the View menu items to this model's commands. Each command property creates
            // its RelayCommand on first read, so the menu gets the same instances as any later
            // binding.
            InitMainMenu();

            // A stored mute flag is cleared and saved at once, so every run starts unmuted.
            // _IsMute was read from the same setting by its initializer, so it is reset to match.
            if (global::Kies.Properties.Settings.Default.IsVolumeMute)
            {
                global::Kies.Properties.Settings.Default.IsVolumeMute = false;

                global::Kies.Properties.Settings.Default.Save();
                _IsMute = false;
            }

            // With media already loaded and mute off, the saved level goes to the player. Without
            // a source, the VolumePosition getter keeps returning the saved field until a source
            // appears.
            if (Player.Source != null && !IsMute)
            {
                Player.Volume = _VolumePosition;
            }

            // The full-screen view comes from the host's player through IVideoPlayerUISupport.
            // Assigning VideoFullScreenView hands the view the plugin host and the previous and
            // next actions. The host's player then gets the same view, with the video view
            // collapsed.
            if (_VideoPlayScreen == null)
            {
                _VideoPlayScreen = (PluginHost.Player as IVideoPlayerUISupport).VideoFullScreenView;

                VideoFullScreenView = _VideoPlayScreen as FrameworkElement;
                VideoPlayModeViewVisibility = Visibility.Collapsed;
                IPlayerControl playerControl = PluginHost.Player;
                if (playerControl != null)
                {
                    playerControl.VideoScreenView = VideoFullScreenView;
                    playerControl.VideoViewVisibility = VideoPlayModeViewVisibility;
                }
            }

            // Opening full screen hides the bar and the main window's tree, and closing it
            // restores both.
            VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
            if (vfsv != null)
            {
                vfsv.FullScreenOpened += new Action(vfsv_FullScreenOpened);
                vfsv.FullScreenClosed += new Action(vfsv_FullScreenClosed);
            }
            if (PluginHost != null)
            {
                PluginHost.MyfreeCodecChecker.PluginHost = PluginHost;
            }
            // The thumbnail buttons exist only where the taskbar API is supported. The command
            // checks and the ButtonState setter touch them only under the same test.
            if (IsWindows7)
            {
                InitializeThumbnailToolbarButtons();
            }

            // The bar shows at once only when the current plugin is itself a player framework. In
            // every other case playback events show it later.
            if (PluginHost.PluginTree.CurrentPlugin is IPlayerControlFramework)
            {
                this.MCVisibility = Visibility.Visible;
            }

            // Example: a stored RepeatState of 2 is OneSongRepeat and sets RepeatTypeEnum.OneSong
            // on the player. A stored value outside 0 to 2 reaches the default case and means no
            // repeat.
            switch (RepeatState)
            {
                case RepeatStates.NoRepeat:
                    Player.RepeatType = RepeatTypeEnum.None;
                    break;
                case RepeatStates.AllRepeat:
                    Player.RepeatType = RepeatTypeEnum.All;
                    break;
                case RepeatStates.OneSongRepeat:
                    Player.RepeatType = RepeatTypeEnum.OneSong;
                    break;
                default:
                    Player.RepeatType = RepeatTypeEnum.None;
                    break;
            }

            // A stored PlayType of 1 selects shuffle order. A value that matches neither case
            // leaves the player's order as it was.
            switch (PlayType)
            {
                case PlayTypes.Sequential:
                    Player.PlayOrderType = PlayOrderTypeEnum.Sequential;
                    break;
                case PlayTypes.Random:
                    Player.PlayOrderType = PlayOrderTypeEnum.Suffle;
                    break;
                default:
                    break;
            }

            // If the host's AllShareCenter is missing or not initialized yet, nothing is
            // subscribed here. Each later read of AllShareVisibility retries.
            InitializationAllShareCenter();

        }
        
        /// <summary>
        /// Subscribes to the host's AllShareCenter at most once; _allShareCenter doubles as the
        /// done flag. Repeated calls from the AllShareVisibility getter do nothing after the first
        /// success. While the center is missing or not initialized, a visible AllShare area is
        /// collapsed instead.
        /// </summary>
        private void InitializationAllShareCenter()
        {
            if (PluginHost.AllShareCenter != null && PluginHost.AllShareCenter.IsInitialized)
            {
                if (_allShareCenter == null)
                {
                    _allShareCenter = PluginHost.AllShareCenter;

                    PluginHost.AllShareCenter.DeviceChanged += new OnDeviceListChangedEvent(AllShareCenter_DeviceChanged);
                    PluginHost.AllShareCenter.CurrentStateChanged += new OnCurrentStateChangedEvent(AllShareCenter_CurrentStateChanged);
                    PluginHost.AllShareCenter.CurrentSelectionChanged += new OnCurrentSelectedDeviceChangedEvent(AllShareCenter_CurrentSelectionChanged);
                    PluginHost.AllShareCenter.DeviceListCleared += new OnDeviceListClearEvent(AllShareCenter_DeviceListCleared);

                    // The list is filled before the two notices, so the view reads a populated
                    // list and count.
                    RefreshAllShareDeviceList();
                    OnPropertyChanged("IsAllShareEnable");
                    OnPropertyChanged("AllShareItemsCount");
                }
            }
            else
            {
                if (_allShareVisibility == Visibility.Visible)
                {
                    AllShareVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Appends every connected device to DeviceList without clearing it first. Callers that
        /// rebuild, the list-cleared handler and the research selection, clear the list before
        /// calling. The entry flagged IsDummy is selected through the SelectedAllShareDevice
        /// setter, which finds it because it has just been added, marks it IsSelected and tells the
        /// center.
        /// </summary>
        private void RefreshAllShareDeviceList()
        {
            foreach (IAllShareDevice allShareDevice in PluginHost.AllShareCenter.ConnectedDeviceList)
            {
                DeviceList.Add(allShareDevice);

                if (allShareDevice.IsDummy)
                {
                    _dummyPCAllShareDevice = allShareDevice;
                    SelectedAllShareDevice = _dummyPCAllShareDevice;
                }
            }
            ShowAllShareDeviceList();

            // Two entries of the list are left out of the count. Five entries give 3, and two
            // entries give 0, which SetAllShareDeviceCount turns into AllShareConnectedDevice
            // false.
            AllShareItemsCount = DeviceList.Count - 2;
            SetAllShareDeviceCount();

            OnPropertyChanged("DeviceList");
            OnPropertyChanged("AllShareItemsCount");
        }

        /// <summary>
        /// AllShareConnectedDevice is false only for a count of exactly zero.
        /// </summary>
        private void SetAllShareDeviceCount()
        {
            if (AllShareItemsCount == 0)
            {
                AllShareConnectedDevice = false;
            }
            else {
                AllShareConnectedDevice = true;
            }
        }

        /// <summary>
        /// The player asks for a refresh. Only Image is re-announced, and its getter pulls the
        /// playlist provider's current image.
        /// </summary>
        private void Player_IsRefreshrequired(IPlayerControl arg1, bool arg2)
        {
            OnPropertyChanged("Image");
        }

        /// <summary>
        /// Detaches the full-screen view handlers and, when the buttons exist, the thumbnail click
        /// handlers, then saves the play settings.
        /// </summary>
        ~MediaControllerVM()
        {
            VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
            if (vfsv != null)
            {
                vfsv.FullScreenOpened -= new Action(vfsv_FullScreenOpened);
                vfsv.FullScreenClosed -= new Action(vfsv_FullScreenClosed);
            }

            if (IsWindows7)
            {
                // The click handlers are removed only when all three buttons exist.
                // InitializeThumbnailToolbarButtons creates all three in one pass, each with an
                // icon that falls back to a system icon.
                if (ThumbnailToolbarPreviousButton != null
                    && ThumbnailToolbarPlayAndPasuseButton != null
                    && ThumbnailToolbarNextButton != null)
                {
                    ThumbnailToolbarPreviousButton.Click -= new EventHandler<ThumbnailButtonClickedEventArgs>(ThumbnailToolbarPreviousButton_Click);
                    ThumbnailToolbarPlayAndPasuseButton.Click -= new EventHandler<ThumbnailButtonClickedEventArgs>(ThumbnailToolbarPlayAndPasuseButton_Click);
                    ThumbnailToolbarNextButton.Click -= new EventHandler<ThumbnailButtonClickedEventArgs>(ThumbnailToolbarNextButton_Click);

                    ThumbnailToolbarPreviousButton = null;
                    ThumbnailToolbarPlayAndPasuseButton = null;
                    ThumbnailToolbarNextButton = null;
                }
            }

            SavePlaySettings();
        }

        /// <summary>
        /// Saves volume, order and repeat, from the finalizer or, when the main window closes,
        /// from OnDispose, since a disposed model is not finalized.
        /// </summary>
        private void SavePlaySettings()
        {
            try
            {
                // Writes the backing field rather than VolumePosition, whose getter would first
                // reread the player's volume when a source is loaded. The enums are stored as
                // ints, the form the field initializers cast back.
                global::Kies.Properties.Settings.Default.Volume = _VolumePosition;
                global::Kies.Properties.Settings.Default.PlayType = (int)PlayType;
                global::Kies.Properties.Settings.Default.RepeatState = (int)RepeatState;

                // A failing save is logged and does not leave this method, so neither the
                // finalizer nor OnDispose is cut short.
                global::Kies.Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                KiesLogger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Restores the bar and the main window's tree when full screen closes. A main window of
        /// another type is left alone.
        /// </summary>
        void vfsv_FullScreenClosed()
        {
            MCVisibility = Visibility.Visible;
            if (Application.Current.MainWindow != null)
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.VisibilityMainTree(Visibility.Visible);
                }
            }
        }

        /// <summary>
        /// Mirror of the close handler: the bar collapses and the main tree hides while full screen
        /// is open.
        /// </summary>
        void vfsv_FullScreenOpened()
        {
            MCVisibility = Visibility.Collapsed;
            if (Application.Current.MainWindow != null)
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.VisibilityMainTree(Visibility.Collapsed);
                }
            }
        }

        /// <summary>
        /// Assigned from outside this class. Played begins the first one for video and the hide
        /// storyboard for any other control. A playlist change to none or empty also begins the
        /// hide storyboard, and OnDispose clears both.
        /// </summary>
        public Storyboard FullScreenVideoPlayStoryboard { get; set; }
        public Storyboard HideFullScreenVideoPlayStoryboard { get; set; }

        /// <summary>
        /// Receives the title that Player_Ended and Player_Closed take off the player before
        /// clearing it.
        /// </summary>
        private string LastDisplayedTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Re-syncs the button when the user switches plugins. There are three cases: the new
        /// plugin owns the playback, the new plugin is another player framework, or any other
        /// plugin while something plays. A video view left visible is collapsed, and the
        /// play-state, name, full-screen and device notices go out for every plugin-tree property
        /// change, not only CurrentPlugin.
        /// </summary>
        private void PluginTree_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPlugin")
            {
                // The bar is shown on every switch. The branches below collapse it again where
                // there is nothing to control.
                this.MCVisibility = Visibility.Visible;
                ShowAllShareDeviceList();
                // Back at the owning plugin, IsPlayed follows the real state, with paused giving
                // false. _isStopState is dropped afterwards, so the next click plays or pauses
                // instead of closing.
                if (PluginHost.PluginTree.CurrentPlugin == Player.OwnerPlugin)
                {
                    if (Player.IsPlaying)
                    {
                        // When IsPlayed is already true its setter does nothing, so ButtonState is
                        // set to Play directly.
                        if (IsPlayed)
                        {
                            if (Player.CurrentPlayState == PlayStates.Paused)
                            {
                                IsPlayed = false;
                            }
                            this.ButtonState = ButtonStates.Play;
                        }
                        else
                        {
                            if (Player.CurrentPlayState == PlayStates.Paused)
                            {
                                IsPlayed = false;
                            }
                            else
                            {
                                IsPlayed = true;
                            }
                        }
                    }
                    else
                    {
                        IsPlayed = false;
                    }
                    _isStopState = false;
                }
                else if (PluginHost.PluginTree.CurrentPlugin is IPlayerControlFramework)
                {
                    // Another player framework while the playback belongs elsewhere: the button
                    // becomes Stop, so a click ends that playback. A paused player is marked
                    // IsPlayed true first, which passes through Play before Stop.
                    if (Player.IsPlaying)
                    {
                        if (Player.CurrentPlayState == PlayStates.Paused)
                        {
                            IsPlayed = true;
                        }
                        this.ButtonState = ButtonStates.Stop;
                    }
                    else
                    {
                        IsPlayed = false;
                    }
                }
                else if (Player.IsPlaying)
                {
                    // Any other plugin while something plays: a Play or Pause button turns to
                    // Stop, and the bar collapses while the video view is on screen.
                    if (this.ButtonState == ButtonStates.Play || this.ButtonState == ButtonStates.Pause)
                    {
                        this.ButtonState = ButtonStates.Stop;
                        if (this.VideoPlayModeViewVisibility == Visibility.Visible)
                        {
                            MCVisibility = Visibility.Collapsed;
                        }
                    }
                    else if (this.ButtonState == ButtonStates.Stop && Player.CurrentPlayState == PlayStates.Paused)
                    {
                        // From Stop with the player paused, the button goes back to Pause.
                        // IsPlayed turns false, which keeps Pause because the button no longer
                        // shows Stop.
                        this.ButtonState = ButtonStates.Pause;
                        IsPlayed = false;
                    }
                    else if (this.ButtonState == ButtonStates.Stop && Player.CurrentPlayState == PlayStates.Playing)
                    {
                        // From Stop while playing, _IsPlayed is written without its setter,
                        // because the setter would switch the button to Play. The notice is raised
                        // by hand instead.
                        _IsPlayed = true;
                        this.ButtonState = ButtonStates.Stop;
                        OnPropertyChanged("IsPlayed");
                    }
                    else
                    {
                        this.ButtonState = ButtonStates.Pause;
                    }
                }
                else
                {
                    // Nothing plays and the plugin is not a player framework, so the bar shown
                    // above is collapsed again.
                    MCVisibility = Visibility.Collapsed;
                }

                // A video view left visible by the previous plugin is hidden on every switch, on
                // this model and on the host's player alike.
                if (PluginHost.Player != null)
                {
                    if (PluginHost.Player.VideoViewVisibility == Visibility.Visible)
                    {
                        this.VideoPlayModeViewVisibility = Visibility.Collapsed;
                        PluginHost.Player.VideoViewVisibility = VideoPlayModeViewVisibility;
                    }
                }
            }
            // These notices go out for any property change of the plugin tree.
            OnPropertyChanged("PlayState");
            // Image is re-read only while nothing plays, so a running item keeps its artwork
            // across plugin switches.
            if (Player.IsPlaying == false)
            {
                OnPropertyChanged("Image");
            }
            OnPropertyChanged("CurrenPluginName");
            OnPropertyChanged("FullScreenCommand_CanExecuted");
            OnPropertyChanged("SelectedAllShareDevice");
        }

        /// <summary>
        /// The item played to its end. The slider is set to the item's total, so it rests at the
        /// end instead of the last progress tick.
        /// </summary>
        private void Player_Ended(IMediaPlayControl obj)
        {
            if (obj != null)
            {
                // PlayingPosition raises its notice even when unchanged, so the slider jumps to
                // the end even if the last tick already reported the total.
                PlayingPosition = obj.Total.TotalSeconds;
                if (string.IsNullOrEmpty(Player.DisplayMessageMain) == false)
                {
                    LastDisplayedTitle = Player.DisplayMessageMain;
                    Player.DisplayMessageMain = string.Empty;
                    Player.DisplayMessageSub = string.Empty;
                }

            }
            // The bar collapses only outside a player framework and when nothing will follow: no
            // repeat and no next item in the list.
            if ((PluginHost.PluginTree.CurrentPlugin is IPlayerControlFramework) == false
                   && Player.RepeatType == RepeatTypeEnum.None
                   && Player.IsNextPlayItem() == false)
            {
                MCVisibility = Visibility.Collapsed;
            }
            this.CurrentPlayPluginName = CurrenPluginName;
            OnPropertyChanged("PlayState");
            OnPropertyChanged("Image");
            OnPropertyChanged("CurrenPluginName");
            OnPropertyChanged("FullScreenCommand_CanExecuted");
            // Asks WPF's CommandManager to raise RequerySuggested, so bound commands re-check
            // CanExecute. Here those methods also update menu items and thumbnail buttons.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Playback was closed. The times and slider are reset, and the title moves to
        /// LastDisplayedTitle. IsPlayed false then switches the button to Pause, or records the
        /// stop state when it showed Stop.
        /// </summary>
        private void Player_Closed(IMediaPlayControl obj)
        {
            CurrentPlayTime = string.Empty;
            TotalPlayTime = string.Empty;
            PlayingPosition = 0;
            if (string.IsNullOrEmpty(Player.DisplayMessageMain) == false)
            {
                LastDisplayedTitle = Player.DisplayMessageMain;
                Player.DisplayMessageMain = string.Empty;
                Player.DisplayMessageSub = string.Empty;
            }
            IsPlayed = false;

            // The closed control is identified by its ToString, which gives the full type name
            // unless the type overrides it. This is the video control.
            if (obj != null && obj.ToString() == "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor")
            {
                if ((PluginHost.Player != null)
                    && (VideoPlayModeViewVisibility == Visibility.Visible || PluginHost.Player.VideoViewVisibility == Visibility.Visible))
                {
                    VideoPlayModeViewVisibility = Visibility.Collapsed;
                    // The player's own video view is hidden only when there is no list, the list
                    // stands on its last index, or the owner plugin has a BatActionID. In the
                    // other cases only this model's flag is cleared.
                    if ((Player.PlayListProvider == null
                        || Player.PlayListProvider.CurrentIndex == Player.PlayListProvider.LastIndex)
                        || (Player.OwnerPlugin != null) && (string.IsNullOrEmpty(Player.OwnerPlugin.BatActionID) == false))
                    {
                        PluginHost.Player.VideoViewVisibility = VideoPlayModeViewVisibility;
                    }

                    // Full screen is left only after the last item with repeat off. With a list of
                    // 5 items that means CurrentIndex 4.
                    if ((VideoFullScreenView as VideoFullScreenView).IsFullScreenMode
                        && Player.RepeatType == RepeatTypeEnum.None
                        && (Player.PlayListProvider == null || Player.PlayListProvider.CurrentIndex == Player.PlayListProvider.Total - 1))
                    {
                        (VideoFullScreenView as VideoFullScreenView).CloseFullScreen();
                    }
                }
            }
            else if (obj != null && obj.ToString() == "Kies.Common.MediaPlay.AllSharePlayToAdaptor")
            {
                // A close on the AllShare play-to control collapses the bar unless the current
                // plugin is a player framework.
                if ((PluginHost.PluginTree.CurrentPlugin is IPlayerControlFramework) == false)
                {
                    MCVisibility = Visibility.Collapsed;
                }
            }
            // The notices are raised only while an Application object exists.
            if (Application.Current != null)
            {
                OnPropertyChanged("PlayState");
                OnPropertyChanged("Image");
                OnPropertyChanged("CurrenPluginName");
                OnPropertyChanged("FullScreenCommand_CanExecuted");
            }
        }

        /// <summary>
        /// A list change to none or to an empty list hides the full-screen video storyboard. Invoke
        /// runs it on the application's dispatcher thread whatever thread raised the event.
        /// IsRefresh is raised in every case.
        /// </summary>
        private void Player_PlayListProviderChanged(IPlayListControl argi1)
        {
            if (Player.PlayListProvider == null || Player.PlayListProvider.Total == 0)
            {
                if (HideFullScreenVideoPlayStoryboard != null
                    && Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        this.HideFullScreenVideoPlayStoryboard.Begin();
                    }));
                }
            }
            IsRefresh = true;
        }

        /// <summary>
        /// The current item restarted. IsPlayed follows the player, and ButtonState then ends as
        /// Pause even when IsPlayed had set it to Play.
        /// </summary>
        private void Player_CurrentItemPlayed(IPlayListControl arg1, string arg2)
        {
            IsPlayed = Player.IsPlaying;
            ButtonState = ButtonStates.Pause;
        }

        /// <summary>
        /// Runs after the player moved to the previous item. It reapplies the level, 0 when muted,
        /// because a new item starts playing through the player again. It then settles the button
        /// and the video view and refreshes the bindings.
        /// </summary>
        private void Player_PrevItemPlayed(IPlayListControl arg1, string arg2)
        {
            if (IsMute == false)
            {
                Player.Volume = _VolumePosition;
            }
            else
            {
                Player.Volume = 0.0d;
            }

            // Playback of another plugin while the button shows Stop: _IsPlayed turns true without
            // the setter, so the button keeps Stop.
            if (ButtonState == ButtonStates.Stop && Player.OwnerPlugin != null && Player.OwnerPlugin != PluginHost.PluginTree.CurrentPlugin)
            {
                _IsPlayed = true;
                OnPropertyChanged("IsPlayed");
            }
            else if (_isStopState && PluginHost.PluginTree.CurrentPlugin is IPlayerControlFramework)
            {
                // A pending stop state inside a player framework also keeps Stop, while the item
                // counts as played.
                _IsPlayed = true;
                ButtonState = MediaControllerVM.ButtonStates.Stop;
                OnPropertyChanged("IsPlayed");
            }
            else if (Player.IsPlaying)
            {
                IsPlayed = true;
                ButtonState = MediaControllerVM.ButtonStates.Play;
            }
            else if (!Player.IsPlaying && ButtonState == ButtonStates.Pause)
            {
                // Not playing yet with the button at Pause still counts as played. Through the
                // setter this moves the button to Play when IsPlayed was false.
                IsPlayed = true;
            }

            // Moving from a video item to a non-video one hides a video view that is still
            // visible. The control is identified by its type name, as in Player_Closed.
            if (this.PluginHost.Player.CurrentPlayControl != null
                && this.PluginHost.Player.CurrentPlayControl.ToString() != "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor"
                && this.PluginHost.Player.VideoViewVisibility == Visibility.Visible)
            {
                VideoPlayModeViewVisibility = Visibility.Collapsed;
                PluginHost.Player.VideoViewVisibility = VideoPlayModeViewVisibility;
            }
            // With the video view still visible, the full-screen view's CaptionPlay runs for the
            // new item.
            if (VideoPlayModeViewVisibility == Visibility.Visible)
            {
                VideoFullScreenView vfsw = VideoFullScreenView as VideoFullScreenView;
                vfsw.CaptionPlay();
            }
            OnPropertyChanged("PlayState");
            OnPropertyChanged("Image");
            OnPropertyChanged("CurrenPluginName");
            OnPropertyChanged("FullScreenCommand_CanExecuted");
        }

        /// <summary>
        /// Same steps as Player_PrevItemPlayed, except one: the pending stop state keeps Stop here
        /// whatever the current plugin, not only inside a player framework.
        /// </summary>
        private void Player_NextItemPlayed(IPlayListControl arg1, string arg2)
        {
            if (IsMute == false)
            {
                Player.Volume = _VolumePosition;
            }
            else
            {
                Player.Volume = 0.0d;
            }

            if (ButtonState == ButtonStates.Stop && Player.OwnerPlugin != null && Player.OwnerPlugin != PluginHost.PluginTree.CurrentPlugin)
            {
                _IsPlayed = true;
                OnPropertyChanged("IsPlayed");

            }
            else if (_isStopState)
            {
                // The pending stop state is kept, so the next click still closes playback.
                _IsPlayed = true;
                ButtonState = MediaControllerVM.ButtonStates.Stop;
                OnPropertyChanged("IsPlayed");
            }
            else if (Player.IsPlaying)
            {
                IsPlayed = true;
                ButtonState = MediaControllerVM.ButtonStates.Play;

            }
            else if (!Player.IsPlaying && ButtonState == ButtonStates.Pause)
            {
                IsPlayed = true;
            }

            if (this.PluginHost.Player.CurrentPlayControl != null
                && this.PluginHost.Player.CurrentPlayControl.ToString() != "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor"
                && this.PluginHost.Player.VideoViewVisibility == Visibility.Visible)
            {
                VideoPlayModeViewVisibility = Visibility.Collapsed;
                PluginHost.Player.VideoViewVisibility = VideoPlayModeViewVisibility;
            }
            if (VideoPlayModeViewVisibility == Visibility.Visible)
            {
                VideoFullScreenView vfsw = VideoFullScreenView as VideoFullScreenView;
                vfsw.CaptionPlay();
            }
            OnPropertyChanged("PlayState");
            OnPropertyChanged("Image");
            OnPropertyChanged("CurrenPluginName");
            OnPropertyChanged("FullScreenCommand_CanExecuted");
        }

        /// <summary>
        /// A chosen item started. The level is reapplied, then IsPlayed and the button follow the
        /// player: playing gives Play, anything else gives Pause.
        /// </summary>
        private void Player_SpecificItemPlayed(IPlayListControl arg1, int arg2, string arg3)
        {
            if (IsMute == false)
            {
                Player.Volume = _VolumePosition;
            }
            else
            {
                Player.Volume = 0.0d;
            }

            // IsPlayed alone could leave the button unchanged when its value does not change, so
            // ButtonState is set explicitly afterwards.
            IsPlayed = Player.IsPlaying;
            if (IsPlayed)
            {
                ButtonState = ButtonStates.Play;
            }
            else
            {
                ButtonState = ButtonStates.Pause;
            }
        }

        /// <summary>
        /// A failed start sets the button to Play and the slider to 0, and leaves IsPlayed as it
        /// was.
        /// </summary>
        private void Player_Failed(IMediaPlayControl arg1, Exception arg2)
        {
            ButtonState = ButtonStates.Play;
            PlayingPosition = 0;
        }

        /// <summary>
        /// Mute changes from the player go through SetMute, so the model follows them and the flag
        /// is also saved.
        /// </summary>
        private void Player_MuteStatusChanged(IPlayerControl arg1, bool arg2)
        {
            SetMute(arg2);
        }

        /// <summary>
        /// The player's sub and main messages feed the Artist and Title lines, whose setters notify
        /// only on a change.
        /// </summary>
        private void Player_DisplayMessageSubChanged(IPlayerControl arg1, string arg2)
        {
            Artist = arg2;
        }

        private void Player_DisplayMessageMainChanged(IPlayerControl arg1, string arg2)
        {
            Title = arg2;
        }

        /// <summary>
        /// Reads the level from the control and passes it through UpdateVolume, which also turns
        /// mute on when the level reaches 0 and off when it leaves 0.
        /// </summary>
        private void MediaControllerVM_VolumeChanged(IMediaPlayControl obj, double newValue)
        {
            UpdateVolume(obj.Volume);
            OnPropertyChanged("VolumePosition");
        }

        /// <summary>
        /// Playback stopped. The times, slider and IsPlayed are reset, captions stop for video, and
        /// the video view flag collapses. The bar also collapses for a playback with a BatActionID
        /// outside a player framework.
        /// </summary>
        private void MediaControllerVM_Stopped(IMediaPlayControl obj)
        {
            IsPlayed = false;
            CurrentPlayTime = string.Empty;
            TotalPlayTime = string.Empty;
            PlayingPosition = 0;

            // Only the video control has captions, so CaptionStop runs only for it.
            if (obj != null && obj.ToString() == "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor")
            {
                VideoFullScreenView vfsw = VideoFullScreenView as VideoFullScreenView;
                if (vfsw != null)
                {
                    vfsw.CaptionStop();
                }
            }

            this.CurrentPlayPluginName = CurrenPluginName;

            OnPropertyChanged("PlayState");
            OnPropertyChanged("Image");
            OnPropertyChanged("CurrenPluginName");
            OnPropertyChanged("FullScreenCommand_CanExecuted");
            OnPropertyChanged("SelectedAllShareDevice");
            
            // The player's video visibility is read inside the try. Whether the read succeeds or
            // throws, the model's video flag ends collapsed.
            try
            {
                Visibility vis = PluginHost.Player.VideoViewVisibility;

                VideoPlayModeViewVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                VideoPlayModeViewVisibility = Visibility.Collapsed;
            }

            // A playback whose owner has a BatActionID hides the bar once stopped, unless the
            // current plugin is a player framework.
            if (Player.OwnerPlugin != null
                && string.IsNullOrEmpty(Player.OwnerPlugin.BatActionID) == false
                && ((PluginHost.PluginTree.CurrentPlugin is IPlayerControlFramework) == false))
            {
                MCVisibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// IsPlayed false moves the button to Pause, or records the stop state when it showed Stop.
        /// Captions pause only for the video control.
        /// </summary>
        private void MediaControllerVM_Paused(IMediaPlayControl obj)
        {
            IsPlayed = false;
            if (obj != null && obj.ToString() == "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor")
            {
                VideoFullScreenView vfsw = VideoFullScreenView as VideoFullScreenView;
                if (vfsw != null)
                    vfsw.CaptionPause();
            }

            OnPropertyChanged("PlayState");
            OnPropertyChanged("Image");
            OnPropertyChanged("CurrenPluginName");
            OnPropertyChanged("FullScreenCommand_CanExecuted");
            OnPropertyChanged("SelectedAllShareDevice");
        }

        /// <summary>
        /// The start of playback re-announces PlayState and raises IsRefresh.
        /// </summary>
        private void Player_PlayStarted(IMediaPlayControl obj)
        {
            OnPropertyChanged("PlayState");
            IsRefresh = true;
        }

        /// <summary>
        /// Playback began or resumed. The handler sets the level, the owner plugin, the video view
        /// and storyboards, the bar's visibility and the button.
        /// </summary>
        private void MediaControllerVM_Played(IMediaPlayControl obj)
        {
            if (Player == null)
            {
                return;
            }

            // The stored level is pushed on every play, and 0 while muted.
            if (IsMute == false)
            {
                Player.Volume = _VolumePosition;
            }
            else
            {
                Player.Volume = 0.0d;
            }

            // IsPlayed follows whether a source is loaded, and a real play clears the pending stop
            // state.
            if (Player.Source != null)
            {
                IsPlayed = true;

                if (_isStopState)
                {
                    _isStopState = false;
                }
            }
            else
            {
                IsPlayed = false;
            }

            // The plugin that is current at the first play becomes the owner. Plugin switches and
            // the previous, next and play commands compare against it later.
            if (Player.OwnerPlugin == null)
            {
                Player.OwnerPlugin = PluginHost.PluginTree.CurrentPlugin;
            }

            // Video starts the full-screen storyboard and shows the video view if the player's
            // view is collapsed, then plays captions and calls FocusClosed. Any other control
            // starts the hide storyboard instead.
            if (obj != null && obj.ToString() == "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor")
            {
                if (FullScreenVideoPlayStoryboard != null)
                {
                    FullScreenVideoPlayStoryboard.Begin();
                }
                if (PluginHost.Player.VideoViewVisibility == Visibility.Collapsed)
                {
                    VideoPlayModeViewVisibility = Visibility.Visible;
                    PluginHost.Player.VideoViewVisibility = VideoPlayModeViewVisibility;
                }

                VideoFullScreenView vfsw = VideoFullScreenView as VideoFullScreenView;
                if (vfsw != null)
                {
                    vfsw.CaptionPlay();
                    vfsw.FocusClosed();
                }
            }
            else
            {
                if (HideFullScreenVideoPlayStoryboard != null)
                {
                    this.HideFullScreenVideoPlayStoryboard.Begin();
                }
            }
            this.CurrentPlayPluginName = CurrenPluginName;

            // A hidden bar reappears only for windowed video, or for music from the
            // BassPlayerAdaptor control. Video in full screen and other media leave it hidden.
            if (this.MCVisibility != Visibility.Visible)
            {
                if (obj != null && obj.ToString() == "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor" &&
                    !(VideoFullScreenView as VideoFullScreenView).IsFullScreenMode)
                {
                    MCVisibility = Visibility.Visible;
                }
                else if (obj != null && obj.ToString() == "Kies.Common.MediaPlay.BassPlayerAdaptor" &&
                    ((Player.MediaType & EMediaType.Music) == EMediaType.Music))
                {
                    MCVisibility = Visibility.Visible;
                }
            }

            // Play is set last, so the button shows Play even when IsPlayed was already true and
            // its setter did nothing.
            if (ButtonState != ButtonStates.Play)
            {
                ButtonState = ButtonStates.Play;
            }

            OnPropertyChanged("PlayState");
            OnPropertyChanged("Image");
            OnPropertyChanged("CurrenPluginName");
            OnPropertyChanged("FullScreenCommand_CanExecuted");
            OnPropertyChanged("SelectedAllShareDevice");
        }

        /// <summary>
        /// Formats a span as MM:SS, or as HH:MM:SS once it has an hour. For example, 4 min 7 s
        /// gives 04:07, and 1 h 2 min 5 s gives 01:02:05.
        /// </summary>
        private string GetPlayTimeString(TimeSpan time)
        {
            if (time.Hours > 0)
            {
                return string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            }
            return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }

        /// <summary>
        /// Drops the playlist and turns off previous and next on the host's player. The CanExecute
        /// methods of both commands answer from those flags.
        /// </summary>
        private void ResetPlayList()
        {
            Player.PlayListProvider = null;

            PluginHost.Player.IsEnablePrevButton = false;
            PluginHost.Player.IsEnableNextButton = false;
        }

        /// <summary>
        /// Shows the AllShare area only for the three media manager plugins, compared by type name,
        /// and only when the center holds a device. When the center holds no device, the visibility
        /// is left as it is.
        /// </summary>
        private void ShowAllShareDeviceList()
        {
            if (PluginHost.PluginTree.CurrentPlugin != null
                && PluginHost.AllShareCenter.IsContainDevice)
            {
                switch (PluginHost.PluginTree.CurrentPlugin.ToString())
                {
                    case "Kies.Plugin.MusicManager.MusicManager":
                    case "Kies.Plugin.PhotoManager.PhotoManager":
                    case "Kies.Plugin.VideoManager.VideoManager":
                        AllShareVisibility = Visibility.Visible;
                        break;
                    default:
                        AllShareVisibility = Visibility.Collapsed;
                        break;
                }

                // While another plugin's playback runs, the area stays hidden even in a manager
                // plugin.
                if (Player.IsPlaying && Player.OwnerPlugin != PluginHost.PluginTree.CurrentPlugin)
                {
                    AllShareVisibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Progress tick from the control. The total text is always refreshed, while the current
        /// text and the slider wait for the user during a drag.
        /// </summary>
        private void MediaControllerVM_ProgressUpdated(IMediaPlayControl obj)
        {
            if (obj != null)
            {
                this.TotalPlayTime = GetPlayTimeString(obj.Total);
                // During a drag the slider keeps the user's position. The one exception is an
                // empty time text, so the first tick after a reset still fills it.
                if (!IsDraggingThumb || (IsDraggingThumb && string.IsNullOrEmpty(CurrentPlayTime)))
                {
                    this.CurrentPlayTime = GetPlayTimeString(obj.Current);
                    this.PlayingPosition = obj.Current.TotalSeconds;
                }

                // A total of 0 leaves the maximum as it was, 100 at first, so an item without a
                // known length does not collapse the slider.
                PlayMaximumPosition = (obj.Total.TotalSeconds > 0) ? obj.Total.TotalSeconds : PlayMaximumPosition;
                // PlayState is re-announced on each progress tick during the first 2 seconds of a
                // video item.
                if (Player.CurrentPlayControl != null
                    && Player.CurrentPlayControl.ToString() == "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor"
                    && PlayingPosition > 0 && PlayingPosition < 2)
                {
                    OnPropertyChanged("PlayState");
                }
            }
        }

        #region PreviousCommand
        private RelayCommand _PreviousCommand;

        /// <summary>
        /// Created on first read and reused, so the menu, the bar and the full-screen view share
        /// one instance. The other command properties below follow the same pattern.
        /// </summary>
        public ICommand PreviousCommand
        {
            get
            {
                if (_PreviousCommand == null)
                {
                    _PreviousCommand = new RelayCommand
                        (
                           execute => this.PreviousCommand_Execute(),
                           canexecute => this.PreviousCommand_CanExecute()
                        );
                }
                return _PreviousCommand;
            }
        }

        /// <summary>
        /// The MelodyPlayerAdaptor control is closed on the dispatcher thread before moving back.
        /// Invoke waits for the close, and a failure in it is ignored, so the move still happens.
        /// </summary>
        public void PreviousCommand_Execute()
        {
            if (Player.CurrentPlayControl != null
                && Player.CurrentPlayControl.ToString() == "Kies.Common.MediaPlay.Music.MelodyPlayerAdaptor")
            {
                try
                {
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                       Player.Close();
                    }));
                }
                catch (Exception e)
                {
                }

            }
            Player.PlayPrev();
        }

        /// <summary>
        /// Besides answering, this method updates the thumbnail previous button. While the bar is
        /// visible, the button follows IsEnablePrevButton, except for one store plugin compared by
        /// type name, where it stays off. While the bar is hidden, it is turned off.
        /// </summary>
        public bool PreviousCommand_CanExecute()
        {
            if ((Player == null) || (PluginHost.Player == null))
            {
                return false;
            }

            // With no owner plugin, a null plugin name, or one plugin name compared literally,
            // disables the command. CurrenPluginName gives an empty string rather than null when
            // the lookup throws.
            if (Player.OwnerPlugin == null)
            {
                if (CurrenPluginName != null)
                {
                    if (CurrenPluginName.Equals("Podcast Channel"))
                        return false;
                }
                else
                    return false;
            }

            // Because WPF calls this on every command re-query, the thumbnail button is kept in
            // step without a separate timer.
            if (IsWindows7 && MCVisibility == Visibility.Visible)
            {
                if (PluginHost.PluginTree.CurrentPlugin != null
                    && PluginHost.PluginTree.CurrentPlugin.ToString() == "Kies.Plugin.MusicStore.CP.GarnoFen.GarnoFenStorePlugin")
                {
                    ThumbnailToolbarPreviousButton.Enabled = false;
                }
                else
                {
                    ThumbnailToolbarPreviousButton.Enabled = PluginHost.Player.IsEnablePrevButton;
                }
            }
            else
            {
                if (IsWindows7 && MCVisibility != Visibility.Visible && ThumbnailToolbarPreviousButton != null)
                {
                    ThumbnailToolbarPreviousButton.Enabled = false;
                }
            }

            return PluginHost.Player.IsEnablePrevButton;
        }
        #endregion

        #region PlayButtonClickedCommand
        private RelayCommand _PlayButtonClickedCommand;

        public ICommand PlayButtonClickedCommand
        {
            get
            {
                if (_PlayButtonClickedCommand == null)
                {
                    _PlayButtonClickedCommand = new RelayCommand(
                        execute => this.PlayButtonClickedCommand_Execute(execute),
                        canexecute => this.PlayButtonClickedCommand_CanExecute()
                        );
                }
                return _PlayButtonClickedCommand;
            }
        }

        /// <summary>
        /// _IsPlayed is read as the requested state, as the thumbnail click sets it just before
        /// calling. True plays. False with _isStopState closes playback entirely. False in any
        /// other case pauses a playing player.
        /// </summary>
        public void PlayButtonClickedCommand_Execute(object sender)
        {
            // A loaded source with an empty list and no playback is dropped instead of played.
            if (Player.Source != null
                && Player.IsPlaying == false
                && Player.PlayListProvider != null
                && Player.PlayListProvider.Total <= 0)
            {
                Player.Source = null;
                return;
            }

            // Without an owner plugin, a null plugin name stops here. So does one plugin name
            // compared literally, which also resets IsPlayed so the button returns to Pause.
            if (Player.OwnerPlugin == null)
            {
                if (CurrenPluginName != null)
                {
                    if (CurrenPluginName.Equals("Podcast Channel"))
                    {
                        IsPlayed = false;
                        return;
                    }
                }
                else
                    return;
            }

            // Play requested: first the toggle passed as parameter is settled, then an AllShare
            // device may be asked, then the player plays.
            if (_IsPlayed)
            {
                // A loaded source with no title yet unchecks a checked toggle. The license lookup
                // is made only for the BassPlayerAdaptor control.
                if (Player.Source != null
                    && string.IsNullOrEmpty(Player.DisplayMessageMain))
                {
                    bool isDRMContent = false;
                    if (Player.CurrentPlayControl != null
                        && Player.CurrentPlayControl.ToString() == "Kies.Common.MediaPlay.BassPlayerAdaptor")
                    {
                        var drmManager = _PluginHost.DRMManager.GetDRMManager();
                        isDRMContent = !drmManager.IsLicenseExist(Player.Source);
                    }

                    if (!isDRMContent)
                    {
                        if (string.IsNullOrEmpty(Player.DisplayMessageMain))
                        {
                            ImageToggleButton toggleButton = sender as ImageToggleButton;
                            if (toggleButton != null)
                            {
                                if (toggleButton.IsChecked == true)
                                {
                                    toggleButton.IsChecked = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        ImageToggleButton toggleButton = sender as ImageToggleButton;
                        if (toggleButton != null)
                        {
                            if (toggleButton.IsChecked == true)
                            {
                                toggleButton.IsChecked = false;
                            }
                        }
                    }
                }
                else if (Player.Source == null)
                {
                    // No source at all: the toggle is unchecked and the concrete PlayerControl
                    // raises its play-button event.
                    ImageToggleButton toggleButton = sender as ImageToggleButton;
                    if (toggleButton != null)
                    {
                        if (toggleButton.IsChecked == true)
                        {
                            toggleButton.IsChecked = false;
                        }
                    }
                    (Player as Common.MainUI.PlayerControl).InvokePlayButtonEvent();
                }
                // When the selected AllShare device plays another media kind, a declined prompt
                // cancels the play.
                if (Player.PlayListProvider != null
                    && AskAllShareMediaChangeNPlay(Player.PlayListProvider.Current) == false)
                {
                    return;
                }

                Player.Play();
                if (Player.CurrentPlayControl != null
                    && Player.CurrentPlayControl.ToString() == "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor"
                    && this.PluginHost.Player != null)
                {
                    if (PluginHost.Player.VideoViewVisibility == Visibility.Collapsed)
                    {
                        VideoPlayModeViewVisibility = Visibility.Visible;
                        PluginHost.Player.VideoViewVisibility = VideoPlayModeViewVisibility;
                    }
                }

                // Outside a player framework the button becomes Stop at once. _IsPlayed is written
                // directly, so the setter does not switch it to Play.
                if ((PluginHost.PluginTree.CurrentPlugin is IPlayerControlFramework) == false)
                {
                    _IsPlayed = true;
                    ButtonState = ButtonStates.Stop;
                    OnPropertyChanged("IsPlayed");
                }
            }
            else if (_isStopState)
            {
                // Full stop: the player closes, the titles and owner are cleared, and the list is
                // dropped. With a non-dummy device selected, the source is cleared and the
                // AllShare area is shown again.
                Player.Close();
                _isStopState = false;
                Player.DisplayMessageMain = string.Empty;
                Player.DisplayMessageSub = string.Empty;
                Player.OwnerPlugin = null;
                ResetPlayList();
                if (_allShareCenter != null)
                {
                    if (_allShareCenter.CurrentSelectedDevice != null)
                    {
                        if (_allShareCenter.CurrentSelectedDevice.IsDummy == false)
                        {
                            Player.Source = null;
                            if (AllShareVisibility != Visibility.Visible)
                            {
                                AllShareVisibility = Visibility.Visible;
                            }
                        }
                    }
                }

                // Outside a player framework the bar also hides and the control is reset.
                if ((PluginHost.PluginTree.CurrentPlugin is IPlayerControlFramework) == false)
                {
                    MCVisibility = Visibility.Collapsed;
                    Player.ResetMediaPlayControl();
                }
            }
            else
            {
                // A click with IsPlayed false and no stop state pauses a playing player, and does
                // nothing otherwise.
                if (Player.IsPlaying)
                {
                    Player.Pause();
                }
            }

        }

        /// <summary>
        /// Returns false only when the user declines the prompt. Playback goes ahead without a
        /// prompt when no device is selected, or when the selected one is in the EMPTY or INVALID
        /// state.
        /// </summary>
        private bool AskAllShareMediaChangeNPlay(string nextFilePath)
        {
            // The device's current path and the next path are compared by media kind only, not by
            // file.
            if (PluginHost.AllShareCenter.CurrentSelectedDevice == null
                || PluginHost.AllShareCenter.CurrentSelectedDevice.PlayState == AllShareState.EMPTY
                || PluginHost.AllShareCenter.CurrentSelectedDevice.PlayState == AllShareState.INVALID)
            {
                return true;
            }

            string currentPath = PluginHost.AllShareCenter.CurrentSelectedDevice.CurrentMediaPath;
            string currentMediaType = GetMediaTypeString(currentPath);
            string nextMediaType = GetMediaTypeString(nextFilePath);

            // A prompt appears only when the next item's media kind differs from what the device
            // is playing, and only its No stops the play. The model name is trimmed of trailing
            // NUL characters before it is shown.
            if (string.IsNullOrEmpty(nextMediaType) == false && nextMediaType != currentMediaType)
            {
                string message = string.Format(Res.MSG_CurrentlyPlaytoOther, PluginHost.AllShareCenter.CurrentSelectedDevice.ModelName.TrimEnd('\0'), currentMediaType, nextMediaType);
                var messageBoxResult = KiesMessageBox.Show(message, Res.MSG_CheckPlaybackPlayto, MessageBoxButton.YesNo);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Flags are tested in the order Music, Video, Image, so a type carrying both Music and
        /// Video reads as music. A type with none of these flags also gives the music label, so two
        /// unknown files never trigger the prompt.
        /// </summary>
        private string GetMediaTypeString(string filepath)
        {
            EMediaType mediaType = PluginHost.FileFormatManager.RetrieveFileMediaType(filepath);
            string mediaTypeString = Res.MNU_Music;
            if ((mediaType & EMediaType.Music) == EMediaType.Music)
            {
                mediaTypeString = Res.MNU_Music;
            }
            else if ((mediaType & EMediaType.Video) == EMediaType.Video)
            {
                mediaTypeString = Res.MNU_Video;
            }
            else if ((mediaType & EMediaType.Image) == EMediaType.Image)
            {
                mediaTypeString = Res.MNU_Photo;
            }
            return mediaTypeString;
        }
        /// <summary>
        /// Same thumbnail side effect as PreviousCommand_CanExecute, here for the play/pause button
        /// and EnablePlayPauseButton. Any exception, such as from a missing host player, answers
        /// false.
        /// </summary>
        public bool PlayButtonClickedCommand_CanExecute()
        {
            try
            {
                if (IsWindows7 && MCVisibility == Visibility.Visible)
                {
                    if (PluginHost.PluginTree.CurrentPlugin != null
                        && PluginHost.PluginTree.CurrentPlugin.ToString() == "Kies.Plugin.MusicStore.CP.GarnoFen.GarnoFenStorePlugin")
                    {
                        ThumbnailToolbarPlayAndPasuseButton.Enabled = false;
                    }
                    else
                    {
                        ThumbnailToolbarPlayAndPasuseButton.Enabled = PluginHost.Player.EnablePlayPauseButton;
                    }
                }
                else
                {
                    if (IsWindows7 && MCVisibility != Visibility.Visible && ThumbnailToolbarPlayAndPasuseButton != null)
                    {
                        ThumbnailToolbarPlayAndPasuseButton.Enabled = false;
                    }
                }
                return PluginHost.Player.EnablePlayPauseButton;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region NextCommand
        private RelayCommand _NextCommand;

        public ICommand NextCommand
        {
            get
            {
                if (_NextCommand == null)
                {
                    _NextCommand = new RelayCommand
                        (
                           execute => this.NextCommand_Execute(),
                           canexecute => this.NextCommand_CanExecute()
                        );
                }
                return _NextCommand;
            }
        }

        /// <summary>
        /// Mirrors PreviousCommand_Execute. The MelodyPlayerAdaptor control is closed on the
        /// dispatcher thread first, failures ignored, and then the player moves to the next item.
        /// </summary>
        public void NextCommand_Execute()
        {
            if (Player.CurrentPlayControl != null
                && Player.CurrentPlayControl.ToString() == "Kies.Common.MediaPlay.Music.MelodyPlayerAdaptor")
            {
                try
                {
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        Player.Close();

                    }));
                }
                catch (Exception e)
                {
                }

            }
            Player.PlayNext();
        }

        /// <summary>
        /// Same rules as PreviousCommand_CanExecute, using IsEnableNextButton and the thumbnail
        /// next button.
        /// </summary>
        public bool NextCommand_CanExecute()
        {
            if ((Player == null) || (PluginHost.Player == null))
            {
                return false;
            }

            if (Player.OwnerPlugin == null)
            {
                if (CurrenPluginName != null)
                {
                    if (CurrenPluginName.Equals("Podcast Channel"))
                        return false;
                }
                else
                    return false;
            }

            if (IsWindows7 && MCVisibility == Visibility.Visible)
            {
                if (PluginHost.PluginTree.CurrentPlugin != null
                    && PluginHost.PluginTree.CurrentPlugin.ToString() == "Kies.Plugin.MusicStore.CP.GarnoFen.GarnoFenStorePlugin")
                {
                    ThumbnailToolbarNextButton.Enabled = false;
                }
                else
                {
                    ThumbnailToolbarNextButton.Enabled = PluginHost.Player.IsEnableNextButton;
                }
            }
            else
            {
                if (IsWindows7 && MCVisibility != Visibility.Visible && ThumbnailToolbarNextButton != null)
                {
                    ThumbnailToolbarNextButton.Enabled = false;
                }
            }

            return PluginHost.Player.IsEnableNextButton;
        }
        #endregion

        #region PlayerSliderPreviewMouseLeftButtonUpCommand
        private RelayCommand _PlayerSliderPreviewMouseLeftButtonUpCommand;

        public ICommand PlayerSliderPreviewMouseLeftButtonUpCommand
        {
            get
            {
                if (_PlayerSliderPreviewMouseLeftButtonUpCommand == null)
                {
                    _PlayerSliderPreviewMouseLeftButtonUpCommand = new RelayCommand(
                        execute => this.PlayerSliderPreviewMouseLeftButtonUpCommand_Execute(),
                        canexecute => { return true; }
                        );
                }
                return _PlayerSliderPreviewMouseLeftButtonUpCommand;
            }
        }

        /// <summary>
        /// Ends the drag begun by the Down command, so progress ticks move the slider again from
        /// here on.
        /// </summary>
        public void PlayerSliderPreviewMouseLeftButtonUpCommand_Execute()
        {
            IsDraggingThumb = false;
            // Seeks to the slider position in seconds. The captions get the same position in
            // ticks, 10,000,000 per second, so 12.5 s becomes 125,000,000.
            Player.Seek(TimeSpan.FromSeconds(_PlayingPosition));
            if (VideoPlayModeViewVisibility == Visibility.Visible)
            {
                VideoFullScreenView vfsw = VideoFullScreenView as VideoFullScreenView;
                if (vfsw != null)
                    vfsw.CaptionSeek(TimeSpan.FromSeconds(_PlayingPosition).Ticks);
            }
            // The time text is rebuilt as minutes and seconds from the player's position after the
            // seek.
            this.CurrentPlayTime = string.Format("{0:00}:{1:00}", Player.Current.Minutes, Player.Current.Seconds);
        }
        #endregion

        #region PlayerSliderPreviewMouseLeftButtonDownCommand
        private RelayCommand _PlayerSliderPreviewMouseLeftButtonDownCommand;

        public ICommand PlayerSliderPreviewMouseLeftButtonDownCommand
        {
            get
            {
                if (_PlayerSliderPreviewMouseLeftButtonDownCommand == null)
                {
                    _PlayerSliderPreviewMouseLeftButtonDownCommand = new RelayCommand(
                        execute => this.PlayerSliderPreviewMouseLeftButtonDownCommand_Execute(),
                        canexecute => { return true; }
                        );
                }
                return _PlayerSliderPreviewMouseLeftButtonDownCommand;
            }
        }

        /// <summary>
        /// Marks a drag, so ProgressUpdated stops moving the slider under the user's thumb.
        /// </summary>
        public void PlayerSliderPreviewMouseLeftButtonDownCommand_Execute()
        {
            IsDraggingThumb = true;
        }
        #endregion

        #region RepeatStateCommand
        private RelayCommand _RepeatStateCommand;

        public ICommand RepeatStateCommand
        {
            get
            {
                if (_RepeatStateCommand == null)
                {
                    _RepeatStateCommand = new RelayCommand(
                        execute => this.RepeatStateCommand_Execute(),
                        canexecute => { return this.RepeatStateCommand_CanExecute; }
                        );
                }
                return _RepeatStateCommand;
            }
        }

        /// <summary>
        /// Cycles NoRepeat, AllRepeat, OneSongRepeat and back to NoRepeat, keeping the model and
        /// the player's RepeatType in step. The new value is saved by SavePlaySettings.
        /// </summary>
        public void RepeatStateCommand_Execute()
        {
            switch (RepeatState)
            {
                case RepeatStates.NoRepeat:
                    RepeatState = RepeatStates.AllRepeat;
                    Player.RepeatType = RepeatTypeEnum.All;
                    break;
                case RepeatStates.AllRepeat:
                    RepeatState = RepeatStates.OneSongRepeat;
                    Player.RepeatType = RepeatTypeEnum.OneSong;
                    break;
                case RepeatStates.OneSongRepeat:
                    RepeatState = RepeatStates.NoRepeat;
                    Player.RepeatType = RepeatTypeEnum.None;
                    break;
            }
        }

        /// <summary>
        /// Follows the host player's IsEnableRepeatButton, and is false while the host or its
        /// player is missing.
        /// </summary>
        public bool RepeatStateCommand_CanExecute
        {
            get
            {
                if (PluginHost == null || PluginHost.Player == null)
                {
                    return false;
                }

                return PluginHost.Player.IsEnableRepeatButton;
            }
        }
        #endregion

        #region PlayTypeCommand
        private RelayCommand _PlayTypeCommand;

        public ICommand PlayTypeCommand
        {
            get
            {
                if (_PlayTypeCommand == null)
                {
                    _PlayTypeCommand = new RelayCommand(
                        execute => this.PlayTypeCommand_Execute(),
                        canexecute => { return this.PlayTypeCommand_CanExecute; }
                        );
                }
                return _PlayTypeCommand;
            }
        }

        /// <summary>
        /// Toggles sequential and shuffle order on both the model and the player. The value is
        /// saved with the other play settings.
        /// </summary>
        public void PlayTypeCommand_Execute()
        {
            switch (PlayType)
            {
                case PlayTypes.Sequential:
                    PlayType = PlayTypes.Random;
                    Player.PlayOrderType = PlayOrderTypeEnum.Suffle;
                    break;
                case PlayTypes.Random:
                    PlayType = PlayTypes.Sequential;
                    Player.PlayOrderType = PlayOrderTypeEnum.Sequential;
                    break;
            }
        }

        /// <summary>
        /// Follows the host player's IsEnablePlayTypeButton, and is false while the host or its
        /// player is missing.
        /// </summary>
        public bool PlayTypeCommand_CanExecute
        {
            get
            {
                if (PluginHost == null || PluginHost.Player == null)
                {
                    return false;
                }

                return PluginHost.Player.IsEnablePlayTypeButton;
            }
        }
        #endregion

        #region ProgressDockPanelMouseEnterCommand
        public bool ProgressDockPanelMouseEnterCommand_CanExecute
        {
            get
            {
                if (this.IsMiniPlayerMode)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region SetVideoOriginalSizeCommand
        private RelayCommand _SetVideoOriginalSizeCommand;

        public ICommand SetVideoOriginalSizeCommand
        {
            get
            {
                if (_SetVideoOriginalSizeCommand == null)
                {
                    _SetVideoOriginalSizeCommand = new RelayCommand
                        (
                        param => this.SetVideoOriginalSizeCommand_Execute(param),
                        p => this.SetVideoOriginalSizeCommand_CanExecuted()
                        );
                }
                return _SetVideoOriginalSizeCommand;
            }
        }

        /// <summary>
        /// Sets the original video size on the full-screen view. The menu item's CommandParameter
        /// then goes to CheckContextMenuOfVideoSize, which moves the check mark.
        /// </summary>
        public void SetVideoOriginalSizeCommand_Execute(object sender)
        {
            if (VideoFullScreenView != null)
            {
                VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                if (vfsv != null)
                {
                    vfsv.SetVideoScreenSize(VideoScreenSizeType.OriginalSize);
                }
                CheckContextMenuOfVideoSize(sender);
            }
        }

        /// <summary>
        /// Also shows or hides the View menu item along with the video view. WPF calls this on
        /// every command re-query, so the item's visibility follows the player without other code.
        /// </summary>
        public bool SetVideoOriginalSizeCommand_CanExecuted()
        {
            if (Player.VideoViewVisibility == Visibility.Visible)
            {
                PluginHost.MainMenu.ShowMenuCommand(Res.MNU_View, Res.MNU_VideoScreenRealSize);
                return true;
            }
            else
            {
                PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_VideoScreenRealSize);
                return false;
            }
        }
        #endregion

        #region SetVideoScreenSizeCommand
        private RelayCommand _SetVideoScreenSizeCommand;

        public ICommand SetVideoScreenSizeCommand
        {
            get
            {
                if (_SetVideoScreenSizeCommand == null)
                {
                    _SetVideoScreenSizeCommand = new RelayCommand
                        (
                        param => this.SetVideoScreenSizeCommand_Execute(param),
                        p => this.SetVideoScreenSizeCommand_CanExecuted()
                        );
                }
                return _SetVideoScreenSizeCommand;
            }
        }

        /// <summary>
        /// Same as the original-size command, but with the window size.
        /// </summary>
        public void SetVideoScreenSizeCommand_Execute(object sender)
        {
            if (VideoFullScreenView != null && VideoFullScreenView is VideoFullScreenView)
            {
                VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                if (vfsv != null)
                {
                    vfsv.SetVideoScreenSize(VideoScreenSizeType.ScreenSize);
                }

                CheckContextMenuOfVideoSize(sender);
            }
        }

        /// <summary>
        /// Same pattern for the window-size item.
        /// </summary>
        public bool SetVideoScreenSizeCommand_CanExecuted()
        {
            if (Player.VideoViewVisibility == Visibility.Visible)
            {
                PluginHost.MainMenu.ShowMenuCommand(Res.MNU_View, Res.MNU_SetWindow);
                return true;
            }
            else
            {
                PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_SetWindow);
                return false;
            }
        }
        #endregion

        #region SetVideoPlayScreenSizeCommand
        private RelayCommand _SetVideoPlayScreenSizeCommand;

        public ICommand SetVideoPlayScreenSizeCommand
        {
            get
            {
                if (_SetVideoPlayScreenSizeCommand == null)
                {
                    _SetVideoPlayScreenSizeCommand = new RelayCommand
                        (
                        param => this.SetVideoPlayScreenSizeCommand_Executed(param), p => this.SetVideoPlayScreenSizeCommand_CanExecuted()
                        );
                }
                return _SetVideoPlayScreenSizeCommand;
            }
        }
        public void SetVideoPlayScreenSizeCommand_Executed(object sender)
        {

        }

        /// <summary>
        /// Shows or hides both the window-size item and the full-size item along with the video
        /// view.
        /// </summary>
        public bool SetVideoPlayScreenSizeCommand_CanExecuted()
        {
            if (Player.VideoViewVisibility == Visibility.Visible)
            {
                PluginHost.MainMenu.ShowMenuCommand(Res.MNU_View, Res.MNU_SetWindow);
                PluginHost.MainMenu.ShowMenuCommand(Res.MNU_View, Res.MNU_VideoScreenFullSize);
                return true;
            }
            else
            {
                PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_SetWindow);
                PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_VideoScreenFullSize);
                return false;
            }
        }
        #endregion

        #region SetVideoHalfSizeCommand
        private RelayCommand _SetVideoHalfSizeCommand;

        public ICommand SetVideoHalfSizeCommand
        {
            get
            {
                if (_SetVideoHalfSizeCommand == null)
                {
                    _SetVideoHalfSizeCommand = new RelayCommand
                        (
                        param => this.SetVideoHalfSizeCommand_Executed(param), p => { return true; }
                        );
                }
                return _SetVideoHalfSizeCommand;
            }
        }

        /// <summary>
        /// Half and double size have no visibility rule, so their commands always answer true and
        /// only move the check mark.
        /// </summary>
        public void SetVideoHalfSizeCommand_Executed(object sender)
        {
            if (VideoFullScreenView != null)
            {
                VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                if (vfsv != null)
                {
                    vfsv.SetVideoScreenSize(VideoScreenSizeType.HalfSize);
                }
                CheckContextMenuOfVideoSize(sender);
            }
        }
        #endregion

        #region SetVideoDoubleSizeCommand
        private RelayCommand _SetVideoDoubleSizeCommand;

        public ICommand SetVideoDoubleSizeCommand
        {
            get
            {
                if (_SetVideoDoubleSizeCommand == null)
                {
                    _SetVideoDoubleSizeCommand = new RelayCommand
                        (
                        parem => this.SetVideoDoubleSizeCommand_Executed(parem), p => { return true; }
                        );
                }
                return _SetVideoDoubleSizeCommand;
            }
        }

        public void SetVideoDoubleSizeCommand_Executed(object sender)
        {
            if (VideoFullScreenView != null)
            {
                VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                if (vfsv != null)
                {
                    vfsv.SetVideoScreenSize(VideoScreenSizeType.DoubleSize);
                }
                CheckContextMenuOfVideoSize(sender);
            }
        }
        #endregion

        #region SetVideoFullScreenSizeCommand
        private RelayCommand _SetVideoFullScreenSizeCommand;

        public ICommand SetVideoFullScreenSizeCommand
        {
            get
            {
                if (_SetVideoFullScreenSizeCommand == null)
                {
                    _SetVideoFullScreenSizeCommand = new RelayCommand
                        (
                        param => this.SetVideoFullScreenSizeCommand_Executed(param), p => this.SetVideoFullScreenSizeCommand_CanExecuted()
                        );
                }
                return _SetVideoFullScreenSizeCommand;
            }
        }
        /// <summary>
        /// Switches the view to full screen. CheckContextMenuOfVideoSize returns early for the
        /// FullScreen parameter, so the size check marks stay.
        /// </summary>
        public void SetVideoFullScreenSizeCommand_Executed(object sender)
        {
            if (VideoFullScreenView != null)
            {
                VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                if (vfsv != null)
                {
                    vfsv.SetVideoFullScreen();
                }
                CheckContextMenuOfVideoSize(sender);
            }
        }

        public bool SetVideoFullScreenSizeCommand_CanExecuted()
        {
            if (Player.VideoViewVisibility == Visibility.Visible)
            {
                PluginHost.MainMenu.ShowMenuCommand(Res.MNU_View, Res.MNU_VideoScreenFullSize);
                return true;
            }
            else
            {
                PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_VideoScreenFullSize);
                return false;
            }
        }
        #endregion

        #region SetShowHideSubtitleCommand
        private RelayCommand _SetShowHideSubtitleCommand;

        public ICommand SetShowHideSubtitleCommand
        {
            get
            {
                if (_SetShowHideSubtitleCommand == null)
                {
                    _SetShowHideSubtitleCommand = new RelayCommand
                        (
                        param => this.SetShowHideSubtitleCommand_Executed(param),
                        p => this.SetShowHideSubtitleCommand_CanExecute()
                        );
                }
                return _SetShowHideSubtitleCommand;
            }
        }

        /// <summary>
        /// One command serves both the Show and the Hide subtitle items (see InitMainMenu), and the
        /// view toggles its own state.
        /// </summary>
        public void SetShowHideSubtitleCommand_Executed(object sender)
        {
            if (VideoFullScreenView != null)
            {
                VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                if (vfsv != null)
                {
                    vfsv.SetShowSubTitleToggle();
                }
            }
        }

        /// <summary>
        /// The subtitle toggle offers Hide while subtitles are shown and Show while they are hidden.
        /// Both items are hidden when no video is shown.
        /// </summary>
        public bool SetShowHideSubtitleCommand_CanExecute()
        {
            if (Player != null && Player.VideoViewVisibility == Visibility.Visible)
            {
                if (VideoFullScreenView != null)
                {
                    VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                    if (vfsv != null)
                    {
                        if (vfsv.IsShowSubtitle())
                        {
                            PluginHost.MainMenu.ShowMenuCommand(Res.MNU_View, Res.MNU_HideSubtitles);
                            PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_ShowSubtitles);
                        }
                        else
                        {
                            PluginHost.MainMenu.ShowMenuCommand(Res.MNU_View, Res.MNU_ShowSubtitles);
                            PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_HideSubtitles);
                        }
                    }
                }
                return true;
            }
            else
            {
                PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_ShowSubtitles);
                PluginHost.MainMenu.HideMenuCommand(Res.MNU_View, Res.MNU_HideSubtitles);
                return false;
            }
        }
        #endregion

        #region MuteChangedCommand
        private RelayCommand _MuteChangedCommand;

        public ICommand MuteChangedCommand
        {
            get
            {
                if (_MuteChangedCommand == null)
                {
                    _MuteChangedCommand = new RelayCommand(
                        param => this.MuteChangedCommand_Executed(param),
                        canexecute => { return this.MuteChangedCommand_CanExecuted; }
                        );
                }
                return _MuteChangedCommand;
            }
        }

        /// <summary>
        /// Mutes only when the slider already sits at 0, and never unmutes.
        /// </summary>
        public void MuteChangedCommand_Executed(object sender)
        {
            if (IsMute == false)
            {
                if (_VolumePosition == 0)
                {
                    IsMute = true;
                }
            }
        }

        public bool MuteChangedCommand_CanExecuted
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region FullScreenCommand
        private RelayCommand _FullScreenCommand;

        public ICommand FullScreenCommand
        {
            get
            {
                if (_FullScreenCommand == null)
                {
                    _FullScreenCommand = new RelayCommand
                        (
                           execute => this.FullScreenCommand_Execute(),
                           canexecute => { return true; }
                        );
                }
                return _FullScreenCommand;
            }
        }

        /// <summary>
        /// Full screen is entered only while the host player's video view is visible.
        /// </summary>
        public void FullScreenCommand_Execute()
        {
            if (VideoFullScreenView != null
                && PluginHost.Player.VideoViewVisibility == Visibility.Visible)
            {
                VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                if (vfsv != null)
                {
                    vfsv.SetVideoFullScreen();
                }

            }
        }

        /// <summary>
        /// The FullScreenCommand itself always answers true. This property is the one that the
        /// play-state handlers re-announce by name.
        /// </summary>
        public bool FullScreenCommand_CanExecuted
        {
            get
            {
                if (PluginHost.Player != null)
                {
                    if (PluginHost.Player.VideoViewVisibility == Visibility.Visible)
                        return true;
                }

                return false;
            }
        }
        #endregion

        #region ValueChangeCommand
        private RelayCommand _ValueChangeCommand;

        public ICommand ValueChangeCommand
        {
            get
            {
                if (_ValueChangeCommand == null)
                {
                    _ValueChangeCommand = new RelayCommand(
                        execute => this.ValueChangeCommand_Execute(),
                        canexecute => { return true; }
                        );
                }
                return _ValueChangeCommand;
            }
        }

        /// <summary>
        /// A slider value change only raises IsRefresh. Its setter notifies even when the value is
        /// already true, so each change reaches listeners.
        /// </summary>
        public void ValueChangeCommand_Execute()
        {
            IsRefresh = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// True between the slider's mouse-down and mouse-up commands. Only this class sets it.
        /// </summary>
        private bool _isDraggingThumb = false;
        public bool IsDraggingThumb
        {
            get
            {
                return _isDraggingThumb;
            }

            private set
            {
                _isDraggingThumb = value;
            }
        }

        /// <summary>
        /// Filled on first read of Player from the host's Player when the host is the concrete host
        /// class named in the getter. With any other host it stays null. OnDispose clears it.
        /// </summary>
        public IPlayerControl _player;

        /// <summary>
        /// Most handlers and commands dereference this without a null test, so they assume the
        /// concrete host.
        /// </summary>
        public IPlayerControl Player
        {
            get
            {
                if (_player == null)
                {
                    KiesPluginHost host = this.PluginHost as KiesPluginHost;
                    if (host != null)
                    {
                        _player = host.Player;
                    }
                }
                return _player;
            }
        }

        private IPluginHost _PluginHost;

        public IPluginHost PluginHost
        {
            get { return _PluginHost; }
            set
            {
                if (_PluginHost != value)
                {
                    _PluginHost = value;
                    OnPropertyChanged("PluginHost");
                }
            }
        }
        
        /// <summary>
        /// Set when IsPlayed turns false while the button shows Stop. The next play-button execute
        /// then closes playback entirely instead of pausing. A play with a source, a switch back to
        /// the owning plugin and that close clear it again.
        /// </summary>
        private bool _isStopState = false;

        public Visibility MCVisibility
        {
            get { return _MCVisibility; }
            set
            {
                if (_MCVisibility != value)
                {
                    _MCVisibility = value;
                    OnPropertyChanged("MCVisibility");
                }
            }
        }
        
        public double MediaControllerHeight
        {
            get
            {
                return _MediaControllerHeight;
            }
            set
            {
                if (_MediaControllerHeight != value)
                {
                    _MediaControllerHeight = value;
                    OnPropertyChanged("MediaControllerHeight");
                }
            }
        }
        
        public bool IsMiniPlayerMode { get; set; }
        
        private bool _IsPlayed;

        public bool IsPlayed
        {
            get
            {
                return _IsPlayed;
            }

            // Only real changes act. True forces Play. False forces Pause, but first records a
            // Stop as _isStopState. Code that must keep Stop writes _IsPlayed directly and raises
            // the notice itself.
            set
            {
                if (_IsPlayed != value)
                {
                    _IsPlayed = value;

                    if (_IsPlayed)
                    {
                        ButtonState = ButtonStates.Play;
                    }
                    else
                    {
                        if (ButtonState == ButtonStates.Stop)
                        {
                            _isStopState = true;
                        }
                        ButtonState = ButtonStates.Pause;
                    }

                    OnPropertyChanged("IsPlayed");
                    OnPropertyChanged("FullScreenCommand_CanExecuted");
                }
            }
        }

        private MediaControllerVM.ButtonStates _ButtonState = ButtonStates.Stop;

        public MediaControllerVM.ButtonStates ButtonState
        {
            get
            {
                return _ButtonState;
            }
            // On a change, the taskbar play/pause icon follows. The Pause icon shows while played
            // and not stopping. The Play icon shows when not played, or when stopping with Pause.
            // The Stop icon shows otherwise, for example with IsPlayed true and ButtonState Stop.
            set
            {
                if (_ButtonState != value)
                {
                    _ButtonState = value;
                    OnPropertyChanged("ButtonState");

                    if (IsWindows7)
                    {
                        // When the IsPlayed setter calls this, IsPlayed already holds its new
                        // value, because that setter writes _IsPlayed first.
                        if (_isStopState == false && IsPlayed == true && _ButtonState != ButtonStates.Stop)
                        {
                            ThumbnailToolbarPlayAndPasuseButton.Icon = ThumbnailToolbarButtonIcons[ButtonStates.Pause];
                            ThumbnailToolbarPlayAndPasuseButton.Tooltip = "Pause";
                        }
                        else if ((_isStopState == false && IsPlayed == false)
                            || (_isStopState == true && IsPlayed == false && _ButtonState == ButtonStates.Pause))
                        {
                            if (ThumbnailToolbarPlayAndPasuseButton != null && ThumbnailToolbarButtonIcons != null)
                            {
                                ThumbnailToolbarPlayAndPasuseButton.Icon = ThumbnailToolbarButtonIcons[ButtonStates.Play];
                                ThumbnailToolbarPlayAndPasuseButton.Tooltip = "Play";
                            }
                        }
                        else
                        {
                            if (ThumbnailToolbarPlayAndPasuseButton != null && ThumbnailToolbarButtonIcons != null)
                            {
                                ThumbnailToolbarPlayAndPasuseButton.Icon = ThumbnailToolbarButtonIcons[ButtonStates.Stop];
                                ThumbnailToolbarPlayAndPasuseButton.Tooltip = "Stop";
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Read straight from the player on each binding refresh. Handlers therefore raise
        /// PlayState instead of storing a copy.
        /// </summary>
        public PlayStates PlayState
        {
            get
            {
                return Player.CurrentPlayState;
            }
        }
        
        private bool _IsEQMode = true;

        public bool IsEQMode
        {
            get { return _IsEQMode; }
            set
            {
                if (_IsEQMode != value)
                {
                    _IsEQMode = value;
                    OnPropertyChanged("IsEQMode");
                }
            }
        }

        /// <summary>
        /// The field initializers cast the stored ints back. They run before the constructor body,
        /// which then pushes the values into the player.
        /// </summary>
        private MediaControllerVM.RepeatStates _RepeatState = (MediaControllerVM.RepeatStates)global::Kies.Properties.Settings.Default.RepeatState;

        public MediaControllerVM.RepeatStates RepeatState
        {
            get
            {
                return _RepeatState;
            }
            set
            {
                if (_RepeatState != value)
                {
                    _RepeatState = value;
                    OnPropertyChanged("RepeatState");
                }
            }
        }
        
        private MediaControllerVM.PlayTypes _PlayType = (MediaControllerVM.PlayTypes)global::Kies.Properties.Settings.Default.PlayType;

        public MediaControllerVM.PlayTypes PlayType
        {
            get { return _PlayType; }
            set
            {
                if (_PlayType != value)
                {
                    _PlayType = value;
                    OnPropertyChanged("PlayType");
                }
            }
        }

        /// <summary>
        /// The level that unmuting restores. The IsMute setter updates it only with a positive
        /// level seen at the moment of muting.
        /// </summary>
        private double _prevVolume = 0.1;

        /// <summary>
        /// Starts from the stored flag, but the constructor clears both the flag and this field
        /// when the flag was set.
        /// </summary>
        private bool _IsMute = global::Kies.Properties.Settings.Default.IsVolumeMute;

        public bool IsMute
        {
            get
            {
                return _IsMute;
            }
            // Muting keeps the current positive level in _prevVolume and drops the slider and
            // player to 0, and unmuting restores _prevVolume. Each side also brings the player's
            // own IsMute flag in line.
            set
            {
                if (_IsMute != value)
                {
                    if (!_IsMute)
                    {
                        _IsMute = true;

                        // VolumePosition is read after _IsMute became true, so the getter returns
                        // the stored field, not the player's volume. A mute caused by dragging the
                        // slider to 0 finds that field already 0 and leaves _prevVolume as it was,
                        // 0.1 if no mute happened before.
                        if (VolumePosition > 0)
                            _prevVolume = VolumePosition;

                        // With _IsMute already true, this sets the player to _prevVolume. The next
                        // assignment then drops it to 0 through the VolumePosition setter.
                        Player.Volume = (!_IsMute) ? 0 : _prevVolume;

                        VolumePosition = 0;

                        if (Player.IsMute == false)
                        {
                            Player.IsMute = true;
                        }
                    }
                    else
                    {
                        _IsMute = false;

                        // The slider is restored before the player. The VolumePosition setter sees
                        // a nonzero level with mute already off, so it does not call back into
                        // this setter.
                        VolumePosition = _prevVolume;
                        Player.Volume = VolumePosition;

                        if (Player.IsMute == true)
                        {
                            Player.IsMute = false;
                        }
                    }
                    OnPropertyChanged("IsMute");
                }
            }
        }
        /// <summary>
        /// Applies the mute flag reported by the player to the model and saves it. A failed save is
        /// logged.
        /// </summary>
        private void SetMute(bool flag)
        {
            IsMute = flag;

            global::Kies.Properties.Settings.Default.IsVolumeMute = flag;

            try
            {
                global::Kies.Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                KiesLogger.Log(ex.ToString());
            }
        }
        private RelayCommand _VolumMuteEvent;

        public ICommand VolumMuteEvent
        {
            get
            {
                if (_VolumMuteEvent == null)
                    _VolumMuteEvent = new RelayCommand(
                        param => this.VolumMuteEvent_Executed(param),
                        p => { return this.VolumMuteEvent_CanExecuted(p); }
                        );
                return _VolumMuteEvent;
            }
        }

        /// <summary>
        /// Toggle behind the mute button. Muting saves the player's volume and sets the slider to
        /// 0, whose setter already mutes, so the IsMute assignment after it changes nothing.
        /// Unmuting restores that saved level, and the VolumePosition setter lifts the mute. If the
        /// saved level is 0, the setter leaves mute on, and IsMute = false then restores
        /// _prevVolume.
        /// </summary>
        public void VolumMuteEvent_Executed(object sender)
        {
            if (IsMute)
            {
                VolumePosition = volumeBeforeMute;
                IsMute = false;
            }
            else
            {
                volumeBeforeMute = Player.Volume;
                VolumePosition = 0;
                IsMute = true;
            }
        }

        /// <summary>
        /// The mute button is disabled while a non-dummy AllShare device is selected, and while the
        /// host or its AllShareCenter is missing.
        /// </summary>
        public bool VolumMuteEvent_CanExecuted(object sender)
        {
            if (_PluginHost == null || _PluginHost.AllShareCenter == null)
            {
                return false;
            }

            if (_PluginHost.AllShareCenter.CurrentSelectedDevice != null
                && _PluginHost.AllShareCenter.CurrentSelectedDevice.IsDummy == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Player volume captured by the mute button at the moment it muted. It stays 0 until the
        /// first such mute.
        /// </summary>
        private double volumeBeforeMute;

        private double _PlayingPosition = 0;

        public double PlayingPosition
        {
            get
            {
                return _PlayingPosition;
            }
            // Seconds into the current item. The notice goes out on every assignment, changed or
            // not. A real change also reaches the full-screen view while video is visible, and
            // during a drag of a playing item the time text follows the thumb.
            set
            {
                if (_PlayingPosition != value)
                {
                    _PlayingPosition = value;
                    if (PluginHost.Player.VideoViewVisibility == Visibility.Visible)
                    {
                        VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                        if (vfsv != null)
                            vfsv.UpdateProgress(value);
                    }

                    if (IsDraggingThumb)
                    {
                        if (Player.IsPlaying)
                        {
                            this.CurrentPlayTime = this.GetPlayTimeString(TimeSpan.FromSeconds(_PlayingPosition));
                        }
                    }
                }
                OnPropertyChanged("PlayingPosition");
            }
        }
        
        /// <summary>
        /// The slider's maximum in seconds. ProgressUpdated replaces it with each nonzero total.
        /// </summary>
        private double _PlayMaximumPosition = 100;

        public double PlayMaximumPosition
        {
            get
            {
                return _PlayMaximumPosition;
            }
            set
            {
                if (_PlayMaximumPosition != value)
                {
                    _PlayMaximumPosition = value;
                    OnPropertyChanged("PlayMaximumPosition");
                }
            }
        }
        
        private string _Title = string.Empty;

        public string Title
        {
            get { return _Title; }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        
        private string _Artist = string.Empty;

        public string Artist
        {
            get
            {
                return _Artist;
            }
            set
            {
                if (_Artist != value)
                {
                    _Artist = value;
                    OnPropertyChanged("Artist");
                }
            }
        }
        
        private string _CurrentPlayTime = "";

        public string CurrentPlayTime
        {
            get { return _CurrentPlayTime; }
            set
            {
                if (_CurrentPlayTime != value)
                {
                    _CurrentPlayTime = value;
                    OnPropertyChanged("CurrentPlayTime");
                }
            }
        }
        
        private string _TotalPlayTime = "";

        public string TotalPlayTime
        {
            get { return _TotalPlayTime; }
            set
            {
                if (_TotalPlayTime != value)
                {
                    _TotalPlayTime = value;
                    OnPropertyChanged("TotalPlayTime");
                }
            }
        }
        
        /// <summary>
        /// Starts from the saved volume. The field holds 0 after any mute done through IsMute.
        /// </summary>
        private double _VolumePosition = global::Kies.Properties.Settings.Default.Volume;

        public double VolumePosition
        {
            // While a source is loaded and mute is off, a read resyncs the field from the player,
            // so the slider follows volume changes made elsewhere. Otherwise it returns the stored
            // level.
            get
            {
                if (Player.Source != null)
                {
                    if (!IsMute)
                    {
                        _VolumePosition = Player.Volume;
                    }
                }
                return _VolumePosition;
            }
            // Setting 0 while unmuted mutes through IsMute, which calls back into this setter with
            // 0 and stops there. Setting a nonzero level while muted unmutes through IsMute, whose
            // unmute path assigns _prevVolume through this setter.
            set
            {
                _VolumePosition = value;
                Player.Volume = value;
                if (_VolumePosition == 0 && IsMute == false)
                {
                    IsMute = true;
                }
                else if (_VolumePosition != 0 && IsMute == true)
                {
                    IsMute = false;
                    // These two assignments put the requested level back after the unmute path
                    // replaced it. Example: muted, _prevVolume 0.3, slider moved to 0.7: the
                    // player passes through 0.3 and ends at 0.7.
                    _VolumePosition = value;
                    Player.Volume = value;
                }
                OnPropertyChanged("VolumePosition");
            }
        }

        /// <summary>
        /// Applies a level reported by the control, and ignores one equal to the player's current
        /// level. While muted the field is left alone, so the mute test below uses the level stored
        /// when muting. While unmuted, a report of 0 mutes and any other level keeps mute off.
        /// </summary>
        private void UpdateVolume(double newVolume)
        {
            if (Player.Volume != newVolume)
            {
                if (!IsMute)
                {
                    _VolumePosition = newVolume;
                }

                Player.Volume = newVolume;
                OnPropertyChanged("VolumePosition");
                if (_VolumePosition == 0)
                {
                    IsMute = true;
                }
                else
                {
                    IsMute = false;
                }
            }
        }
        
        private bool _VolumeButtonIsChecked;
        public bool VolumeButtonIsChecked
        {
            get
            {
                return _VolumeButtonIsChecked;
            }
            set
            {
                if (_VolumeButtonIsChecked != value)
                {
                    _VolumeButtonIsChecked = value;
                    OnPropertyChanged("VolumeButtonIsChecked");
                }
            }
        }
        
        public Visibility VideoPlayModeViewVisibility
        {
            get
            {
                return _VideoPlayModeViewVisibility;
            }
            set
            {
                if (_VideoPlayModeViewVisibility != value)
                {
                    _VideoPlayModeViewVisibility = value;
                    OnPropertyChanged("VideoPlayModeViewVisibility");
                }
            }
        }
        /// <summary>
        /// The full-screen view shared with the host's player. Its setter wires the view to this
        /// model.
        /// </summary>
        private FrameworkElement _VideoFullScreenView;

        public FrameworkElement VideoFullScreenView
        {
            get { return _VideoFullScreenView; }
            // A new view gets the plugin host and this model's previous and next actions, so its
            // own buttons move through the same playlist as the bar.
            set
            {
                if (_VideoFullScreenView != value)
                {
                    _VideoFullScreenView = value;
                    VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                    if (vfsv != null)
                    {
                        vfsv.SetPluginHost(PluginHost);
                        vfsv.SetFullScreenPrevCommand(new VideoFullScreenView._PrevCommand_Execute(PreviousCommand_Execute));
                        vfsv.SetFullScreenNextCommand(new VideoFullScreenView._NextCommand_Execute(NextCommand_Execute));
                    }

                    OnPropertyChanged("VideoFullScreenView");
                }
            }
        }
        /// <summary>
        /// Set once in the constructor from the host's player. OnDispose clears that view through
        /// it as well.
        /// </summary>
        private IVideoPlayerUI _VideoPlayScreen;

        /// <summary>
        /// Null until both an owner plugin and a playlist exist. After that it is the playlist
        /// provider's current image, read fresh on every notice.
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                if (Player.OwnerPlugin == null)
                {
                    return null;
                }

                if (Player.PlayListProvider == null)
                {
                    return null;
                }

                return Player.PlayListProvider.Image;
            }
        }
        
        /// <summary>
        /// Empty when the host, its plugin tree or the current plugin is missing, because any
        /// exception in the lookup is caught.
        /// </summary>
        public string CurrenPluginName
        {
            get
            {
                try
                {
                    return PluginHost.PluginTree.CurrentPlugin.PluginName;
                }
                catch
                {
                    return "";
                }

            }
        }
        /// <summary>
        /// Name of the plugin that was current when playback last started, stopped or ended.
        /// </summary>
        private string _CurrentPlayPluginName;

        public string CurrentPlayPluginName
        {
            get
            {
                return _CurrentPlayPluginName;
            }
            set
            {
                if (_CurrentPlayPluginName != value)
                {
                    _CurrentPlayPluginName = value;
                    OnPropertyChanged("CurrentPlayPluginName");
                }
            }
        }

        #endregion

        #region Windows7
        private ThumbnailToolBarButton ThumbnailToolbarPreviousButton
        {
            get;
            set;
        }

        private ThumbnailToolBarButton ThumbnailToolbarPlayAndPasuseButton
        {
            get;
            set;
        }

        private ThumbnailToolBarButton ThumbnailToolbarNextButton
        {
            get;
            set;
        }

        /// <summary>
        /// True when the taskbar API reports platform support. The thumbnail buttons are created
        /// only then.
        /// </summary>
        private bool IsWindows7
        {
            get
            {
                if (TaskbarManager.IsPlatformSupported == true)
                    return true;
                return false;
            }
        }
        #endregion

        #region AllShare
        /// <summary>
        /// Set once InitializationAllShareCenter has subscribed. It then doubles as the flag that
        /// stops a second subscription.
        /// </summary>
        private IAllShareCenter _allShareCenter;

        /// <summary>
        /// The entry flagged IsDummy found in the last list refresh.
        /// </summary>
        private IAllShareDevice _dummyPCAllShareDevice;

        /// <summary>
        /// Each read retries the center initialization, so the area can appear once the center
        /// becomes ready. The setter notifies even when the value does not change.
        /// </summary>
        public Visibility AllShareVisibility
        {
            get
            {
                InitializationAllShareCenter();
                return _allShareVisibility;
            }
            set
            {
                _allShareVisibility = value;
                OnPropertyChanged("AllShareVisibility");
            }
        }

        private bool _isAllShareEnable = false;

        /// <summary>
        /// The getter answers from the center's IsContainDevice on every read, and is false while
        /// the center is missing.
        /// </summary>
        public bool IsAllShareEnable
        {
            get
            {
                if (PluginHost.AllShareCenter == null)
                {
                    return false;
                }

                return PluginHost.AllShareCenter.IsContainDevice;
            }
            set
            {
                _isAllShareEnable = value;
                OnPropertyChanged("IsAllShareEnable");
            }
        }

        /// <summary>
        /// Keeps DeviceList in step with the center. Additions are skipped when an entry has the
        /// same DeviceID and ModelName, and removals match by reference. Invoke waits for the
        /// dispatcher work, so the count and the connected flag below are computed from the
        /// finished list.
        /// </summary>
        private void AllShareCenter_DeviceChanged(DeviceChangedType type, IAllShareDevice device)
        {
            if (type == DeviceChangedType.ADDED)
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    if (CheckSameAllShareDevice(device) == false)
                    {
                        _deviceList.Add(device);
                    }

                    // With nothing selected, the second entry of the list becomes the selection
                    // once the list holds more than one entry.
                    if (SelectedAllShareDevice == null)
                    {
                        if (_deviceList.Count > 1)
                        {
                            SelectedAllShareDevice = _deviceList[1];
                        }   
                    }
                    else
                    {
                        // When the selected device is added again, an entry that matches it by
                        // DeviceID and ModelName and is not yet marked gets IsSelected back.
                        if (SelectedAllShareDevice.IsSelected)
                        {
                            foreach (IAllShareDevice device1 in DeviceList)
                            {
                                if (device1 != null && device1.DeviceID == SelectedAllShareDevice.DeviceID
                                    && device1.ModelName == SelectedAllShareDevice.ModelName && device1.IsSelected == false)
                                {
                                    device1.IsSelected = true;
                                }
                            }
                        }
                    }

                    ShowAllShareDeviceList();
                    AllShareItemsCount = _deviceList.Count - 2;
                }));
            }
            else if (type == DeviceChangedType.REMOVED)
            {
                IAllShareDevice remDevice = null;

                // The removed device is looked up by reference, so an equal but different object
                // is not found and nothing is removed.
                foreach (IAllShareDevice iterDevice in DeviceList)
                {
                    if (iterDevice == device)
                    {
                        remDevice = iterDevice;
                        break;
                    }
                }

                if (remDevice != null)
                {
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        _deviceList.Remove(remDevice);
                        // At two entries or fewer, which leave a count of 0 or less, the AllShare
                        // area collapses.
                        if (_deviceList.Count <= 2)
                        {
                            AllShareVisibility = Visibility.Collapsed;
                        }
                        AllShareItemsCount = _deviceList.Count - 2;
                    }));
                }
            }

            SetAllShareDeviceCount();
            OnPropertyChanged("IsAllShareEnable");
            OnPropertyChanged("DeviceList");
            OnPropertyChanged("AllShareItemsCount");
        }

        /// <summary>
        /// Only the play, pause, stop and invalid states refresh the selected-device binding. Other
        /// states are ignored.
        /// </summary>
        private void AllShareCenter_CurrentStateChanged(AllShareState state)
        {
            switch (state)
            {
                case AllShareState.PLAY:
                case AllShareState.PAUSE:
                case AllShareState.STOP:
                case AllShareState.INVALID:
                    OnPropertyChanged("SelectedAllShareDevice");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the list and rebuilds it from the center's connected devices, which selects the
        /// dummy device again.
        /// </summary>
        private void AllShareCenter_DeviceListCleared()
        {
            if (DeviceList != null)
            {
                DeviceList.Clear();
            }

            RefreshAllShareDeviceList();

            OnPropertyChanged("DeviceList");
            OnPropertyChanged("AllShareItemsCount");
        }

        /// <summary>
        /// Matches on DeviceID and ModelName together, so a device with the same ID but another
        /// model name counts as new.
        /// </summary>
        private bool CheckSameAllShareDevice(IAllShareDevice device)
        {
            if (_deviceList == null)
            {
                return false;
            }

            foreach (IAllShareDevice connectedDevice in _deviceList)
            {
                if (connectedDevice.DeviceID == device.DeviceID
                    && connectedDevice.ModelName == device.ModelName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves running playback to the newly selected device. All the work runs synchronously on
        /// the dispatcher thread.
        /// </summary>
        private void AllShareCenter_CurrentSelectionChanged(IAllShareDevice oldDevice, IAllShareDevice newDevice)
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                if (oldDevice != newDevice && PluginHost.Player.IsPlaying)
                {
                    // The position is taken before the old device stops. For example, 95.7 s on
                    // the slider reaches PlayNSeek below as 95, because the cast to long
                    // truncates.
                    TimeSpan stopPosition = TimeSpan.FromSeconds(PlayingPosition);

                    if (oldDevice != null)
                    {
                        oldDevice.StopMedia();
                    }

                    string sourcePath = Player.Source;

                    // The research entry is a command in the list, not a playback target.
                    // Selecting it, or no device, does not move playback.
                    if (newDevice != null && newDevice.ModelName != Res.MNU_ResearchDevice)
                    {
                        if (string.IsNullOrEmpty(PluginHost.Player.Source) == false)
                        {
                            // The source is assigned again, except for music already set to the
                            // same path.
                            if (PluginHost.Player.MediaType != EMediaType.Music || sourcePath != PluginHost.Player.Source)
                            {
                                PluginHost.Player.Source = sourcePath;
                            }
                        }

                        // A non-dummy device was chosen: the player opens the source, the device
                        // gets the path, the whole-second position and the music metadata, and the
                        // play-to control is started through BasePlay.
                        if (PluginHost.AllShareCenter.CurrentSelectedDevice != null
                            && PluginHost.AllShareCenter.CurrentSelectedDevice.IsDummy == false)
                        {
                            PluginHost.Player.Open();
                            AllShareMusicMetaData mmd = SetMusicMetadata();
                            PluginHost.AllShareCenter.CurrentSelectedDevice.PlayNSeek(PluginHost.Player.Source, (long)stopPosition.TotalSeconds, mmd);
                            if (Player.CurrentPlayControl != null
                                && Player.CurrentPlayControl.ToString() == "Kies.Common.MediaPlay.AllSharePlayToAdaptor")
                            {
                                Player.BasePlay();
                            }
                        }
                        else if (PluginHost.PluginTree.CurrentPlugin == Player.OwnerPlugin
                            || (PluginHost.PluginTree.CurrentPlugin != Player.OwnerPlugin
                                && (Player.CurrentPlayControl != null
                                && Player.CurrentPlayControl.ToString() != "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor")))
                        {
                            // The dummy device was chosen: the player plays and seeks locally when
                            // the current plugin owns the playback or the control is not the video
                            // one. Video on the dummy device also brings the video view back.
                            PluginHost.Player.Play();
                            PluginHost.Player.Seek(stopPosition);

                            if (newDevice != null && (newDevice.IsDummy == true) && (Player.CurrentPlayControl != null)
                                        && (Player.CurrentPlayControl.ToString() == "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor"
                                        && (PluginHost.Player.VideoViewVisibility != Visibility.Visible)))
                            {
                                VideoPlayModeViewVisibility = Visibility.Visible;
                                PluginHost.Player.VideoViewVisibility = VideoPlayModeViewVisibility;
                            }
                        }
                        else
                        {
                            // In the remaining case, video owned by another plugin, playback stops
                            // and the bar collapses.
                            PluginHost.Player.Stop();
                            MCVisibility = Visibility.Collapsed;
                        }
                    }
                }
                else if (!PluginHost.Player.IsPlaying)
                {
                    // Nothing plays locally, so a device that was left while playing or paused is
                    // stopped.
                    if (oldDevice != null)
                    {
                        if (oldDevice.PlayState == AllShareState.PLAY || oldDevice.PlayState == AllShareState.PAUSE)
                        {
                            oldDevice.StopMedia();
                        }
                    }
                }
                // The selection goes through the setter, which marks IsSelected on the entries and
                // sets the center's selection.
                SelectedAllShareDevice = newDevice;
                // A visible video view is hidden when the dummy device is chosen while the control
                // is not the video one.
                if (newDevice != null && (newDevice.IsDummy)
                    && (Player.CurrentPlayControl != null
                    && Player.CurrentPlayControl.ToString() != "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor")
                    && (PluginHost.Player.VideoViewVisibility == Visibility.Visible))
                {
                    VideoPlayModeViewVisibility = Visibility.Collapsed;
                    PluginHost.Player.VideoViewVisibility = VideoPlayModeViewVisibility;
                }
            }));
        }

        /// <summary>
        /// Builds the metadata sent with PlayNSeek. It looks up the current source in the music
        /// playlist's DataView only when that provider type is in use and its table has the
        /// AlbumArtLocalPath column. A missing view, or any other provider, gives the empty
        /// metadata from ResetAllShareMusicMetadata.
        /// </summary>
        private AllShareMusicMetaData SetMusicMetadata()
        {
            AllShareMusicMetaData mmd = new AllShareMusicMetaData();
            if (PluginHost.Player.PlayListProvider != null && PluginHost.Player.PlayListProvider.ToString() == "Kies.Plugin.MusicManager.MusicPlaylistProvider")
            {
                DataView view = ((PluginHost.Player.PlayListProvider as PlaylistProviderBase).Source as DataView);
                if (view != null)
                {
                    try
                    {
                        if (view.Table.Columns.Contains("AlbumArtLocalPath"))
                        {
                            // Single quotes in the path are doubled for the filter expression, so
                            // it's.mp3 becomes 'it''s.mp3'. A null source is matched as an empty
                            // FilePath.
                            DataRow[] dr = view.ToTable().Select("FilePath='" + (Player.Source ?? string.Empty).Replace("'", "''") + "'");
                            if (dr.Length > 0)
                            {
                                mmd.Title = dr[0]["Title"].ToString();
                                mmd.Artist = dr[0]["Artist"].ToString();
                                mmd.Genre = dr[0]["Genre"].ToString();
                                // DateModified holds the long form read by DateTime.FromBinary. A
                                // parse failure is logged, and the fields set before it keep their
                                // values.
                                mmd.AlbumDate = DateTime.FromBinary(long.Parse(dr[0]["DateModified"].ToString()));
                                mmd.AlbumArtPath = dr[0]["AlbumArtLocalPath"].ToString();
                            }
                        }
                    }
                    catch (Exception catchEx)
                    {
                        KiesLogger.Log(catchEx.ToString());
                    }
                }
                else
                {
                    mmd = ResetAllShareMusicMetadata();
                }
            }
            else
            {
                mmd = ResetAllShareMusicMetadata();
            }

            return mmd;
        }

        /// <summary>
        /// Metadata with every text field set to empty and AlbumDate left as constructed.
        /// </summary>
        private AllShareMusicMetaData ResetAllShareMusicMetadata()
        {
            AllShareMusicMetaData mmdInit = new AllShareMusicMetaData();
            mmdInit.AlbumArtPath = string.Empty;
            mmdInit.Artist = string.Empty;
            mmdInit.Genre = string.Empty;
            mmdInit.Title = string.Empty;
            mmdInit.UserName = string.Empty;
            return mmdInit;
        }

        private RelayCommand _PlayToSelectionChangedCommand;

        public ICommand PlayToSelectionChangedCommand
        {
            get
            {
                if (_PlayToSelectionChangedCommand == null)
                    _PlayToSelectionChangedCommand = new RelayCommand(param => PlayToSelectionChangedCommand_Executed(param), canexecute => { return true; });
                return _PlayToSelectionChangedCommand;
            }
        }

        /// <summary>
        /// Handles the device combo's SelectionChanged arguments. Choosing the research entry
        /// starts a new device search and moves the combo back to the dummy device.
        /// </summary>
        public void PlayToSelectionChangedCommand_Executed(object sender)
        {
            SelectionChangedEventArgs args = sender as SelectionChangedEventArgs;
            if (args != null)
            {
                ComboBox comboBox = args.OriginalSource as ComboBox;
                if (comboBox != null)
                {
                    IAllShareDevice device = comboBox.SelectedItem as IAllShareDevice;
                    if (device != null && device.ModelName == Res.MNU_ResearchDevice)
                    {
                        _allShareCenter.ResearchAllShareDevices();

                        foreach (object item in comboBox.Items)
                        {
                            IAllShareDevice itemDevice = item as IAllShareDevice;
                            if (itemDevice != null && itemDevice.IsDummy == true)
                            {
                                comboBox.SelectedIndex = comboBox.Items.IndexOf(item);
                                break;
                            }
                        }
                    }
                }
            }
        }

        private IAllShareDevice _selectedAllShareDevice;
        public IAllShareDevice SelectedAllShareDevice
        {

            get
            {
                return _selectedAllShareDevice;
            }
            // Assigning the current value does nothing. Only entries in DeviceList become
            // selected, and every other entry has IsSelected cleared.
            set
            {
                if (_selectedAllShareDevice == value)
                {
                    return;
                }

                // The research entry is never kept as the selection. An active play-to playback is
                // closed, and BeginInvoke queues the list rebuild, which selects the dummy device
                // directly on the field and the center. The notice at the end therefore fires
                // before the rebuild runs.
                if (value != null && value.ModelName == Res.MNU_ResearchDevice)
                {
                    if (Player.IsPlaying && Player.CurrentPlayControl != null
                        && Player.CurrentPlayControl.ToString() == "Kies.Common.MediaPlay.AllSharePlayToAdaptor")
                    {
                        Player.Close();
                    }

                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        _deviceList.Clear();
                        RefreshAllShareDeviceList();

                        foreach (IAllShareDevice device in DeviceList)
                        {
                            if (device != null && device.IsDummy)
                            {
                                _selectedAllShareDevice = device;
                                _allShareCenter.CurrentSelectedDevice = device;
                                device.IsSelected = true;
                            }
                            else
                            {
                                device.IsSelected = false;
                            }
                        }
                    }));
                }
                else
                {
                    // A value not found in the list leaves both the field and the center's
                    // selection unchanged but clears IsSelected on every entry.
                    foreach (IAllShareDevice device in DeviceList)
                    {
                        if (device != null && device == value)
                        {
                            _selectedAllShareDevice = value;
                            _allShareCenter.CurrentSelectedDevice = value;
                            device.IsSelected = true;
                        }
                        else
                        {
                            device.IsSelected = false;
                        }
                    }
                }

                OnPropertyChanged("SelectedAllShareDevice");
            }
        }

        /// <summary>
        /// Created on first read, so the handlers can add to it before any binding asks for it.
        /// </summary>
        private ObservableCollection<IAllShareDevice> _deviceList;

        public ObservableCollection<IAllShareDevice> DeviceList
        {
            get
            {
                if (_deviceList == null)
                {
                    _deviceList = new ObservableCollection<IAllShareDevice>();
                }
                return _deviceList;
            }
            set
            {
                _deviceList = value;
                OnPropertyChanged("DeviceList");
            }
        }

        private int _allShareItemsCount = 0;
        public int AllShareItemsCount
        {
            get
            {
                return _allShareItemsCount;
            }
            set
            {
                _allShareItemsCount = value;
                OnPropertyChanged("AllShareItemsCount");
            }
        }


        private bool _allShareConnectedDevice = false;
        public bool AllShareConnectedDevice
        {
            get
            {
                return _allShareConnectedDevice;
            }
            set
            {
                _allShareConnectedDevice = value;
                OnPropertyChanged("AllShareConnectedDevice");
            }
        }

        #endregion

        /// <summary>
        /// The setter notifies on every assignment, so raising true again still signals listeners.
        /// </summary>
        private bool _IsRefresh = false;

        public bool IsRefresh
        {
            get { return _IsRefresh; }
            set
            {
                _IsRefresh = value;
                OnPropertyChanged("IsRefresh");
            }
        }

        /// <summary>
        /// The View menu's checkable size items (see InitMainMenu) act as one choice: the item of
        /// the chosen size is checked and the other cleared. Full screen is not one of them and
        /// leaves them as they are.
        /// </summary>
        public void CheckContextMenuOfVideoSize(object Parameter)
        {
            if (VideoScreenSizeContextType.FullScreen.Equals(Parameter))
                return;

            PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_VideoScreenRealSize).IsChecked = VideoScreenSizeContextType.OriginalSize.Equals(Parameter);
            PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_SetWindow).IsChecked = VideoScreenSizeContextType.ScreenSize.Equals(Parameter);
            PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_VideoScreenHalfSize).IsChecked = VideoScreenSizeContextType.HalfSize.Equals(Parameter);
            PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_VideoScreenDoubleSize).IsChecked = VideoScreenSizeContextType.DoubleSize.Equals(Parameter);
        }

        /// <summary>
        /// Both subtitle items share one command, and its CanExecute shows whichever item applies.
        /// The four size items are checkable and pass a VideoScreenSizeContextType as parameter,
        /// and the window size starts checked. Full screen passes a parameter too but is not
        /// checkable.
        /// </summary>
        public void InitMainMenu()
        {
            PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_ShowSubtitles, SetShowHideSubtitleCommand);
            PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_HideSubtitles, SetShowHideSubtitleCommand);

            MenuItem subMenu = PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_VideoScreenRealSize);

            if (subMenu != null)
            {
                subMenu.IsCheckable = true;

                subMenu.Command = SetVideoOriginalSizeCommand;
                subMenu.CommandParameter = VideoScreenSizeContextType.OriginalSize;
            }

            MenuItem subMenuWindow = PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_SetWindow);

            if (subMenuWindow != null)
            {
                subMenuWindow.IsCheckable = true;
                subMenuWindow.IsChecked = true;

                subMenuWindow.Command = SetVideoScreenSizeCommand;
                subMenuWindow.CommandParameter = VideoScreenSizeContextType.ScreenSize;
            }

            MenuItem subMenuHalf = PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_VideoScreenHalfSize);
            subMenuHalf.IsCheckable = true;
            subMenuHalf.Command = SetVideoHalfSizeCommand;
            subMenuHalf.CommandParameter = VideoScreenSizeContextType.HalfSize;

            MenuItem subMenuDouble = PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_VideoScreenDoubleSize);
            subMenuDouble.IsCheckable = true;
            subMenuDouble.Command = SetVideoDoubleSizeCommand;
            subMenuDouble.CommandParameter = VideoScreenSizeContextType.DoubleSize;

            MenuItem subMenuFullScreen = PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_VideoScreenFullSize);
            if (subMenuFullScreen != null)
            {
                subMenuFullScreen.Command = SetVideoFullScreenSizeCommand;
                subMenuFullScreen.CommandParameter = VideoScreenSizeContextType.FullScreen;
            }
        }

        #region Windows7
        /// <summary>
        /// Loads the play, pause and stop icons, falling back to the system WinLogo icon on any
        /// load failure, and stores them for the ButtonState setter. The three buttons are built
        /// only when none exists yet. They start disabled until a CanExecute call enables them and
        /// are attached to the main window's taskbar entry.
        /// </summary>
        private void InitializeThumbnailToolbarButtons()
        {
            Icon iconPause = null;
            try
            {
                Uri uriIconPause = new Uri("pack://application:,,,/Kies.Theme;component/Icons/media_player_pause_normal.ico", UriKind.RelativeOrAbsolute);
                Stream streamIconPause = Application.GetResourceStream(uriIconPause).Stream;
                iconPause = new Icon(streamIconPause);
                streamIconPause.Dispose();
            }
            catch (Exception e)
            {
                iconPause = SystemIcons.WinLogo;
            }

            Icon iconPlay = null;
            try
            {
                Uri uriIconPlay = new Uri("pack://application:,,,/Kies.Theme;component/Icons/media_player_play_normal.ico", UriKind.RelativeOrAbsolute);
                Stream streamIconPlay = Application.GetResourceStream(uriIconPlay).Stream;
                iconPlay = new Icon(streamIconPlay);
                streamIconPlay.Dispose();
            }
            catch (Exception e)
            {
                iconPlay = SystemIcons.WinLogo;
            }

            Icon iconStop = null;
            try
            {
                Uri uriIconStop = new Uri("pack://application:,,,/Kies.Theme;component/Icons/media_player_stop_normal.ico", UriKind.RelativeOrAbsolute);
                Stream streamIconStop = Application.GetResourceStream(uriIconStop).Stream;
                iconStop = new Icon(streamIconStop);
                streamIconStop.Dispose();
            }
            catch (Exception e)
            {
                iconStop = SystemIcons.WinLogo;
            }

            // Dictionary.Add throws on a key that is already present, so this fill runs once per
            // instance. The constructor is the only caller in this class.
            ThumbnailToolbarButtonIcons.Add(ButtonStates.Pause, iconPause);
            ThumbnailToolbarButtonIcons.Add(ButtonStates.Play, iconPlay);
            ThumbnailToolbarButtonIcons.Add(ButtonStates.Stop, iconStop);

            // The previous and next icons are used only by their buttons, so they are loaded only
            // when the buttons are built.
            if (ThumbnailToolbarPreviousButton == null && ThumbnailToolbarPlayAndPasuseButton == null && ThumbnailToolbarNextButton == null)
            {
                Icon iconPrevious = null;
                try
                {
                    Uri uriIconPrevious = new Uri("pack://application:,,,/Kies.Theme;component/Icons/media_player_prev_normal.ico", UriKind.RelativeOrAbsolute);
                    Stream streamIconPrevious = Application.GetResourceStream(uriIconPrevious).Stream;
                    iconPrevious = new Icon(streamIconPrevious);
                    streamIconPrevious.Dispose();
                }
                catch (Exception e)
                {
                    iconPrevious = SystemIcons.WinLogo;
                }
                if (iconPrevious != null)
                {
                    ThumbnailToolbarPreviousButton = new ThumbnailToolBarButton(iconPrevious, "Previous");
                    ThumbnailToolbarPreviousButton.Enabled = false;
                    ThumbnailToolbarPreviousButton.Click += new EventHandler<ThumbnailButtonClickedEventArgs>(ThumbnailToolbarPreviousButton_Click);
                }

                Icon iconPlayAndPause = ThumbnailToolbarButtonIcons[ButtonStates.Play];
                if (iconPlayAndPause != null)
                {
                    // The play/pause button starts with the play icon. From then on the
                    // ButtonState setter changes its icon and tooltip.
                    ThumbnailToolbarPlayAndPasuseButton = new ThumbnailToolBarButton(iconPlayAndPause, "Pause");
                    ThumbnailToolbarPlayAndPasuseButton.Enabled = false;
                    ThumbnailToolbarPlayAndPasuseButton.Click += new EventHandler<ThumbnailButtonClickedEventArgs>(ThumbnailToolbarPlayAndPasuseButton_Click);
                }
                Icon iconNext = null;
                try
                {
                    Uri uriIconNext = new Uri("pack://application:,,,/Kies.Theme;component/Icons/media_player_next_normal.ico", UriKind.RelativeOrAbsolute);
                    Stream streamIconNext = Application.GetResourceStream(uriIconNext).Stream;
                    iconNext = new Icon(streamIconNext);
                    streamIconNext.Dispose();
                }
                catch (Exception e)
                {
                    iconNext = SystemIcons.WinLogo;
                }
                if (iconNext != null)
                {
                    ThumbnailToolbarNextButton = new ThumbnailToolBarButton(iconNext, "Next");
                    ThumbnailToolbarNextButton.Enabled = false;
                    ThumbnailToolbarNextButton.Click += new EventHandler<ThumbnailButtonClickedEventArgs>(ThumbnailToolbarNextButton_Click);
                }

                // Attaching needs the main window's handle. A failure in AddButtons is ignored and
                // leaves the buttons unattached.
                if (Application.Current != null && Application.Current.MainWindow != null)
                {
                    try
                    {
                        TaskbarManager.Instance.ThumbnailToolBars.AddButtons(new WindowInteropHelper(Application.Current.MainWindow).Handle, ThumbnailToolbarPreviousButton, ThumbnailToolbarPlayAndPasuseButton, ThumbnailToolbarNextButton);
                    }
                    catch
                    {

                    }
                }
            }

        }

        private void ThumbnailToolbarNextButton_Click(object sender, ThumbnailButtonClickedEventArgs e)
        {
            NextCommand_Execute();
            UpdateButtonsIsEnabled();
        }

        /// <summary>
        /// The taskbar click has no toggle button, so it flips IsPlayed itself when a source is
        /// loaded and runs the play command with a null parameter.
        /// </summary>
        private void ThumbnailToolbarPlayAndPasuseButton_Click(object sender, ThumbnailButtonClickedEventArgs e)
        {
            if (Player.Source != null)
            {
                IsPlayed = !IsPlayed;
            }
            PlayButtonClickedCommand_Execute(null);
            UpdateButtonsIsEnabled();
        }

        private void ThumbnailToolbarPreviousButton_Click(object sender, ThumbnailButtonClickedEventArgs e)
        {
            PreviousCommand_Execute();
            UpdateButtonsIsEnabled();
        }

        /// <summary>
        /// Re-evaluates the three buttons after a click. While the bar is visible they take the
        /// CanExecute answers, and otherwise all turn off. A minimized window is restored when the
        /// current control is the video one.
        /// </summary>
        private void UpdateButtonsIsEnabled()
        {
            if (MCVisibility == Visibility.Visible)
            {
                ThumbnailToolbarPreviousButton.Enabled = this.PreviousCommand_CanExecute();
                ThumbnailToolbarPlayAndPasuseButton.Enabled = this.PlayButtonClickedCommand_CanExecute();
                ThumbnailToolbarNextButton.Enabled = this.NextCommand_CanExecute();
                Window window = Application.Current.MainWindow;
                if (window.WindowState == System.Windows.WindowState.Minimized && Player.CurrentPlayControl != null && Player.CurrentPlayControl.ToString() == "Kies.Common.MediaPlay.Video.VideoPlayerAdaptor")
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                    return;
                }
                return;
            }
            ThumbnailToolbarPreviousButton.Enabled = false;
            ThumbnailToolbarPlayAndPasuseButton.Enabled = false;
            ThumbnailToolbarNextButton.Enabled = false;
            return;
        }
        #endregion

        /// <summary>
        /// Only a drop from repeat-all to none is reflected in the model. Other repeat changes from
        /// the player leave RepeatState as it is.
        /// </summary>
        private void Player_RepeatTypeChanged(IPlayerControl obj, RepeatTypeEnum repeatType)
        {
            if (RepeatState == RepeatStates.AllRepeat && repeatType == RepeatTypeEnum.None)
            {
                RepeatState = MediaControllerVM.RepeatStates.NoRepeat;
            }
        }

        /// <summary>
        /// Saves the play settings, then releases the icons, the thumbnail buttons, the
        /// storyboards, the player and its handlers, the video views and the plugin-tree handler.
        /// PluginHost is cleared last, before the base disposal.
        /// </summary>
        protected override void OnDispose()
        {
            SavePlaySettings();

            // Disposes the play, pause and stop icons, then clears the dictionary and sets it to
            // null.
            foreach (KeyValuePair<ButtonStates, Icon> keyValuePair in ThumbnailToolbarButtonIcons)
            {
                keyValuePair.Value.Dispose();
            }
            ThumbnailToolbarButtonIcons.Clear();
            ThumbnailToolbarButtonIcons = null;

            if (ThumbnailToolbarPreviousButton != null)
            {
                ThumbnailToolbarPreviousButton.Enabled = false;
                ThumbnailToolbarPreviousButton.Click -= new EventHandler<ThumbnailButtonClickedEventArgs>(this.ThumbnailToolbarPreviousButton_Click);
                ThumbnailToolbarPreviousButton.Dispose();
                if (ThumbnailToolbarPreviousButton.Icon != null)
                {
                    ThumbnailToolbarPreviousButton.Icon.Dispose();
                    ThumbnailToolbarPreviousButton.Icon = null;
                    ThumbnailToolbarPreviousButton.Tooltip = null;
                }
                this.ThumbnailToolbarPreviousButton = null;
            }

            if (ThumbnailToolbarPlayAndPasuseButton != null)
            {
                ThumbnailToolbarPlayAndPasuseButton.Click -= new EventHandler<ThumbnailButtonClickedEventArgs>(this.ThumbnailToolbarPlayAndPasuseButton_Click);
                if (ThumbnailToolbarPlayAndPasuseButton.Icon != null)
                {
                    ThumbnailToolbarPlayAndPasuseButton.Icon.Dispose();
                    ThumbnailToolbarPlayAndPasuseButton.Dispose();
                    ThumbnailToolbarPlayAndPasuseButton.Icon = null;
                    ThumbnailToolbarPlayAndPasuseButton.Tooltip = null;
                }
                this.ThumbnailToolbarPlayAndPasuseButton = null;
            }

            if (ThumbnailToolbarNextButton != null)
            {
                ThumbnailToolbarNextButton.Click -= new EventHandler<ThumbnailButtonClickedEventArgs>(this.ThumbnailToolbarNextButton_Click);
                if (ThumbnailToolbarNextButton.Icon != null)
                {
                    ThumbnailToolbarNextButton.Icon.Dispose();
                    ThumbnailToolbarNextButton.Dispose();
                    ThumbnailToolbarNextButton.Icon = null;
                    ThumbnailToolbarNextButton.Tooltip = null;
                }
                this.ThumbnailToolbarNextButton = null;
            }

            if (FullScreenVideoPlayStoryboard != null)
            {
                FullScreenVideoPlayStoryboard.ClearValue(Storyboard.TargetProperty);
                FullScreenVideoPlayStoryboard.ClearValue(Storyboard.TargetNameProperty);
                FullScreenVideoPlayStoryboard.ClearValue(Storyboard.TargetPropertyProperty);
                FullScreenVideoPlayStoryboard.ClearValue(TimelineGroup.ChildrenProperty);
                FullScreenVideoPlayStoryboard.ClearValue(Timeline.NameProperty);
                FullScreenVideoPlayStoryboard = null;
            }

            if (HideFullScreenVideoPlayStoryboard != null)
            {
                HideFullScreenVideoPlayStoryboard.ClearValue(Storyboard.TargetProperty);
                HideFullScreenVideoPlayStoryboard.ClearValue(Storyboard.TargetNameProperty);
                HideFullScreenVideoPlayStoryboard.ClearValue(Storyboard.TargetPropertyProperty);
                HideFullScreenVideoPlayStoryboard.ClearValue(TimelineGroup.ChildrenProperty);
                HideFullScreenVideoPlayStoryboard.ClearValue(Timeline.NameProperty);
                HideFullScreenVideoPlayStoryboard = null;
            }

            Title = string.Empty;
            CurrentPlayPluginName = string.Empty;
            CurrentPlayTime = string.Empty;

            // The player is closed, and each handler attached in the constructor is removed. A
            // concrete PlayerControl is disposed as well.
            if (_player != null)
            {
                if (_player.IsPlaying)
                    _player.Close();
                _player.Close();
                _player.Ended -= new Action<IMediaPlayControl>(Player_Ended);
                _player.Closed -= new Action<IMediaPlayControl>(Player_Closed);
                _player.Played -= new Action<IMediaPlayControl>(MediaControllerVM_Played);
                _player.Paused -= new Action<IMediaPlayControl>(MediaControllerVM_Paused);
                _player.Stopped -= new Action<IMediaPlayControl>(MediaControllerVM_Stopped);
                _player.DisplayMessageMainChanged -= new Action<IPlayerControl, string>(Player_DisplayMessageMainChanged);
                _player.DisplayMessageSubChanged -= new Action<IPlayerControl, string>(Player_DisplayMessageSubChanged);
                _player.MuteStatusChanged -= new Action<IPlayerControl, bool>(Player_MuteStatusChanged);
                _player.IsRefreshrequired -= new Action<IPlayerControl, bool>(Player_IsRefreshrequired);
                _player.NextItemPlayed -= new Action<IPlayListControl, string>(Player_NextItemPlayed);
                _player.PrevItemPlayed -= new Action<IPlayListControl, string>(Player_PrevItemPlayed);
                _player.SpecificItemPlayed -= new Action<IPlayListControl, int, string>(Player_SpecificItemPlayed);
                _player.CurrentItemPlayed -= new Action<IPlayListControl, string>(Player_CurrentItemPlayed);
                _player.PlayListProviderChanged -= new Action<IPlayListControl>(Player_PlayListProviderChanged);
                _player.RepeatTypeChanged -= new Action<IPlayerControl, RepeatTypeEnum>(Player_RepeatTypeChanged);

                _player.PlayStarted -= new Action<IMediaPlayControl>(Player_PlayStarted);
                _player.Failed -= new Action<IMediaPlayControl, Exception>(Player_Failed);

                Common.MainUI.PlayerControl mediaControl = _player as Common.MainUI.PlayerControl;
                if (mediaControl != null)
                {
                    mediaControl.VolumeChanged -= new Action<IMediaPlayControl, double>(MediaControllerVM_VolumeChanged);
                    mediaControl.ProgressUpdated -= new Action<IMediaPlayControl>(MediaControllerVM_ProgressUpdated);
                    mediaControl.Dispose();
                    mediaControl = null;
                }
                _player = null;
            }

            // The view's handlers, template, content and view model are cleared first. The
            // property is then set to null, and its setter only raises the change.
            if (VideoFullScreenView != null)
            {
                VideoFullScreenView vfsv = VideoFullScreenView as VideoFullScreenView;
                if (vfsv != null)
                {
                    vfsv.ClearStoryBoard();
                    vfsv.Triggers.Clear();
                    vfsv.Resources.Clear();
                    vfsv.ClearValue(ContentControl.ContentTemplateProperty);
                    vfsv.FullScreenOpened -= new Action(vfsv_FullScreenOpened);
                    vfsv.FullScreenClosed -= new Action(vfsv_FullScreenClosed);
                    vfsv.Content = null;
                    vfsv.ClearVM();
                    vfsv = null;
                }
                VideoFullScreenView.Triggers.Clear();
                VideoFullScreenView.Resources.Clear();
                VideoFullScreenView.ClearValue(ContentControl.ContentTemplateProperty);
                VideoFullScreenView = null;
            }

            if (_VideoPlayScreen != null)
            {
                VideoFullScreenView vfsv = _VideoPlayScreen as VideoFullScreenView;
                if (vfsv != null)
                {
                    vfsv.ClearStoryBoard();
                    vfsv.Triggers.Clear();
                    vfsv.Resources.Clear();
                    vfsv.ClearValue(ContentControl.ContentTemplateProperty);
                    vfsv.Content = null;
                    vfsv.ClearVM();
                    vfsv = null;
                }
                _VideoPlayScreen = null;
            }

            // PluginTree is read here, before PluginHost is cleared below.
            if (PluginHost.PluginTree != null)
            {
                PluginHost.PluginTree.PropertyChanged -= new PropertyChangedEventHandler(PluginTree_PropertyChanged);
            }

            PluginHost = null;

            base.OnDispose();


        }
    }
}
