namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
    using System;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Fenvato.Smartpoint.Helpers;
    using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference;
    using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Properties;

    /// <summary>
    /// Method that helps calling the authentication service to receive the user information.
    /// </summary>
    public class AuthenticationHelper
    {
        private const string ConfigFilename = "0005.00.ConfigurationServiceClient.config";
        private const string randomSalt = "<HASH-SALT>";

        /// <summary>
        /// Method that calls the AuthenticationRESTService to check if there is a new version
        /// of the program and get the isTest and isTraining values.
        /// </summary>
        /// <param name="signon">The SignOn</param>
        /// <param name="pcc">The PCC</param>
        /// <param name="host">The Host</param>
        /// <returns>A MarketplaceUserData object</returns>
        public static MarketplaceUserData GetAuthenticationWebClient(string signon, string pcc, string host)
        {
            using (WebClient wc = new WebClient())
            {
                wc.Encoding = System.Text.Encoding.UTF8;
                // The sign-on is sent as its ASCII byte values joined by hyphens, and this same
                // encoded value feeds both the hash and the request path, so the two always agree.
                string newSignOn = EncodeSignOnToASCII(signon);
                // Changing these inputs or their order changes the Authorization header value for
                // the same user.
                string md5Result = HostInfoHashGenerator.GetMD5Hash(newSignOn, pcc, host, randomSalt);
                wc.Headers.Add(HttpRequestHeader.Authorization, "Basic " + md5Result);
                // No separator is added before this path, so the configured url must end with its
                // own; e.g. sign-on "AB", pcc "X1", host "1G" gives "65-66/X1/1G".
                string userInfo = string.Format("{0}/{1}/{2}", newSignOn, pcc, host);

                // The file is read on every call; a missing element or url attribute throws rather
                // than yielding an empty endpoint.
                XDocument configFile = XDocument.Load(GetConfigFilePath());

                // Obtains the authentication service endpoint in the config file
                string authenticationUrl = configFile.Element("configuration").Element("AuthenticationRequestRequestBaseUri").Attribute("url").Value;
                Tracing.LogInformation(String.Format("{0} Authentication service endpoint: {1}", Resources.PLUGINNAME, authenticationUrl));
                string response = wc.DownloadString(authenticationUrl + userInfo);

                JsonDataAccess<MarketplaceUserData> da = new JsonDataAccess<MarketplaceUserData>();
                // Drops the underscore after every quote, so a key "_ServicesToken" binds to
                // ServicesToken; it also applies to string values that begin with an underscore.
                response = Regex.Replace(response, "\"_", "\"", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
                return da.DeserializeObject(response);
            }
        }

        /// <summary>
        /// Encodes the sign on to an ASCII value.
        /// </summary>
        /// <param name="signOn">The sign on as string.</param>
        /// <returns>The signon value in ASCII format.</returns>
        private static string EncodeSignOnToASCII(string signOn)
        {
            // Encoding.ASCII turns characters above 127 into '?' (63), and a null sign-on throws
            // ArgumentNullException. An empty sign-on yields an empty result.
            byte[] encodedSignOn = Encoding.ASCII.GetBytes(signOn);
            string hashedSignOn = string.Empty;
            foreach (byte b in encodedSignOn)
            {
                // The first byte gets no leading hyphen, e.g. "AB" becomes "65-66".
                if (string.IsNullOrEmpty(hashedSignOn))
                {
                    hashedSignOn = hashedSignOn + b;
                }
                else
                {
                    hashedSignOn = hashedSignOn + "-" + b;
                }
            }

            return hashedSignOn;
        }

        /// <summary>
        /// Gets the configuration file path.
        /// </summary>
        /// <returns>The configuration file path as a string.</returns>
        private static string GetConfigFilePath()
        {
            // gets the current assembly.
            string currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The path is resolved next to the executing assembly, not the process working
            // directory.
            string configFilePath = Path.Combine(currentPath, ConfigFilename);
            return configFilePath;
        }
    }
}
