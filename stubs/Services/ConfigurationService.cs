// Replacement of the configuration SOAP service: serves, to a caller whose SOAP headers carry
// a login name and a token that the authentication stand-in issued to it, the settings of each
// entry of configurations.xml whose attributes all match the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference;
using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers;

namespace StandInServices
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ConfigurationService : IConfigurationService, IDisposable
    {
        private readonly IDictionary<string, string> tokens;
        private readonly ServiceHost host;

        /// <param name="tokens">The tokens that the authentication stand-in issued, with their login names.</param>
        public ConfigurationService(string uri, IDictionary<string, string> tokens)
        {
            this.tokens = tokens;
            this.host = new ServiceHost(this, new Uri(uri));
            this.host.AddServiceEndpoint(typeof(IConfigurationService), new BasicHttpBinding(), string.Empty);
            this.host.Open();
        }

        public GetConfigurationResponse GetConfiguration(GetConfigurationRequest request)
        {
            var settings = this.Select(request.Pcc, request.ClientId, request.CountryCode, request.SignOn)
                .Select(s => new ConfigurationSetting
                {
                    SettingName = (string)s.Attribute("name"),
                    SettingType = (string)s.Attribute("type"),
                    SettingValue = (string)s.Attribute("value"),
                }).ToList();
            Console.WriteLine("configuration: {0} setting(s) for {1} at {2}", settings.Count, request.SignOn, request.Pcc);
            return new GetConfigurationResponse { SettingList = settings };
        }

        /// <summary>
        /// The matching settings as lines of name=value.
        /// </summary>
        public string GetConfigurationString(string pcc, string clientId, string countryCode, string smartpointVersion)
        {
            return string.Join(Environment.NewLine, this.Select(pcc, clientId, countryCode, null)
                .Select(s => (string)s.Attribute("name") + "=" + (string)s.Attribute("value")));
        }

        public void Dispose()
        {
            this.host.Close();
        }

        private IEnumerable<XElement> Select(string pcc, string clientId, string countryCode, string signOn)
        {
            var headers = OperationContext.Current.IncomingMessageHeaders;
            var loginIndex = headers.FindHeader("LoginName", ConfigurationHelper.HeaderNamespace);
            var tokenIndex = headers.FindHeader("ServicesToken", ConfigurationHelper.HeaderNamespace);
            string loginName;
            if (loginIndex < 0 || tokenIndex < 0 || !this.tokens.TryGetValue(headers.GetHeader<string>(tokenIndex), out loginName)
                || loginName != headers.GetHeader<string>(loginIndex))
            {
                Console.WriteLine("configuration: refused a call without a token issued to its login name");
                throw new FaultException("The services token was refused.");
            }

            var request = new Dictionary<string, string> { { "pcc", pcc }, { "clientId", clientId }, { "countryCode", countryCode }, { "signOn", signOn } };
            var data = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "configurations.xml"));
            return data.Root.Elements("configuration")
                .Where(entry => entry.Attributes().All(a => request.ContainsKey(a.Name.LocalName) && request[a.Name.LocalName] == a.Value))
                .SelectMany(entry => entry.Elements("setting"));
        }
    }
}
