/*
 * Shared drag and drop work of the plugins: starting a drag of files or of a playlist, deciding
 * the effect of files dragged over a plugin, and telling where a dropped drag came from.
 */
using System;
using System.Collections;
using System.Windows;
using GongSolutions.Wpf.DragDrop;
using Kies.Interface.Framework;
using Kies.Interface.Multimedia;
using Kies.Interface.Multimedia.Metadata;

namespace Kies.Interface.Util
{
    public interface IDragDropHelper
    {
        void CheckIsOnDraggableControl(FrameworkElement element);

        void CheckPointIsInSelecteItems(FrameworkElement element, IList items);

        /// <summary>
        /// Starts a drag of the items' files; getPath and getThumbnail read an item, and setSource
        /// receives the DataObject before the drag begins.
        /// </summary>
        void OnStarFileDrag<T>(DragInfo dragInfo, IList items, Func<T, string> getPath, Func<T, byte[]> getThumbnail, Action<DataObject> setSource);

        void OnStarPlaylistDrag<T>(DragInfo dragInfo, PlaylistProperty property, IEnumerable items, Func<T, string> getPath, Func<T, byte[]> getThumbnail, Action<DataObject, PlaylistProperty> setSource);

        void OnFileDragOver(DropInfo dropInfo, IFileFormatManager fileFormatManager);

        void OnFileDragOver(DropInfo dropInfo, IFileFormatManager fileFormatManager, EContentsType contentsType);

        /// <summary>
        /// Null when the drag did not start in the program.
        /// </summary>
        DragFromType? GetDropSourceType(DropInfo dropInfo);
    }
}
