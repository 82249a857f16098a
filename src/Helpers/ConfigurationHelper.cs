/*
 * Builds clients of the configuration service. It reads the service address from an XML file
 * beside the plug-in's assembly, creates a client over a BasicHttpBinding at that address, and
 * attaches a nested behavior that also acts as a client message inspector. Through that inspector,
 * every outgoing request carries the login name and the services token as SOAP headers in
 * HeaderNamespace. ConfigurationService.Select looks these headers up by the same names and
 * namespace, so renaming either side makes every call fail.
 */
namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
    using System.IO;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.Xml.Linq;
    using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference;

    /// <summary>
    /// Creates clients of the configuration service at the address in the plugin's config file.
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Namespace of the SOAP headers that carry the caller's login name and services token.
        /// </summary>
        public const string HeaderNamespace = "http://schemas.fenvato.com/configuration";

        private const string ConfigFilename = "0005.00.ConfigurationServiceClient.config";

        /// <summary>
        /// Gets a client that sends the login name and the services token as SOAP headers on every call.
        /// </summary>
        public static ConfigurationServiceClient GetConfigurationServiceClient(string loginName, string servicesToken)
        {
            // The file is read again on every call, from the folder of the executing assembly (the
            // plug-in's DLL, not the host's executable). It must hold
            // configuration/ConfigurationServiceUri with a uri attribute; a missing file throws,
            // and a missing element or attribute throws a NullReferenceException.
            var configFile = XDocument.Load(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ConfigFilename));
            var uri = configFile.Element("configuration").Element("ConfigurationServiceUri").Attribute("uri").Value;
            var client = new ConfigurationServiceClient(new BasicHttpBinding(), new EndpointAddress(uri));
            // WCF applies endpoint behaviors when the client opens, so the behavior must be added
            // here, before the first call.
            client.Endpoint.Behaviors.Add(new CredentialHeadersBehavior(loginName, servicesToken));
            return client;
        }

        /// <summary>
        /// Each client gets its own instance holding one login name and one token.
        /// ApplyClientBehavior registers the same object as the client's message inspector.
        /// </summary>
        private class CredentialHeadersBehavior : IEndpointBehavior, IClientMessageInspector
        {
            private readonly string loginName;
            private readonly string servicesToken;

            public CredentialHeadersBehavior(string loginName, string servicesToken)
            {
                this.loginName = loginName;
                this.servicesToken = servicesToken;
            }

            /// <summary>
            /// Runs before each request, so every call carries both headers. It returns null
            /// because AfterReceiveReply needs no correlation state.
            /// </summary>
            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                request.Headers.Add(MessageHeader.CreateHeader("LoginName", HeaderNamespace, this.loginName));
                request.Headers.Add(MessageHeader.CreateHeader("ServicesToken", HeaderNamespace, this.servicesToken));
                return null;
            }

            /// <summary>
            /// Replies are left unchanged.
            /// </summary>
            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }

            /// <summary>
            /// Called by WCF once, when the client opens.
            /// </summary>
            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
                clientRuntime.MessageInspectors.Add(this);
            }

            /// <summary>
            /// The remaining members are required by IEndpointBehavior and do nothing. Dispatch
            /// behavior only applies on a service, and there is nothing to validate.
            /// </summary>
            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }
    }
}
