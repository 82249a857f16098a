namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0" +
        ".0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public override void Upgrade() {
            base.Upgrade();
        }
        
        public override void Save() {
            base.Save();
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.SettingsProviderAttribute(typeof(Fenvato.Smartpoint.Common.IndividualConfigFileSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int ConfigurationUpdateRequestFrequency {
            get {
                return ((int)(this["ConfigurationUpdateRequestFrequency"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(Fenvato.Smartpoint.Common.IndividualConfigFileSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int MaximumRetriesCount {
            get {
                return ((int)(this["MaximumRetriesCount"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("31")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(Fenvato.Smartpoint.Common.IndividualConfigFileSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int DelayToRetry {
            get {
                return ((int)(this["DelayToRetry"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(Fenvato.Smartpoint.Common.IndividualConfigFileSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int InitialMaximumDelayTime {
            get {
                return ((int)(this["InitialMaximumDelayTime"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        [global::System.Configuration.SettingsProviderAttribute(typeof(Fenvato.Smartpoint.Common.IndividualConfigFileSettingsProvider))]
        public bool HideGalileoChanged {
            get {
                return ((bool)(this["HideGalileoChanged"]));
            }
            set {
                this["HideGalileoChanged"] = value;
            }
        }
    }
}
