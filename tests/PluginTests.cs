using Fenvato.Smartpoint.Helpers.Core;
using StandInServices;
using Xunit;

namespace ConfigurationServiceClient.Tests
{
    public class PluginTests
    {
        public PluginTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void ExecuteStoresLoadedFlagAndReadyHooksUpdateSettingsEntry()
        {
            Assert.Equal(true, CoreHelper.Instance.GeneralStorage["IsConfigurationServiceClientPluginLoaded"]);

            CoreHelper.Instance.RaiseSmartpointReady();
            // Once ready has hooked it, the entry is marked handled and blanked, so nothing
            // reaches the host.
            var entry = CoreHelper.Instance.TerminalCommunication.PreSend(TestHost.Terminal, "#updatesettings");

            Assert.True(entry.Handled);
            Assert.Equal(string.Empty, entry.TerminalEntry);
        }

        [Fact]
        public void ReadyEventAppliesServedSettings()
        {
            using (new Program(TestHost.NewFolder()))
            {
                CoreHelper.Instance.RaiseSmartpointReady();
            }

            Assert.Equal("14", TestHost.Saved("fontsize"));
            Assert.Equal("de-CH", TestHost.Saved("keyboardlayout"));
        }

        [Fact]
        public void SignedOnEventAppliesServedSettings()
        {
            using (new Program(TestHost.NewFolder()))
            {
                CoreHelper.Instance.RaiseUserSignedOn();
            }

            Assert.Equal("14", TestHost.Saved("fontsize"));
        }

        [Fact]
        public void UpdateSettingsEntryAppliesServedSettings()
        {
            // Ready is raised before the services start, so applied settings can come only from
            // the entry, which is typed in mixed case.
            CoreHelper.Instance.RaiseSmartpointReady();
            using (new Program(TestHost.NewFolder()))
            {
                CoreHelper.Instance.TerminalCommunication.PreSend(TestHost.Terminal, "#UpdateSettings");
            }

            Assert.Equal("14", TestHost.Saved("fontsize"));
        }
    }
}
