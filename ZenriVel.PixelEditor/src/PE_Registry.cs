using System;
using Microsoft.Win32;

namespace ZenriVel.PixelEditor
{
    /// <summary>
    /// The Pixel Editor's preferences, kept per user in the registry under
    /// HKEY_CURRENT_USER\Software\ZenriVel\PixelEditor (Mono keeps that in a file). A value that is
    /// absent or unreadable gives its default.
    /// </summary>
    internal static class PE_Registry
    {
        private const string KeyName = @"Software\ZenriVel\PixelEditor";

        public static PlaybackLocationEnum PlaybackLocation
        {
            get
            {
                PlaybackLocationEnum value;
                return Enum.TryParse(GetValue("PlaybackLocation"), out value) ? value : PlaybackLocationEnum.MainWindow;
            }
            set { SetValue("PlaybackLocation", value.ToString()); }
        }

        public static string SaveAsSuffix
        {
            get { return GetValue("SaveAsSuffix") ?? "_copy"; }
            set { SetValue("SaveAsSuffix", value); }
        }

        public static bool ShowBackgroundImageOnPlayback
        {
            get { return GetBool("ShowBackgroundImageOnPlayback", false); }
            set { SetValue("ShowBackgroundImageOnPlayback", value.ToString()); }
        }

        /// <summary>
        /// On by default: the playback marker is drawn as a line over the grid instead of
        /// repainting the grid each tick.
        /// </summary>
        public static bool FastPlaybackMarker
        {
            get { return GetBool("FastPlaybackMarker", true); }
            set { SetValue("FastPlaybackMarker", value.ToString()); }
        }

        private static bool GetBool(string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetValue(name), out value) ? value : defaultValue;
        }

        private static string GetValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }

        private static void SetValue(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                key.SetValue(name, value);
            }
        }
    }
}
