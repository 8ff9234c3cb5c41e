namespace AXServerConnector.AX2012.AX2012MetadataService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FieldControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DataFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ReferenceFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CalculatedFieldControlMetadata))]
    public class FieldControlMetadata : FormControlMetadata
    {
    }
}
