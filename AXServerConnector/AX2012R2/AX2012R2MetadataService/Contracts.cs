// Data and message contracts of the service reference that its generated files use; written in
// the style of the generated proxy code.
namespace AXServerConnector.AX2012R2.AX2012R2MetadataService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AXServerConnector.AX2012R2.AX2012R2MetadataService.LabelMetadata))]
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
}
