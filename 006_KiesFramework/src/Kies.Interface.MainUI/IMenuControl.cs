/*
 * The main window's menu. Categories and sub-menus are found by their localized captions, and
 * plugins attach their commands to them.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace Kies.Interface.MainUI
{
    public interface IMenuControl
    {
        IList<MenuItem> CategoryMenuItemList { get; }

        MenuItem GetCategorySubMenu(string category, string sub);

        MenuItem GetSubMenu(string subName, MenuItem parent);

        void SetMenuCommand(string category, string sub, ICommand command);

        void SetMenuCommand(MenuItem item, ICommand command);

        void UnSetMenuCommand(string category, string sub);

        void ShowMenuCommand(string category, string sub);

        void HideMenuCommand(string category, string sub);

        void ChangeDisplayMenuName(string category, string sub, string name);
    }
}
