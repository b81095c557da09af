/*
 * Does the drag and drop work that the plugins share. A press is checked first (on an item of a
 * list or tree, and inside the selection or not); a drag then carries the dragged items' files as
 * a file drop list, with the first item's thumbnail as its image. Files dragged over a plugin are
 * offered as a copy when the plugin can take them.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GongSolutions.Wpf.DragDrop;
using Kies.Common.Metadata;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.Metadata;
using Kies.Interface.Util;

namespace Kies.Common.Util
{
    public class KiesDragDropHelper : IDragDropHelper
    {
        // Until a press is checked, a drag carries the items it is given.
        private bool _isOnDraggableControl = true;
        private bool _isPointInSelectedItems = true;
        private object _pressedItem;

        #region Press

        /// <summary>
        /// A press on an item of a list or a tree can start a drag; one on a scroll bar, a column
        /// header or the empty part of a list cannot.
        /// </summary>
        public void CheckIsOnDraggableControl(FrameworkElement element)
        {
            _isOnDraggableControl = false;
            DependencyObject current = element;
            while (current is Visual)
            {
                if (current is ScrollBar || current is GridViewColumnHeader)
                {
                    return;
                }
                if (current is ListBoxItem || current is TreeViewItem)
                {
                    _isOnDraggableControl = true;
                    return;
                }
                current = VisualTreeHelper.GetParent(current);
            }
        }

        /// <summary>
        /// Notes the pressed item and whether it is selected. A drag that starts from an item
        /// outside the selection carries that item alone.
        /// </summary>
        public void CheckPointIsInSelecteItems(FrameworkElement element, IList items)
        {
            _pressedItem = element != null ? element.DataContext : null;
            _isPointInSelectedItems = _pressedItem != null && items != null && items.Contains(_pressedItem);
        }

        #endregion

        #region Drag

        public void OnStarFileDrag<T>(DragInfo dragInfo, IList items, Func<T, string> getPath, Func<T, byte[]> getThumbnail, Action<DataObject> setSource)
        {
            IEnumerable dragged = items;
            if (!_isPointInSelectedItems && _pressedItem is T)
            {
                dragged = new object[] { _pressedItem };
            }

            DataObject dataObject = _isOnDraggableControl ? CreateFileDataObject(dragged, getPath, getThumbnail) : null;
            if (dataObject == null)
            {
                dragInfo.Effects = DragDropEffects.None;
                return;
            }

            setSource(dataObject);
            dragInfo.Data = dataObject;
            dragInfo.Effects = DragDropEffects.Copy;
        }

        public void OnStarPlaylistDrag<T>(DragInfo dragInfo, PlaylistProperty property, IEnumerable items, Func<T, string> getPath, Func<T, byte[]> getThumbnail, Action<DataObject, PlaylistProperty> setSource)
        {
            DataObject dataObject = CreateFileDataObject(items, getPath, getThumbnail);
            if (dataObject == null)
            {
                dragInfo.Effects = DragDropEffects.None;
                return;
            }

            setSource(dataObject, property);
            dragInfo.Data = dataObject;
            dragInfo.Effects = DragDropEffects.Copy;
        }

        /// <summary>
        /// A DataObject with the items' files, or null when no item has a file.
        /// </summary>
        private static DataObject CreateFileDataObject<T>(IEnumerable items, Func<T, string> getPath, Func<T, byte[]> getThumbnail)
        {
            StringCollection files = new StringCollection();
            byte[] thumbnail = null;
            foreach (T item in items)
            {
                string path = getPath(item);
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }
                if (files.Count == 0)
                {
                    thumbnail = getThumbnail(item);
                }
                files.Add(path);
            }
            if (files.Count == 0)
            {
                return null;
            }

            DataObject dataObject = new DataObject();
            dataObject.SetFileDropList(files);
            if (thumbnail != null && thumbnail.Length > 0)
            {
                dataObject.SetImage(BitmapFrame.Create(new MemoryStream(thumbnail)));
            }
            return dataObject;
        }

        #endregion

        #region Drop

        /// <summary>
        /// Offers a copy when a dropped file has a known media format or a folder is dropped.
        /// </summary>
        public void OnFileDragOver(DropInfo dropInfo, IFileFormatManager fileFormatManager)
        {
            dropInfo.Effects = HasDroppableFile(dropInfo, fileFormatManager, EMediaType.Unknown) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Offers a copy when a dropped file is of the kind of the contents (music, photo, video or
        /// e-book) or a folder is dropped; a contents type of another kind takes any known format.
        /// </summary>
        public void OnFileDragOver(DropInfo dropInfo, IFileFormatManager fileFormatManager, EContentsType contentsType)
        {
            dropInfo.Effects = HasDroppableFile(dropInfo, fileFormatManager, FileFormat.GetMediaKind(contentsType)) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Where a dropped file list comes from: FromCrossDevice when the drag started in a
        /// device's page (the drag carries the device's name), FromPCSending for files of the PC
        /// (the library or Windows Explorer). Null when no files are dropped.
        /// </summary>
        public DragFromType? GetDropSourceType(DropInfo dropInfo)
        {
            IDataObject data = dropInfo.Data as IDataObject;
            if (data == null || !data.GetDataPresent(DataFormats.FileDrop))
            {
                return null;
            }
            if (dropInfo.DragInfo != null && !string.IsNullOrEmpty(dropInfo.DragInfo.DeviceName))
            {
                return DragFromType.FromCrossDevice;
            }
            return DragFromType.FromPCSending;
        }

        private static bool HasDroppableFile(DropInfo dropInfo, IFileFormatManager fileFormatManager, EMediaType kind)
        {
            IDataObject data = dropInfo.Data as IDataObject;
            string[] paths = data != null ? data.GetData(DataFormats.FileDrop) as string[] : null;
            if (paths == null)
            {
                return false;
            }

            foreach (string path in paths)
            {
                if (Directory.Exists(path))
                {
                    return true;
                }
                EMediaType mediaType = fileFormatManager.RetrieveFileMediaType(path);
                if (mediaType != EMediaType.Unknown && (mediaType & kind) == kind)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
