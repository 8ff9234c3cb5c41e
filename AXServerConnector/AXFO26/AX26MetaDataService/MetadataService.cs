#pragma warning disable 1591

namespace AXServerConnector.AXFO26.AX26MetaDataService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FormControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MenuItemButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MenuButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CommandButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DataFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ReferenceFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CalculatedFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionPaneTabControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ButtonGroupControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomFilterGroupMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionPaneControlMetadata))]
    public class FormControlMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private PropertyInfo[] PropertiesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PropertyInfo[] Properties {
            get {
                return this.PropertiesField;
            }
            set {
                if ((object.ReferenceEquals(this.PropertiesField, value) != true)) {
                    this.PropertiesField = value;
                    this.RaisePropertyChanged("Properties");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ButtonControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MenuItemButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MenuButtonControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CommandButtonControlMetadata))]
    public class ButtonControlMetadata : FormControlMetadata {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MenuButtonControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    public class MenuButtonControlMetadata : ButtonControlMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ButtonControlMetadata[] ButtonsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ButtonControlMetadata[] Buttons {
            get {
                return this.ButtonsField;
            }
            set {
                if ((object.ReferenceEquals(this.ButtonsField, value) != true)) {
                    this.ButtonsField = value;
                    this.RaisePropertyChanged("Buttons");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FieldControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DataFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ReferenceFieldControlMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CalculatedFieldControlMetadata))]
    public class FieldControlMetadata : FormControlMetadata {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActionPaneTabControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    public class ActionPaneTabControlMetadata : FormControlMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ButtonGroupControlMetadata[] ButtonGroupsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ButtonGroupControlMetadata[] ButtonGroups {
            get {
                return this.ButtonGroupsField;
            }
            set {
                if ((object.ReferenceEquals(this.ButtonGroupsField, value) != true)) {
                    this.ButtonGroupsField = value;
                    this.RaisePropertyChanged("ButtonGroups");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ButtonGroupControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    public class ButtonGroupControlMetadata : FormControlMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ButtonControlMetadata[] ButtonsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ButtonControlMetadata[] Buttons {
            get {
                return this.ButtonsField;
            }
            set {
                if ((object.ReferenceEquals(this.ButtonsField, value) != true)) {
                    this.ButtonsField = value;
                    this.RaisePropertyChanged("Buttons");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomFilterGroupMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    public class CustomFilterGroupMetadata : FormControlMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FormControlMetadata[] FilterControlsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FormControlMetadata[] FilterControls {
            get {
                return this.FilterControlsField;
            }
            set {
                if ((object.ReferenceEquals(this.FilterControlsField, value) != true)) {
                    this.FilterControlsField = value;
                    this.RaisePropertyChanged("FilterControls");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActionPaneControlMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Ser" +
        "vices.Metadata.Contracts")]
    public class ActionPaneControlMetadata : FormControlMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ActionPaneTabControlMetadata[] TabsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ActionPaneTabControlMetadata[] Tabs {
            get {
                return this.TabsField;
            }
            set {
                if ((object.ReferenceEquals(this.TabsField, value) != true)) {
                    this.TabsField = value;
                    this.RaisePropertyChanged("Tabs");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MetadataItemFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(InvalidItemFault))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(InvalidKeyFault))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BatchFault))]
    public class MetadataItemFault : MetadataFault {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ItemTypeNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemTypeName {
            get {
                return this.ItemTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ItemTypeNameField, value) != true)) {
                    this.ItemTypeNameField = value;
                    this.RaisePropertyChanged("ItemTypeName");
                }
            }
        }
    }
}

#pragma warning restore 1591
