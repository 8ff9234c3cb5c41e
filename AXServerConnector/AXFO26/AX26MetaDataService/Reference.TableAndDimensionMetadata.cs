namespace AXServerConnector.AXFO26.AX26MetaDataService {
    using System.Runtime.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    public class DimensionMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionAttributeMetadata[] AttributesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DisplayValueEdtNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionFocusMetadata[] FocusesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasDenormalizedValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionAttributeMetadata[] Attributes {
            get {
                return this.AttributesField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributesField, value) != true)) {
                    this.AttributesField = value;
                    this.RaisePropertyChanged("Attributes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayValueEdtName {
            get {
                return this.DisplayValueEdtNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DisplayValueEdtNameField, value) != true)) {
                    this.DisplayValueEdtNameField = value;
                    this.RaisePropertyChanged("DisplayValueEdtName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionFocusMetadata[] Focuses {
            get {
                return this.FocusesField;
            }
            set {
                if ((object.ReferenceEquals(this.FocusesField, value) != true)) {
                    this.FocusesField = value;
                    this.RaisePropertyChanged("Focuses");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasDenormalizedValue {
            get {
                return this.HasDenormalizedValueField;
            }
            set {
                if ((this.HasDenormalizedValueField.Equals(value) != true)) {
                    this.HasDenormalizedValueField = value;
                    this.RaisePropertyChanged("HasDenormalizedValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionAttributeMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    public class DimensionAttributeMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionFocusMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    public class DimensionFocusMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] AttributesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Attributes {
            get {
                return this.AttributesField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributesField, value) != true)) {
                    this.AttributesField = value;
                    this.RaisePropertyChanged("Attributes");
                }
            }
        }
        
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TableMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    public class TableMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AOSAuthorization AosAuthorizationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FieldGroupMetadata AutoIdentificationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CalculatedFieldMetadata[] CalculatedFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private IndexMetadata ClusterIndexField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfigurationKeyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FieldMetadata[] DefaultLookupFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private IndexMetadata DefaultUniqueIndexField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int[] DirectDescendantsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FieldGroupMetadata[] FieldGroupsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DataFieldMetadata[] FieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormRefField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasCompanySpecificDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasPartitionSpecificDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasRecIdIndexField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private IndexMetadata[] IndicesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsAbstractField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsDateEffectiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsPolymorphicField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsTempField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsTempDbField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsViewField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ListPageRefField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AccessType MaxAccessModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OccEnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ParentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private IndexMetadata PrimaryIndexField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string QueryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private IndexMetadata ReplacementKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SecurityKeyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TableRelationshipMetadata[] TableRelationshipsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DataFieldMetadata TitleField1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DataFieldMetadata TitleField2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DataFieldMetadata TypeDiscriminatorFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long TypeDiscriminatorValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DataFieldMetadata ValidFromFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private IndexMetadata ValidTimeStateKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DataFieldMetadata ValidToFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool VisibleField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AOSAuthorization AosAuthorization {
            get {
                return this.AosAuthorizationField;
            }
            set {
                if ((this.AosAuthorizationField.Equals(value) != true)) {
                    this.AosAuthorizationField = value;
                    this.RaisePropertyChanged("AosAuthorization");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FieldGroupMetadata AutoIdentification {
            get {
                return this.AutoIdentificationField;
            }
            set {
                if ((object.ReferenceEquals(this.AutoIdentificationField, value) != true)) {
                    this.AutoIdentificationField = value;
                    this.RaisePropertyChanged("AutoIdentification");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CalculatedFieldMetadata[] CalculatedFields {
            get {
                return this.CalculatedFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.CalculatedFieldsField, value) != true)) {
                    this.CalculatedFieldsField = value;
                    this.RaisePropertyChanged("CalculatedFields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IndexMetadata ClusterIndex {
            get {
                return this.ClusterIndexField;
            }
            set {
                if ((object.ReferenceEquals(this.ClusterIndexField, value) != true)) {
                    this.ClusterIndexField = value;
                    this.RaisePropertyChanged("ClusterIndex");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FieldMetadata[] DefaultLookupFields {
            get {
                return this.DefaultLookupFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultLookupFieldsField, value) != true)) {
                    this.DefaultLookupFieldsField = value;
                    this.RaisePropertyChanged("DefaultLookupFields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IndexMetadata DefaultUniqueIndex {
            get {
                return this.DefaultUniqueIndexField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultUniqueIndexField, value) != true)) {
                    this.DefaultUniqueIndexField = value;
                    this.RaisePropertyChanged("DefaultUniqueIndex");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] DirectDescendants {
            get {
                return this.DirectDescendantsField;
            }
            set {
                if ((object.ReferenceEquals(this.DirectDescendantsField, value) != true)) {
                    this.DirectDescendantsField = value;
                    this.RaisePropertyChanged("DirectDescendants");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FieldGroupMetadata[] FieldGroups {
            get {
                return this.FieldGroupsField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldGroupsField, value) != true)) {
                    this.FieldGroupsField = value;
                    this.RaisePropertyChanged("FieldGroups");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataFieldMetadata[] Fields {
            get {
                return this.FieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldsField, value) != true)) {
                    this.FieldsField = value;
                    this.RaisePropertyChanged("Fields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FormRef {
            get {
                return this.FormRefField;
            }
            set {
                if ((object.ReferenceEquals(this.FormRefField, value) != true)) {
                    this.FormRefField = value;
                    this.RaisePropertyChanged("FormRef");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasCompanySpecificData {
            get {
                return this.HasCompanySpecificDataField;
            }
            set {
                if ((this.HasCompanySpecificDataField.Equals(value) != true)) {
                    this.HasCompanySpecificDataField = value;
                    this.RaisePropertyChanged("HasCompanySpecificData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasPartitionSpecificData {
            get {
                return this.HasPartitionSpecificDataField;
            }
            set {
                if ((this.HasPartitionSpecificDataField.Equals(value) != true)) {
                    this.HasPartitionSpecificDataField = value;
                    this.RaisePropertyChanged("HasPartitionSpecificData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasRecIdIndex {
            get {
                return this.HasRecIdIndexField;
            }
            set {
                if ((this.HasRecIdIndexField.Equals(value) != true)) {
                    this.HasRecIdIndexField = value;
                    this.RaisePropertyChanged("HasRecIdIndex");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IndexMetadata[] Indices {
            get {
                return this.IndicesField;
            }
            set {
                if ((object.ReferenceEquals(this.IndicesField, value) != true)) {
                    this.IndicesField = value;
                    this.RaisePropertyChanged("Indices");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsAbstract {
            get {
                return this.IsAbstractField;
            }
            set {
                if ((this.IsAbstractField.Equals(value) != true)) {
                    this.IsAbstractField = value;
                    this.RaisePropertyChanged("IsAbstract");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDateEffective {
            get {
                return this.IsDateEffectiveField;
            }
            set {
                if ((this.IsDateEffectiveField.Equals(value) != true)) {
                    this.IsDateEffectiveField = value;
                    this.RaisePropertyChanged("IsDateEffective");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPolymorphic {
            get {
                return this.IsPolymorphicField;
            }
            set {
                if ((this.IsPolymorphicField.Equals(value) != true)) {
                    this.IsPolymorphicField = value;
                    this.RaisePropertyChanged("IsPolymorphic");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTemp {
            get {
                return this.IsTempField;
            }
            set {
                if ((this.IsTempField.Equals(value) != true)) {
                    this.IsTempField = value;
                    this.RaisePropertyChanged("IsTemp");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTempDb {
            get {
                return this.IsTempDbField;
            }
            set {
                if ((this.IsTempDbField.Equals(value) != true)) {
                    this.IsTempDbField = value;
                    this.RaisePropertyChanged("IsTempDb");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsView {
            get {
                return this.IsViewField;
            }
            set {
                if ((this.IsViewField.Equals(value) != true)) {
                    this.IsViewField = value;
                    this.RaisePropertyChanged("IsView");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ListPageRef {
            get {
                return this.ListPageRefField;
            }
            set {
                if ((object.ReferenceEquals(this.ListPageRefField, value) != true)) {
                    this.ListPageRefField = value;
                    this.RaisePropertyChanged("ListPageRef");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AccessType MaxAccessMode {
            get {
                return this.MaxAccessModeField;
            }
            set {
                if ((this.MaxAccessModeField.Equals(value) != true)) {
                    this.MaxAccessModeField = value;
                    this.RaisePropertyChanged("MaxAccessMode");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OccEnabled {
            get {
                return this.OccEnabledField;
            }
            set {
                if ((this.OccEnabledField.Equals(value) != true)) {
                    this.OccEnabledField = value;
                    this.RaisePropertyChanged("OccEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Parent {
            get {
                return this.ParentField;
            }
            set {
                if ((this.ParentField.Equals(value) != true)) {
                    this.ParentField = value;
                    this.RaisePropertyChanged("Parent");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IndexMetadata PrimaryIndex {
            get {
                return this.PrimaryIndexField;
            }
            set {
                if ((object.ReferenceEquals(this.PrimaryIndexField, value) != true)) {
                    this.PrimaryIndexField = value;
                    this.RaisePropertyChanged("PrimaryIndex");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IndexMetadata ReplacementKey {
            get {
                return this.ReplacementKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.ReplacementKeyField, value) != true)) {
                    this.ReplacementKeyField = value;
                    this.RaisePropertyChanged("ReplacementKey");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TableRelationshipMetadata[] TableRelationships {
            get {
                return this.TableRelationshipsField;
            }
            set {
                if ((object.ReferenceEquals(this.TableRelationshipsField, value) != true)) {
                    this.TableRelationshipsField = value;
                    this.RaisePropertyChanged("TableRelationships");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataFieldMetadata TitleField1 {
            get {
                return this.TitleField1Field;
            }
            set {
                if ((object.ReferenceEquals(this.TitleField1Field, value) != true)) {
                    this.TitleField1Field = value;
                    this.RaisePropertyChanged("TitleField1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataFieldMetadata TitleField2 {
            get {
                return this.TitleField2Field;
            }
            set {
                if ((object.ReferenceEquals(this.TitleField2Field, value) != true)) {
                    this.TitleField2Field = value;
                    this.RaisePropertyChanged("TitleField2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataFieldMetadata TypeDiscriminatorField {
            get {
                return this.TypeDiscriminatorFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.TypeDiscriminatorFieldField, value) != true)) {
                    this.TypeDiscriminatorFieldField = value;
                    this.RaisePropertyChanged("TypeDiscriminatorField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TypeDiscriminatorValue {
            get {
                return this.TypeDiscriminatorValueField;
            }
            set {
                if ((this.TypeDiscriminatorValueField.Equals(value) != true)) {
                    this.TypeDiscriminatorValueField = value;
                    this.RaisePropertyChanged("TypeDiscriminatorValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataFieldMetadata ValidFromField {
            get {
                return this.ValidFromFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.ValidFromFieldField, value) != true)) {
                    this.ValidFromFieldField = value;
                    this.RaisePropertyChanged("ValidFromField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IndexMetadata ValidTimeStateKey {
            get {
                return this.ValidTimeStateKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.ValidTimeStateKeyField, value) != true)) {
                    this.ValidTimeStateKeyField = value;
                    this.RaisePropertyChanged("ValidTimeStateKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DataFieldMetadata ValidToField {
            get {
                return this.ValidToFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.ValidToFieldField, value) != true)) {
                    this.ValidToFieldField = value;
                    this.RaisePropertyChanged("ValidToField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Visible {
            get {
                return this.VisibleField;
            }
            set {
                if ((this.VisibleField.Equals(value) != true)) {
                    this.VisibleField = value;
                    this.RaisePropertyChanged("Visible");
                }
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FieldGroupMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    public class FieldGroupMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FieldMetadata[] FieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public FieldMetadata[] Fields {
            get {
                return this.FieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldsField, value) != true)) {
                    this.FieldsField = value;
                    this.RaisePropertyChanged("Fields");
                }
            }
        }
        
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
    }
}
