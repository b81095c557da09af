/*
 * Keeps the main menu. Top-level categories (File, Edit, View, ...) and their entries are made the
 * first time a caller binds, shows, hides or renames them by name; plug-ins then bind, unbind,
 * show and hide entries by the localized names. A plain look-up (GetSubMenu) makes nothing. Each
 * entry keeps the name it was made with in Tag, so a caption changed with ChangeDisplayMenuName is
 * still found by that name. An entry without a plug-in command carries
 * ApplicationCommands.NotACommand, which can never execute.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Kies.Interface.MainUI;
using Kies.Locale.Resources;

namespace Kies.Common.MainUI
{
    public class MenuControl : IMenuControl
    {
        #region Variables & Properties
        private readonly ObservableCollection<MenuItem> _categoryMenuItemList = new ObservableCollection<MenuItem>();

        public IList<MenuItem> CategoryMenuItemList
        {
            get { return _categoryMenuItemList; }
        }
        #endregion

        #region Menu lookup
        /// <summary>
        /// Returns the entry named subName under parent, or null when there is none or parent is
        /// null; a look-up adds nothing to the menu.
        /// </summary>
        public MenuItem GetSubMenu(string subName, MenuItem parent)
        {
            if (parent == null)
            {
                return null;
            }

            foreach (object child in parent.Items)
            {
                MenuItem item = child as MenuItem;
                if (item != null && Equals(item.Tag, subName))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The entry named sub under the category, both made when they are missing. The thumbnail
        /// sort entry is made with its two directions, which the pages look up and bind.
        /// </summary>
        public MenuItem GetCategorySubMenu(string category, string sub)
        {
            MenuItem parent = GetCategory(category);
            MenuItem item = GetSubMenu(sub, parent);
            if (item == null)
            {
                item = CreateMenuItem(sub);
                if (sub == Res.MNU_ThumbnailSort)
                {
                    item.Items.Add(CreateMenuItem(Res.MNU_SortIncrease));
                    item.Items.Add(CreateMenuItem(Res.MNU_SortDecrease));
                }
                parent.Items.Add(item);
            }
            return item;
        }

        private MenuItem GetCategory(string category)
        {
            foreach (MenuItem item in _categoryMenuItemList)
            {
                if (Equals(item.Tag, category))
                {
                    return item;
                }
            }

            MenuItem newItem = CreateMenuItem(category);
            _categoryMenuItemList.Add(newItem);
            return newItem;
        }

        private MenuItem CreateMenuItem(string name)
        {
            return new MenuItem
            {
                Header = name,
                Tag = name,
                Command = ApplicationCommands.NotACommand
            };
        }
        #endregion

        #region Menu commands
        public void SetMenuCommand(string category, string sub, ICommand command)
        {
            SetMenuCommand(GetCategorySubMenu(category, sub), command);
        }

        public void SetMenuCommand(MenuItem item, ICommand command)
        {
            if (item != null)
            {
                item.Command = command ?? ApplicationCommands.NotACommand;
            }
        }

        public void UnSetMenuCommand(string category, string sub)
        {
            SetMenuCommand(GetCategorySubMenu(category, sub), null);
        }

        public void ShowMenuCommand(string category, string sub)
        {
            GetCategorySubMenu(category, sub).Visibility = Visibility.Visible;
        }

        public void HideMenuCommand(string category, string sub)
        {
            GetCategorySubMenu(category, sub).Visibility = Visibility.Collapsed;
        }

        public void ChangeDisplayMenuName(string category, string sub, string name)
        {
            GetCategorySubMenu(category, sub).Header = name;
        }
        #endregion
    }
}
