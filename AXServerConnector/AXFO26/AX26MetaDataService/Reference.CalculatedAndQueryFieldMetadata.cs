namespace AXServerConnector.AXFO26.AX26MetaDataService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CalculatedFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class CalculatedFieldMetadata : AXServerConnector.AXFO26.AX26MetaDataService.FieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AXFO26.AX26MetaDataService.DisplayFunctionType DisplayTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AXFO26.AX26MetaDataService.FieldExtensionMetadata FieldExtensionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FrameworkDefinedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MethodNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] UsedDataFieldsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26MetaDataService.DisplayFunctionType DisplayType {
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
        public AXServerConnector.AXFO26.AX26MetaDataService.FieldExtensionMetadata FieldExtension {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryDataFieldMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryDataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryArrayFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryDimensionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryDimensionAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryDimensionDenormalizedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryDimensionAccountStructureFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryDimensionAttributeValueDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryDimensionAccountStructureDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryCalculatedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryEnumAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryEnumLabelFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryEnumSymbolFieldMetadata))]
    [System.SerializableAttribute()]
    public class QueryFieldMetadata : MetadataBase {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataFieldMetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryDataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.QueryArrayFieldMetadata))]
    [System.SerializableAttribute()]
    public class QueryDataFieldMetadataBase : AXServerConnector.AXFO26.AX26MetaDataService.QueryFieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FieldNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AXFO26.AX26MetaDataService.SelectionField SelectionFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TableIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableNameField;
        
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
        public string FieldName {
            get {
                return this.FieldNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldNameField, value) != true)) {
                    this.FieldNameField = value;
                    this.RaisePropertyChanged("FieldName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AXServerConnector.AXFO26.AX26MetaDataService.SelectionField SelectionField {
            get {
                return this.SelectionFieldField;
            }
            set {
                if ((this.SelectionFieldField.Equals(value) != true)) {
                    this.SelectionFieldField = value;
                    this.RaisePropertyChanged("SelectionField");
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
        public string TableName {
            get {
                return this.TableNameField;
            }
            set {
                if ((object.ReferenceEquals(this.TableNameField, value) != true)) {
                    this.TableNameField = value;
                    this.RaisePropertyChanged("TableName");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class QueryDataFieldMetadata : AXServerConnector.AXFO26.AX26MetaDataService.QueryDataFieldMetadataBase {
    }
}
