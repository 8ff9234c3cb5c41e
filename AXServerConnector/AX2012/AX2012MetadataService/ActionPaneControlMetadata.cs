namespace AXServerConnector.AX2012.AX2012MetadataService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActionPaneControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class ActionPaneControlMetadata : FormControlMetadata
    {        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<ActionPaneTabControlMetadata> TabsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<ActionPaneTabControlMetadata> Tabs
        {
            get
            {
                return this.TabsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.TabsField, value) != true))
                {
                    this.TabsField = value;
                    this.RaisePropertyChanged("Tabs");
                }
            }
        }
    }
}
