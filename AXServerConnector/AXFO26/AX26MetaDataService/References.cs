namespace AXServerConnector.AXFO26.AX26MetaDataService {
    
    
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FieldExtensionMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StringFieldExtensionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EnumFieldExtensionMetadata))]
    public class FieldExtensionMetadata : MetadataBase {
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
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StringFieldExtensionMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Service" +
        "s.Metadata.Contracts")]
    public class StringFieldExtensionMetadata : FieldExtensionMetadata {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AXFO26.AX26MetaDataService.Adjustment AdjustmentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsMemoFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StringSizeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26MetaDataService.Adjustment Adjustment {
            get {
                return this.AdjustmentField;
            }
            set {
                if ((this.AdjustmentField.Equals(value) != true)) {
                    this.AdjustmentField = value;
                    this.RaisePropertyChanged("Adjustment");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMemoField {
            get {
                return this.IsMemoFieldField;
            }
            set {
                if ((this.IsMemoFieldField.Equals(value) != true)) {
                    this.IsMemoFieldField = value;
                    this.RaisePropertyChanged("IsMemoField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StringSize {
            get {
                return this.StringSizeField;
            }
            set {
                if ((this.StringSizeField.Equals(value) != true)) {
                    this.StringSizeField = value;
                    this.RaisePropertyChanged("StringSize");
                }
            }
        }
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
}
