namespace AXServerConnector.AX2012R3.AX2012R3MetadataService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="InvalidItemFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/" +
        "10")]
    public class InvalidItemFault : MetadataItemFault {
        
        [System.Runtime.Serialization.OptionalField()]
        private string ItemNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string ItemPropertyNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string ItemPropertyTypeNameField;
        
        [System.Runtime.Serialization.OptionalField()]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BatchFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/" +
        "10")]
    public class BatchFault : MetadataItemFault {
        
        [System.Runtime.Serialization.OptionalField()]
        private BatchOperationEntry[] EntriesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BatchOperationEntry[] Entries {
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="InvalidKeyFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/" +
        "10")]
    public class InvalidKeyFault : MetadataItemFault {
        
        [System.Runtime.Serialization.OptionalField()]
        private string KeyField;
        
        [System.Runtime.Serialization.OptionalField()]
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
}
