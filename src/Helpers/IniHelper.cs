namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
    using System.Text;

    internal class IniHelper
    {
        /// <summary>
        /// Stores a full path to an .ini file.
        /// </summary>
        string path;

       
        internal IniHelper(string iniPath)
        {
            path = iniPath;
        }

        /// <summary>
        /// writes to an ini file.
        /// </summary>
        internal void IniWriteValue(string section, string key, string value)
        {
            NativeMethods.WritePrivateProfileString(section, key, value, this.path);
        }

        /// <summary>
        /// reads from the ini file.
        /// </summary>
        internal string IniReadValue(string section, string key)
        {
            var temp = new StringBuilder(255);
            // A missing section or key yields an empty string; values longer than 254 characters
            // come back truncated.
            NativeMethods.GetPrivateProfileString(section, key, string.Empty, temp, temp.Capacity, this.path);
            return temp.ToString();
        }
    }
}
