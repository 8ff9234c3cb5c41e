namespace AXServerConnector.AX2012.AX2012MetadataService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DataFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework" +
        ".Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ArrayFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionAttributeFieldMetadata))]
    public partial class DataFieldMetadata : FieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllowEditOnCreateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AosAuthorizationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<ArrayFieldMetadata> ArrayFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfigurationKeyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<DimensionAttributeFieldMetadata> DimensionAttributeFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsArrayBaseFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsDimensionFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsMandatoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsSecureFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsSqlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsSurrogateForeignKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsSystemFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsVisibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TableRelationshipMetadata OptimalRelationshipField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TableIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TargetTableField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowEditOnCreate {
            get {
                return this.AllowEditOnCreateField;
            }
            set {
                if ((this.AllowEditOnCreateField.Equals(value) != true)) {
                    this.AllowEditOnCreateField = value;
                    this.RaisePropertyChanged("AllowEditOnCreate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AosAuthorization {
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
        public System.Collections.Generic.List<ArrayFieldMetadata> ArrayFields {
            get {
                return this.ArrayFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.ArrayFieldsField, value) != true)) {
                    this.ArrayFieldsField = value;
                    this.RaisePropertyChanged("ArrayFields");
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
        public System.Collections.Generic.List<DimensionAttributeFieldMetadata> DimensionAttributeFields {
            get {
                return this.DimensionAttributeFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.DimensionAttributeFieldsField, value) != true)) {
                    this.DimensionAttributeFieldsField = value;
                    this.RaisePropertyChanged("DimensionAttributeFields");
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
        public bool IsArrayBaseField {
            get {
                return this.IsArrayBaseFieldField;
            }
            set {
                if ((this.IsArrayBaseFieldField.Equals(value) != true)) {
                    this.IsArrayBaseFieldField = value;
                    this.RaisePropertyChanged("IsArrayBaseField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDimensionField {
            get {
                return this.IsDimensionFieldField;
            }
            set {
                if ((this.IsDimensionFieldField.Equals(value) != true)) {
                    this.IsDimensionFieldField = value;
                    this.RaisePropertyChanged("IsDimensionField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMandatory {
            get {
                return this.IsMandatoryField;
            }
            set {
                if ((this.IsMandatoryField.Equals(value) != true)) {
                    this.IsMandatoryField = value;
                    this.RaisePropertyChanged("IsMandatory");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSecureField {
            get {
                return this.IsSecureFieldField;
            }
            set {
                if ((this.IsSecureFieldField.Equals(value) != true)) {
                    this.IsSecureFieldField = value;
                    this.RaisePropertyChanged("IsSecureField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSql {
            get {
                return this.IsSqlField;
            }
            set {
                if ((this.IsSqlField.Equals(value) != true)) {
                    this.IsSqlField = value;
                    this.RaisePropertyChanged("IsSql");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSurrogateForeignKey {
            get {
                return this.IsSurrogateForeignKeyField;
            }
            set {
                if ((this.IsSurrogateForeignKeyField.Equals(value) != true)) {
                    this.IsSurrogateForeignKeyField = value;
                    this.RaisePropertyChanged("IsSurrogateForeignKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSystemField {
            get {
                return this.IsSystemFieldField;
            }
            set {
                if ((this.IsSystemFieldField.Equals(value) != true)) {
                    this.IsSystemFieldField = value;
                    this.RaisePropertyChanged("IsSystemField");
                }
            }
        }
        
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
        public TableRelationshipMetadata OptimalRelationship {
            get {
                return this.OptimalRelationshipField;
            }
            set {
                if ((object.ReferenceEquals(this.OptimalRelationshipField, value) != true)) {
                    this.OptimalRelationshipField = value;
                    this.RaisePropertyChanged("OptimalRelationship");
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
        public int TargetTable {
            get {
                return this.TargetTableField;
            }
            set {
                if ((this.TargetTableField.Equals(value) != true)) {
                    this.TargetTableField = value;
                    this.RaisePropertyChanged("TargetTable");
                }
            }
        }
    }
}
