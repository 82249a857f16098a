// Starts the stand-in services at the addresses in the plug-in's config file and keeps them
// running until the end of standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Xml.Linq;

namespace StandInServices
{
    public sealed class Program : IDisposable
    {
        private readonly IDisposable[] services;

        /// <summary>
        /// Starts the authentication, configuration and upload stand-ins, the first two sharing
        /// the tokens issued; uploads are kept in the folder given.
        /// </summary>
        public Program(string uploadFolder)
        {
            var tokens = new ConcurrentDictionary<string, string>();
            this.services = new IDisposable[]
            {
                new AuthenticationService(Address("AuthenticationRequestRequestBaseUri", "url"), tokens),
                new ConfigurationService(Address("ConfigurationServiceUri", "uri"), tokens),
                new InstrumentationService(Address("InstrumentationServerUri", "uri"), uploadFolder),
            };
        }

        public static int Main(string[] args)
        {
            using (new Program(args.Length > 0 ? args[0] : "uploads"))
            {
                Console.WriteLine("Stand-in services running; end of input stops them.");
                while (Console.ReadLine() != null)
                {
                }
            }

            return 0;
        }

        /// <summary>
        /// An address from the plug-in's config file beside this assembly.
        /// </summary>
        public static string Address(string element, string attribute)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "0005.00.ConfigurationServiceClient.config");
            return XDocument.Load(file).Root.Element(element).Attribute(attribute).Value;
        }

        public void Dispose()
        {
            foreach (var service in this.services)
            {
                service.Dispose();
            }
        }
    }
}
