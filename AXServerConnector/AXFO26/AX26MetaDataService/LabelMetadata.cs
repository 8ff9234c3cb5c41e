#pragma warning disable 1591

namespace AXServerConnector.AXFO26.AX26MetaDataService {
    using System;
    using System.Runtime.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LabelMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services." +
        "Metadata.Contracts")]
    public class LabelMetadata : AXServerConnector.AXFO26.AX26MetaDataService.MetadataBase {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelCommentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelStringField;
        
        /// <remarks/>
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
}

#pragma warning restore 1591
