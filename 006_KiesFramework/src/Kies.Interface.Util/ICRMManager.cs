/*
 * Records usage statistics (CRM): an action of a category, optionally with a value. The action is
 * a value of one of the action enums (InstallerAction, DEbookAction, DMusicAction, CRM_Actions).
 */
using System;

namespace Kies.Interface.Util
{
    public interface ICRMManager
    {
        void AddAction(CRM_Category category, Enum action, bool flag);

        void AddAction(CRM_Category category, Enum action, string value, bool flag);
    }
}
