namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetConfigurationRequest", Namespace="http://schemas.datacontract.org/2004/07/Fenvato.Marketplace.Services.Interface")]
    [System.SerializableAttribute()]
    public class GetConfigurationRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CountryCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HostField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SignOnField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SmartpointVersionField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClientId {
            get {
                return this.ClientIdField;
            }
            set {
                if ((object.ReferenceEquals(this.ClientIdField, value) != true)) {
                    this.ClientIdField = value;
                    this.RaisePropertyChanged("ClientId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CountryCode {
            get {
                return this.CountryCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.CountryCodeField, value) != true)) {
                    this.CountryCodeField = value;
                    this.RaisePropertyChanged("CountryCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Host {
            get {
                return this.HostField;
            }
            set {
                if ((object.ReferenceEquals(this.HostField, value) != true)) {
                    this.HostField = value;
                    this.RaisePropertyChanged("Host");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Pcc {
            get {
                return this.PccField;
            }
            set {
                if ((object.ReferenceEquals(this.PccField, value) != true)) {
                    this.PccField = value;
                    this.RaisePropertyChanged("Pcc");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SignOn {
            get {
                return this.SignOnField;
            }
            set {
                if ((object.ReferenceEquals(this.SignOnField, value) != true)) {
                    this.SignOnField = value;
                    this.RaisePropertyChanged("SignOn");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SmartpointVersion {
            get {
                return this.SmartpointVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.SmartpointVersionField, value) != true)) {
                    this.SmartpointVersionField = value;
                    this.RaisePropertyChanged("SmartpointVersion");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetConfigurationResponse", Namespace="http://schemas.datacontract.org/2004/07/Fenvato.Marketplace.Services.Interface")]
    [System.SerializableAttribute()]
    public class GetConfigurationResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference.ConfigurationSetting> SettingListField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference.ConfigurationSetting> SettingList {
            get {
                return this.SettingListField;
            }
            set {
                if ((object.ReferenceEquals(this.SettingListField, value) != true)) {
                    this.SettingListField = value;
                    this.RaisePropertyChanged("SettingList");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationSetting", Namespace="http://schemas.datacontract.org/2004/07/Fenvato.Marketplace.Services.Interface" +
        "")]
    [System.SerializableAttribute()]
    public class ConfigurationSetting : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SettingNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SettingTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SettingValueField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SettingName {
            get {
                return this.SettingNameField;
            }
            set {
                if ((object.ReferenceEquals(this.SettingNameField, value) != true)) {
                    this.SettingNameField = value;
                    this.RaisePropertyChanged("SettingName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SettingType {
            get {
                return this.SettingTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.SettingTypeField, value) != true)) {
                    this.SettingTypeField = value;
                    this.RaisePropertyChanged("SettingType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SettingValue {
            get {
                return this.SettingValueField;
            }
            set {
                if ((object.ReferenceEquals(this.SettingValueField, value) != true)) {
                    this.SettingValueField = value;
                    this.RaisePropertyChanged("SettingValue");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ConfigurationServiceReference.IConfigurationService")]
    public interface IConfigurationService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/GetConfigurationString", ReplyAction="http://tempuri.org/IConfigurationService/GetConfigurationStringResponse")]
        string GetConfigurationString(string pcc, string clientId, string countryCode, string smartpointVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/GetConfiguration", ReplyAction="http://tempuri.org/IConfigurationService/GetConfigurationResponse")]
        Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference.GetConfigurationResponse GetConfiguration(Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference.GetConfigurationRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ConfigurationServiceClient : System.ServiceModel.ClientBase<Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference.IConfigurationService>, Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference.IConfigurationService {
        
        public ConfigurationServiceClient() {
        }
        
        public ConfigurationServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ConfigurationServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ConfigurationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ConfigurationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetConfigurationString(string pcc, string clientId, string countryCode, string smartpointVersion) {
            return base.Channel.GetConfigurationString(pcc, clientId, countryCode, smartpointVersion);
        }
        
        public Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference.GetConfigurationResponse GetConfiguration(Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.ConfigurationServiceReference.GetConfigurationRequest request) {
            return base.Channel.GetConfiguration(request);
        }
    }
}
