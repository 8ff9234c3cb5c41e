namespace AXServerConnector.AX2012.AX2012MetadataService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ButtonGroupControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class ButtonGroupControlMetadata : FormControlMetadata
    {        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<ButtonControlMetadata> ButtonsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<ButtonControlMetadata> Buttons
        {
            get
            {
                return this.ButtonsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ButtonsField, value) != true))
                {
                    this.ButtonsField = value;
                    this.RaisePropertyChanged("Buttons");
                }
            }
        }
    }
}
