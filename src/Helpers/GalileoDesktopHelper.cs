/*
 * Hides the Galileo Desktop main window and later ends it and its helper processes. Hide records
 * the desktop's window handle and process id in viewpointhandle.txt under roaming AppData.
 * KillProcessGalileo later reads the id back from that file, ends that process, ends the named
 * helper processes in the current session and deletes the file. Nothing is ended by
 * KillProcessGalileo unless Hide wrote the file first, and the three methods that touch the file
 * each build the same path on their own.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Fenvato.DesktopHelper;
using Fenvato.Smartpoint.Helpers;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Properties;

namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
    public class GalileoDesktopHelper
    {
        /// <summary>
        /// Returns the handle read from the desktop, so a caller can later pass it to Hide(int)
        /// without asking the desktop again. The handle is used for hiding and returned even when
        /// it is not positive and so was not recorded.
        /// </summary>
        public int Hide()
        {
            var desktop = GalileoDesktop.Instance;
            var galileoDesktopWindowHandler = desktop.GetMainHandle();
            var processid = desktop.GetProcessId(galileoDesktopWindowHandler);
            // Handle and id are recorded only when both are positive. Each record replaces the
            // last, so the file names the desktop as it runs now.
            if(galileoDesktopWindowHandler > 0 && processid > 0)
            {
                CreateFileviewpointhandle(galileoDesktopWindowHandler, processid);
            }

            //Retrieve all the visible windows before hide desktop
            var windows = Application.Current.Windows.OfType<Window>().Where(w => w.IsVisible).ToList();

            NativeMethods.ShowWindow(new IntPtr(galileoDesktopWindowHandler), NativeMethods.ShowWindowCommands.Hide);

            // Each window that was visible before the desktop window was hidden is set Visible
            // again, so hiding the desktop leaves this application's shown windows in view.
            foreach(var window in windows)
            {
                window.Visibility = Visibility.Visible;
			}
            return galileoDesktopWindowHandler;
        }

        /// <summary>
        /// Hides by a handle saved earlier, with no desktop lookup and no file record.
        /// </summary>
        public void Hide(int galileoDesktopWindowHandler)
        {
            NativeMethods.ShowWindow(new IntPtr(galileoDesktopWindowHandler), NativeMethods.ShowWindowCommands.Hide);
        }

        public void KillProcessGalileo()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create) + @"\Fenvato\Smartpoint\viewpointhandle.txt";
            if (File.Exists(path))
            {
                var handleFileLines = File.ReadAllLines(path);
                if (handleFileLines.Length > 1)
	            {
                    // The second line holds the process id written by CreateFileviewpointhandle. A
                    // file with only one line skips this kill, and a second line that is not a
                    // number makes Int32.Parse throw out of this method before the file is
                    // deleted.
                    KillProcessById(Int32.Parse(handleFileLines[1].Trim()));
	            }

                // The named processes are ended only when the handle file exists. The file is
                // removed once read, so a later close never ends a process by an old id.
                KillViewPointProcesses();
                DeleteFile();
            }
        }

        public void KillOnlyViewPoint()
        {
            // Ends only the process that owns the current desktop window, found live rather than
            // from the file; the handle file and helper processes are left as they are.
            var desktop = GalileoDesktop.Instance;
            var galileoDesktopWindowHandler = desktop.GetMainHandle();
            var processId = desktop.GetProcessId(galileoDesktopWindowHandler);
            KillProcessById(processId);
        }

        public static string GetInstalledGalileoDesktopVersion()
        {
            // Reads SWDIR from the Focalpoint section of the Windows win.ini; the result stays an
            // empty string when win.ini or the executable is missing.
            var filePath = Environment.GetEnvironmentVariable("windir") + @"\win.ini";
            var galileoDesktopVersion = string.Empty;

            if (File.Exists(filePath))
            {
                var winIni = new IniHelper(filePath);
                var viewpointPath = winIni.IniReadValue("Focalpoint", "SWDIR");
                // The file name is appended with no separator, so SWDIR has to end in a backslash:
                // a folder value ending in \FP\ gives \FP\viewpoint.exe.
                viewpointPath += "viewpoint.exe";
                if (!string.IsNullOrEmpty(viewpointPath) && File.Exists(viewpointPath))
                {
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(viewpointPath);
                    galileoDesktopVersion = versionInfo.ProductVersion;
                }
            }

            return galileoDesktopVersion;
        }

        private void CreateFileviewpointhandle(int galileoDesktopWindowHandler, int processid)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create) + @"\Fenvato\Smartpoint\viewpointhandle.txt";
            // StreamWriter overwrites any old file. Line one is the handle and line two the id
            // that KillProcessGalileo reads at index 1. Only the AppData root is created by
            // GetFolderPath, so the Fenvato\Smartpoint folder has to exist already.
            using (TextWriter tw = new StreamWriter(path))
            {
                tw.WriteLine(galileoDesktopWindowHandler.ToString());
                tw.WriteLine(processid.ToString());
                tw.Close();
            }
        }

        private void KillProcessById(int id)
        {
            // Any failure, such as an id with no running process, is logged and not thrown, so the
            // cleanup that called this goes on.
            try
            {
                Process process = Process.GetProcessById(id);
                process.Kill();
            }
            catch (Exception exception)
            {
                Tracing.LogError(exception, string.Format("{0} An error occured while kill Galileo Desktop", Resources.PLUGINNAME));
            }
        }

        private void KillViewPointProcesses()
        {
            //Finding session id for current session
            int currentSessionId = Process.GetCurrentProcess().SessionId;
            KillProcess("Fenvato.CheckForSmartpointProcess", currentSessionId);
            KillProcess("viewpoint", currentSessionId);
            KillProcess("ViewpointListener", currentSessionId);
            KillProcess("hcmmux", currentSessionId);
        }

        public void KillProcess(string processName, int currentSessionId)
        {
            try
            {
                // Only the first process with this name in the given session is ended, and the
                // call waits for it to exit before the caller tries the next name; processes in
                // other sessions are left alone. Errors are logged, not thrown.
                var process = Process.GetProcessesByName(processName).Where(p => p.SessionId == currentSessionId).FirstOrDefault();
                if (process != null)
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }
            catch(Exception exception)
            {
                Tracing.LogError(exception, string.Format("{0} An error occured while kill process:{1}", Resources.PLUGINNAME, processName));
            }
        }

        private void DeleteFile()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create) + @"\Fenvato\Smartpoint\viewpointhandle.txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
