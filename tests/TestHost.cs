using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Fenvato.Smartpoint.Common;
using Fenvato.Smartpoint.Controls;
using Fenvato.Smartpoint.Helpers.UI;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient;
using HostSettings = Fenvato.Smartpoint.Properties.Settings;

namespace ConfigurationServiceClient.Tests
{
    /// <summary>
    /// Does the host's part once for all tests: a terminal, the host's user settings in a
    /// temporary ApplicationData, and the plug-in loaded with Execute().
    /// </summary>
    internal static class TestHost
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "plugin-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly TEControl Terminal;

        static TestHost()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            Terminal = new TEControl();
            UIHelper.Instance.CurrentTEControl = Terminal;
            Reset();
            new Plugin().Execute();
        }

        public static string UserConfigPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fenvato", "Fenvato.Smartpoint", "user.config"); }
        }

        /// <summary>
        /// Sets the terminal to the sample PCC and the host's settings to their defaults, saved.
        /// </summary>
        public static void Reset()
        {
            var connection = new GdConnection();
            connection.ConnectionName.ClientId = "C100";
            connection.ConnectionName.Gds = "1G";
            Terminal.Connection.ConnectionType = connection;
            Terminal.Connection.HostUserSettings.CurrentSession.ActiveArea.SignOnIdentifier = "AB";
            Terminal.Connection.HostUserSettings.CurrentPcc = "7XK1";
            Terminal.Connection.HostUserSettings.LocalCity.CountryCode = "US";
            Terminal.Gtid = "GT01";
            HostSettings.Default.hidedesktop = false;
            HostSettings.Default.usemanagedcommunications = true;
            HostSettings.Default.fontsize = 10;
            HostSettings.Default.keyboardlayout = "us";
            HostSettings.Default.Save();
        }

        /// <summary>
        /// A setting's value as the host's user.config holds it.
        /// </summary>
        public static string Saved(string name)
        {
            return XDocument.Load(UserConfigPath).Descendants("setting")
                .Single(s => (string)s.Attribute("name") == name).Element("value").Value;
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
