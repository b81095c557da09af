/*
 * The settings of the installation that plugins read: folders, locale and versions, and a few
 * switches.
 */

namespace Kies.Interface.Framework
{
    /// <summary>
    /// Only DoNotAskLaterDRM has a setter; every other member is get-only, so plugins can read
    /// paths, locale, versions and switches but cannot change them through this interface.
    /// </summary>
    public interface IEnvironVar
    {
        string InstallPath { get; }

        string DefaultFolder { get; }

        /// <summary>
        /// The Default…Folder properties give one folder per content kind, beside the general
        /// DefaultFolder.
        /// </summary>
        string DefaultAudioFolder { get; }

        string DefaultPhotoFolder { get; }

        string DefaultVideoFolder { get; }

        string DefaultEbookFolder { get; }

        string DefaultPodcastFolder { get; }

        string DefaultRingtoneFolder { get; }

        string DefaultApplicationFolder { get; }

        string DefaultBackupFolder { get; }

        string DefaultPIMSFolder { get; }

        string Locale { get; }

        string Region { get; }

        string LocalVer { get; }

        string SDKVersion { get; }

        bool IsDemoMode { get; }

        bool IsAutoCrashReport { get; }

        bool IsEnableKiesHelper { get; }

        bool DoNotAskLaterDRM { get; set; }
    }
}
