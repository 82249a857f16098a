// Stand-in of the host's SDK (Fenvato.Smartpoint.Common): the plug-in attribute and base class,
// the terminal's event data and connection, and the settings provider, with only what the plug-in uses.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Fenvato.Smartpoint.Controls;

namespace Fenvato.Smartpoint.Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SmartPointPluginAttribute : Attribute
    {
        public string Id { get; set; }

        public string Organisation { get; set; }

        public string Developer { get; set; }

        public string Company { get; set; }

        public string Description { get; set; }

        public Guid Guid
        {
            get { return new Guid(this.Id); }
        }
    }

    /// <summary>
    /// A plug-in that the host loads and starts with Execute.
    /// </summary>
    public abstract class HostPlugin
    {
        public abstract void Execute();
    }

    /// <summary>
    /// An entry on its way from the terminal to the host; a handler may change or handle it.
    /// </summary>
    public class TerminalEventArgs : EventArgs
    {
        public TerminalEventArgs(TEControl control, string entry)
        {
            this.TEControl = control;
            this.TerminalEntry = entry;
        }

        public TEControl TEControl { get; private set; }

        public string TerminalEntry { get; set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// The terminal's connection to the reservation system.
    /// </summary>
    public class GdConnection
    {
        public GdConnection()
        {
            this.ConnectionName = new ConnectionName();
        }

        public ConnectionName ConnectionName { get; private set; }
    }

    public class ConnectionName
    {
        public string ClientId { get; set; }

        public string Gds { get; set; }
    }

    public interface ISmartTerminalWindow
    {
        void ShowReady();
    }

    /// <summary>
    /// The terminal window: shows the ready prompt on the console.
    /// </summary>
    public class SmartTerminalWindow : ISmartTerminalWindow
    {
        public void ShowReady()
        {
            Console.WriteLine(">");
        }
    }

    /// <summary>
    /// Keeps the user settings of a settings class in
    /// ApplicationData\Fenvato\(namespace of the class without its last part)\user.config.
    /// </summary>
    public class IndividualConfigFileSettingsProvider : SettingsProvider
    {
        public override string ApplicationName
        {
            get { return "Fenvato"; }
            set { }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name ?? this.GetType().Name, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var group = (string)context["GroupName"];
            var path = GetUserConfigPath(group);
            var section = File.Exists(path) ? XDocument.Load(path).Root.Element("userSettings")?.Element(group) : null;
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                var value = new SettingsPropertyValue(property);
                var stored = section?.Elements("setting").FirstOrDefault(s => (string)s.Attribute("name") == property.Name);
                value.SerializedValue = stored != null ? stored.Element("value").Value : property.DefaultValue;
                value.IsDirty = false;
                values.Add(value);
            }

            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            var group = (string)context["GroupName"];
            var path = GetUserConfigPath(group);
            var document = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("configuration"));
            var userSettings = document.Root.Element("userSettings") ?? new XElement("userSettings");
            var section = userSettings.Element(group) ?? new XElement(group);
            foreach (SettingsPropertyValue value in collection)
            {
                if (value.Property.Attributes[typeof(UserScopedSettingAttribute)] == null)
                {
                    continue;
                }

                section.Elements("setting").Where(s => (string)s.Attribute("name") == value.Name).Remove();
                section.Add(new XElement(
                    "setting",
                    new XAttribute("name", value.Name),
                    new XAttribute("serializeAs", value.Property.SerializeAs),
                    new XElement("value", value.SerializedValue)));
            }

            if (section.Parent == null)
            {
                userSettings.Add(section);
            }

            if (userSettings.Parent == null)
            {
                document.Root.Add(userSettings);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            document.Save(path);
        }

        private static string GetUserConfigPath(string group)
        {
            var folder = group.Substring(0, group.LastIndexOf('.'));
            folder = folder.Substring(0, folder.LastIndexOf('.'));
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fenvato", folder, "user.config");
        }
    }
}
