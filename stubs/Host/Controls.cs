// Stand-in of the host's SDK (Fenvato.Smartpoint.Controls): the terminal control that the host
// sets up, and plain subclasses of the WPF classes for the host's windows and views.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Fenvato.Smartpoint.Controls
{
    using Fenvato.Smartpoint.Common;

    /// <summary>
    /// The terminal control, with the values that the host sets on it.
    /// </summary>
    public class TEControl : DispatcherObject
    {
        public TEControl()
        {
            this.Connection = new Connection();
            this.SmartTerminalWindow = new SmartTerminalWindow();
        }

        public Connection Connection { get; private set; }

        public ISmartTerminalWindow SmartTerminalWindow { get; set; }

        public string Gtid { get; set; }
    }

    public class Connection
    {
        public Connection()
        {
            this.HostUserSettings = new HostUserSettings();
        }

        /// <summary>
        /// A GdConnection for a terminal connected to the reservation system.
        /// </summary>
        public object ConnectionType { get; set; }

        public HostUserSettings HostUserSettings { get; private set; }
    }

    public class HostUserSettings
    {
        public HostUserSettings()
        {
            this.CurrentSession = new Session();
            this.LocalCity = new City();
        }

        public Session CurrentSession { get; private set; }

        public City LocalCity { get; private set; }

        public string CurrentPcc { get; set; }
    }

    public class Session
    {
        public Session()
        {
            this.ActiveArea = new ActiveArea();
        }

        public ActiveArea ActiveArea { get; private set; }
    }

    public class ActiveArea
    {
        public string SignOnIdentifier { get; set; }
    }

    public class City
    {
        public string CountryCode { get; set; }
    }

    /// <summary>
    /// A window of the host, known by its id.
    /// </summary>
    public class SmartWindow : Window
    {
        public string SmartWindowID { get; set; }
    }

    public class MessageBoxWindow : Window
    {
        public bool IsMessageSelectable { get; set; }

        public string Message { get; set; }

        public MessageBoxButton ButtonType { get; set; }

        public string Caption { get; set; }

        public MessageBoxImage ImageType { get; set; }
    }
}

namespace Fenvato.Smartpoint.Controls.Views
{
    /// <summary>
    /// The host's settings view.
    /// </summary>
    public class AppSettings : UserControl
    {
    }
}
