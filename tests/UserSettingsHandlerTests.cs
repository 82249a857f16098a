/*
 * Calls UserSettingsHandler.UpdateSettings directly through the Update helper. Unknown names and
 * unparsable values are reported while the other settings still apply. A name received twice, even
 * with different spacing or case, blocks every change in the batch. Only values that differ from
 * the current ones count as changed. hidedesktop and usemanagedcommunications ask for a restart,
 * hidedesktop only while managed communications are on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Properties;
using Xunit;
using HostSettings = Fenvato.Smartpoint.Properties.Settings;

namespace ConfigurationServiceClient.Tests
{
    public class UserSettingsHandlerTests
    {
        private List<ConfigurationSetting> changed;
        private bool restart;
        private StringBuilder report;

        public UserSettingsHandlerTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void UnknownOrUnparsableSettingIsReportedAndSkippedWhileOthersApply()
        {
            // Returns true because errors were reported, even though keyboardlayout was still
            // applied.
            Assert.True(this.Update("unknownsetting", "1", "fontsize", "big", "keyboardlayout", "fr-CA"));

            Assert.Contains("unknownsetting : " + Resources.SETTINGUPDATEDNOTEXISTS, this.report.ToString());
            Assert.Contains("fontsize : " + Resources.SETTINGUPDATEDTOERROR + " 'big'", this.report.ToString());
            Assert.Equal("10", TestHost.Saved("fontsize"));
            Assert.Equal("fr-CA", TestHost.Saved("keyboardlayout"));
        }

        [Fact]
        public void NameReceivedTwiceAppliesNothing()
        {
            // " FontSize " matches fontsize despite its spaces and case, so the batch counts as a
            // duplicate and even keyboardlayout stays at us.
            Assert.True(this.Update("fontsize", "12", " FontSize ", "13", "keyboardlayout", "fr"));

            Assert.Equal("10", TestHost.Saved("fontsize"));
            Assert.Equal("us", TestHost.Saved("keyboardlayout"));
        }

        [Fact]
        public void HideDesktopSetsHideGalileoChanged()
        {
            this.Update("hidedesktop", "True");
            // HideGalileoChanged follows the value received, "True" or "false", regardless of
            // case.
            Assert.True(Settings.Default.HideGalileoChanged);

            this.Update("hidedesktop", "false");
            Assert.False(Settings.Default.HideGalileoChanged);
        }

        [Fact]
        public void OnlyRealChangesAreReportedAndSomeAskForRestart()
        {
            // 10 is already the Reset value, so the list of changes stays empty.
            this.Update("fontsize", "10");
            Assert.Empty(this.changed);

            this.Update("fontsize", "12");
            Assert.Equal("fontsize", this.changed.Single().SettingName);
            Assert.False(this.restart);

            this.Update("hidedesktop", "true");
            Assert.True(this.restart);

            // Reset puts hidedesktop back to false, so the next restart flag comes from
            // usemanagedcommunications alone.
            TestHost.Reset();
            this.Update("usemanagedcommunications", "false");
            Assert.True(this.restart);

            TestHost.Reset();
            // Set in memory only; with managed communications off, hidedesktop is still saved but
            // no longer asks for a restart.
            HostSettings.Default.usemanagedcommunications = false;
            this.Update("hidedesktop", "true");
            Assert.False(this.restart);
            Assert.Equal("True", TestHost.Saved("hidedesktop"));
        }

        /// <summary>
        /// Passes name and value pairs to UpdateSettings; returns whether it reported errors.
        /// </summary>
        private bool Update(params string[] namesAndValues)
        {
            // Pairs consecutive items: with four items, i = 0 and 1 take indexes 0,1 and 2,3. An
            // odd last item is dropped.
            var settings = Enumerable.Range(0, namesAndValues.Length / 2).Select(i => new ConfigurationSetting
            {
                SettingName = namesAndValues[2 * i],
                SettingType = "string",
                SettingValue = namesAndValues[(2 * i) + 1],
            });
            // Fresh outputs on each call, so asserts see only the latest call; changed starts as
            // null and holds a list after the call.
            this.report = new StringBuilder();
            this.restart = false;
            this.changed = null;
            return UserSettingsHandler.Instance.UpdateSettings(settings, ref this.changed, ref this.restart, ref this.report);
        }
    }
}
