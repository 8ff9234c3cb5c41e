namespace AXServerConnector.AX2012.AX2012MetadataService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FormControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DataFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ReferenceFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CalculatedFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionPaneTabControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ButtonGroupControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MenuButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MenuItemButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CommandButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomFilterGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionPaneControlMetadata))]
    public class FormControlMetadata : MetadataBase
    {        
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<PropertyInfo> PropertiesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<PropertyInfo> Properties
        {
            get
            {
                return this.PropertiesField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PropertiesField, value) != true))
                {
                    this.PropertiesField = value;
                    this.RaisePropertyChanged("Properties");
                }
            }
        }
    }
}
