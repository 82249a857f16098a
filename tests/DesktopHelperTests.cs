/*
 * Checks two helpers against real files. The Galileo kill call must leave a process running when
 * no handle file exists. Once the process id is written as the file's second line, the call must
 * end that process and delete the file. The ini helper must return the last value written for a
 * section and key, matching names regardless of case. Each test starts from TestHost.Reset.
 */
using System;
using System.Diagnostics;
using System.IO;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers;
using Xunit;

namespace ConfigurationServiceClient.Tests
{
    public class DesktopHelperTests
    {
        public DesktopHelperTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void KillProcessGalileoEndsTheProcessNamedInTheHandleFile()
        {
            var handleFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fenvato", "Smartpoint", "viewpointhandle.txt");
            using (var process = Process.Start("sleep", "30"))
            {
                // Runs before the handle file is written in this test, so the sleep process must
                // still be alive afterwards.
                new GalileoDesktopHelper().KillProcessGalileo();
                Assert.False(process.HasExited);

                Directory.CreateDirectory(Path.GetDirectoryName(handleFile));
                // The first line is a placeholder "0"; the second line carries the id of the
                // process to end.
                File.WriteAllLines(handleFile, new[] { "0", process.Id.ToString() });
                new GalileoDesktopHelper().KillProcessGalileo();

                Assert.True(process.WaitForExit(5000));
                Assert.False(File.Exists(handleFile));
            }
        }

        [Fact]
        public void IniHelperReadsBackWhatItWrote()
        {
            var ini = new IniHelper(TestHost.NewFolder() + @"\settings.ini");
            ini.IniWriteValue("Focalpoint", "SWDIR", "first");
            ini.IniWriteValue("Other", "SWDIR", "other");
            ini.IniWriteValue("Focalpoint", "SWDIR", "second");

            // Written as Focalpoint/SWDIR and read as focalpoint/swdir; the second write replaced
            // the first, and the Other section kept its own value.
            Assert.Equal("second", ini.IniReadValue("focalpoint", "swdir"));
            Assert.Equal("other", ini.IniReadValue("Other", "SWDIR"));
            // A key absent from the section reads back as an empty string.
            Assert.Equal(string.Empty, ini.IniReadValue("Focalpoint", "missing"));
        }
    }
}
