namespace AXServerConnector.AX2012.AX2012MetadataService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomFilterGroupMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class CustomFilterGroupMetadata : FormControlMetadata
    {        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<FormControlMetadata> FilterControlsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<FormControlMetadata> FilterControls
        {
            get
            {
                return this.FilterControlsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.FilterControlsField, value) != true))
                {
                    this.FilterControlsField = value;
                    this.RaisePropertyChanged("FilterControls");
                }
            }
        }
    }
}
