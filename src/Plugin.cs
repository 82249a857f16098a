namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Fenvato.Smartpoint.Common;
    using Fenvato.Smartpoint.Controls.Views;
    using Fenvato.Smartpoint.Helpers.Core;
    using Fenvato.Smartpoint.Helpers.UI;
    using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers;
    using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Properties;

    using SmartpointResources = Fenvato.Smartpoint.Properties.Resources;
    using TvlprHelpers = Fenvato.Smartpoint.Helpers;

    /// <summary>
    /// Defines the functionality that will be implemented from the host interface
    /// and other plugin-specific functions as needed.
    /// </summary>
    [SmartPointPlugin(
        Id = "{AC603D58-62A1-4FE9-BB12-D3B9B894DA6E}",
        Organisation = "{0613EB37-52BB-4B9E-9F8A-1447CA70634D}",
        Developer = "Alex Sample",
        Company = "Fenvato, Inc",
        Description = "Manages the requests and response of the Configuration Service that allows Fenvato to modify user settings")]
    public class Plugin : HostPlugin
    {
        /// <summary>
        /// Timer used to look for Settings Window event.
        /// </summary>
        private DispatcherTimer captureSettingsWindowTimer;

        /// <summary>
        /// The Settings Window whose Closing event restarts the timer, so that it is handled once.
        /// </summary>
        private object settingsWindowWithClosingHandler;

        /// <summary>
        /// Registers the plugin event handlers.
        /// </summary>
        public override void Execute()
        {
            // Creating the EventHandler for CoreHelper.OnSmartpointReady event.
            CoreHelper.Instance.OnSmartpointReady +=
                new EventHandler<CoreHelperEventArgs>(OnSmartpointReady);

            // Creating the EventHandler for CoreHelper.OnUserSignedOn event.
            CoreHelper.Instance.OnUserSignedOn +=
                new EventHandler<CoreHelperEventArgs>(OnUserSignedOn);

            // Stores a value in General Storage indicating that the plugin was loaded.
            CoreHelper.Instance.StoreValueInGeneralStorage("IsConfigurationServiceClientPluginLoaded", true);
        }

        /// <summary>
        /// Event method executed on Timer Tick. Looks for Smartpoint Settings Window to
        /// restart the values.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">EventArgs e</param>
        private void TimerTick(object sender, EventArgs e)
        {
            // Runs every second while the timer is started. Only the first window with this ID is
            // examined.
            var window = UIHelper.Instance.SmartpointWindows.FirstOrDefault(x => x.SmartWindowID == "APP_SETTINGS");
            if (window != null)
            {
                // Attaches the Closing handler once per window instance; without this check every
                // tick would add another handler and each close would restart the timer
                // repeatedly.
                if (window != this.settingsWindowWithClosingHandler)
                {
                    this.settingsWindowWithClosingHandler = window;
                    window.Closing += (w, n) =>
                        {
                            TvlprHelpers.Tracing.LogInformation(string.Format("{0} captureSettingsWindowTimer started, HideGalileoChanged value: '{1}'", Resources.PLUGINNAME, Settings.Default.HideGalileoChanged.ToString()));
                            // Restarting on close lets the checkboxes be adjusted again the next
                            // time the settings window opens.
                            this.captureSettingsWindowTimer.Start();
                        };
                }

                // Invoke blocks this tick until the work finishes. Background priority queues it
                // behind pending layout and rendering, so the visual tree can be searched.
                UIHelper.Instance.CurrentTEControl.Dispatcher.Invoke(DispatcherPriority.Background, new Action(
                    () =>
                    {
                        var appSettings = (AppSettings)window.Content;
                        // The query is lazy: Any, FirstOrDefault and the foreach below each walk
                        // the visual tree again.
                        IEnumerable<CheckBox> checkBoxes = appSettings.FindVisualChildren<CheckBox>()
                                .Where(chk =>
                                    ((chk.Content as TextBlock) != null) &&
                                    (((chk.Content as TextBlock).Text == SmartpointResources.HIDEGALILEODESKTOP) ||
                                    (((chk.Content as TextBlock).Text == SmartpointResources.SETTINGS_EMBEDINGALILEODESKTOP))));

                        if (checkBoxes.Any())
                        {
                            // Polling stops only once the first matching checkbox is actually
                            // visible, so ticks continue while the window content is still
                            // loading. The visibility rules below are still applied on the tick
                            // that stops the timer.
                            if (checkBoxes.FirstOrDefault().IsVisible)
                            {
                                TvlprHelpers.Tracing.LogInformation(string.Format("{0} captureSettingsWindowTimer stopped, HideGalileoChanged value: '{1}'", Resources.PLUGINNAME, Settings.Default.HideGalileoChanged.ToString()));
                                this.captureSettingsWindowTimer.Stop();
                            }
                        }

                        foreach (var chk in checkBoxes)
                        {
                            TextBlock text = chk.Content as TextBlock;
                            if (text != null)
                            {
                                // Both checkboxes follow the same rule: hidden while
                                // HideGalileoChanged is set, visible otherwise.
                                if (text.Text == SmartpointResources.HIDEGALILEODESKTOP)
                                {
                                    if (Settings.Default.HideGalileoChanged)
                                    {
                                        chk.Visibility = System.Windows.Visibility.Hidden;
                                    }
                                    else
                                    {
                                        chk.Visibility = System.Windows.Visibility.Visible;
                                    }
                                }
                                else if (text.Text == SmartpointResources.SETTINGS_EMBEDINGALILEODESKTOP)
                                {
                                    if (Settings.Default.HideGalileoChanged)
                                    {
                                        chk.Visibility = System.Windows.Visibility.Hidden;
                                    }
                                    else
                                    {
                                        chk.Visibility = System.Windows.Visibility.Visible;
                                    }
                                }
                            }
                        }
                    }));
            }
        }

        /// <summary>
        /// Event method executed once Smartpoint is completely loaded.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">CoreHelperEventArgs e</param>
        private void OnSmartpointReady(object sender, CoreHelperEventArgs e)
        {
            // #UPDATESETTINGS entries are intercepted only from this point on.
            CoreHelper.Instance.TerminalCommunication.OnTerminalPreSend += OnTerminalPreSend;

            // Creating DispatcherTimer for events
            this.captureSettingsWindowTimer = new DispatcherTimer();
            // Polls for the settings window every second until TimerTick finds its checkboxes
            // visible.
            this.captureSettingsWindowTimer.Interval = TimeSpan.FromMilliseconds(1000.0);
            this.captureSettingsWindowTimer.Tick += new EventHandler(this.TimerTick);
            this.captureSettingsWindowTimer.Start();

            // Separate try blocks keep an instrumentation failure from preventing the settings
            // request below.
            try
            {
                // ZipAndSend instrumentation values async
                GdConnection connection = UIHelper.Instance.CurrentTEControl.Connection.ConnectionType as GdConnection;
                // connection is null when the current connection type is not a GdConnection, and
                // it is passed on unchanged.
                InstrumentationHelper.ZipAndSendInstrumentationValuesAsync(connection, this);
            }
            catch (Exception ex)
            {
                TvlprHelpers.Tracing.LogError(ex, string.Format("{0} ConfigurationServiceClient plugin - Error on ZipAndSendInstrumentationValuesAsync", Resources.PLUGINNAME));
            }

            try
            {
                // On initialized checking version and updating settings if needed.
                ServiceClientHelper clientHelper = new ServiceClientHelper(false);
                // Passes false here, while the #UPDATESETTINGS entry passes true.
                clientHelper.SendRequest();
            }
            catch (Exception ex)
            {
                // If error, logs the error.
                TvlprHelpers.Tracing.LogError(ex, string.Format("{0} ConfigurationServiceClient plugin - Error on Smartpoint start up.", Resources.PLUGINNAME));
            }
        }

        /// <summary>
        /// Method that allows to send a new request to the web service
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="Fenvato.Smartpoint.Helpers.Core.CoreHelperEventArgs"/> instance containing the event data.</param>
        private void OnUserSignedOn(object sender, CoreHelperEventArgs e)
        {
            // When user signs in, sends a new request to the service.
            ServiceClientHelper clientHelper = new ServiceClientHelper(false);
            // Unlike start-up, there is no try/catch here, so an exception from SendRequest
            // reaches whoever raises OnUserSignedOn.
            clientHelper.SendRequest();
        }

        /// <summary>
        /// Method that allows to send a new request to the web service
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="Fenvato.Smartpoint.Common.TerminalEventArgs"/> instance containing the event data.</param>
        private void OnTerminalPreSend(object sender, TerminalEventArgs e)
        {
            // The match is ordinal and case-insensitive, so "#updatesettings" also matches, but
            // the whole entry must equal the command.
            if (e.TerminalEntry.Equals("#UPDATESETTINGS", StringComparison.OrdinalIgnoreCase))
            {
                // When the user sends an #UPDATESETTINGS request, it sends a new request to the webservice
                // and updates user settings.
                TvlprHelpers.Tracing.LogInformation(string.Format("{0} Entry #UPDATESETTINGS", Resources.PLUGINNAME));
                ServiceClientHelper clientHelper = new ServiceClientHelper(true);
                // The request runs synchronously, so the entry is not cleared and the ready prompt
                // is not shown until it returns.
                clientHelper.SendRequest();

                // Clears entry
                e.Handled = true;
                e.TerminalEntry = string.Empty;
                e.TEControl.SmartTerminalWindow.ShowReady();
            }
        }
    }
}
