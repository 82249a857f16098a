/*
 * Declares platform calls for reading and writing values in INI-style profile files through
 * kernel32, and for showing or hiding a window through user32. The profile functions marshal
 * strings as ANSI.
 */
namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Helpers
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Platform calls to kernel32 and user32.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Commands for ShowWindow.
        /// </summary>
        internal enum ShowWindowCommands
        {
            Hide = 0
        }

        /// <summary>
        /// Returns the number of characters copied into returnedValue, without the terminating
        /// null. The size argument must not exceed the builder's capacity.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        internal static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnedValue, int size, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);

        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ShowWindow(IntPtr windowHandle, ShowWindowCommands command);
    }
}
