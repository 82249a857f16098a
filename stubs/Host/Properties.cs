// Stand-in of the host's SDK (Fenvato.Smartpoint.Properties): the host's resources and its user
// settings. Setting names are lowercase, as the plug-in looks them up.
using System.Configuration;
using Fenvato.Smartpoint.Common;

namespace Fenvato.Smartpoint.Properties
{
    public static class Resources
    {
        public static string APPLICATION_NAME
        {
            get { return "Terminal host"; }
        }

        public static string HIDEGALILEODESKTOP
        {
            get { return "Hide the desktop"; }
        }

        public static string SETTINGS_EMBEDINGALILEODESKTOP
        {
            get { return "Embed in the desktop"; }
        }
    }

    [SettingsProvider(typeof(IndividualConfigFileSettingsProvider))]
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool hidedesktop
        {
            get { return (bool)this["hidedesktop"]; }
            set { this["hidedesktop"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool usemanagedcommunications
        {
            get { return (bool)this["usemanagedcommunications"]; }
            set { this["usemanagedcommunications"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("10")]
        public int fontsize
        {
            get { return (int)this["fontsize"]; }
            set { this["fontsize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("us")]
        public string keyboardlayout
        {
            get { return (string)this["keyboardlayout"]; }
            set { this["keyboardlayout"] = value; }
        }
    }
}
