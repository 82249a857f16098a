namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MarketplaceUserInfo", Namespace="http://schemas.datacontract.org/2004/07/Fenvato.Marketplace.Services.Interfac" +
        "e.Authentication")]
    public partial class MarketplaceUserInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime LoginDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.LoginModes LoginModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LoginNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid OrganisationIdField;
        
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
        public System.DateTime LoginDate {
            get {
                return this.LoginDateField;
            }
            set {
                if ((this.LoginDateField.Equals(value) != true)) {
                    this.LoginDateField = value;
                    this.RaisePropertyChanged("LoginDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.LoginModes LoginMode {
            get {
                return this.LoginModeField;
            }
            set {
                if ((this.LoginModeField.Equals(value) != true)) {
                    this.LoginModeField = value;
                    this.RaisePropertyChanged("LoginMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoginName {
            get {
                return this.LoginNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LoginNameField, value) != true)) {
                    this.LoginNameField = value;
                    this.RaisePropertyChanged("LoginName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid OrganisationId {
            get {
                return this.OrganisationIdField;
            }
            set {
                if ((this.OrganisationIdField.Equals(value) != true)) {
                    this.OrganisationIdField = value;
                    this.RaisePropertyChanged("OrganisationId");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="MarketplaceUserData", Namespace="http://schemas.datacontract.org/2004/07/Fenvato.Marketplace.Services.Interfac" +
        "e.Authentication")]
    [System.SerializableAttribute()]
    public partial class MarketplaceUserData : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserInfo MarketplaceUserInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ServicesTokenField;
        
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
        public Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserInfo MarketplaceUserInfo {
            get {
                return this.MarketplaceUserInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.MarketplaceUserInfoField, value) != true)) {
                    this.MarketplaceUserInfoField = value;
                    this.RaisePropertyChanged("MarketplaceUserInfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ServicesToken {
            get {
                return this.ServicesTokenField;
            }
            set {
                if ((object.ReferenceEquals(this.ServicesTokenField, value) != true)) {
                    this.ServicesTokenField = value;
                    this.RaisePropertyChanged("ServicesToken");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoginModes", Namespace="http://schemas.datacontract.org/2004/07/Fenvato.Marketplace.Services.Interfac" +
        "e.Authentication")]
    public enum LoginModes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Marketplace = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Host = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fenvato = 2,
    }
}

namespace Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference {
    using Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AuthenticationServiceReference.IAuthenticationService")]
    public interface IAuthenticationService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticationService/ValidateUser", ReplyAction="http://tempuri.org/IAuthenticationService/ValidateUserResponse")]
        Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserData ValidateUser(string userId, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticationService/ValidateHostUser", ReplyAction="http://tempuri.org/IAuthenticationService/ValidateHostUserResponse")]
        Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserData ValidateHostUser(out string errorMessage, string signOn, string pcc, string host);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticationService/ValidateFenvatoUser", ReplyAction="http://tempuri.org/IAuthenticationService/ValidateFenvatoUserResponse")]
        Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserData ValidateFenvatoUser(string userId, string pwd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticationService/GetUserData", ReplyAction="http://tempuri.org/IAuthenticationService/GetUserDataResponse")]
        Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserData GetUserData(string userId);
    }
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AuthenticationServiceClient : System.ServiceModel.ClientBase<Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.IAuthenticationService>, Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.IAuthenticationService {
        
        public AuthenticationServiceClient() {
        }
        
        public AuthenticationServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AuthenticationServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AuthenticationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AuthenticationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserData ValidateUser(string userId, string password) {
            return base.Channel.ValidateUser(userId, password);
        }
        
        public Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserData ValidateHostUser(out string errorMessage, string signOn, string pcc, string host) {
            return base.Channel.ValidateHostUser(out errorMessage, signOn, pcc, host);
        }
        
        public Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserData ValidateFenvatoUser(string userId, string pwd) {
            return base.Channel.ValidateFenvatoUser(userId, pwd);
        }
        
        public Fenvato.Smartpoint.Plugins.ConfigurationServiceClient.AuthenticationServiceReference.MarketplaceUserData GetUserData(string userId) {
            return base.Channel.GetUserData(userId);
        }
    }
}
