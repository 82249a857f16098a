// Stand-in of the host's SDK (Fenvato.Smartpoint.Helpers): tracing, the host's events and general
// storage, the terminal's pre-send, and the UI helper, with only what the plug-in uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Fenvato.Smartpoint.Common;
using Fenvato.Smartpoint.Controls;

namespace Fenvato.Smartpoint.Helpers
{
    /// <summary>
    /// Writes one line a call to the console.
    /// </summary>
    public static class Tracing
    {
        public static void LogInformation(string message)
        {
            Console.WriteLine("[Information] " + message);
        }

        public static void LogVerbose(string message)
        {
            Console.WriteLine("[Verbose] " + message);
        }

        public static void LogWarning(string message)
        {
            Console.WriteLine("[Warning] " + message);
        }

        public static void LogError(Exception exception, string message)
        {
            Console.WriteLine("[Error] " + message + ": " + exception);
        }
    }
}

namespace Fenvato.Smartpoint.Helpers.Core
{
    public class CoreHelperEventArgs : EventArgs
    {
    }

    public class GtidInformation
    {
        public string Gtid { get; set; }
    }

    /// <summary>
    /// The host's events, general storage and terminal communication.
    /// </summary>
    public class CoreHelper
    {
        private static readonly CoreHelper instance = new CoreHelper();

        private CoreHelper()
        {
            this.GeneralStorage = new Dictionary<string, object>();
            this.TerminalCommunication = new TerminalCommunication();
        }

        public event EventHandler<CoreHelperEventArgs> OnSmartpointReady;

        public event EventHandler<CoreHelperEventArgs> OnUserSignedOn;

        public event EventHandler<CoreHelperEventArgs> OnSmartpointClose;

        public static CoreHelper Instance
        {
            get { return instance; }
        }

        public Dictionary<string, object> GeneralStorage { get; private set; }

        public TerminalCommunication TerminalCommunication { get; private set; }

        public void StoreValueInGeneralStorage(string key, object value)
        {
            this.GeneralStorage[key] = value;
        }

        public GtidInformation GetGtidInformation(TEControl control)
        {
            return new GtidInformation { Gtid = control.Gtid };
        }

        public void RaiseSmartpointReady()
        {
            this.OnSmartpointReady?.Invoke(this, new CoreHelperEventArgs());
        }

        public void RaiseUserSignedOn()
        {
            this.OnUserSignedOn?.Invoke(this, new CoreHelperEventArgs());
        }

        public void RaiseSmartpointClose()
        {
            this.OnSmartpointClose?.Invoke(this, new CoreHelperEventArgs());
        }
    }

    /// <summary>
    /// Passes each terminal entry through the pre-send handlers before the host sends it.
    /// </summary>
    public class TerminalCommunication
    {
        public event EventHandler<TerminalEventArgs> OnTerminalPreSend;

        public TerminalEventArgs PreSend(TEControl control, string entry)
        {
            var args = new TerminalEventArgs(control, entry);
            this.OnTerminalPreSend?.Invoke(this, args);
            return args;
        }
    }
}

namespace Fenvato.Smartpoint.Helpers.UI
{
    /// <summary>
    /// The current terminal control and the host's open windows.
    /// </summary>
    public class UIHelper
    {
        private static readonly UIHelper instance = new UIHelper();

        public static UIHelper Instance
        {
            get { return instance; }
        }

        public TEControl CurrentTEControl { get; set; }

        /// <summary>
        /// The host's windows that the application has open.
        /// </summary>
        public IEnumerable<SmartWindow> SmartpointWindows
        {
            get { return Application.Current.Windows.OfType<SmartWindow>(); }
        }

        public void ShowMessageInTerminal(string message, TEControl control)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// The stand-in keeps no window locations.
        /// </summary>
        public void SaveWindowLocations(string name, ISmartTerminalWindow window)
        {
        }

        /// <summary>
        /// The stand-in holds no lock file.
        /// </summary>
        public void DeleteFileLock()
        {
        }

        /// <summary>
        /// The stand-in's terminal control lies in no window.
        /// </summary>
        public Window GetParentWindow(TEControl control)
        {
            return null;
        }

        public Window GetOwnerWindow(Window window)
        {
            return window.Owner;
        }
    }

    public static class VisualTreeExtensions
    {
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    yield return (T)child;
                }

                foreach (var descendant in FindVisualChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
