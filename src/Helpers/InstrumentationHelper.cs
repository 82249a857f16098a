/*
 * Gathers one usage record about the plugin and the current host session, writes it as XML, zips
 * it and posts the zip to an instrumentation server whose address comes from a config file beside
 * the assembly. ZipAndSendInstrumentationValues drives the run: it sets the shared static
 * applicationLocation first, and the path helpers and zip step all build paths from it, so they
 * work only after that assignment. Failures are logged rather than thrown, and the zip is removed
 * at the end whether or not the upload worked. The async variant runs the same work on a task.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ionic.Zip;
using Fenvato.Smartpoint.Common;
using Fenvato.Smartpoint.Helpers;
using Fenvato.Smartpoint.Helpers.Core;
using Fenvato.Smartpoint.Helpers.UI;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Properties;
using Environment = System.Environment;

namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
	internal static class InstrumentationHelper
	{
		const string ConfigFilename = "0005.00.ConfigurationServiceClient.config";
		const string ZipFilename = "pending.zip";
        private const string XMLFilename = "values.xml";

		static string applicationLocation;
		static string userNameHashed;

		static string UserNameHashed
		{
			get
			{
				// Computed once and cached; a failure caches an empty string, so the hash is not
				// tried again.
				if (userNameHashed == null)
				{
					try
					{
						var userNameForHash = string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName);
						using (var md5 = MD5.Create())
						{
							var stringBytes = new byte[userNameForHash.Length*2];
                            Buffer.BlockCopy(userNameForHash.ToCharArray(), 0, stringBytes, 0, stringBytes.Length);
							var hashBytes = md5.ComputeHash(stringBytes);
							userNameHashed = Convert.ToBase64String(hashBytes);
						}
					}
					catch 
                    {
						userNameHashed = string.Empty;
					}
				}
				return userNameHashed;
			}
		}

		public static void ZipAndSendInstrumentationValues(GdConnection connection, HostPlugin plugin)
		{
            try
            {
                // If LocalAppDataFolder returns null, reading FullName throws here and the catch
                // below logs it before any file is touched.
                applicationLocation = Path.Combine(LocalAppDataFolder.FullName, "0005.00.ConfigurationServiceClient");
                Directory.CreateDirectory(applicationLocation);

                // An old values.xml is removed before a new one is written, since the zip step
                // takes every .xml file in the folder.
                if (File.Exists(GetXMLFilePath()))
                {
                    File.Delete(GetXMLFilePath());
                }

                GenerateXMLFile(connection, plugin);
                GenerateZipFile();

                var doc = XDocument.Load(GetConfigFilePath());
                // The config must hold configuration/InstrumentationServerUri with a uri
                // attribute; a missing element throws here, is logged by the catch, and nothing is
                // sent.
                var uploadFileUrl = doc.Element("configuration").Element("InstrumentationServerUri").Attribute("uri").Value;

                Tracing.LogInformation(String.Format("{0} instrumentation: Begin upload to {1}", Resources.PLUGINNAME, uploadFileUrl));
                if (UploadData(uploadFileUrl))
                {
                    Tracing.LogInformation(String.Format("{0} Instrumentation: Data uploaded", Resources.PLUGINNAME));
                }
                else
                {
                    Tracing.LogInformation(String.Format("{0} Instrumentation: Data could not be uploaded", Resources.PLUGINNAME));
                }
            }
            catch (Exception exception)
            {
                Tracing.LogError(exception, String.Format("{0} Instrumentation: Error running ZipAndSendInstrumentationValues()", Resources.PLUGINNAME));
            }
            finally
            {
                // applicationLocation is still null when the data folder could not be found.
                if (applicationLocation != null)
                {
                    DeleteZipFile();
                }
            }
		}

        public static Task ZipAndSendInstrumentationValuesAsync(GdConnection connection, HostPlugin plugin)
        {
            // Starts the run on a task and returns at once; the caller can wait on the task to
            // learn when upload and cleanup are over.
            return Task.Factory.StartNew(() => ZipAndSendInstrumentationValues(connection, plugin));
        }

	    private static void GenerateXMLFile(GdConnection connection, HostPlugin plugin)
	    {
            // clientid is empty when there is no connection, but son, gtid and pcc are read from
            // the current terminal control whatever connection is passed, so that control has to
            // be present.
            var clientId = connection != null ? connection.ConnectionName.ClientId : string.Empty;
	        var xDocumentSmartPointValues = new XDocument();
            var tpInstrumentationElement = new XElement("tp.instrumentation", new XElement("counters"), new XElement("values"));
            xDocumentSmartPointValues.Add(tpInstrumentationElement);
            // One counter record with an update from 0 to 1; the 'u' pattern yyyy-MM-dd HH:mm:ssZ
            // is applied to local time.
            var counterElement = new XElement("counter", new XAttribute("name", "CONFIGURATIONSETTINGSPLUGIN")
                                                       , new XAttribute("owner", GetOwner(plugin))
                                                       , new XElement("update", new XAttribute("from", 0)
                                                                              , new XAttribute("to", 1)
                                                                              , new XAttribute("when", DateTime.Now.ToString("u"))
                                                                              , new XElement("header", new XAttribute("clientid", clientId)
                                                                                                     , new XAttribute("gdv", GalileoDesktopHelper.GetInstalledGalileoDesktopVersion())
                                                                                                     , new XAttribute("spv", GetInstalledSmartPointVersion())
                                                                                                     , new XAttribute("son", UIHelper.Instance.CurrentTEControl.Connection.HostUserSettings.CurrentSession.ActiveArea.SignOnIdentifier)
                                                                                                     , new XAttribute("gtid", CoreHelper.Instance.GetGtidInformation(UIHelper.Instance.CurrentTEControl).Gtid)
                                                                                                     , new XAttribute("pcc", UIHelper.Instance.CurrentTEControl.Connection.HostUserSettings.CurrentPcc)
                                                                              )
                                                       )
                                              );

            tpInstrumentationElement.Element("counters").Add(counterElement);

            xDocumentSmartPointValues.Save(GetXMLFilePath());
	    }

	    private static string GetOwner(HostPlugin plugin)
		{
			// Takes the first custom attribute on the plugin's type and formats its Guid as 32 hex
			// digits with no hyphens; a type with no attributes gets Guid.Empty in the same form.
			var attribute = (SmartPointPluginAttribute)plugin.GetType().GetCustomAttributes(true).FirstOrDefault();
            if (attribute == null)
				return Guid.Empty.ToString("N");
			else
				return attribute.Guid.ToString("N");
		}

		private static string GetInstalledSmartPointVersion()
		{
			Version assemblyVersion; 
			var assembly = Assembly.GetExecutingAssembly();
			var assemblyName = assembly.GetName();
			assemblyVersion = assemblyName.Version;
			// A non-empty registry Version string replaces the assembly version, and Preview mode
			// reads a separate key. A value such as 4.2.1 gives 4.2.1; a string that is not a
			// version makes the Version constructor throw, which the outer catch logs.
			var registryKey = UserSettingsHandler.Instance.IsPreview
			                  	? Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Fenvato\Smartpoint.Preview")
			                  	: Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Fenvato\Smartpoint");

			if (registryKey != null)
			{
				string regValueVersion = (string)registryKey.GetValue("Version");
				if (!String.IsNullOrEmpty(regValueVersion))
				{
					assemblyVersion = new Version(regValueVersion);
				}
				registryKey.Close();
			}
			return assemblyVersion.ToString();
		}

        private static void GenerateZipFile()
		{
			using (var zipFile = new ZipFile(GetZipFilePath()))
			{
	            // Every .xml file in the folder is placed at the root of the archive.
	            zipFile.AddFiles(Directory.GetFiles(applicationLocation,"*.xml"), @"\");
	            zipFile.Save();
			}
		}

		static bool UploadData(string postUri)
		{
			try
			{
				// The zip is streamed in 1024-byte reads, so a 2500-byte file goes out as 1024,
				// 1024 and 452 bytes. Only a 200 status counts as success; a WebException or any
				// other error is logged and false is returned.
				var request = (HttpWebRequest) HttpWebRequest.Create(postUri);
				request.Accept = "text/html";
				request.Method = "POST";

				using (var sendingFileStream = File.OpenRead(GetZipFilePath()))
				{
					using (var requestStream = request.GetRequestStream())
					{
						var buffer = new byte[1024];
						var bytesRead = 0;
						while ((bytesRead = sendingFileStream.Read(buffer, 0, buffer.Length)) > 0)
						{
							requestStream.Write(buffer, 0, bytesRead);
						}
					}
				}

				using (var response = request.GetResponse() as HttpWebResponse)
				{
					return response != null && response.StatusCode == HttpStatusCode.OK;
				}
			}
			catch (Exception exception)
			{
				Tracing.LogError(exception, string.Format("{0} Error while attempting to upload data from .zip to instrumentation service", Resources.PLUGINNAME));
			}

			return false;
		}

		static DirectoryInfo LocalAppDataFolder
		{
			get
			{
				// Built from roaming ApplicationData plus Fenvato, or Fenvato.Preview in Preview
				// mode; returns null when the folder cannot be created.
				var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + (UserSettingsHandler.Instance.IsPreview ? @"\Fenvato.Preview" : @"\Fenvato");
				var folder = new DirectoryInfo(localAppData);

				if (!folder.Exists)
				{
					try
					{
						folder.Create();
					}
					catch
                    {
						return null;
					}
				}

				return folder;
			}
		}

		static string GetConfigFilePath()
		{
			// Resolved beside the executing assembly, not in the data folder.
			return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ConfigFilename);
		}

		static string GetZipFilePath()
		{
            return Path.Combine(applicationLocation, ZipFilename);
		}
        
        static string GetXMLFilePath()
        {
            return Path.Combine(applicationLocation, XMLFilename);
        }

        static void DeleteXMLFile()
        {
            // Removes every .xml file in the data folder, not only values.xml.
            var fileNames = Directory.GetFiles(applicationLocation, "*.xml");
            foreach (string fileName in fileNames)
            {
                File.Delete(fileName);
            }
        }

		static void DeleteZipFile()
		{
            Tracing.LogInformation(String.Format("{0} Instrumentation: Start deleting zip file.", Resources.PLUGINNAME));
            // Deleting only when the file exists lets this finish without error when the run
            // failed before the zip was made.
            if (File.Exists(GetZipFilePath()))
            {
                File.Delete(GetZipFilePath());
            }
            Tracing.LogInformation(String.Format("{0} Instrumentation: Deleting process succesfully ended.", Resources.PLUGINNAME));
		}
    }
}
