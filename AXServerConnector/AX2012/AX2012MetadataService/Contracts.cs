// Data and message contracts of the service reference that its generated files use; written in
// the style of the generated proxy code.
namespace AXServerConnector.AX2012.AX2012MetadataService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ArrayFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public class ArrayFieldMetadata : DataFieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ArrayFieldIndexField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TableFieldIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ArrayFieldIndex {
            get {
                return this.ArrayFieldIndexField;
            }
            set {
                if ((this.ArrayFieldIndexField.Equals(value) != true)) {
                    this.ArrayFieldIndexField = value;
                    this.RaisePropertyChanged("ArrayFieldIndex");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TableFieldId {
            get {
                return this.TableFieldIdField;
            }
            set {
                if ((this.TableFieldIdField.Equals(value) != true)) {
                    this.TableFieldIdField = value;
                    this.RaisePropertyChanged("TableFieldId");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BatchOperationEntry", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class BatchOperationEntry : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CalculatedFieldControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class CalculatedFieldControlMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CalculatedFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class CalculatedFieldMetadata : AXServerConnector.AX2012.AX2012MetadataService.FieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.DisplayFunctionType DisplayTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.FieldExtensionMetadata FieldExtensionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FrameworkDefinedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MethodNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] UsedDataFieldsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.DisplayFunctionType DisplayType {
            get {
                return this.DisplayTypeField;
            }
            set {
                if ((this.DisplayTypeField.Equals(value) != true)) {
                    this.DisplayTypeField = value;
                    this.RaisePropertyChanged("DisplayType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.FieldExtensionMetadata FieldExtension {
            get {
                return this.FieldExtensionField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldExtensionField, value) != true)) {
                    this.FieldExtensionField = value;
                    this.RaisePropertyChanged("FieldExtension");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FrameworkDefined {
            get {
                return this.FrameworkDefinedField;
            }
            set {
                if ((this.FrameworkDefinedField.Equals(value) != true)) {
                    this.FrameworkDefinedField = value;
                    this.RaisePropertyChanged("FrameworkDefined");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MethodName {
            get {
                return this.MethodNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MethodNameField, value) != true)) {
                    this.MethodNameField = value;
                    this.RaisePropertyChanged("MethodName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] UsedDataFields {
            get {
                return this.UsedDataFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.UsedDataFieldsField, value) != true)) {
                    this.UsedDataFieldsField = value;
                    this.RaisePropertyChanged("UsedDataFields");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClassMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class ClassMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CommandButtonControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class CommandButtonControlMetadata : MetadataBase {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigKeyMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    public class ConfigKeyMetadata : AXServerConnector.AX2012.AX2012MetadataService.MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfigurationKeyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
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
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                if ((this.EnabledField.Equals(value) != true)) {
                    this.EnabledField = value;
                    this.RaisePropertyChanged("Enabled");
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CueGroupMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class CueGroupMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CueMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class CueMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DataFieldControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class DataFieldControlMetadata : MetadataBase {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionAttributeFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public class DimensionAttributeFieldMetadata : DataFieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AttributeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TableFieldIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributeName {
            get {
                return this.AttributeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributeNameField, value) != true)) {
                    this.AttributeNameField = value;
                    this.RaisePropertyChanged("AttributeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TableFieldId {
            get {
                return this.TableFieldIdField;
            }
            set {
                if ((this.TableFieldIdField.Equals(value) != true)) {
                    this.TableFieldIdField = value;
                    this.RaisePropertyChanged("TableFieldId");
                }
            }
        }
    }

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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class EdtMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EdtTableReferencesFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class EdtTableReferencesFilterMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EnumMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class EnumMetadata : MetadataBase {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EnumIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<EnumEntryMetadata> EntriesField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EnumId {
            get {
                return this.EnumIdField;
            }
            set {
                if ((this.EnumIdField.Equals(value) != true)) {
                    this.EnumIdField = value;
                    this.RaisePropertyChanged("EnumId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<EnumEntryMetadata> Entries {
            get {
                return this.EntriesField;
            }
            set {
                if ((object.ReferenceEquals(this.EntriesField, value) != true)) {
                    this.EntriesField = value;
                    this.RaisePropertyChanged("Entries");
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ArrayFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CalculatedFieldMetadata))]
    public class FieldMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Alignment AlignmentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowEditField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DataTypeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DisplayHeightField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DisplayLengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ExtendedDataTypeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FieldExtensionMetadata FieldExtendedPropertyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Types FieldTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HelpTextIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LookupRelationshipMetadata LookupRelationshipField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Alignment Alignment {
            get {
                return this.AlignmentField;
            }
            set {
                if ((this.AlignmentField.Equals(value) != true)) {
                    this.AlignmentField = value;
                    this.RaisePropertyChanged("Alignment");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowEdit {
            get {
                return this.AllowEditField;
            }
            set {
                if ((this.AllowEditField.Equals(value) != true)) {
                    this.AllowEditField = value;
                    this.RaisePropertyChanged("AllowEdit");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DataTypeName {
            get {
                return this.DataTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DataTypeNameField, value) != true)) {
                    this.DataTypeNameField = value;
                    this.RaisePropertyChanged("DataTypeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DisplayHeight {
            get {
                return this.DisplayHeightField;
            }
            set {
                if ((this.DisplayHeightField.Equals(value) != true)) {
                    this.DisplayHeightField = value;
                    this.RaisePropertyChanged("DisplayHeight");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DisplayLength {
            get {
                return this.DisplayLengthField;
            }
            set {
                if ((this.DisplayLengthField.Equals(value) != true)) {
                    this.DisplayLengthField = value;
                    this.RaisePropertyChanged("DisplayLength");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ExtendedDataTypeId {
            get {
                return this.ExtendedDataTypeIdField;
            }
            set {
                if ((this.ExtendedDataTypeIdField.Equals(value) != true)) {
                    this.ExtendedDataTypeIdField = value;
                    this.RaisePropertyChanged("ExtendedDataTypeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FieldExtensionMetadata FieldExtendedProperty {
            get {
                return this.FieldExtendedPropertyField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldExtendedPropertyField, value) != true)) {
                    this.FieldExtendedPropertyField = value;
                    this.RaisePropertyChanged("FieldExtendedProperty");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Types FieldType {
            get {
                return this.FieldTypeField;
            }
            set {
                if ((this.FieldTypeField.Equals(value) != true)) {
                    this.FieldTypeField = value;
                    this.RaisePropertyChanged("FieldType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HelpTextId {
            get {
                return this.HelpTextIdField;
            }
            set {
                if ((object.ReferenceEquals(this.HelpTextIdField, value) != true)) {
                    this.HelpTextIdField = value;
                    this.RaisePropertyChanged("HelpTextId");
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
        public LookupRelationshipMetadata LookupRelationship {
            get {
                return this.LookupRelationshipField;
            }
            set {
                if ((object.ReferenceEquals(this.LookupRelationshipField, value) != true)) {
                    this.LookupRelationshipField = value;
                    this.RaisePropertyChanged("LookupRelationship");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FormPartMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class FormPartMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InfoPartMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class InfoPartMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LanguageInfo", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class LanguageInfo : MetadataBase {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LanguageIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SpecificLcidField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LanguageId {
            get {
                return this.LanguageIdField;
            }
            set {
                if ((object.ReferenceEquals(this.LanguageIdField, value) != true)) {
                    this.LanguageIdField = value;
                    this.RaisePropertyChanged("LanguageId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SpecificLcid {
            get {
                return this.SpecificLcidField;
            }
            set {
                if ((this.SpecificLcidField.Equals(value) != true)) {
                    this.SpecificLcidField = value;
                    this.RaisePropertyChanged("SpecificLcid");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListPageMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class ListPageMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MenuItemButtonControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class MenuItemButtonControlMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MenuItemKey", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class MenuItemKey : MetadataBase {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MenuItemMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics." +
        "AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class MenuItemMetadata : MetadataBase {
        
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MenuMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class MenuMetadata : MetadataBase {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ServiceGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ClassMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.WebControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.WebPageDefinitionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.EnumMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.LabelMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.EdtMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.EdtRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.RelatedFixedFieldRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.EdtTableReferencesMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.EdtTableReferencesFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.EdtDateTimeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.DimensionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.TableMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.FieldGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.FieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.DataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ArrayFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.DimensionAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.TableRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.FixedFieldRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.RelatedFieldRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.CalculatedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.IndexMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.QueryMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.MenuMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.MenuItemMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.WebMenuMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.WebMenuItemMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ServiceMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.InfoPartMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ListPageMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.FormControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.MenuItemButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.MenuButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.CommandButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.FieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.DataFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ReferenceFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.CalculatedFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ActionPaneTabControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ButtonGroupControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.CustomFilterGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ActionPaneControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.FormPartMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.CueMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.CueGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.ConfigKeyMetadata))]
    public class MetadataBase : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime MetadataCreatedDateTimeField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime MetadataCreatedDateTime {
            get {
                return this.MetadataCreatedDateTimeField;
            }
            set {
                if ((this.MetadataCreatedDateTimeField.Equals(value) != true)) {
                    this.MetadataCreatedDateTimeField = value;
                    this.RaisePropertyChanged("MetadataCreatedDateTime");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
    [System.SerializableAttribute()]
    public class MetadataFault : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
    [System.Runtime.Serialization.DataContractAttribute(Name="PropertyInfo", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class PropertyInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Contracts")]
    public class QueryMetadata : AXServerConnector.AX2012.AX2012MetadataService.MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowCheckField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowCrossCompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] CompanyRangesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.QueryDataSourceMetadata[] DataSourcesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnableOnlyModifiedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.QueryFilterMetadata[] FiltersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.QueryGroupByMetadata[] GroupByFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.QueryHavingFilterMetadata[] HavingFiltersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool JoinPolymorphicTablesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.Literals LiteralsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ModifiedTimeStampField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.QueryOrderByMetadata[] OrderByFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OriginalAotQueryNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.QueryType QueryTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ReturnFlatDataSetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ReturnOnlyVisibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SearchableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.TimeZonePreference TimeZonePreferenceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleLabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UserUpdateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ValidTimeStateAsOfDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.ValidTimeStateQueryType ValidTimeStateQueryTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ValidTimeStateValidFromDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ValidTimeStateValidToDateTimeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowCheck {
            get {
                return this.AllowCheckField;
            }
            set {
                if ((this.AllowCheckField.Equals(value) != true)) {
                    this.AllowCheckField = value;
                    this.RaisePropertyChanged("AllowCheck");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowCrossCompany {
            get {
                return this.AllowCrossCompanyField;
            }
            set {
                if ((this.AllowCrossCompanyField.Equals(value) != true)) {
                    this.AllowCrossCompanyField = value;
                    this.RaisePropertyChanged("AllowCrossCompany");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] CompanyRanges {
            get {
                return this.CompanyRangesField;
            }
            set {
                if ((object.ReferenceEquals(this.CompanyRangesField, value) != true)) {
                    this.CompanyRangesField = value;
                    this.RaisePropertyChanged("CompanyRanges");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.QueryDataSourceMetadata[] DataSources {
            get {
                return this.DataSourcesField;
            }
            set {
                if ((object.ReferenceEquals(this.DataSourcesField, value) != true)) {
                    this.DataSourcesField = value;
                    this.RaisePropertyChanged("DataSources");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableOnlyModified {
            get {
                return this.EnableOnlyModifiedField;
            }
            set {
                if ((this.EnableOnlyModifiedField.Equals(value) != true)) {
                    this.EnableOnlyModifiedField = value;
                    this.RaisePropertyChanged("EnableOnlyModified");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.QueryFilterMetadata[] Filters {
            get {
                return this.FiltersField;
            }
            set {
                if ((object.ReferenceEquals(this.FiltersField, value) != true)) {
                    this.FiltersField = value;
                    this.RaisePropertyChanged("Filters");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.QueryGroupByMetadata[] GroupByFields {
            get {
                return this.GroupByFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.GroupByFieldsField, value) != true)) {
                    this.GroupByFieldsField = value;
                    this.RaisePropertyChanged("GroupByFields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.QueryHavingFilterMetadata[] HavingFilters {
            get {
                return this.HavingFiltersField;
            }
            set {
                if ((object.ReferenceEquals(this.HavingFiltersField, value) != true)) {
                    this.HavingFiltersField = value;
                    this.RaisePropertyChanged("HavingFilters");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool JoinPolymorphicTables {
            get {
                return this.JoinPolymorphicTablesField;
            }
            set {
                if ((this.JoinPolymorphicTablesField.Equals(value) != true)) {
                    this.JoinPolymorphicTablesField = value;
                    this.RaisePropertyChanged("JoinPolymorphicTables");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.Literals Literals {
            get {
                return this.LiteralsField;
            }
            set {
                if ((this.LiteralsField.Equals(value) != true)) {
                    this.LiteralsField = value;
                    this.RaisePropertyChanged("Literals");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ModifiedTimeStamp {
            get {
                return this.ModifiedTimeStampField;
            }
            set {
                if ((this.ModifiedTimeStampField.Equals(value) != true)) {
                    this.ModifiedTimeStampField = value;
                    this.RaisePropertyChanged("ModifiedTimeStamp");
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
        public AXServerConnector.AX2012.AX2012MetadataService.QueryOrderByMetadata[] OrderByFields {
            get {
                return this.OrderByFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.OrderByFieldsField, value) != true)) {
                    this.OrderByFieldsField = value;
                    this.RaisePropertyChanged("OrderByFields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OriginalAotQueryName {
            get {
                return this.OriginalAotQueryNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OriginalAotQueryNameField, value) != true)) {
                    this.OriginalAotQueryNameField = value;
                    this.RaisePropertyChanged("OriginalAotQueryName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.QueryType QueryType {
            get {
                return this.QueryTypeField;
            }
            set {
                if ((this.QueryTypeField.Equals(value) != true)) {
                    this.QueryTypeField = value;
                    this.RaisePropertyChanged("QueryType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReturnFlatDataSet {
            get {
                return this.ReturnFlatDataSetField;
            }
            set {
                if ((this.ReturnFlatDataSetField.Equals(value) != true)) {
                    this.ReturnFlatDataSetField = value;
                    this.RaisePropertyChanged("ReturnFlatDataSet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReturnOnlyVisible {
            get {
                return this.ReturnOnlyVisibleField;
            }
            set {
                if ((this.ReturnOnlyVisibleField.Equals(value) != true)) {
                    this.ReturnOnlyVisibleField = value;
                    this.RaisePropertyChanged("ReturnOnlyVisible");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Searchable {
            get {
                return this.SearchableField;
            }
            set {
                if ((this.SearchableField.Equals(value) != true)) {
                    this.SearchableField = value;
                    this.RaisePropertyChanged("Searchable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public AXServerConnector.AX2012.AX2012MetadataService.TimeZonePreference TimeZonePreference {
            get {
                return this.TimeZonePreferenceField;
            }
            set {
                if ((this.TimeZonePreferenceField.Equals(value) != true)) {
                    this.TimeZonePreferenceField = value;
                    this.RaisePropertyChanged("TimeZonePreference");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TitleLabelId {
            get {
                return this.TitleLabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.TitleLabelIdField, value) != true)) {
                    this.TitleLabelIdField = value;
                    this.RaisePropertyChanged("TitleLabelId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UserUpdate {
            get {
                return this.UserUpdateField;
            }
            set {
                if ((this.UserUpdateField.Equals(value) != true)) {
                    this.UserUpdateField = value;
                    this.RaisePropertyChanged("UserUpdate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ValidTimeStateAsOfDateTime {
            get {
                return this.ValidTimeStateAsOfDateTimeField;
            }
            set {
                if ((this.ValidTimeStateAsOfDateTimeField.Equals(value) != true)) {
                    this.ValidTimeStateAsOfDateTimeField = value;
                    this.RaisePropertyChanged("ValidTimeStateAsOfDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.ValidTimeStateQueryType ValidTimeStateQueryType {
            get {
                return this.ValidTimeStateQueryTypeField;
            }
            set {
                if ((this.ValidTimeStateQueryTypeField.Equals(value) != true)) {
                    this.ValidTimeStateQueryTypeField = value;
                    this.RaisePropertyChanged("ValidTimeStateQueryType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ValidTimeStateValidFromDateTime {
            get {
                return this.ValidTimeStateValidFromDateTimeField;
            }
            set {
                if ((this.ValidTimeStateValidFromDateTimeField.Equals(value) != true)) {
                    this.ValidTimeStateValidFromDateTimeField = value;
                    this.RaisePropertyChanged("ValidTimeStateValidFromDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ValidTimeStateValidToDateTime {
            get {
                return this.ValidTimeStateValidToDateTimeField;
            }
            set {
                if ((this.ValidTimeStateValidToDateTimeField.Equals(value) != true)) {
                    this.ValidTimeStateValidToDateTimeField = value;
                    this.RaisePropertyChanged("ValidTimeStateValidToDateTime");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReferenceFieldControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class ReferenceFieldControlMetadata : MetadataBase {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelatedFieldRelationshipMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public class RelatedFieldRelationshipMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedFieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedTableIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private RelationshipSubType RelationshipSubTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FieldId {
            get {
                return this.FieldIdField;
            }
            set {
                if ((this.FieldIdField.Equals(value) != true)) {
                    this.FieldIdField = value;
                    this.RaisePropertyChanged("FieldId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedFieldId {
            get {
                return this.RelatedFieldIdField;
            }
            set {
                if ((this.RelatedFieldIdField.Equals(value) != true)) {
                    this.RelatedFieldIdField = value;
                    this.RaisePropertyChanged("RelatedFieldId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedTableId {
            get {
                return this.RelatedTableIdField;
            }
            set {
                if ((this.RelatedTableIdField.Equals(value) != true)) {
                    this.RelatedTableIdField = value;
                    this.RaisePropertyChanged("RelatedTableId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RelationshipSubType RelationshipSubType {
            get {
                return this.RelationshipSubTypeField;
            }
            set {
                if ((this.RelationshipSubTypeField.Equals(value) != true)) {
                    this.RelationshipSubTypeField = value;
                    this.RaisePropertyChanged("RelationshipSubType");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelatedFixedFieldRelationshipMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class RelatedFixedFieldRelationshipMetadata : MetadataBase {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedFieldIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedTableIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ValueField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedFieldId {
            get {
                return this.RelatedFieldIdField;
            }
            set {
                if ((this.RelatedFieldIdField.Equals(value) != true)) {
                    this.RelatedFieldIdField = value;
                    this.RaisePropertyChanged("RelatedFieldId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedTableId {
            get {
                return this.RelatedTableIdField;
            }
            set {
                if ((this.RelatedTableIdField.Equals(value) != true)) {
                    this.RelatedTableIdField = value;
                    this.RaisePropertyChanged("RelatedTableId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Value {
            get {
                return this.ValueField;
            }
            set {
                if ((this.ValueField.Equals(value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelatedTableCardinality", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum RelatedTableCardinality : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSpecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ZeroOne = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExactlyOne = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelationshipType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum RelationshipType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSpecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Association = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Composition = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Link = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Specialization = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aggregation = 5,
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceGroupMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class ServiceGroupMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class ServiceMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TableInformation", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class TableInformation : MetadataBase {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TimeFormat", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum TimeFormat : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hour24 = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AMPM = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TimeSeparator", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum TimeSeparator : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Colon = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dot = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Space = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Comma = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Slash = 5,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TimeZonePreference", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum TimeZonePreference : int {


    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VersionInformation", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class VersionInformation : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class WebControlMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebMenuItemKey", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class WebMenuItemKey : MetadataBase {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebMenuItemMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics." +
        "AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class WebMenuItemMetadata : MetadataBase {
        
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebMenuMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics." +
        "AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class WebMenuMetadata : MetadataBase {
        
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebPageDefinitionMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class WebPageDefinitionMetadata : MetadataBase {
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FieldExtensionMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public class FieldExtensionMetadata : MetadataBase {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImageLocationType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum ImageLocationType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        File = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AOTResource = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EmbeddedResource = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Symbol = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        URL = 4,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ItemObjectType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    public enum ItemObjectType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Form = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Report = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Job = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Class = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Query = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SQLReportLibraryReport = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InfoPart = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FormPart = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CueGroup = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSRSReport = 13,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LookupRelationshipMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public class LookupRelationshipMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedFieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedTableIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedFieldId {
            get {
                return this.RelatedFieldIdField;
            }
            set {
                if ((this.RelatedFieldIdField.Equals(value) != true)) {
                    this.RelatedFieldIdField = value;
                    this.RaisePropertyChanged("RelatedFieldId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedTableId {
            get {
                return this.RelatedTableIdField;
            }
            set {
                if ((this.RelatedTableIdField.Equals(value) != true)) {
                    this.RelatedTableIdField = value;
                    this.RaisePropertyChanged("RelatedTableId");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MenuItemType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    public enum MenuItemType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Display = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Output = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Action = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelationshipSubType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum RelationshipSubType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ForeignKey = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inheritance = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Types", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum Types : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Integer = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Real = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Date = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enum = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RString = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UtcDateTime = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Container = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VarString = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Record = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Class = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserType = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnyType = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BLOB = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Void = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Guid = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int64 = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Time = 17,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebMenuItemType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum WebMenuItemType : int {


    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EnumEntryMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class EnumEntryMetadata : MetadataBase {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ValueField;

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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Value {
            get {
                return this.ValueField;
            }
            set {
                if ((this.ValueField.Equals(value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EnumFieldExtensionMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public class EnumFieldExtensionMetadata : FieldExtensionMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EnumIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EnumId {
            get {
                return this.EnumIdField;
            }
            set {
                if ((this.EnumIdField.Equals(value) != true)) {
                    this.EnumIdField = value;
                    this.RaisePropertyChanged("EnumId");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Literals", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum Literals : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ForceLiterals = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ForcePlaceholders = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataSourceMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servi" +
        "ces.Metadata.Contracts")]
    public class QueryDataSourceMetadata : AXServerConnector.AX2012.AX2012MetadataService.MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.ConcurrencyModel ConcurrencyModelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QueryDataSourceMetadata[] DataSourcesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DynamicFieldListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.ExpansionType ExpansionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.FetchMode FetchModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.QueryFieldMetadata[] FieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FirstFastField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FirstOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasRelationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.JoinMode JoinModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.OrderMode OrderModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.QueryRangeMetadata[] RangesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QueryRelationMetadata[] RelationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SelectWithRepeatableReadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TableIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012.AX2012MetadataService.UnionType UnionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UpdateField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Company {
            get {
                return this.CompanyField;
            }
            set {
                if ((object.ReferenceEquals(this.CompanyField, value) != true)) {
                    this.CompanyField = value;
                    this.RaisePropertyChanged("Company");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.ConcurrencyModel ConcurrencyModel {
            get {
                return this.ConcurrencyModelField;
            }
            set {
                if ((this.ConcurrencyModelField.Equals(value) != true)) {
                    this.ConcurrencyModelField = value;
                    this.RaisePropertyChanged("ConcurrencyModel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QueryDataSourceMetadata[] DataSources {
            get {
                return this.DataSourcesField;
            }
            set {
                if ((object.ReferenceEquals(this.DataSourcesField, value) != true)) {
                    this.DataSourcesField = value;
                    this.RaisePropertyChanged("DataSources");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DynamicFieldList {
            get {
                return this.DynamicFieldListField;
            }
            set {
                if ((this.DynamicFieldListField.Equals(value) != true)) {
                    this.DynamicFieldListField = value;
                    this.RaisePropertyChanged("DynamicFieldList");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                if ((this.EnabledField.Equals(value) != true)) {
                    this.EnabledField = value;
                    this.RaisePropertyChanged("Enabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.ExpansionType ExpansionType {
            get {
                return this.ExpansionTypeField;
            }
            set {
                if ((this.ExpansionTypeField.Equals(value) != true)) {
                    this.ExpansionTypeField = value;
                    this.RaisePropertyChanged("ExpansionType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.FetchMode FetchMode {
            get {
                return this.FetchModeField;
            }
            set {
                if ((this.FetchModeField.Equals(value) != true)) {
                    this.FetchModeField = value;
                    this.RaisePropertyChanged("FetchMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.QueryFieldMetadata[] Fields {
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
        public bool FirstFast {
            get {
                return this.FirstFastField;
            }
            set {
                if ((this.FirstFastField.Equals(value) != true)) {
                    this.FirstFastField = value;
                    this.RaisePropertyChanged("FirstFast");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FirstOnly {
            get {
                return this.FirstOnlyField;
            }
            set {
                if ((this.FirstOnlyField.Equals(value) != true)) {
                    this.FirstOnlyField = value;
                    this.RaisePropertyChanged("FirstOnly");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasRelations {
            get {
                return this.HasRelationsField;
            }
            set {
                if ((this.HasRelationsField.Equals(value) != true)) {
                    this.HasRelationsField = value;
                    this.RaisePropertyChanged("HasRelations");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.JoinMode JoinMode {
            get {
                return this.JoinModeField;
            }
            set {
                if ((this.JoinModeField.Equals(value) != true)) {
                    this.JoinModeField = value;
                    this.RaisePropertyChanged("JoinMode");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.OrderMode OrderMode {
            get {
                return this.OrderModeField;
            }
            set {
                if ((this.OrderModeField.Equals(value) != true)) {
                    this.OrderModeField = value;
                    this.RaisePropertyChanged("OrderMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.QueryRangeMetadata[] Ranges {
            get {
                return this.RangesField;
            }
            set {
                if ((object.ReferenceEquals(this.RangesField, value) != true)) {
                    this.RangesField = value;
                    this.RaisePropertyChanged("Ranges");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QueryRelationMetadata[] Relations {
            get {
                return this.RelationsField;
            }
            set {
                if ((object.ReferenceEquals(this.RelationsField, value) != true)) {
                    this.RelationsField = value;
                    this.RaisePropertyChanged("Relations");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SelectWithRepeatableRead {
            get {
                return this.SelectWithRepeatableReadField;
            }
            set {
                if ((this.SelectWithRepeatableReadField.Equals(value) != true)) {
                    this.SelectWithRepeatableReadField = value;
                    this.RaisePropertyChanged("SelectWithRepeatableRead");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Table {
            get {
                return this.TableField;
            }
            set {
                if ((object.ReferenceEquals(this.TableField, value) != true)) {
                    this.TableField = value;
                    this.RaisePropertyChanged("Table");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TableId {
            get {
                return this.TableIdField;
            }
            set {
                if ((this.TableIdField.Equals(value) != true)) {
                    this.TableIdField = value;
                    this.RaisePropertyChanged("TableId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AX2012.AX2012MetadataService.UnionType UnionType {
            get {
                return this.UnionTypeField;
            }
            set {
                if ((this.UnionTypeField.Equals(value) != true)) {
                    this.UnionTypeField = value;
                    this.RaisePropertyChanged("UnionType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Update {
            get {
                return this.UpdateField;
            }
            set {
                if ((this.UpdateField.Equals(value) != true)) {
                    this.UpdateField = value;
                    this.RaisePropertyChanged("Update");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class QueryFilterMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryGroupByMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class QueryGroupByMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryHavingFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class QueryHavingFilterMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryOrderByMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class QueryOrderByMetadata : MetadataBase {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum QueryType : int {


    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidTimeStateQueryType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum ValidTimeStateQueryType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Current = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AsOf = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Range = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FetchMode", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum FetchMode : int {


    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JoinMode", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum JoinMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InnerJoin = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OuterJoin = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExistJoin = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotExistJoin = 3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrderMode", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums")]
    public enum OrderMode : int {


    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class QueryFieldMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryRangeMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class QueryRangeMetadata : MetadataBase {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryRelationMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class QueryRelationMetadata : MetadataBase {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UnionType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum UnionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Union = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnionAll = 2,
    }
}
