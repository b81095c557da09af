/*
 * Shows the playing video, in the main window or, on request, alone in a borderless window that
 * fills the screen. It paints the frames of the video adaptor's player, sizes them (fitted,
 * original, half, double), shows the captions of a SubRip file (.srt) lying next to the video, and
 * in full screen keeps a progress bar that fades when the mouse rests. Keys in full screen: Escape
 * leaves, Space plays or pauses, Left/Page Up and Right/Page Down run the previous/next actions
 * the media bar hands over.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.MediaPlay;

namespace Kies.Common.MediaPlay.Video
{
    /// <summary>
    /// One Grid (_root) holds the whole picture and is moved between this control's Content and the
    /// full-screen window, because a WPF element can have only one parent. A 200 ms timer polls the
    /// player's position to pick the caption to show.
    /// </summary>
    public class VideoFullScreenView : ContentControl, IVideoPlayerUI
    {
        /// <summary>
        /// The two delegates carry the parameterless previous/next actions that the full-screen key
        /// handler runs.
        /// </summary>
        public delegate void _PrevCommand_Execute();
        public delegate void _NextCommand_Execute();

        #region Variables & Properties
        /// <summary>
        /// The backslashes escape the literal colons and comma, as TimeSpan custom formats require.
        /// "00:01:02,500" parses to 1 min 2.5 s.
        /// </summary>
        private const string CAPTION_TIME_FORMAT = @"hh\:mm\:ss\,fff";

        /// <summary>
        /// The grid's children share one cell and are drawn in the order they are added, so the
        /// captions and the progress bar lie over the video.
        /// </summary>
        private readonly Grid _root = new Grid();
        private readonly Viewbox _videoBox = new Viewbox();
        private readonly Rectangle _videoSurface = new Rectangle();
        private readonly TextBlock _captionText = new TextBlock();
        private readonly ProgressBar _progressBar = new ProgressBar();
        private readonly DispatcherTimer _captionTimer = new DispatcherTimer();

        private VideoPlayerAdaptor _videoPlayer;
        private VideoScreenSizeType _sizeType = VideoScreenSizeType.ScreenSize;
        /// <summary>
        /// This field is non-null exactly while full screen is open; IsFullScreenMode and the focus
        /// and close paths test it.
        /// </summary>
        private Window _fullScreenWindow;
        private Storyboard _hideProgressStoryboard;
        private IPluginHost _host;
        private _PrevCommand_Execute _prevCommand;
        private _NextCommand_Execute _nextCommand;

        private bool _isShowSubtitle = true;
        private string _captionSource;
        /// <summary>
        /// This list runs parallel to _captionLines: entry i here is the start and end time of
        /// caption text i. LoadCaptions adds to both lists together and clears both together.
        /// </summary>
        private List<KeyValuePair<TimeSpan, TimeSpan>> _captionTimes = new List<KeyValuePair<TimeSpan, TimeSpan>>();
        private List<string> _captionLines = new List<string>();

        public event Action FullScreenOpened;
        public event Action FullScreenClosed;

        public bool IsFullScreenMode
        {
            get { return _fullScreenWindow != null; }
        }
        #endregion

        public VideoFullScreenView()
        {
            Background = Brushes.Black;

            _videoBox.Child = _videoSurface;
            _captionText.Foreground = Brushes.White;
            _captionText.FontSize = 20;
            _captionText.TextAlignment = TextAlignment.Center;
            _captionText.TextWrapping = TextWrapping.Wrap;
            _captionText.HorizontalAlignment = HorizontalAlignment.Center;
            _captionText.VerticalAlignment = VerticalAlignment.Bottom;
            // The bottom margin of 30 keeps the captions clear of the 6-pixel progress bar below
            // them.
            _captionText.Margin = new Thickness(10, 10, 10, 30);
            _progressBar.Height = 6;
            _progressBar.VerticalAlignment = VerticalAlignment.Bottom;
            // The bar stays collapsed in the main window; only SetVideoFullScreen shows it.
            _progressBar.Visibility = Visibility.Collapsed;

            _root.Children.Add(_videoBox);
            _root.Children.Add(_captionText);
            _root.Children.Add(_progressBar);
            Content = _root;

            // Because the timer polls every 200 ms, a caption can appear up to 0.2 s after its
            // start time.
            _captionTimer.Interval = TimeSpan.FromMilliseconds(200);
            _captionTimer.Tick += CaptionTimer_Tick;
        }

        #region Set-up
        /// <summary>
        /// Ties the view to the player whose frames it paints; the video is sized again each time
        /// a file opens.
        /// </summary>
        public void SetVideoPlayer(VideoPlayerAdaptor videoPlayer)
        {
            _videoPlayer = videoPlayer;
            // Stretch.Fill makes each frame fill the rectangle, whose size UpdateVideoSize sets
            // from the video's natural size.
            _videoSurface.Fill = new DrawingBrush(videoPlayer.CreateDrawing()) { Stretch = Stretch.Fill };
            videoPlayer.PlayStarted += VideoPlayer_PlayStarted;
        }

        private void VideoPlayer_PlayStarted(IMediaPlayControl control)
        {
            // BeginInvoke queues the resize on this view's dispatcher, so it runs on the UI thread
            // and after the PlayStarted handlers have returned.
            Dispatcher.BeginInvoke((Action)UpdateVideoSize);
        }

        /// <summary>
        /// The host is used only through its Player: the Space key plays or pauses it, and its
        /// Total sets the progress bar's end.
        /// </summary>
        public void SetPluginHost(IPluginHost host)
        {
            _host = host;
        }

        public void SetFullScreenPrevCommand(_PrevCommand_Execute cmd)
        {
            _prevCommand = cmd;
        }

        public void SetFullScreenNextCommand(_NextCommand_Execute cmd)
        {
            _nextCommand = cmd;
        }

        /// <summary>
        /// Lets go of the host, the handed-over actions and the captions.
        /// </summary>
        public void ClearVM()
        {
            CaptionStop();
            _host = null;
            _prevCommand = null;
            _nextCommand = null;
            _captionSource = null;
            _captionTimes.Clear();
            _captionLines.Clear();
        }
        #endregion

        #region Size & full screen
        public void SetVideoScreenSize(VideoScreenSizeType type)
        {
            _sizeType = type;
            UpdateVideoSize();
        }

        private void UpdateVideoSize()
        {
            if (_videoPlayer == null)
            {
                return;
            }

            // Worked example for a 640×360 video: HalfSize gives 320×180 and DoubleSize gives
            // 1280×720. Any other size type keeps scale 1.
            Size size = _videoPlayer.NaturalSize;
            double scale = 1;
            switch (_sizeType)
            {
                case VideoScreenSizeType.HalfSize:
                    scale = 0.5;
                    break;
                case VideoScreenSizeType.DoubleSize:
                    scale = 2;
                    break;
            }

            // Fitted video is stretched by the box; the other sizes are drawn as they are.
            _videoBox.Stretch = (_sizeType == VideoScreenSizeType.ScreenSize) ? Stretch.Uniform : Stretch.None;
            _videoSurface.Width = size.Width * scale;
            _videoSurface.Height = size.Height * scale;
        }

        /// <summary>
        /// Moves the picture into a borderless, topmost window over the whole screen.
        /// </summary>
        public void SetVideoFullScreen()
        {
            if (IsFullScreenMode)
            {
                return;
            }

            // _root must leave this control before the new window can take it as Content, because
            // an element can have only one parent.
            Content = null;
            // With no border and the window maximized, it covers the screen; Topmost keeps it
            // above other windows.
            _fullScreenWindow = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                WindowState = WindowState.Maximized,
                Topmost = true,
                ShowInTaskbar = false,
                Background = Brushes.Black,
                Content = _root
            };
            _fullScreenWindow.KeyDown += FullScreenWindow_KeyDown;
            _fullScreenWindow.MouseMove += FullScreenWindow_MouseMove;
            _fullScreenWindow.MouseDoubleClick += FullScreenWindow_MouseDoubleClick;
            _fullScreenWindow.Closed += FullScreenWindow_Closed;

            _progressBar.Visibility = Visibility.Visible;
            _hideProgressStoryboard = new Storyboard();
            // The fade waits 3 s and then takes opacity from 1 to 0 over 0.5 s, so the bar is gone
            // 3.5 s after each Begin.
            DoubleAnimation fade = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(0.5)) { BeginTime = TimeSpan.FromSeconds(3) };
            Storyboard.SetTarget(fade, _progressBar);
            Storyboard.SetTargetProperty(fade, new PropertyPath(UIElement.OpacityProperty));
            _hideProgressStoryboard.Children.Add(fade);

            // The window is shown first, because Activate and Focus in FocusClosed need a visible
            // window.
            _fullScreenWindow.Show();
            _hideProgressStoryboard.Begin();
            FocusClosed();

            if (FullScreenOpened != null)
            {
                FullScreenOpened();
            }
        }

        /// <summary>
        /// Brings the picture back into the main window; closing the window does the rest.
        /// </summary>
        public void CloseFullScreen()
        {
            if (IsFullScreenMode)
            {
                // Close raises Closed, and FullScreenWindow_Closed puts the picture back, so
                // Escape, a double click and any other close all take the same path.
                _fullScreenWindow.Close();
            }
        }

        private void FullScreenWindow_Closed(object sender, EventArgs e)
        {
            // The field is cleared first, so IsFullScreenMode is already false when
            // FullScreenClosed handlers run, and a second CloseFullScreen does nothing.
            _fullScreenWindow = null;
            ClearStoryBoard();
            _progressBar.Visibility = Visibility.Collapsed;
            ((Window)sender).Content = null;
            // The window gave up _root on the line above, so it can return to this control.
            Content = _root;

            if (FullScreenClosed != null)
            {
                FullScreenClosed();
            }
        }

        /// <summary>
        /// Gives the full-screen window the keyboard, so that its keys work; in the main window the
        /// view itself takes it.
        /// </summary>
        public void FocusClosed()
        {
            if (_fullScreenWindow != null)
            {
                _fullScreenWindow.Activate();
                _fullScreenWindow.Focus();
            }
            else
            {
                // Focus gives the keyboard only to a focusable element, so Focusable is set first.
                Focusable = true;
                Focus();
            }
        }

        public void ClearStoryBoard()
        {
            if (_hideProgressStoryboard != null)
            {
                // Once the storyboard is dropped, mouse moves no longer restart the fade.
                _hideProgressStoryboard.Stop();
                _hideProgressStoryboard.Children.Clear();
                _hideProgressStoryboard = null;
            }
        }

        /// <summary>
        /// Feeds the full-screen progress bar; its end is the length of the playing file.
        /// </summary>
        public void UpdateProgress(double seconds)
        {
            // The maximum is updated only when the length is known (above zero); otherwise it
            // keeps its previous value.
            if (_host != null && _host.Player != null && _host.Player.Total.TotalSeconds > 0)
            {
                _progressBar.Maximum = _host.Player.Total.TotalSeconds;
            }
            _progressBar.Value = seconds;
        }

        private void FullScreenWindow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CloseFullScreen();
        }

        private void FullScreenWindow_MouseMove(object sender, MouseEventArgs e)
        {
            // Moving the mouse shows the bar again; it fades once the mouse rests.
            if (_hideProgressStoryboard != null)
            {
                // Begin restarts the fade from the start: opacity jumps back to 1, and the 3 s
                // wait begins again.
                _hideProgressStoryboard.Begin();
            }
        }

        private void FullScreenWindow_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    CloseFullScreen();
                    break;
                case Key.Space:
                    if (_host != null && _host.Player != null)
                    {
                        // Any state other than Playing, such as paused or stopped, makes Space
                        // play.
                        if (_host.Player.CurrentPlayState == PlayStates.Playing)
                        {
                            _host.Player.Pause();
                        }
                        else
                        {
                            _host.Player.Play();
                        }
                    }
                    break;
                case Key.Left:
                case Key.PageUp:
                    if (_prevCommand != null)
                    {
                        _prevCommand();
                    }
                    break;
                case Key.Right:
                case Key.PageDown:
                    if (_nextCommand != null)
                    {
                        _nextCommand();
                    }
                    break;
            }
        }
        #endregion

        #region Caption
        public bool IsShowSubtitle()
        {
            return _isShowSubtitle;
        }

        public void SetShowSubTitleToggle()
        {
            _isShowSubtitle = !_isShowSubtitle;
            // This switches only the caption's visibility; the timer keeps updating its text while
            // it is hidden.
            _captionText.Visibility = _isShowSubtitle ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Loads the captions of the playing file when it changed, then follows the playback.
        /// </summary>
        public void CaptionPlay()
        {
            if (_videoPlayer == null)
            {
                return;
            }

            // Sources are compared as strings, so the same video keeps its loaded captions and the
            // .srt file is read once per video.
            if (_captionSource != _videoPlayer.Source)
            {
                _captionSource = _videoPlayer.Source;
                LoadCaptions(_captionSource);
            }
            _captionTimer.Start();
        }

        public void CaptionPause()
        {
            _captionTimer.Stop();
        }

        public void CaptionStop()
        {
            _captionTimer.Stop();
            _captionText.Text = string.Empty;
        }

        public void CaptionSeek(long ticks)
        {
            // A tick is 100 ns, so 600,000,000 ticks is 60 s. The caption for the new position
            // shows at once, without waiting for the next timer tick.
            ShowCaption(new TimeSpan(ticks));
        }

        private void CaptionTimer_Tick(object sender, EventArgs e)
        {
            // _videoPlayer is set here, because the timer is started only by CaptionPlay after its
            // null check.
            ShowCaption(_videoPlayer.Current);
        }

        private void ShowCaption(TimeSpan position)
        {
            string text = string.Empty;
            // The scan is linear, and both ends are inclusive. For a block 00:00:01,000 -->
            // 00:00:04,000, the caption still shows at exactly 4 s. When blocks overlap, the one
            // earlier in the file wins; with no match the text is cleared.
            for (int i = 0; i < _captionTimes.Count; i++)
            {
                if (position >= _captionTimes[i].Key && position <= _captionTimes[i].Value)
                {
                    text = _captionLines[i];
                    break;
                }
            }
            _captionText.Text = text;
        }

        /// <summary>
        /// Reads "video.srt" beside "video.ext": blocks of a number, a "start --> end" line and the
        /// caption lines, separated by blank lines. A missing or unreadable file gives no captions.
        /// </summary>
        private void LoadCaptions(string videoPath)
        {
            _captionTimes.Clear();
            _captionLines.Clear();

            // The path keeps its folder and name and only swaps the extension, so clip.mp4 looks
            // for clip.srt.
            string captionPath = string.IsNullOrEmpty(videoPath) ? null : System.IO.Path.ChangeExtension(videoPath, ".srt");
            if (captionPath == null || !File.Exists(captionPath))
            {
                return;
            }

            try
            {
                string[] lines = File.ReadAllLines(captionPath);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Only a timing line splits into exactly two parsable parts. Number lines,
                    // text lines and blank lines fail the test and are skipped, and so is a timing
                    // line with extra text after the end time.
                    string[] times = lines[i].Split(new string[] { "-->" }, StringSplitOptions.None);
                    TimeSpan start;
                    TimeSpan end;
                    if (times.Length != 2
                        || !TimeSpan.TryParseExact(times[0].Trim(), CAPTION_TIME_FORMAT, CultureInfo.InvariantCulture, out start)
                        || !TimeSpan.TryParseExact(times[1].Trim(), CAPTION_TIME_FORMAT, CultureInfo.InvariantCulture, out end))
                    {
                        continue;
                    }

                    List<string> text = new List<string>();
                    // Following non-blank lines are collected up to the next blank line or the end
                    // of the file. Advancing i keeps them from being scanned again as timing
                    // lines. A block with no text lines gives an empty caption.
                    while (i + 1 < lines.Length && lines[i + 1].Trim().Length > 0)
                    {
                        text.Add(lines[++i]);
                    }
                    _captionTimes.Add(new KeyValuePair<TimeSpan, TimeSpan>(start, end));
                    // The caption lines are joined with line breaks, and the TextBlock wraps any
                    // line that is too long.
                    _captionLines.Add(string.Join(Environment.NewLine, text.ToArray()));
                }
            }
            catch (IOException)
            {
                // The blocks read before the error are discarded, so a failed read leaves no
                // captions rather than part of them.
                _captionTimes.Clear();
                _captionLines.Clear();
            }
        }
        #endregion
    }
}
