using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace AXServerConnector.AX2012.AX2012MetadataService
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="MenuButtonControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Servic" +
        "es.Metadata.Contracts")]
    [System.SerializableAttribute()]
    public class MenuButtonControlMetadata : ButtonControlMetadata
    {        
        [OptionalField()]
        private List<ButtonControlMetadata> ButtonsField;
        
        [DataMember()]
        public List<ButtonControlMetadata> Buttons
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
