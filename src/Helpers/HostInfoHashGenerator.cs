namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Hashes the host information that identifies a caller to the authentication service.
    /// </summary>
    public static class HostInfoHashGenerator
    {
        /// <summary>
        /// Gets the MD5 hash of the sign-on, PCC, host and salt, as lowercase hex digits.
        /// </summary>
        public static string GetMD5Hash(string signOn, string pcc, string host, string salt)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(signOn + pcc + host + salt));
                var result = new StringBuilder();
                foreach (var b in hash)
                {
                    result.Append(b.ToString("x2"));
                }

                return result.ToString();
            }
        }
    }
}
