// Replacement of the instrumentation server: keeps the body of each POST as a numbered .zip
// in its upload folder and answers 200.
using System;
using System.IO;
using System.Net;

namespace StandInServices
{
    public class InstrumentationService : HttpStandIn
    {
        private readonly string folder;

        public InstrumentationService(string uri, string folder)
            : base(uri)
        {
            this.folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(this.folder);
            Console.WriteLine("instrumentation: uploads go to {0}", this.folder);
        }

        protected override void Handle(HttpListenerContext context)
        {
            var path = Path.Combine(this.folder, (Directory.GetFiles(this.folder, "*.zip").Length + 1) + ".zip");
            using (var file = File.Create(path + ".part"))
            {
                context.Request.InputStream.CopyTo(file);
            }

            File.Move(path + ".part", path);

            Console.WriteLine("instrumentation: received {0}", path);
        }
    }
}
