// The host's part, and no more: sets up the terminal, writes the host's user settings on the
// first start, loads the plug-in, raises the host's events and relays the entries typed.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Fenvato.Smartpoint.Common;
using Fenvato.Smartpoint.Controls;
using Fenvato.Smartpoint.Helpers.Core;
using Fenvato.Smartpoint.Helpers.UI;
using Fenvato.Smartpoint.Properties;

internal static class Program
{
    /// <summary>
    /// Returns 2 on too few arguments, and 0 once standard input ends. The terminal is configured
    /// and made current before the plug-in runs, and the host's events are raised only after
    /// Execute. As a result, handlers that a plug-in attaches in Execute receive every event.
    /// </summary>
    private static int Main(string[] args)
    {
        // The arguments are sign-on, PCC, country code, client id and GDS, in that order; any
        // beyond the fifth are ignored.
        if (args.Length < 5)
        {
            Console.Error.WriteLine("usage: Example.exe SIGNON PCC COUNTRYCODE CLIENTID GDS");
            return 2;
        }

        var connection = new GdConnection();
        connection.ConnectionName.ClientId = args[3];
        connection.ConnectionName.Gds = args[4];
        var terminal = new TEControl { Gtid = Environment.MachineName.ToUpperInvariant() };
        terminal.Connection.ConnectionType = connection;
        terminal.Connection.HostUserSettings.CurrentSession.ActiveArea.SignOnIdentifier = args[0];
        terminal.Connection.HostUserSettings.CurrentPcc = args[1];
        terminal.Connection.HostUserSettings.LocalCity.CountryCode = args[2];
        UIHelper.Instance.CurrentTEControl = terminal;

        // This is the file the settings provider writes for Settings. The group
        // Fenvato.Smartpoint.Properties.Settings loses its last two parts, giving the folder
        // Fenvato.Smartpoint.
        var userConfig = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fenvato", "Fenvato.Smartpoint", "user.config");
        Console.WriteLine("Host user settings: " + userConfig);
        foreach (SettingsProperty property in Settings.Default.Properties)
        {
            Console.WriteLine("  {0} = {1}", property.Name, Settings.Default[property.Name]);
        }

        // Saves only on the first start, when no file exists yet, so the values just loaded (the
        // defaults) are written. Later starts keep whatever the file holds.
        if (!File.Exists(userConfig))
        {
            Settings.Default.Save();
        }

        // Every public, concrete HostPlugin type in the assembly is created through its
        // parameterless constructor and executed in turn. A type without such a constructor
        // throws.
        var plugins = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "0005.00.ConfigurationServiceClient.dll"))
            .GetExportedTypes().Where(t => t.IsPublic && !t.IsAbstract && typeof(HostPlugin).IsAssignableFrom(t));
        foreach (var type in plugins)
        {
            ((HostPlugin)Activator.CreateInstance(type)).Execute();
        }

        CoreHelper.Instance.RaiseSmartpointReady();
        CoreHelper.Instance.RaiseUserSignedOn();
        terminal.SmartTerminalWindow.ShowReady();
        string line;
        // Reads until end of input. Each line passes through the pre-send handlers, which may
        // change the entry or set Handled. Only unhandled entries are echoed, in their possibly
        // changed form, and followed by a new prompt.
        while ((line = Console.ReadLine()) != null)
        {
            var entry = CoreHelper.Instance.TerminalCommunication.PreSend(terminal, line);
            if (!entry.Handled)
            {
                Console.WriteLine(entry.TerminalEntry);
                terminal.SmartTerminalWindow.ShowReady();
            }
        }

        // Raised once, after input ends.
        CoreHelper.Instance.RaiseSmartpointClose();
        return 0;
    }
}
