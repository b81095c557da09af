/*
 * Reads and writes the DoNotAskLater flag straight through the default application settings
 * object.
 */
namespace Kies.Plugin.DeviceCommonLib
{
    public static class CommonSettings
    {
        public static bool DoNotAskLater
        {
            get => Properties.Settings.Default.DoNotAskLater;
            // This class never calls Save, so an assignment changes only the in-memory setting.
            set => Properties.Settings.Default.DoNotAskLater = value;
        }
    }
}
