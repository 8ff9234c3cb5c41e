namespace AXServerConnector.AX2012R2.AX2012R2MetadataService
{
    using System.Collections.Generic;

    #region Types
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentKeyMetadata", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
    [System.SerializableAttribute()]
    public class DocumentKeyMetadata : MetadataBase
    {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<string> FieldNamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> FieldNames {
            get {
                return this.FieldNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldNamesField, value) != true)) {
                    this.FieldNamesField = value;
                    this.RaisePropertyChanged("FieldNames");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="LabelMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class LabelMetadata : MetadataBase
    {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelCommentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelStringField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelComment {
            get {
                return this.LabelCommentField;
            }
            set {
                if ((object.ReferenceEquals(this.LabelCommentField, value) != true)) {
                    this.LabelCommentField = value;
                    this.RaisePropertyChanged("LabelComment");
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
        public string LabelString {
            get {
                return this.LabelStringField;
            }
            set {
                if ((object.ReferenceEquals(this.LabelStringField, value) != true)) {
                    this.LabelStringField = value;
                    this.RaisePropertyChanged("LabelString");
                }
            }
        }
    }
    #endregion
}
