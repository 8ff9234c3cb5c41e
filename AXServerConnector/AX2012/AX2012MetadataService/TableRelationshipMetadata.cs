namespace AXServerConnector.AX2012.AX2012MetadataService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TableRelationshipMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework" +
        ".Services.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public partial class TableRelationshipMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Cardinality CardinalityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<FixedFieldRelationshipMetadata> FixedFieldRelationshipsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<RelatedFieldRelationshipMetadata> RelatedFieldRelationshipsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<RelatedFixedFieldRelationshipMetadata> RelatedFixedFieldRelationshipsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private RelatedTableCardinality RelatedTableCardinalityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedTableIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RelatedTableRoleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private RelationshipType RelationshipTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RoleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ValidateField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Cardinality Cardinality {
            get {
                return this.CardinalityField;
            }
            set {
                if ((this.CardinalityField.Equals(value) != true)) {
                    this.CardinalityField = value;
                    this.RaisePropertyChanged("Cardinality");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<FixedFieldRelationshipMetadata> FixedFieldRelationships {
            get {
                return this.FixedFieldRelationshipsField;
            }
            set {
                if ((object.ReferenceEquals(this.FixedFieldRelationshipsField, value) != true)) {
                    this.FixedFieldRelationshipsField = value;
                    this.RaisePropertyChanged("FixedFieldRelationships");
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
        public System.Collections.Generic.List<RelatedFieldRelationshipMetadata> RelatedFieldRelationships {
            get {
                return this.RelatedFieldRelationshipsField;
            }
            set {
                if ((object.ReferenceEquals(this.RelatedFieldRelationshipsField, value) != true)) {
                    this.RelatedFieldRelationshipsField = value;
                    this.RaisePropertyChanged("RelatedFieldRelationships");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<RelatedFixedFieldRelationshipMetadata> RelatedFixedFieldRelationships {
            get {
                return this.RelatedFixedFieldRelationshipsField;
            }
            set {
                if ((object.ReferenceEquals(this.RelatedFixedFieldRelationshipsField, value) != true)) {
                    this.RelatedFixedFieldRelationshipsField = value;
                    this.RaisePropertyChanged("RelatedFixedFieldRelationships");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RelatedTableCardinality RelatedTableCardinality {
            get {
                return this.RelatedTableCardinalityField;
            }
            set {
                if ((this.RelatedTableCardinalityField.Equals(value) != true)) {
                    this.RelatedTableCardinalityField = value;
                    this.RaisePropertyChanged("RelatedTableCardinality");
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
        public string RelatedTableRole {
            get {
                return this.RelatedTableRoleField;
            }
            set {
                if ((object.ReferenceEquals(this.RelatedTableRoleField, value) != true)) {
                    this.RelatedTableRoleField = value;
                    this.RaisePropertyChanged("RelatedTableRole");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RelationshipType RelationshipType {
            get {
                return this.RelationshipTypeField;
            }
            set {
                if ((this.RelationshipTypeField.Equals(value) != true)) {
                    this.RelationshipTypeField = value;
                    this.RaisePropertyChanged("RelationshipType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Role {
            get {
                return this.RoleField;
            }
            set {
                if ((object.ReferenceEquals(this.RoleField, value) != true)) {
                    this.RoleField = value;
                    this.RaisePropertyChanged("Role");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Validate {
            get {
                return this.ValidateField;
            }
            set {
                if ((this.ValidateField.Equals(value) != true)) {
                    this.ValidateField = value;
                    this.RaisePropertyChanged("Validate");
                }
            }
        }
    }
}
