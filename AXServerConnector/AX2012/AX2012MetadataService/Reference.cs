namespace AXServerConnector.AX2012.AX2012MetadataService {
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="MetadataItemFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.InvalidKeyFault))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.BatchFault))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012.AX2012MetadataService.InvalidItemFault))]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public partial class MetadataItemFault : AXServerConnector.AX2012.AX2012MetadataService.MetadataFault {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ItemTypeNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemTypeName {
            get {
                return this.ItemTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ItemTypeNameField, value) != true)) {
                    this.ItemTypeNameField = value;
                    this.RaisePropertyChanged("ItemTypeName");
                }
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="InvalidKeyFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public partial class InvalidKeyFault : AXServerConnector.AX2012.AX2012MetadataService.MetadataItemFault {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KeyField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KeyPropertyNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Key {
            get {
                return this.KeyField;
            }
            set {
                if ((object.ReferenceEquals(this.KeyField, value) != true)) {
                    this.KeyField = value;
                    this.RaisePropertyChanged("Key");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string KeyPropertyName {
            get {
                return this.KeyPropertyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.KeyPropertyNameField, value) != true)) {
                    this.KeyPropertyNameField = value;
                    this.RaisePropertyChanged("KeyPropertyName");
                }
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="BatchFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public partial class BatchFault : AXServerConnector.AX2012.AX2012MetadataService.MetadataItemFault {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<BatchOperationEntry> EntriesField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<BatchOperationEntry> Entries {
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
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="InvalidItemFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public partial class InvalidItemFault : AXServerConnector.AX2012.AX2012MetadataService.MetadataItemFault {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ItemNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ItemPropertyNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ItemPropertyTypeNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ItemPropertyValueField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemName {
            get {
                return this.ItemNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ItemNameField, value) != true)) {
                    this.ItemNameField = value;
                    this.RaisePropertyChanged("ItemName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemPropertyName {
            get {
                return this.ItemPropertyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ItemPropertyNameField, value) != true)) {
                    this.ItemPropertyNameField = value;
                    this.RaisePropertyChanged("ItemPropertyName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemPropertyTypeName {
            get {
                return this.ItemPropertyTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ItemPropertyTypeNameField, value) != true)) {
                    this.ItemPropertyTypeNameField = value;
                    this.RaisePropertyChanged("ItemPropertyTypeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemPropertyValue {
            get {
                return this.ItemPropertyValueField;
            }
            set {
                if ((object.ReferenceEquals(this.ItemPropertyValueField, value) != true)) {
                    this.ItemPropertyValueField = value;
                    this.RaisePropertyChanged("ItemPropertyValue");
                }
            }
        }
    }
}
