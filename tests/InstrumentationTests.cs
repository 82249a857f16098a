using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Fenvato.Smartpoint.Common;
using Fenvato.Smartpoint.Helpers.Core;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers;
using Ionic.Zip;
using StandInServices;
using Xunit;

namespace ConfigurationServiceClient.Tests
{
    public class InstrumentationTests
    {
        public InstrumentationTests()
        {
            TestHost.Reset();
        }

        private static string PendingZip
        {
            // The zip's place in the user's ApplicationData; both tests require it to be gone once
            // the upload has run.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fenvato", "0005.00.ConfigurationServiceClient", "pending.zip"); }
        }

        [Fact]
        public void ReadyEventUploadsTerminalValues()
        {
            var windir = TestHost.NewFolder();
            var desktop = TestHost.NewFolder();
            var plugin = typeof(Plugin).Assembly.Location;
            // The plug-in assembly stands in as viewpoint.exe, so the reported gdv can be compared
            // with the plug-in's own product version.
            File.Copy(plugin, Path.Combine(desktop, "viewpoint.exe"));
            // SWDIR points at the fake desktop folder, with a trailing slash; windir is then
            // redirected to the folder holding this win.ini.
            File.WriteAllText(Path.Combine(windir, "win.ini"), "[Focalpoint]\r\nSWDIR=" + desktop + "/\r\n");
            Environment.SetEnvironmentVariable("windir", windir);
            var uploads = TestHost.NewFolder();

            using (new Program(uploads))
            {
                CoreHelper.Instance.RaiseSmartpointReady();
                // Checks up to 100 times, 100 ms apart (about 10 s), and stops early once any zip
                // has landed in the upload folder.
                for (var i = 0; i < 100 && Directory.GetFiles(uploads, "*.zip").Length == 0; i++)
                {
                    Thread.Sleep(100);
                }
            }

            XElement counter;
            // Single() fails the test unless exactly one upload arrived.
            using (var zip = ZipFile.Read(Directory.GetFiles(uploads, "*.zip").Single()))
            using (var values = zip.Entries.Single(e => e.FileName.EndsWith("values.xml")).OpenReader())
            {
                counter = XDocument.Load(values).Descendants("counter").Single();
            }

            var header = counter.Descendants("header").Single();
            Assert.Equal("ac603d5862a14fe9bb12d3b9b894da6e", (string)counter.Attribute("owner"));
            Assert.Equal("C100", (string)header.Attribute("clientid"));
            Assert.Equal("AB", (string)header.Attribute("son"));
            Assert.Equal("7XK1", (string)header.Attribute("pcc"));
            Assert.Equal("GT01", (string)header.Attribute("gtid"));
            Assert.Equal(FileVersionInfo.GetVersionInfo(plugin).ProductVersion, (string)header.Attribute("gdv"));
            Assert.False(File.Exists(PendingZip));
        }

        [Fact]
        public void FailedUploadLeavesNoZipAndMissingWinIniGivesNoVersion()
        {
            // The new windir folder holds no win.ini, so the installed desktop version reads as an
            // empty string.
            Environment.SetEnvironmentVariable("windir", TestHost.NewFolder());
            Assert.Equal(string.Empty, GalileoDesktopHelper.GetInstalledGalileoDesktopVersion());

            using (var server = new FailingServer())
            {
                // Calls the upload directly with the terminal's connection instead of going
                // through the ready event.
                InstrumentationHelper.ZipAndSendInstrumentationValues((GdConnection)TestHost.Terminal.Connection.ConnectionType, new Plugin());
                // Exactly one request reached the server, so the 500 answer was not followed by a
                // retry.
                Assert.Equal(1, server.Calls);
            }

            Assert.False(File.Exists(PendingZip));
        }

        /// <summary>
        /// Listens at the instrumentation address from the config file, counts requests and answers
        /// each one with status 500.
        /// </summary>
        private class FailingServer : HttpStandIn
        {
            public FailingServer()
                : base(Program.Address("InstrumentationServerUri", "uri"))
            {
            }

            public int Calls { get; private set; }

            protected override void Handle(HttpListenerContext context)
            {
                this.Calls++;
                context.Response.StatusCode = 500;
            }
        }
    }
}
