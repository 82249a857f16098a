using System.Collections.Concurrent;
using System.IO;
using Fenvato.Smartpoint.Helpers.Core;
using StandInServices;
using Xunit;

namespace ConfigurationServiceClient.Tests
{
    public class RequestTests
    {
        private readonly ConcurrentDictionary<string, string> issued = new ConcurrentDictionary<string, string>();

        public RequestTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void IncompleteRequestSendsNothing()
        {
            using (new AuthenticationService(Program.Address("AuthenticationRequestRequestBaseUri", "url"), this.issued))
            {
                TestHost.Terminal.Connection.ConnectionType = null;
                CoreHelper.Instance.RaiseUserSignedOn();

                // Restores the full connection so that only one piece is missing at each sign-on.
                TestHost.Reset();
                TestHost.Terminal.Connection.HostUserSettings.CurrentPcc = string.Empty;
                CoreHelper.Instance.RaiseUserSignedOn();

                TestHost.Reset();
                // Moved away and then back, so later tests still find the host's settings file.
                File.Move(TestHost.UserConfigPath, TestHost.UserConfigPath + ".away");
                CoreHelper.Instance.RaiseUserSignedOn();
                File.Move(TestHost.UserConfigPath + ".away", TestHost.UserConfigPath);
            }

            Assert.Empty(this.issued);
        }

        [Fact]
        public void RefusedTokenChangesNoSetting()
        {
            using (new AuthenticationService(Program.Address("AuthenticationRequestRequestBaseUri", "url"), this.issued))
            using (new ConfigurationService(Program.Address("ConfigurationServiceUri", "uri"), new ConcurrentDictionary<string, string>()))
            {
                CoreHelper.Instance.RaiseUserSignedOn();
            }

            // One token issued shows that the request went out; fontsize still at its Reset value
            // of 10 shows that nothing was applied.
            Assert.Single(this.issued);
            Assert.Equal("10", TestHost.Saved("fontsize"));
        }
    }
}
