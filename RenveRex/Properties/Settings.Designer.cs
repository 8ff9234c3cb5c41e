namespace RenveRex.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w" +
            "3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <" +
            "string>Object=Object</string>\r\n  <string>Type=Type</string>\r\n  <string>Company " +
            "Name=Company Name</string>\r\n  <string>ID=ID</string>\r\n  <string>Name=Name</stri" +
            "ng>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection TableObjectNav {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["TableObjectNav"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string DBExecutionTime {
            get {
                return ((string)(this["DBExecutionTime"]));
            }
            set {
                this["DBExecutionTime"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://errors.vendor.example/ErrorService.svc")]
        public string BI4ErrorMessageService {
            get {
                return ((string)(this["BI4ErrorMessageService"]));
            }
            set {
                this["BI4ErrorMessageService"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseInstanceWizard {
            get {
                return ((bool)(this["UseInstanceWizard"]));
            }
            set {
                this["UseInstanceWizard"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseWizardOnStartup {
            get {
                return ((bool)(this["UseWizardOnStartup"]));
            }
            set {
                this["UseWizardOnStartup"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://licensing.vendor.example/LicensingService.svc")]
        public string BI4LicenseService {
            get {
                return ((string)(this["BI4LicenseService"]));
            }
            set {
                this["BI4LicenseService"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("40")]
        public int MetaDataServiceBatchSize {
            get {
                return ((int)(this["MetaDataServiceBatchSize"]));
            }
            set {
                this["MetaDataServiceBatchSize"] = value;
            }
        }
    }
}
