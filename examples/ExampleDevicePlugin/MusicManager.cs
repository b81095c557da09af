/*
 * Example library plug-in: the PC's music page, loaded from MusicManager.xml. It lists the music
 * files under the user's Music folder and plays a double-clicked one through the host's player,
 * with the listed files as the play list. The media bar offers its Play-To list only on the pages
 * of the music, photo and video managers, which it knows by type name; this is the music one.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia.MediaPlay;
using Kies.Locale.Resources;
using Kies.ServiceManager;

namespace Kies.Plugin.MusicManager
{
    public class MusicManager : PluginBase, IPlayerControlFramework
    {
        private static readonly string[] _musicExtensions = { ".mp3", ".wma", ".wav" };
        private readonly DataTable _musicTable = new DataTable();
        private readonly ListView _listView = new ListView();
        private readonly ContentControl _mainView = new ContentControl();

        public MusicManager(IPluginHost pluginHost)
            : base(pluginHost)
        {
            PluginName = Res.MNU_Music;
            _musicTable.Columns.Add("Title");
            _musicTable.Columns.Add("FilePath");
            _listView.ItemsSource = _musicTable.DefaultView;
            _listView.DisplayMemberPath = "Title";
            _listView.MouseDoubleClick += ListView_MouseDoubleClick;
            _mainView.Content = _listView;
            _mainView.Visibility = Visibility.Collapsed;
        }

        public override PluginCategoryEnum CategoryType
        {
            get { return PluginCategoryEnum.LOCAL_CONTENT; }
        }

        /// <summary>
        /// As written in MusicManager.xml.
        /// </summary>
        public override int OrderInCategory
        {
            get { return 0; }
        }

        public override bool IsServiceAvailable
        {
            get { return true; }
        }

        public override ContentControl MainView
        {
            get { return _mainView; }
        }

        /// <summary>
        /// Lists the Music folder again each time the page is shown, so files added since show.
        /// </summary>
        public override void LoadPlugin()
        {
            _mainView.Visibility = Visibility.Visible;
            _musicTable.Rows.Clear();
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            if (!Directory.Exists(folder))
            {
                return;
            }

            foreach (string path in Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Where(path => _musicExtensions.Contains(Path.GetExtension(path).ToLowerInvariant())))
            {
                _musicTable.Rows.Add(Path.GetFileNameWithoutExtension(path), path);
            }
        }

        public override void UnloadPlugin()
        {
            _mainView.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The page looks the same in every mode.
        /// </summary>
        public override void SetModeChange()
        {
        }

        /// <summary>
        /// The page keeps no state of its own while shown.
        /// </summary>
        public override void OnPluginTreeItemSelected(bool isSelected)
        {
        }

        /// <summary>
        /// The page takes no drops.
        /// </summary>
        public override void DragOver(DropInfo dropInfo)
        {
            dropInfo.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// DragOver refuses every drop, so none arrives here.
        /// </summary>
        public override void Drop(DropInfo dropInfo)
        {
        }

        /// <summary>
        /// Plays the chosen file through the host's player, with the listed files as the play list.
        /// Outside full mode the host has no player.
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IPlayerControl player = PluginHost.Player;
            if (_listView.SelectedIndex < 0 || player == null)
            {
                return;
            }

            PlaylistProviderBase playList = new PlaylistProviderBase(_musicTable.DefaultView);
            playList.CurrentIndex = _listView.SelectedIndex;
            player.OwnerPlugin = this;
            player.PlayListProvider = playList;
            player.Source = playList.Current;
            player.Play();
        }
    }
}
