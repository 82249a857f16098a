namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
    using Fenvato.DesktopHelper;

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.Text;
    using System.Windows;
    using System.Windows.Threading;

    using Fenvato.Smartpoint.Common;
    using Fenvato.Smartpoint.Helpers;
    using Fenvato.Smartpoint.Helpers.Core;
    using Fenvato.Smartpoint.Helpers.UI;
    using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Dispatchers;
    using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference;
    using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Properties;
    using Fenvato.Smartpoint.Properties;
    using Fenvato.TravelData;
    using Window = System.Windows.Window;
    using Resources = Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Properties.Resources;
    using Settings = Fenvato.Smartpoint.Properties.Settings;

    /// <summary>
    /// the connection plugin detail in gateway 
    /// </summary>
    public class ServiceClientHelper
    {
        /// <summary>
        /// Stores the get config update dispatcher. This dispatcher is responsible to do the call to the config update service
        /// </summary>
        private GetConfigUpdateDispatcher getConfigUpdateDispatcher;

        /// <summary>
        /// Stores the configuration request information
        /// </summary>
        private GetConfigurationRequest requestInfo;

        /// <summary>
        /// Stores the value of forced
        /// </summary>
        private bool forced;

        /// <summary>
        /// Stores the value of restartsp
        /// </summary>
        private bool restartSP;

        /// <summary>
        /// Stores the reference to the galileo-viewport window
        /// </summary>
        private int galileoDesktopWindowHandler;

        /// <summary>
        /// Timer to hide desktop on SP close
        /// </summary>
        private static DispatcherTimer timerHideGalileoOnCloseSP;

        /// <summary>
        /// Gets a value indicating whether true if sp must be restarted
        /// </summary>
        public bool RestartSP
        {
            get { return this.restartSP; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceClientHelper" /> class
        /// ServiceClientHelper
        /// </summary>
        /// <param name="forced">
        /// A value indicating whether forced or not to download configuration</param>
        public ServiceClientHelper(bool forced)
        {
            this.forced = forced;
        }

        /// <summary>
        /// Retrieves information from the host, pcc, user and configurationservice in terminalsettings and tries to download settings update
        /// </summary>
        public void SendRequest()
        {
            try
            {
                Tracing.LogVerbose(string.Format("{0} start to search for configuration settings updates..", Resources.PLUGINNAME));
                Tracing.LogInformation(string.Format("{0} Smartpoint is getting workstation identity to search for configuration settings updates..", Resources.PLUGINNAME));

                // The cast gives null when the connection is not a GdConnection, and
                // LoadRequestInfo then returns null.
                var gdSavedConnection = UIHelper.Instance.CurrentTEControl.Connection.ConnectionType as GdConnection;
                this.requestInfo = this.LoadRequestInfo(gdSavedConnection);

                if (this.IsRequestInfoLoaded())
                {
                    this.StartGetConfigurationUpdate();
                }
            }
            catch (Exception ex)
            {
                Tracing.LogError(ex, string.Format("{0} When trying to start getting configuration settings update", Resources.PLUGINNAME));
            }
        }

        /// <summary>
        /// Gets the request info from gateway and in case connection is successful load the required information in the ui
        /// </summary>
        /// <param name="connection">
        /// Gets the gateway connection detail in case of Successful gateway details
        /// </param>
        /// <returns>a value of type GetConfigurationRequest</returns>
        private GetConfigurationRequest LoadRequestInfo(GdConnection connection)
        {
            GetConfigurationRequest requestInfo = null;
            // This path is only used in log messages. The file that is checked and read is the one
            // UserSettingsHandler uses.
            string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fenvato", "Fenvato.Smartpoint", "user.config");

            try
            {
                // When there is no gateway connection, null is returned with no log entry, and
                // SendRequest then sends nothing.
                if (connection != null)
                {
                    if (UserSettingsHandler.Instance.UserConfigFileExists())
                    {
                        List<ConfigurationSetting> currentSettingList = null;
                        // The settings that were read are not used further. Reading them succeeds
                        // only as a check before the request is built.
                        if (UserSettingsHandler.Instance.ReadAll(out currentSettingList))
                        {
                            requestInfo = new GetConfigurationRequest
                            {
                                SignOn =  UIHelper.Instance.CurrentTEControl.Connection.HostUserSettings.CurrentSession.ActiveArea.SignOnIdentifier,
                                ClientId = connection.ConnectionName.ClientId,
                                CountryCode = UIHelper.Instance.CurrentTEControl.Connection.HostUserSettings.LocalCity.CountryCode,
                                Pcc = UIHelper.Instance.CurrentTEControl.Connection.HostUserSettings.CurrentPcc,
                                Host = connection.ConnectionName.Gds.ToString(),
                                SmartpointVersion = GetVersion().ToString()
                            };
                        }
                        else
                        {
                            Tracing.LogWarning(string.Format("{0} The user settings couldn't read from the file {1}", Resources.PLUGINNAME, directory));
                        }
                    }
                    else
                    {
                        Tracing.LogError(new FileNotFoundException(), string.Format("{0} The user configuration file {1} does not exist", Resources.PLUGINNAME, directory));
                    }
                }
            }
            catch(TransactionInProgressException ex)
            {
                StringBuilder resultsList = new StringBuilder();
                resultsList.AppendLine(Resources.TRANSACTIONINPROGRESS_ERROR);
                this.ShowResultTextList(resultsList);
                Tracing.LogWarning(string.Format("{0} {1} :{2}", Resources.PLUGINNAME, Resources.TRANSACTIONINPROGRESS_ERROR, ex.Message));
                // The exception is rethrown after the message is shown. SendRequest catches it and
                // logs it, so the caller sees no exception.
                throw;
            }
            catch (Exception ex)
            {
                StringBuilder resultsList = new StringBuilder();
                resultsList.AppendLine(Resources.RETRIEVEUSERINFORMATION_ERROR);
                this.ShowResultTextList(resultsList);
                Tracing.LogWarning(string.Format("{0} {1} :{2}", Resources.PLUGINNAME, Resources.RETRIEVEUSERINFORMATION_ERROR, ex.Message));
                throw;
            }

            return requestInfo;
        }
        /// <summary>
        /// Get the major, minor, build and revision of the smartpoint assembly
        /// </summary>
        /// <returns>
        /// and instance of type version
        /// </returns>
        public Version GetVersion()
        {
            // Declare the Version to be returned
            Version currentSmartpointVersion;

            // Define the Folder where the running assembly is
            Assembly sharedAssembly = Assembly.GetExecutingAssembly();

            // Create the Assembly name
            AssemblyName sharedAssemblyName = sharedAssembly.GetName();

            // Set the default value in case that we don't find something in the registry
            currentSmartpointVersion = sharedAssemblyName.Version;

            // Obtain the version from the registry
            var productRegistryKey =
                UserSettingsHandler.Instance.IsPreview ?
                                                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Fenvato\Smartpoint.Preview", false) :
                                                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Fenvato\Smartpoint", false);

            if (productRegistryKey != null)
            {
                // The registry value wins over the assembly version when it is present. A value
                // that is not a valid version string throws here.
                var keyVersion = (string)productRegistryKey.GetValue("Version");
                if (!string.IsNullOrEmpty(keyVersion))
                {
                    currentSmartpointVersion = new Version(keyVersion);
                }
                productRegistryKey.Close();
            }

            return currentSmartpointVersion;
        }

        /// <summary>
        /// Searches the install directory from registry from the registry
        /// </summary>
        /// <returns>Returns any value or the value as string</returns>
        public string GetSPInstallDirectory()
        {
            // An empty string means the key or the InstallDir value is missing, and
            // LaunchCheckForSmartpointProcess then skips the launch.
            string result = string.Empty;

            // Obtain the install directory from the registry
            var productRegistryKey =
                UserSettingsHandler.Instance.IsPreview ?
                                                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Fenvato\Smartpoint.Preview", false) :
                                                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Fenvato\Smartpoint", false);

            if (productRegistryKey != null)
            {
                var keyInstallDir = (string)productRegistryKey.GetValue("InstallDir");
                if (!string.IsNullOrEmpty(keyInstallDir))
                {
                    result = keyInstallDir;
                }
                productRegistryKey.Close();
            }

            return result;
        }
        /// <summary>
        /// Checks if the the configuration detail is set
        /// </summary>
        /// <returns>true in case of success else <c>false</c></returns>
        private bool IsRequestInfoLoaded()
        {
            // Every field must be non-empty before the service is called. If any one is missing,
            // SendRequest ends without a request or a message.
            bool isRequestInfoLoaded = this.requestInfo != null
                                       && !string.IsNullOrEmpty(this.requestInfo.SignOn)
                                       && !string.IsNullOrEmpty(this.requestInfo.ClientId)
                                       && !string.IsNullOrEmpty(this.requestInfo.Pcc)
                                       && !string.IsNullOrEmpty(this.requestInfo.CountryCode)
                                       && !string.IsNullOrEmpty(this.requestInfo.Host)
                                       && !string.IsNullOrEmpty(this.requestInfo.SmartpointVersion);
            return isRequestInfoLoaded;
        }

        /// <summary>
        /// Starts the get configuration update handling the web service call
        /// </summary>
        private void StartGetConfigurationUpdate()
        {
            //Gets the configuration service detail
            Tracing.LogInformation(string.Format("{0} Smartpoint is searching for any configuration update..", Resources.PLUGINNAME));
            Tracing.LogInformation(string.Format("{0} Request info: ClientId={1}, SignOn={2}, Pcc:{3}, CountryCode:{4}, Host:{5}, SmartpointVersion:{6}", Resources.PLUGINNAME, this.requestInfo.ClientId, this.requestInfo.SignOn, this.requestInfo.Pcc, this.requestInfo.CountryCode, this.requestInfo.Host, this.requestInfo.SmartpointVersion));

            // The dispatcher is kept in a field because both handlers read its ResulUpdateSettings
            // after the call.
            this.getConfigUpdateDispatcher = new GetConfigUpdateDispatcher(1, this.requestInfo);

            this.getConfigUpdateDispatcher.WithSuccesfulHandler(
                                                                    (response) =>
                                                                    {
                                                                        Tracing.LogInformation(string.Format("{0} Inside WithSuccesfulHandler", Resources.PLUGINNAME));
                                                                        List<ConfigurationSetting> settingsToExecute = new List<ConfigurationSetting>();

                                                                        // This is reset before the update so a restart
                                                                        // request from an earlier response is not carried
                                                                        // over, and UpdateSettings sets it again by
                                                                        // reference.
                                                                        this.restartSP = false;

                                                                        var resultsList = this.getConfigUpdateDispatcher.ResulUpdateSettings;

                                                                        Tracing.LogInformation(string.Format("{0} ResulUpdateSettings gotten", Resources.PLUGINNAME));

                                                                        /// Update all the settings in the configuration reading from the usersettings file
                                                                        bool errorsOccurred = false;
                                                                        if (response != null)
                                                                        {
                                                                            Tracing.LogInformation(string.Format("{0} e ain't NULL", Resources.PLUGINNAME));
                                                                            // The settings list, the restart flag and the
                                                                            // results text are all passed by reference and
                                                                            // filled here, and the code after this reads all
                                                                            // three. A null response leaves errorsOccurred
                                                                            // false, so the title still reports success.
                                                                            errorsOccurred = UserSettingsHandler.Instance.UpdateSettings(response.SettingList, ref settingsToExecute, ref this.restartSP, ref resultsList);
                                                                            Tracing.LogInformation(string.Empty);
                                                                        }

                                                                        /// Build the message to inform about settings updated
                                                                        resultsList.Insert(0, string.Format("{0} {1} {2}", Resources.UPDATEMESSAGETITLE, errorsOccurred ? Resources.UPDATEMESSAGEWITHERRORS : Resources.UPDATEMESSAGESUCCESFULL, Environment.NewLine));

                                                                        Tracing.LogInformation(string.Empty);
                                                                        this.ShowResultTextList(resultsList);

                                                                        Tracing.LogInformation(string.Empty);
                                                                        // Immediate actions run only after the result has
                                                                        // been shown, and only when at least one setting
                                                                        // asked for one. The restart check is inside
                                                                        // ExecuteImmediateActions, so a restart also needs a
                                                                        // non-empty list.
                                                                        if (settingsToExecute.Any())
                                                                        {
                                                                            this.ExecuteImmediateActions(settingsToExecute);
                                                                        }
                                                                    });

            this.getConfigUpdateDispatcher.WithErrorHandler(
                                      (e) =>
                                      {
                                          // The error text is appended to whatever results the
                                          // dispatcher has already gathered, not put in place of
                                          // them.
                                          var resultsList = this.getConfigUpdateDispatcher.ResulUpdateSettings;
                                          resultsList.AppendLine(Resources.GETCONFIGUPDATEDISPATCHER_ERROR);
                                          this.ShowResultTextList(resultsList);
                                          /// Log the message after handling it
                                          Tracing.LogInformation(string.Format("{0} {1}", Resources.PLUGINNAME, e.ToString()));
                                      });

            // The handlers must be registered before this call so that a response that arrives at
            // once is still handled.
            this.getConfigUpdateDispatcher.GetConfigurationServiceResponse();
        }

        /// <summary>
        /// Executes immediate action based on the configuration settings updated.
        /// </summary>
        /// <param name="settings">
        /// The settings.
        /// </param>
        private void ExecuteImmediateActions(IEnumerable<ConfigurationSetting> settings)
        {
            try
            {
                // If restart SP required.
                if (this.RestartSP)
                {
                    Tracing.LogInformation(string.Format("{0} Restarting SP HideDesktop:{1} and useManagedComunications:{2}", Resources.PLUGINNAME, Settings.Default["hidedesktop"].ToString().ToLowerInvariant(), Settings.Default["usemanagedcommunications"].ToString().ToLowerInvariant()));
                    // Save positions
                    UIHelper.Instance.SaveWindowLocations(
                        string.Empty,
                        UIHelper.Instance.CurrentTEControl.SmartTerminalWindow);

                    UIHelper.Instance.DeleteFileLock();
                    Version currentVersion = this.GetVersion();
                    // This is set before the restart client is launched so that the closing
                    // Smartpoint does not show its shutdown dialog.
                    Application.Current.Properties["ShowDialogAtShutdown"] = false;
                    this.LaunchConfigurationServiceClientExe();
                }
                else
                {
                    // FirstOrDefault takes the first setting with this name, so a later duplicate
                    // is ignored.
                    var settingToHideDesktop = settings.FirstOrDefault(s => s.SettingName.ToLowerInvariant() == "hidedesktop");

                    var useManagedCommunications = settings.FirstOrDefault(s => s.SettingName.ToLowerInvariant() == "usemanagedcommunications");
                    // The desktop is hidden when hidedesktop becomes "true" or
                    // usemanagedcommunications becomes "false". Both names and values are compared
                    // in lower case, so "True" also matches.
                    if ((settingToHideDesktop != null && settingToHideDesktop.SettingValue.ToLowerInvariant() == "true") ||
                        (useManagedCommunications != null && useManagedCommunications.SettingValue.ToLowerInvariant() == "false"))
                    {
                        GalileoDesktopHelper galileoDesktopHelper = new GalileoDesktopHelper();
                        this.galileoDesktopWindowHandler = galileoDesktopHelper.Hide();

                        /// Start CheckForProcess
                        this.LaunchCheckForSmartpointProcess();
                        // Smart terminal windows are put in the taskbar once the desktop window is
                        // hidden.
                        foreach (var shell in UIHelper.Instance.SmartpointWindows)
                        {
                            if (shell is ISmartTerminalWindow)
                            {
                                (shell as Window).ShowInTaskbar = true;
                            }
                        }

                        // This is subscribed on every update that hides the desktop; the earlier
                        // subscription is removed first, so the desktop process is killed once
                        // when Smartpoint closes.
                        CoreHelper.Instance.OnSmartpointClose -= new EventHandler<CoreHelperEventArgs>(Onclose);
                        CoreHelper.Instance.OnSmartpointClose += new EventHandler<CoreHelperEventArgs>(Onclose);

                        //// Set timer to desktop to visible on SP close, this will help in case SP crashed or exited without 
                        /// unhandling some interprocess calls or timers
                        //// In decide timer interval we have chosen 0.1s as optimal value since it ain't that cps consuming on the system.
                        //// Setting it to less will consume more processing power
                        if (timerHideGalileoOnCloseSP != null)
                        {
                            timerHideGalileoOnCloseSP.Stop();
                        }
                        timerHideGalileoOnCloseSP = new DispatcherTimer();
                        // One tick is 100 nanoseconds, so 1,000,000 ticks gives the 0.1 second
                        // interval, which is ten checks each second for as long as the timer runs.
                        timerHideGalileoOnCloseSP.Interval = new TimeSpan(1000000L);
                        timerHideGalileoOnCloseSP.Tick += this.Timer_Tick;
                        timerHideGalileoOnCloseSP.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are caught here so that a failure in an immediate action does not reach
                // the dispatcher's success handler.
                Debug.Write(string.Format("Error when ExecuteImmediateActions:{0}", ex.Message));
                Tracing.LogError(ex, string.Format("{0} {1}", Resources.PLUGINNAME, Resources.EXECUTEIMMEDIATEACTIONS_ERROR));
            }
        }

        /// <summary>
        /// Launches Configuration service exe file.
        /// </summary>
        private void LaunchConfigurationServiceClientExe()
        {
            try
            {
                Process process = new Process()
                {
                    StartInfo = new ProcessStartInfo()
                    {
                        FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ConfigurationServiceClient.exe"),
                        UseShellExecute = false,
                        Arguments = string.Format("{0} {1}", Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture), "\"" + Process.GetCurrentProcess().MainModule.FileName + "\"")
                    }
                };

                process.Start();
            }
            catch (Exception ex)
            {
                Tracing.LogError(ex, string.Format("{0} LaunchConfigurationServiceClientExe", Resources.PLUGINNAME));
            }
        }

        /// <summary>
        /// Handles the Tick event of the checkGdDownloadingTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            Windows windows = new Windows();
            foreach (WindowInfo window in windows.Collection)
            {
                /// Get all windows with desktop title
                if (windows.Collection.Any(w => w.Title.IndexOf("Galileo Desktop", StringComparison.Ordinal) == 0 || w.Title.IndexOf("Viewpoint", StringComparison.Ordinal) == 0))
                {
                    /// Hide all windows with desktop title
                    var gdHelper = new GalileoDesktopHelper();
                    // This hides the window whose handle was kept from the first Hide call, so a
                    // desktop window that reappears is hidden again on each tick.
                    gdHelper.Hide(this.galileoDesktopWindowHandler);
                }
            }
        }

        /// <summary>
        /// Launches the check for smartpoint process.
        /// </summary>
        private void LaunchCheckForSmartpointProcess()
        {
            try
            {
                //// Kill the current process 
                var gh = new GalileoDesktopHelper();
                var sessionId = Process.GetCurrentProcess().SessionId;
                // Any helper process already running in this session is stopped before a new one
                // starts, so no more than one is launched from here.
                gh.KillProcess("Fenvato.CheckForSmartpointProcess", sessionId);

                var installDir = this.GetSPInstallDirectory();
                if (!string.IsNullOrEmpty(installDir))
                {
                    Debug.WriteLine("Install dir: " + installDir + "| SP:" +
                                    this.GetSmartpointIdProcess(sessionId).ToString(
                                        CultureInfo.InvariantCulture) + "| FileName:" + Path.Combine(
                                            installDir,
                                            "Fenvato.CheckForSmartpointProcess.exe"));
                    var process = new Process
                        {
                            StartInfo =
                                new ProcessStartInfo
                                    {
                                        FileName = Path.Combine(
                                            installDir,
                                            "Fenvato.CheckForSmartpointProcess.exe"),
                                        UseShellExecute = false,
                                        Arguments =
                                            this.GetSmartpointIdProcess(sessionId).ToString(
                                                CultureInfo.InvariantCulture)
                                    }
                        };

                    process.Start();
                }
            }
            catch (Exception ex)
            {
                /// It can complain if file is not found
                Tracing.LogError(ex, "Error while trying to start CheckForSmartpointProcess.exe");
            }
        }

        /// <summary>
        /// Gets the smartpoint id process by session id.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <returns>Integer value indicating sp id process, returns 0 it in case session id differes</returns>
        private int GetSmartpointIdProcess(int sessionId)
        {
            int spId = 0;

            // Only a process in the same Windows session counts, so another user's Smartpoint on
            // the same machine is never picked. If several match, the first one found is used.
            var sp = Process.GetProcessesByName("Fenvato.Smartpoint.App").Where(p => p.SessionId == sessionId).FirstOrDefault();
            if (sp != null)
            {
                spId = sp.Id;
            }

            return spId;
        }

        /// <summary>
        /// Shows the result list.
        /// </summary>
        /// <param name="resultsList">The results list.</param>
        private void ShowResultTextList(StringBuilder resultsList)
        {
            /// Invoke the updates to show in the configuration plugin when selected from configuration plugin
            if (this.forced)
            {
                // The message is shown on the application dispatcher because the result can come
                // from a thread other than the UI thread. Send blocks until the message has been
                // shown.
                var sync = new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher);
                System.Threading.SynchronizationContext.SetSynchronizationContext(sync);

                sync.Send(
                    x =>
                    {
                        // When there is no current terminal control, the message is only logged.
                        if (UIHelper.Instance.CurrentTEControl != null)
                        {
                            UIHelper.Instance.ShowMessageInTerminal(resultsList.ToString(), UIHelper.Instance.CurrentTEControl);
                        }
                    },
                    null);
            }

            Tracing.LogVerbose(string.Format("{0} {1}", Resources.PLUGINNAME, resultsList.ToString()));
        }

        /// <summary>
        /// Action to do when SP close
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Instance of CoreHelperEventArgs</param>
        private static void Onclose(object sender, CoreHelperEventArgs e)
        {
            var gdHelper = new GalileoDesktopHelper();
            // Smartpoint closing also ends the desktop process that was hidden at startup.
            gdHelper.KillProcessGalileo();
        }
    }
}
