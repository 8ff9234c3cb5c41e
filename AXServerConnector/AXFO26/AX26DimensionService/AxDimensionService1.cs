namespace AXServerConnector.AXFO26.AX26DimensionService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    [System.SerializableAttribute()]
    public class DimensionContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int parmBackingEntityTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDimensionNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int parmBackingEntityType {
            get {
                return this.parmBackingEntityTypeField;
            }
            set {
                if ((this.parmBackingEntityTypeField.Equals(value) != true)) {
                    this.parmBackingEntityTypeField = value;
                    this.RaisePropertyChanged("parmBackingEntityType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDimensionName {
            get {
                return this.parmDimensionNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDimensionNameField, value) != true)) {
                    this.parmDimensionNameField = value;
                    this.RaisePropertyChanged("parmDimensionName");
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="XppObjectBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Ax.Xpp")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AccountStructureContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionValueContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionValidationStatusContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionAttributeValueContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LedgerDimensionValidationStatusContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetDimensionValidationStatusContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(List))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetPlanningDimensionValidationStatusContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetAccountValidationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionNameValueListContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionCombinationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetPlanningContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LedgerAccountContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetAccountContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetAccountListValidationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionValidationStatusListContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetPlanningValidationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetPlanAccountListValidationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LedgerAccountValidationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LedgerAccountListValidationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionContract))]
    [System.SerializableAttribute()]
    public class XppObjectBase : ProxyBase {
    }
}
