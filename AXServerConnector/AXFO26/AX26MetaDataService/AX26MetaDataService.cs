namespace AXServerConnector.AXFO26.AX26MetaDataService {
    using System.Runtime.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MenuItemMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics." +
        "AX.Framework.Services.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MenuDisplayMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MenuActionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MenuOutputMetadata))]
    [System.SerializableAttribute()]
    public partial class MenuItemMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ConfigurationKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfigurationKeyIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CountryConfigurationKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DisabledImageField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ImageLocationType DisabledImageLocationField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EnumParameterField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EnumTypeParameterField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ExtendedDataSecurityField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HelpLabelIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HighlightSelectedField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ImageLocationType ImageLocationField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsVisibleField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MenuItemType MenuItemTypeField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MultiSelectField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AccessType NeededAccessLevelField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NeedsRecordField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NormalImageField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ObjectField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ItemObjectType ObjectTypeField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ParametersField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string QueryField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReportDesignField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RunOnField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecurityKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SecurityKeyIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SetCompanyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebConfigurationKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebMenuItemNameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WebMenuItemType WebMenuItemTypeField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool WebSecurerTransactionField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConfigurationKey {
            get {
                return this.ConfigurationKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.ConfigurationKeyField, value) != true)) {
                    this.ConfigurationKeyField = value;
                    this.RaisePropertyChanged("ConfigurationKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfigurationKeyId {
            get {
                return this.ConfigurationKeyIdField;
            }
            set {
                if ((this.ConfigurationKeyIdField.Equals(value) != true)) {
                    this.ConfigurationKeyIdField = value;
                    this.RaisePropertyChanged("ConfigurationKeyId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CountryConfigurationKey {
            get {
                return this.CountryConfigurationKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.CountryConfigurationKeyField, value) != true)) {
                    this.CountryConfigurationKeyField = value;
                    this.RaisePropertyChanged("CountryConfigurationKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisabledImage {
            get {
                return this.DisabledImageField;
            }
            set {
                if ((object.ReferenceEquals(this.DisabledImageField, value) != true)) {
                    this.DisabledImageField = value;
                    this.RaisePropertyChanged("DisabledImage");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ImageLocationType DisabledImageLocation {
            get {
                return this.DisabledImageLocationField;
            }
            set {
                if ((this.DisabledImageLocationField.Equals(value) != true)) {
                    this.DisabledImageLocationField = value;
                    this.RaisePropertyChanged("DisabledImageLocation");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EnumParameter {
            get {
                return this.EnumParameterField;
            }
            set {
                if ((this.EnumParameterField.Equals(value) != true)) {
                    this.EnumParameterField = value;
                    this.RaisePropertyChanged("EnumParameter");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EnumTypeParameter {
            get {
                return this.EnumTypeParameterField;
            }
            set {
                if ((this.EnumTypeParameterField.Equals(value) != true)) {
                    this.EnumTypeParameterField = value;
                    this.RaisePropertyChanged("EnumTypeParameter");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExtendedDataSecurity {
            get {
                return this.ExtendedDataSecurityField;
            }
            set {
                if ((this.ExtendedDataSecurityField.Equals(value) != true)) {
                    this.ExtendedDataSecurityField = value;
                    this.RaisePropertyChanged("ExtendedDataSecurity");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HelpLabelId {
            get {
                return this.HelpLabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.HelpLabelIdField, value) != true)) {
                    this.HelpLabelIdField = value;
                    this.RaisePropertyChanged("HelpLabelId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HighlightSelected {
            get {
                return this.HighlightSelectedField;
            }
            set {
                if ((this.HighlightSelectedField.Equals(value) != true)) {
                    this.HighlightSelectedField = value;
                    this.RaisePropertyChanged("HighlightSelected");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ImageLocationType ImageLocation {
            get {
                return this.ImageLocationField;
            }
            set {
                if ((this.ImageLocationField.Equals(value) != true)) {
                    this.ImageLocationField = value;
                    this.RaisePropertyChanged("ImageLocation");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsVisible {
            get {
                return this.IsVisibleField;
            }
            set {
                if ((this.IsVisibleField.Equals(value) != true)) {
                    this.IsVisibleField = value;
                    this.RaisePropertyChanged("IsVisible");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelId {
            get {
                return this.LabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.LabelIdField, value) != true)) {
                    this.LabelIdField = value;
                    this.RaisePropertyChanged("LabelId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MenuItemType MenuItemType {
            get {
                return this.MenuItemTypeField;
            }
            set {
                if ((this.MenuItemTypeField.Equals(value) != true)) {
                    this.MenuItemTypeField = value;
                    this.RaisePropertyChanged("MenuItemType");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MultiSelect {
            get {
                return this.MultiSelectField;
            }
            set {
                if ((this.MultiSelectField.Equals(value) != true)) {
                    this.MultiSelectField = value;
                    this.RaisePropertyChanged("MultiSelect");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AccessType NeededAccessLevel {
            get {
                return this.NeededAccessLevelField;
            }
            set {
                if ((this.NeededAccessLevelField.Equals(value) != true)) {
                    this.NeededAccessLevelField = value;
                    this.RaisePropertyChanged("NeededAccessLevel");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NeedsRecord {
            get {
                return this.NeedsRecordField;
            }
            set {
                if ((this.NeedsRecordField.Equals(value) != true)) {
                    this.NeedsRecordField = value;
                    this.RaisePropertyChanged("NeedsRecord");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NormalImage {
            get {
                return this.NormalImageField;
            }
            set {
                if ((object.ReferenceEquals(this.NormalImageField, value) != true)) {
                    this.NormalImageField = value;
                    this.RaisePropertyChanged("NormalImage");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Object {
            get {
                return this.ObjectField;
            }
            set {
                if ((object.ReferenceEquals(this.ObjectField, value) != true)) {
                    this.ObjectField = value;
                    this.RaisePropertyChanged("Object");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ItemObjectType ObjectType {
            get {
                return this.ObjectTypeField;
            }
            set {
                if ((this.ObjectTypeField.Equals(value) != true)) {
                    this.ObjectTypeField = value;
                    this.RaisePropertyChanged("ObjectType");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Parameters {
            get {
                return this.ParametersField;
            }
            set {
                if ((object.ReferenceEquals(this.ParametersField, value) != true)) {
                    this.ParametersField = value;
                    this.RaisePropertyChanged("Parameters");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Query {
            get {
                return this.QueryField;
            }
            set {
                if ((object.ReferenceEquals(this.QueryField, value) != true)) {
                    this.QueryField = value;
                    this.RaisePropertyChanged("Query");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReportDesign {
            get {
                return this.ReportDesignField;
            }
            set {
                if ((object.ReferenceEquals(this.ReportDesignField, value) != true)) {
                    this.ReportDesignField = value;
                    this.RaisePropertyChanged("ReportDesign");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RunOn {
            get {
                return this.RunOnField;
            }
            set {
                if ((object.ReferenceEquals(this.RunOnField, value) != true)) {
                    this.RunOnField = value;
                    this.RaisePropertyChanged("RunOn");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityKey {
            get {
                return this.SecurityKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.SecurityKeyField, value) != true)) {
                    this.SecurityKeyField = value;
                    this.RaisePropertyChanged("SecurityKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SecurityKeyId {
            get {
                return this.SecurityKeyIdField;
            }
            set {
                if ((this.SecurityKeyIdField.Equals(value) != true)) {
                    this.SecurityKeyIdField = value;
                    this.RaisePropertyChanged("SecurityKeyId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SetCompany {
            get {
                return this.SetCompanyField;
            }
            set {
                if ((this.SetCompanyField.Equals(value) != true)) {
                    this.SetCompanyField = value;
                    this.RaisePropertyChanged("SetCompany");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Web {
            get {
                return this.WebField;
            }
            set {
                if ((object.ReferenceEquals(this.WebField, value) != true)) {
                    this.WebField = value;
                    this.RaisePropertyChanged("Web");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebConfigurationKey {
            get {
                return this.WebConfigurationKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.WebConfigurationKeyField, value) != true)) {
                    this.WebConfigurationKeyField = value;
                    this.RaisePropertyChanged("WebConfigurationKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebMenuItemName {
            get {
                return this.WebMenuItemNameField;
            }
            set {
                if ((object.ReferenceEquals(this.WebMenuItemNameField, value) != true)) {
                    this.WebMenuItemNameField = value;
                    this.RaisePropertyChanged("WebMenuItemName");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WebMenuItemType WebMenuItemType {
            get {
                return this.WebMenuItemTypeField;
            }
            set {
                if ((this.WebMenuItemTypeField.Equals(value) != true)) {
                    this.WebMenuItemTypeField = value;
                    this.RaisePropertyChanged("WebMenuItemType");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool WebSecurerTransaction {
            get {
                return this.WebSecurerTransactionField;
            }
            set {
                if ((this.WebSecurerTransactionField.Equals(value) != true)) {
                    this.WebSecurerTransactionField = value;
                    this.RaisePropertyChanged("WebSecurerTransaction");
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebMenuMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics." +
        "AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public partial class WebMenuMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WebMenuMetadata[] ChildrenField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ConfigurationKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfigurationKeyIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HighlightSelectedField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsVisibleField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AccessType NeededAccessLevelField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ParametersField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PathField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecurityKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SecurityKeyIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SetCompanyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowParentModuleField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WebMenuItemMetadata WebMenuItemField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebMenuItemNameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WebMenuItemType WebMenuItemTypeField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WebMenuMetadata[] Children {
            get {
                return this.ChildrenField;
            }
            set {
                if ((object.ReferenceEquals(this.ChildrenField, value) != true)) {
                    this.ChildrenField = value;
                    this.RaisePropertyChanged("Children");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConfigurationKey {
            get {
                return this.ConfigurationKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.ConfigurationKeyField, value) != true)) {
                    this.ConfigurationKeyField = value;
                    this.RaisePropertyChanged("ConfigurationKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfigurationKeyId {
            get {
                return this.ConfigurationKeyIdField;
            }
            set {
                if ((this.ConfigurationKeyIdField.Equals(value) != true)) {
                    this.ConfigurationKeyIdField = value;
                    this.RaisePropertyChanged("ConfigurationKeyId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HighlightSelected {
            get {
                return this.HighlightSelectedField;
            }
            set {
                if ((this.HighlightSelectedField.Equals(value) != true)) {
                    this.HighlightSelectedField = value;
                    this.RaisePropertyChanged("HighlightSelected");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsVisible {
            get {
                return this.IsVisibleField;
            }
            set {
                if ((this.IsVisibleField.Equals(value) != true)) {
                    this.IsVisibleField = value;
                    this.RaisePropertyChanged("IsVisible");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelId {
            get {
                return this.LabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.LabelIdField, value) != true)) {
                    this.LabelIdField = value;
                    this.RaisePropertyChanged("LabelId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AccessType NeededAccessLevel {
            get {
                return this.NeededAccessLevelField;
            }
            set {
                if ((this.NeededAccessLevelField.Equals(value) != true)) {
                    this.NeededAccessLevelField = value;
                    this.RaisePropertyChanged("NeededAccessLevel");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Parameters {
            get {
                return this.ParametersField;
            }
            set {
                if ((object.ReferenceEquals(this.ParametersField, value) != true)) {
                    this.ParametersField = value;
                    this.RaisePropertyChanged("Parameters");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                if ((object.ReferenceEquals(this.PathField, value) != true)) {
                    this.PathField = value;
                    this.RaisePropertyChanged("Path");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityKey {
            get {
                return this.SecurityKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.SecurityKeyField, value) != true)) {
                    this.SecurityKeyField = value;
                    this.RaisePropertyChanged("SecurityKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SecurityKeyId {
            get {
                return this.SecurityKeyIdField;
            }
            set {
                if ((this.SecurityKeyIdField.Equals(value) != true)) {
                    this.SecurityKeyIdField = value;
                    this.RaisePropertyChanged("SecurityKeyId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SetCompany {
            get {
                return this.SetCompanyField;
            }
            set {
                if ((this.SetCompanyField.Equals(value) != true)) {
                    this.SetCompanyField = value;
                    this.RaisePropertyChanged("SetCompany");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowParentModule {
            get {
                return this.ShowParentModuleField;
            }
            set {
                if ((this.ShowParentModuleField.Equals(value) != true)) {
                    this.ShowParentModuleField = value;
                    this.RaisePropertyChanged("ShowParentModule");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WebMenuItemMetadata WebMenuItem {
            get {
                return this.WebMenuItemField;
            }
            set {
                if ((object.ReferenceEquals(this.WebMenuItemField, value) != true)) {
                    this.WebMenuItemField = value;
                    this.RaisePropertyChanged("WebMenuItem");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebMenuItemName {
            get {
                return this.WebMenuItemNameField;
            }
            set {
                if ((object.ReferenceEquals(this.WebMenuItemNameField, value) != true)) {
                    this.WebMenuItemNameField = value;
                    this.RaisePropertyChanged("WebMenuItemName");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WebMenuItemType WebMenuItemType {
            get {
                return this.WebMenuItemTypeField;
            }
            set {
                if ((this.WebMenuItemTypeField.Equals(value) != true)) {
                    this.WebMenuItemTypeField = value;
                    this.RaisePropertyChanged("WebMenuItemType");
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebMenuItemMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics." +
        "AX.Framework.Services.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WebMenuUrlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WebMenuActionMetadata))]
    [System.SerializableAttribute()]
    public partial class WebMenuItemMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ConfigurationKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfigurationKeyIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CountryConfigurationKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HelpLabelIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ImageLocationType ImageLocationField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsBigField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsVisibleField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MultiSelectField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AccessType NeededAccessLevelField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool NeedsRecordField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NormalImageField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ParametersField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecurityKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SecurityKeyIdField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebConfigurationKeyField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WebMenuItemType WebMenuItemTypeField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConfigurationKey {
            get {
                return this.ConfigurationKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.ConfigurationKeyField, value) != true)) {
                    this.ConfigurationKeyField = value;
                    this.RaisePropertyChanged("ConfigurationKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfigurationKeyId {
            get {
                return this.ConfigurationKeyIdField;
            }
            set {
                if ((this.ConfigurationKeyIdField.Equals(value) != true)) {
                    this.ConfigurationKeyIdField = value;
                    this.RaisePropertyChanged("ConfigurationKeyId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CountryConfigurationKey {
            get {
                return this.CountryConfigurationKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.CountryConfigurationKeyField, value) != true)) {
                    this.CountryConfigurationKeyField = value;
                    this.RaisePropertyChanged("CountryConfigurationKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HelpLabelId {
            get {
                return this.HelpLabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.HelpLabelIdField, value) != true)) {
                    this.HelpLabelIdField = value;
                    this.RaisePropertyChanged("HelpLabelId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ImageLocationType ImageLocation {
            get {
                return this.ImageLocationField;
            }
            set {
                if ((this.ImageLocationField.Equals(value) != true)) {
                    this.ImageLocationField = value;
                    this.RaisePropertyChanged("ImageLocation");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsBig {
            get {
                return this.IsBigField;
            }
            set {
                if ((this.IsBigField.Equals(value) != true)) {
                    this.IsBigField = value;
                    this.RaisePropertyChanged("IsBig");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsVisible {
            get {
                return this.IsVisibleField;
            }
            set {
                if ((this.IsVisibleField.Equals(value) != true)) {
                    this.IsVisibleField = value;
                    this.RaisePropertyChanged("IsVisible");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelId {
            get {
                return this.LabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.LabelIdField, value) != true)) {
                    this.LabelIdField = value;
                    this.RaisePropertyChanged("LabelId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MultiSelect {
            get {
                return this.MultiSelectField;
            }
            set {
                if ((this.MultiSelectField.Equals(value) != true)) {
                    this.MultiSelectField = value;
                    this.RaisePropertyChanged("MultiSelect");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AccessType NeededAccessLevel {
            get {
                return this.NeededAccessLevelField;
            }
            set {
                if ((this.NeededAccessLevelField.Equals(value) != true)) {
                    this.NeededAccessLevelField = value;
                    this.RaisePropertyChanged("NeededAccessLevel");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NeedsRecord {
            get {
                return this.NeedsRecordField;
            }
            set {
                if ((this.NeedsRecordField.Equals(value) != true)) {
                    this.NeedsRecordField = value;
                    this.RaisePropertyChanged("NeedsRecord");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NormalImage {
            get {
                return this.NormalImageField;
            }
            set {
                if ((object.ReferenceEquals(this.NormalImageField, value) != true)) {
                    this.NormalImageField = value;
                    this.RaisePropertyChanged("NormalImage");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Parameters {
            get {
                return this.ParametersField;
            }
            set {
                if ((object.ReferenceEquals(this.ParametersField, value) != true)) {
                    this.ParametersField = value;
                    this.RaisePropertyChanged("Parameters");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityKey {
            get {
                return this.SecurityKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.SecurityKeyField, value) != true)) {
                    this.SecurityKeyField = value;
                    this.RaisePropertyChanged("SecurityKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SecurityKeyId {
            get {
                return this.SecurityKeyIdField;
            }
            set {
                if ((this.SecurityKeyIdField.Equals(value) != true)) {
                    this.SecurityKeyIdField = value;
                    this.RaisePropertyChanged("SecurityKeyId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebConfigurationKey {
            get {
                return this.WebConfigurationKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.WebConfigurationKeyField, value) != true)) {
                    this.WebConfigurationKeyField = value;
                    this.RaisePropertyChanged("WebConfigurationKey");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WebMenuItemType WebMenuItemType {
            get {
                return this.WebMenuItemTypeField;
            }
            set {
                if ((this.WebMenuItemTypeField.Equals(value) != true)) {
                    this.WebMenuItemTypeField = value;
                    this.RaisePropertyChanged("WebMenuItemType");
                }
            }
        }
    }
}
