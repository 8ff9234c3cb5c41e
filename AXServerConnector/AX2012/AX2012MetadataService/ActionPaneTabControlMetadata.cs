namespace AXServerConnector.AX2012.AX2012MetadataService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActionPaneTabControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class ActionPaneTabControlMetadata : FormControlMetadata
    {        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<ButtonGroupControlMetadata> ButtonGroupsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<ButtonGroupControlMetadata> ButtonGroups
        {
            get
            {
                return this.ButtonGroupsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ButtonGroupsField, value) != true))
                {
                    this.ButtonGroupsField = value;
                    this.RaisePropertyChanged("ButtonGroups");
                }
            }
        }
    }
}
