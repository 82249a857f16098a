/*
 * Updates the application's per-user settings file from settings received from a configuration
 * service. Construction decides whether this is a preview install by reading an install-info file
 * next to the entry assembly, and that flag picks the folder in which the user.config path is
 * built. UpdateSettings loads that XML, keeps only incoming settings whose names already appear in
 * it, parses each value into the runtime type of the matching entry in
 * Fenvato.Smartpoint.Properties.Settings.Default, writes the changed values there and saves them,
 * appending one line per outcome to a caller-supplied StringBuilder. A change to hidedesktop or
 * usemanagedcommunications can request a restart, which is shown to the user as a modal message. A
 * shared instance is created on first use of Instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using Fenvato.Smartpoint.Common;
using Fenvato.Smartpoint.Controls;
using Fenvato.Smartpoint.Helpers;
using Fenvato.Smartpoint.Helpers.UI;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Properties;
using MessageBoxImage = System.Windows.MessageBoxImage;

namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
    /// <summary>
    /// This class is responsible for updating the user settings 
    /// from the configurarion service response
    /// </summary>
    public class UserSettingsHandler
    {
        /// <summary>
        /// Failures are logged and swallowed, so the object is still built; the path field then
        /// stays null, UserConfigFileExists returns false and GetSettingsFile returns null.
        /// </summary>
        public UserSettingsHandler()
        {
            try
            {
                // The preview flag has to be set first because it selects the folder used to build
                // the user.config path.
                IsPreview = IsSmarpointInPreviewMode();
                this.userConfigurationSettingsPath = GetUserConfigurationSettingsFilePath(this.IsPreview);
            }
            catch (Exception exception)
            {
                Tracing.LogError(exception, string.Format("{0} Error getting user settings.", Resources.PLUGINNAME));
            }

        }

        //The user.config file path 
        private readonly string userConfigurationSettingsPath;

        //Data folders for smartpoint versioning
        private const string SmartpointApplicationFolder = "Fenvato";
        private const string SmartpointPreviewApplicationFolder = "Fenvato.Preview";
        private const string SmartpointApplicationSubFolder = "Fenvato.Smartpoint";
        private const string UserSettingsFileName = "user.config";

        // The path to the application install info file. 
        private const string InstallInfoFileName = "Fenvato.Smartpoint.InstallInfo";

        //Instance Helper - Singleton pattern
        private static UserSettingsHandler instance;
        /// <summary>
        /// Created on first read; later reads return the same object.
        /// </summary>
        public static UserSettingsHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserSettingsHandler();
                }
                return instance;
            }
        }

        /// <summary>
        /// Backing field for the <see cref="IsPreview"/> property.
        /// </summary>
        private bool isPreview;

        /// <summary>
        /// Defines if the application is in preview mode.
        /// </summary>
        public bool IsPreview
        {
            get { return this.isPreview; }
            private set { this.isPreview = value; }
        }

        /// <summary>
        /// Determies if the user configuration file exists
        /// </summary>
        /// <returns></returns>
        public bool UserConfigFileExists()
        {
            return File.Exists(this.userConfigurationSettingsPath);
        }

        /// <summary>
        /// Reads all the user settings
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public bool ReadAll(out List<ConfigurationSetting> settings)
        {
            // Returns false with settings null when the file is missing, cannot be loaded or fails
            // to parse; a file without matching elements gives true and an empty list.
            bool result = false;

            List<ConfigurationSetting> readingSettings = null;

            XDocument settingsDocument = GetSettingsFile();
            if (settingsDocument != null)
            {
                readingSettings = ReadAllSettings(settingsDocument);
                result = readingSettings != null;
            }

            settings = readingSettings;
            return result;
        }

        /// <summary>
        /// Returns true when at least one problem occurred, not on success. changedSettings and
        /// restartSP are overwritten only once values reach the private overload; report lines are
        /// appended to the caller's StringBuilder.
        /// </summary>
        public bool UpdateSettings(IEnumerable<ConfigurationSetting> newSettings,
                                        ref List<ConfigurationSetting> changedSettings,
                                            ref bool restartSP,
                                                ref StringBuilder resultUpdateSettings)
        {
            Tracing.LogInformation(string.Format("{0} Updating settings", Resources.PLUGINNAME));
            bool errors = false;
            // resultUpdate points at the same StringBuilder as the caller's argument, so every
            // line appended here appears in the caller's buffer.
            var resultUpdate = resultUpdateSettings;

            try
            {
                var settingsToUpdate = new List<ConfigurationSetting>();
                var settingsDocument = GetSettingsFile();
                
                /**
                 * Here we read the current settings in order to check 
                 * if all the settings received from the ConfigurationService 
                 * are according to the configuration file. If this is not the case 
                 * the settings which does not match are ignored
                 * */
                if (settingsDocument != null)
                {
                    var readingSettings = ReadAllSettings(settingsDocument);
                    // Match rule: the stored name is lowercased, and the incoming name is
                    // lowercased and trimmed, so incoming " HideDesktop " matches a stored
                    // "HideDesktop", while a stored name carrying spaces never matches.
                    newSettings.ToList().ForEach(o =>
                                                     {
                                                         var thisSetting =
                                                             readingSettings.FirstOrDefault(
                                                                 n =>
                                                                 n.SettingName.ToLowerInvariant() ==
                                                                 o.SettingName.ToLowerInvariant().Trim());

                                                         if ( thisSetting != null)
                                                         {
                                                             // The stored copy's name and type are lowercased and
                                                             // trimmed, so the checks below can compare against
                                                             // lowercase literals such as "hidedesktop". The value
                                                             // is only trimmed: its case is kept for text settings.
                                                             settingsToUpdate.Add(new ConfigurationSetting
                                                                                      {
                                                                                          SettingName =
                                                                                              o.SettingName.ToLowerInvariant().
                                                                                              Trim(),
                                                                                          SettingType =
                                                                                              o.SettingType.ToLowerInvariant().
                                                                                              Trim(),
                                                                                          SettingValue =
                                                                                              o.SettingValue.Trim()
                                                                                      }
                                                                 );

                                                         }
                                                         else
                                                         {
                                                             // An unknown name marks the whole run as having
                                                             // errors, but the remaining settings are still
                                                             // processed.
                                                             errors = true;
                                                             resultUpdate.AppendLine(string.Format("{0} : {1}", 
                                                                 o.SettingName.ToLowerInvariant().Trim(),
                                                                 Resources.SETTINGUPDATEDNOTEXISTS));
                                                         }                                         
                                                     }
                        );

                    if (settingsToUpdate.Any())
                    {
                        // Only the first hidedesktop entry with a non-empty value is used; its
                        // value is compared case-insensitively, so "TRUE" sets the flag and any
                        // text other than true or false leaves it unchanged.
                        var hideDesktopSetting = settingsToUpdate.FirstOrDefault(
                            x => !string.IsNullOrEmpty(x.SettingName) &&
                                 x.SettingName.ToLower().Trim() == "hidedesktop" &&
                                 !string.IsNullOrEmpty(x.SettingValue));

                        if (hideDesktopSetting != null)
                        {
                            if (hideDesktopSetting.SettingValue.ToLower() == "true")
                            {
                                // This unqualified Settings is a separate store from
                                // Fenvato.Smartpoint.Properties.Settings; it is saved here before
                                // the other values are parsed and applied, so it stays stored even
                                // when a later step fails.
                                Settings.Default.HideGalileoChanged = true;
                                Settings.Default.Save();
                                Settings.Default.Reload();
                            }
                            else if (hideDesktopSetting.SettingValue.ToLower() == "false")
                            {
                                Settings.Default.HideGalileoChanged = false;
                                Settings.Default.Save();
                                Settings.Default.Reload();
                            }
                        }

                        // Keys are the trimmed, lowercased names; if the service sends the same
                        // name twice (e.g. "HideDesktop" and "hidedesktop"), Add throws
                        // ArgumentException, the catch below records an error and no values are
                        // applied.
                        var settingsValues = new Dictionary<string, object>();
                        settingsToUpdate.ForEach
                            (
                                s =>
                                    {
                                        object settingValue;
                                        if (ParseSetting(s.SettingName.Trim(), s.SettingValue.Trim(), out settingValue))
                                        {
                                            settingsValues.Add(s.SettingName.Trim(), settingValue);
                                            resultUpdate.AppendLine(string.Format("{0} : {1} '{2}'", 
                                                s.SettingName.Trim(),
                                                Resources.SETTINGUPDATEDTO,
                                                s.SettingValue.Trim()));
                                        }
                                        else
                                        {
                                            errors = true;
                                            resultUpdate.AppendLine(string.Format("{0} : {1} '{2}'", 
                                                s.SettingName.Trim(),
                                                Resources.SETTINGUPDATEDTOERROR,
                                                    s.SettingValue.Trim()));
                                            
                                        }
                                    });

                        // The ref variables are passed as out, so the caller's changedSettings
                        // list and restartSP flag are replaced by the private overload; it returns
                        // false only when an exception occurred inside it.
                        if (UpdateSettings(settingsValues, out changedSettings, out restartSP))
                        {
                            // Saving happens only when at least one value differed from the stored
                            // one; the restart dialog comes first and blocks until dismissed, and
                            // if it throws, the Save below is skipped.
                            if (changedSettings.Any())
                            {
                                if (restartSP)
                                {
                                    ShowRestartWindowMessage();
                                }

                                Fenvato.Smartpoint.Properties.Settings.Default.Save();
                                Fenvato.Smartpoint.Properties.Settings.Default.Reload();
                            }
                        }
                        else
                        {
                            // Values assigned before the failure stay in Settings.Default in
                            // memory, but this path does not save them.
                            errors = true;
                        }


                    }


                }
            }
            catch (Exception exception)
            {
                errors = true;
                // The full exception text, stack trace included, goes into the caller's report as
                // well as the trace log.
                var message = string.Format("{0}: {1}", Resources.UPDATECONFIGURATIONSETTINGS_ERROR, exception);
                resultUpdate.AppendLine(message);
                Tracing.LogInformation(string.Format("{0} {1}", Resources.PLUGINNAME, message));
            }
            finally
            {
                resultUpdateSettings = resultUpdate;
                Tracing.LogInformation(string.Format("{0} Updating settings DONE", Resources.PLUGINNAME));
            }

            // When the settings file could not be loaded, nothing is applied and this is still
            // false, because errors is never set on that path.
            return errors;
        }

        /// <summary>
        /// Shows a modal OK box; its owner is the owner of the window holding the current TE
        /// control when both can be found, otherwise the box has no owner. Exceptions pass on to
        /// the caller.
        /// </summary>
        private void ShowRestartWindowMessage()
        {
            try
            {
                var messageInformation = new MessageBoxWindow
                {
                    IsMessageSelectable = false,
                    Message = Resources.RESTART_SMARTPOINT,
                    ButtonType = MessageBoxButton.OK,
                    Caption = Smartpoint.Properties.Resources.APPLICATION_NAME,
                    WindowStyle = WindowStyle.None,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ImageType = MessageBoxImage.Asterisk
                };

                var wnd = UIHelper.Instance.GetParentWindow(UIHelper.Instance.CurrentTEControl);
                if (wnd != null)
                {
                    var parentWnd = UIHelper.Instance.GetOwnerWindow(wnd);
                    if (parentWnd != null)
                    {
                        messageInformation.Owner = parentWnd;

                    }
                }

                messageInformation.ShowDialog();
            }
            catch (Exception exception)
            {
                throw exception;
            }

        }

        /// <summary>
        /// Determine if Smartpoint is installed in Preview mode.
        /// </summary>
        /// <returns>A <see cref="bool"/> indicating whether the application is in preview mode.</returns>
        private static bool IsSmarpointInPreviewMode()
        {
            // The install-info file's entire text is parsed as an integer, and only the value 1
            // marks a preview install; e.g. "1" with a trailing newline parses to 1 because
            // default integer parsing allows surrounding whitespace, while "2" or non-numeric text
            // gives false.
            bool isPreview;

            try
            {
                // If the entry assembly or its location cannot be read, the exception is caught
                // below and the install is treated as not preview.
                var directory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) ?? string.Empty;
                var fullPath = Path.Combine(directory, InstallInfoFileName);

                if (File.Exists(fullPath))
                {
                    using (var installInfoFile = new StreamReader(fullPath))
                    {
                        var installType = installInfoFile.ReadToEnd();
                        int installInfoValue;

                        // On a failed parse installInfoValue is left at 0, which gives false.
                        int.TryParse(installType, out installInfoValue);
                        isPreview = installInfoValue == 1;
                    }
                }
                else
                {
                    Tracing.LogError(new FileNotFoundException(), string.Format("{0} The InstallInfo file {1} does not exist", Resources.PLUGINNAME, InstallInfoFileName));
                    isPreview = false;
                }

            }
            catch
            {
                isPreview = false;
            }

            return isPreview;
        }

        /// <summary>
        /// Gets the value setting based on a name property
        /// </summary>
        /// <param name="settingName"></param>
        /// <param name="configFile"></param>
        /// <returns></returns>
        private static bool? GetSettingValue(string settingName, XDocument configFile)
        {
            try
            {
                var applicationSettings =
                configFile.Descendants("Fenvato.Smartpoint.Properties.Settings");
                foreach (var settings in applicationSettings)
                {
                    var settingsList = settings.Descendants("setting");
                    foreach (var settingElement in settingsList)
                    {
                        var name = settingElement.Attribute("name").Value;
                        if (name == settingName)
                        {
                            var valueElement = settingElement.Descendants("value").FirstOrDefault();
                            if (valueElement != null)
                            {
                                return valueElement.Value.ToLower() == "true";
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Gets user settings file path
        /// </summary>
        /// <param name="isPreview">A <see cref="bool"/> indicating if the application is running in preview mode.</param>
        /// <returns></returns>
        private static string GetUserConfigurationSettingsFilePath(bool isPreview)
        {
            //Get User settings file dependind on Smartpoint version
            var pathAppFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var pathVersionFolder = GetSmartpointVersionFolder(isPreview);
            var configFilePath = Path.Combine(pathAppFolder, pathVersionFolder,
                                                SmartpointApplicationSubFolder, UserSettingsFileName);
            return configFilePath;
        }

        /// <summary>
        /// Gets Smartpoint user settings directory
        /// </summary>
        /// <param name="isPreview">A <see cref="bool"/> indicating if the application is running in preview mode.</param>
        /// <returns></returns>
        private static string GetSmartpointVersionFolder(bool isPreview)
        {
            return isPreview ? SmartpointPreviewApplicationFolder : SmartpointApplicationFolder;
        }

        /// <summary>
        /// Reads all settings on xml document
        /// </summary>
        /// <param name="settingsDocument"></param>
        /// <returns></returns>
        private static List<ConfigurationSetting> ReadAllSettings(XDocument settingsDocument)
        {
            // Elements with no name attribute or no value child are skipped. SettingType is the
            // lowercased short CLR type name of the current value in Settings.Default, e.g.
            // "boolean", "int32" or "string".
            var settings = new List<ConfigurationSetting>();
            try
            {
                var applicationSettings = settingsDocument.Descendants("Fenvato.Smartpoint.Properties.Settings");
                foreach (var xElement in applicationSettings)
                {
                    var settingsList = xElement.Descendants("setting");
                    foreach (var settingElement in settingsList)
                    {
                        var nameAttribute = settingElement.Attribute("name");
                        if (nameAttribute != null)
                        {
                            var valueElement = settingElement.Descendants("value").FirstOrDefault();
                            if (valueElement != null)
                            {
                                try
                                {
                                    settings.Add(new ConfigurationSetting
                                    {
                                        SettingName = nameAttribute.Value,
                                        SettingValue = valueElement.Value
                                        , SettingType = Smartpoint.Properties.Settings.Default[nameAttribute.Value].GetType().Name.ToLowerInvariant()
                                    });
                                }
                                catch (SettingsPropertyNotFoundException propNotFoundException)
                                {
                                    // A name unknown to Settings.Default is logged and skipped,
                                    // and reading continues with the next element.
                                    Tracing.LogError(propNotFoundException, string.Format("{0} Error reading user settings file", Resources.PLUGINNAME));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any other failure, such as a setting whose current value is null, discards the
                // partial list and returns null.
                settings = null;
                Tracing.LogError(exception, string.Format("{0} Error reading user settings file", Resources.PLUGINNAME));

            }
            return settings;
        }

        /// <summary>
        /// Update user settings file
        /// Returns a value indicating whether the update process has succeeded.
        /// </summary>
        /// <param name="settings">The collection of settings to be updated.</param>
        /// <param name="changedSettings">The settings updated.</param>
        /// <param name="restartSP">A <see cref="bool"/> value indicating if the app needs to be restarted.</param>
        private static bool UpdateSettings(Dictionary<string, object> settings, out List<ConfigurationSetting> changedSettings, out bool restartSP)
        {
            // Both out values are assigned before the try so they are set even on failure; values
            // written before an exception stay in Settings.Default while the result is false.
            restartSP = false;
            changedSettings = new List<ConfigurationSetting>();

            bool result;

            try
            {
                foreach (var setting in settings)
                {

                    // Values are compared by their text, e.g. stored true and new true both give
                    // "True" and are skipped, so unchanged settings never appear in
                    // changedSettings and never trigger a restart.
                    if (Smartpoint.Properties.Settings.Default[setting.Key].ToString() != setting.Value.ToString())
                    {

                        // Other keys are written with no restart. Setting hidedesktop or
                        // usemanagedcommunications to false always requests a restart. Setting
                        // usemanagedcommunications to any other value also requests one, and
                        // hidedesktop requests one only while the stored usemanagedcommunications
                        // is "true". E.g. hidedesktop changing to true while
                        // usemanagedcommunications is false is written with no restart.
                        if (setting.Key.ToLowerInvariant() != "hidedesktop" && setting.Key.ToLowerInvariant() != "usemanagedcommunications")
                        {
                            Smartpoint.Properties.Settings.Default[setting.Key] = setting.Value;
                        }
                        else if (setting.Value.ToString().ToLowerInvariant() == "false")
                        {
                            restartSP = true;
                            Smartpoint.Properties.Settings.Default[setting.Key] = setting.Value;
                        }
                        else
                        {
                            if ((
                                     setting.Key.ToLowerInvariant() == "hidedesktop" &&
                                     Smartpoint.Properties.Settings.Default["usemanagedcommunications"].ToString().ToLowerInvariant() == "true") ||
                                 setting.Key.ToLowerInvariant() == "usemanagedcommunications")
                            {
                                restartSP = true;
                            }
                            Smartpoint.Properties.Settings.Default[setting.Key] = setting.Value;
                        }

                        // SettingType here is the full type name, e.g. "System.Boolean", unlike
                        // the lowercased short name that ReadAllSettings records.
                        changedSettings.Add(new ConfigurationSetting()
                        {
                            SettingName = setting.Key,
                            SettingType = setting.Value.GetType().ToString(),
                            SettingValue = setting.Value.ToString()
                        }
                        );
                    }
                }

                result = true;
            }
            catch (Exception exception)
            {
                result = false;
                Tracing.LogError(exception, string.Format("{0} Error updating user settings", Resources.PLUGINNAME));
            }

            return result;
        }

        /// <summary>
        /// The target type is the runtime type of the current value in Settings.Default, and
        /// numbers are parsed with the current culture. E.g. an int setting with "42" gives 42,
        /// while "abc" (FormatException) or "70000" for a short (OverflowException) is logged and
        /// returns false with value null. Boolean.Parse takes "true" or "False" in any case but not
        /// "1". Types not listed, string among them, keep the raw text.
        /// </summary>
        private static bool ParseSetting(string settingId, string settingValue, out object value)
        {
            bool result = false;
            value = null;
            try
            {
                var type = Smartpoint.Properties.Settings.Default[settingId].GetType();
                if (type == typeof(bool))
                {
                    value = Boolean.Parse(settingValue);
                }
                else if (type == typeof(int))
                {
                    value = Int32.Parse(settingValue);
                }
                else if (type == typeof(uint))
                {
                    value = UInt32.Parse(settingValue);
                }
                else if (type == typeof(short))
                {
                    value = Int16.Parse(settingValue);
                }
                else if (type == typeof(ushort))
                {
                    value = UInt16.Parse(settingValue);
                }
                else if (type == typeof(long))
                {
                    value = Int64.Parse(settingValue);
                }
                else if (type == typeof(ulong))
                {
                    value = UInt64.Parse(settingValue);
                }
                else if (type == typeof(float))
                {
                    value = Single.Parse(settingValue);
                }
                else if (type == typeof(double))
                {
                    value = Double.Parse(settingValue);
                }
                else if (type == typeof(sbyte))
                {
                    value = SByte.Parse(settingValue);
                }
                else
                {
                    value = settingValue;
                }
                result = true;
            }
            catch (Exception exception)
            {
                Tracing.LogError(
                        exception,
                            string.Format(
                                "{0} Error while parsing the setting '{1}'",
                                    Resources.PLUGINNAME,
                                        settingId));

            }

            return result;
        }

        /// <summary>
        /// Loads the user settings file
        /// </summary>
        /// <returns>The settings file if succesful, otherwise null.</returns>
        private XDocument GetSettingsFile()
        {
            XDocument settingsDocument = null;

            try
            {
                // Loads only when user.config exists at the path computed in the constructor; a
                // missing file is logged and gives null, which UpdateSettings treats as nothing to
                // do.
                if (File.Exists(userConfigurationSettingsPath))
                {
                    var settingsxmlFilePath = this.userConfigurationSettingsPath;
                    if (!File.Exists(settingsxmlFilePath))
                    {
                        var executingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        if (executingDirectory != null) { settingsxmlFilePath = Path.Combine(executingDirectory, @"Fenvato.Smartpoint.config"); }
                        else
                        {
                            Tracing.LogWarning(string.Format("{0} Error loading settings file", Resources.PLUGINNAME));
                            return null;
                        }
                    }
                    settingsDocument = XDocument.Load(settingsxmlFilePath);
                }
                else
                {
                    Tracing.LogError(new FileNotFoundException(), string.Format("{0} The user configuration file {1} does not exist", Resources.PLUGINNAME, this.userConfigurationSettingsPath));
                }
            }
            catch (Exception exception)
            {
                // Malformed XML or an unreadable file is logged here, and null is returned.
                Tracing.LogError(exception, string.Format("{0} Error retrieving user's settings file", Resources.PLUGINNAME));
            }

            return settingsDocument;
        }
    }
}
