// Base of the stand-in services that answer plain HTTP: listens at a prefix and hands each
// request to the service on a thread of its own.
using System;
using System.Net;
using System.Threading;

namespace StandInServices
{
    public abstract class HttpStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        protected HttpStandIn(string prefix)
        {
            this.listener.Prefixes.Add(prefix);
            this.listener.Start();
            new Thread(this.Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        protected abstract void Handle(HttpListenerContext context);

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    this.Handle(context);
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception);
                    context.Response.StatusCode = 500;
                }

                context.Response.Close();
            }
        }
    }
}
