// Stand-in of the authentication REST service (a sign-in service): answers
// GET <base>/<sign-on as dash-joined ASCII codes>/<pcc>/<host> carrying a Basic Authorization
// header with the user's data and a new services token, and records the token for the
// configuration stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace StandInServices
{
    public class AuthenticationService : HttpStandIn
    {
        private readonly IDictionary<string, string> tokens;

        /// <param name="tokens">Each token issued, with the login name it was issued to.</param>
        public AuthenticationService(string baseUri, IDictionary<string, string> tokens)
            : base(baseUri)
        {
            this.tokens = tokens;
        }

        protected override void Handle(HttpListenerContext context)
        {
            var authorization = context.Request.Headers["Authorization"] ?? string.Empty;
            var segments = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            if (!authorization.StartsWith("Basic ", StringComparison.Ordinal) || segments.Length < 3)
            {
                Console.WriteLine("authentication: refused {0}", context.Request.Url);
                context.Response.StatusCode = 401;
                return;
            }

            var codes = segments[segments.Length - 3].Split('-').Select(byte.Parse).ToArray();
            var loginName = Encoding.ASCII.GetString(codes);
            var token = Guid.NewGuid().ToString();
            this.tokens[token] = loginName;
            var body = JsonConvert.SerializeObject(new
            {
                _MarketplaceUserInfo = new { _LoginName = loginName, _LoginMode = 1 },
                _ServicesToken = token,
            });
            Console.WriteLine("authentication: token for {0} at {1} on {2}", loginName, segments[segments.Length - 2], segments[segments.Length - 1]);
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
