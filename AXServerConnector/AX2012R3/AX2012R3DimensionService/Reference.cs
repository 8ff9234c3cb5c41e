namespace AXServerConnector.AX2012R3.AX2012R3DimensionService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int parmBackingEntityTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDimensionNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int parmBackingEntityType {
            get => this.parmBackingEntityTypeField;
            set {
                if ((this.parmBackingEntityTypeField.Equals(value) != true)) {
                    this.parmBackingEntityTypeField = value;
                    this.RaisePropertyChanged("parmBackingEntityType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDimensionName {
            get => this.parmDimensionNameField;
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
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccountStructureContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class AccountStructureContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDescription {
            get => this.parmDescriptionField;
            set {
                if ((object.ReferenceEquals(this.parmDescriptionField, value) != true)) {
                    this.parmDescriptionField = value;
                    this.RaisePropertyChanged("parmDescription");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmName {
            get => this.parmNameField;
            set {
                if ((object.ReferenceEquals(this.parmNameField, value) != true)) {
                    this.parmNameField = value;
                    this.RaisePropertyChanged("parmName");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetAccountContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class BudgetAccountContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmAccountStructureField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionAttributeValueContract[] parmValuesField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmAccountStructure {
            get => this.parmAccountStructureField;
            set {
                if ((object.ReferenceEquals(this.parmAccountStructureField, value) != true)) {
                    this.parmAccountStructureField = value;
                    this.RaisePropertyChanged("parmAccountStructure");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionAttributeValueContract[] parmValues {
            get => this.parmValuesField;
            set {
                if ((object.ReferenceEquals(this.parmValuesField, value) != true)) {
                    this.parmValuesField = value;
                    this.RaisePropertyChanged("parmValues");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionAttributeValueContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionAttributeValueContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmValueField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmName {
            get => this.parmNameField;
            set {
                if ((object.ReferenceEquals(this.parmNameField, value) != true)) {
                    this.parmNameField = value;
                    this.RaisePropertyChanged("parmName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmValue {
            get => this.parmValueField;
            set {
                if ((object.ReferenceEquals(this.parmValueField, value) != true)) {
                    this.parmValueField = value;
                    this.RaisePropertyChanged("parmValue");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetAccountListValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class BudgetAccountListValidationContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BudgetAccountValidationContract[] parmValidationContractsField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public BudgetAccountValidationContract[] parmValidationContracts {
            get => this.parmValidationContractsField;
            set {
                if ((object.ReferenceEquals(this.parmValidationContractsField, value) != true)) {
                    this.parmValidationContractsField = value;
                    this.RaisePropertyChanged("parmValidationContracts");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetAccountValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class BudgetAccountValidationContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BudgetAccountContract parmBudgetAccountContractField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmValidDateField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public BudgetAccountContract parmBudgetAccountContract {
            get => this.parmBudgetAccountContractField;
            set {
                if ((object.ReferenceEquals(this.parmBudgetAccountContractField, value) != true)) {
                    this.parmBudgetAccountContractField = value;
                    this.RaisePropertyChanged("parmBudgetAccountContract");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmValidDate {
            get => this.parmValidDateField;
            set {
                if ((this.parmValidDateField.Equals(value) != true)) {
                    this.parmValidDateField = value;
                    this.RaisePropertyChanged("parmValidDate");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionValidationStatusContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetDimensionValidationStatusContract))]
    public class DimensionValidationStatusContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmActiveFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmActiveToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmInvalidDimensionAttributeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmInvalidLedgerChartOfAccountsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmInvalidLedgerStructureField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmInvalidRequestField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmInvalidRequestMainAccountIsRequiredField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmInvalidStructureField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionAttributeValueContract parmInvalidValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmInvalidValueConstraintNotFoundField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmInvalidValueIsActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmInvalidValueIsSuspendedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmInvalidValueIsTotalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int parmInvalidValueLevelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionStructureChangedError parmStructureChangedErrorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionAttributeValueContract[] parmValidValuesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] parmValidationMessagesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionValidationStatus parmValidationStatusField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmActiveFrom {
            get => this.parmActiveFromField;
            set {
                if ((this.parmActiveFromField.Equals(value) != true)) {
                    this.parmActiveFromField = value;
                    this.RaisePropertyChanged("parmActiveFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmActiveTo {
            get => this.parmActiveToField;
            set {
                if ((this.parmActiveToField.Equals(value) != true)) {
                    this.parmActiveToField = value;
                    this.RaisePropertyChanged("parmActiveTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmInvalidDimensionAttribute {
            get => this.parmInvalidDimensionAttributeField;
            set {
                if ((object.ReferenceEquals(this.parmInvalidDimensionAttributeField, value) != true)) {
                    this.parmInvalidDimensionAttributeField = value;
                    this.RaisePropertyChanged("parmInvalidDimensionAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmInvalidLedgerChartOfAccounts {
            get => this.parmInvalidLedgerChartOfAccountsField;
            set {
                if ((object.ReferenceEquals(this.parmInvalidLedgerChartOfAccountsField, value) != true)) {
                    this.parmInvalidLedgerChartOfAccountsField = value;
                    this.RaisePropertyChanged("parmInvalidLedgerChartOfAccounts");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidLedgerStructure {
            get => this.parmInvalidLedgerStructureField;
            set {
                if ((this.parmInvalidLedgerStructureField.Equals(value) != true)) {
                    this.parmInvalidLedgerStructureField = value;
                    this.RaisePropertyChanged("parmInvalidLedgerStructure");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidRequest {
            get => this.parmInvalidRequestField;
            set {
                if ((this.parmInvalidRequestField.Equals(value) != true)) {
                    this.parmInvalidRequestField = value;
                    this.RaisePropertyChanged("parmInvalidRequest");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidRequestMainAccountIsRequired {
            get => this.parmInvalidRequestMainAccountIsRequiredField;
            set {
                if ((this.parmInvalidRequestMainAccountIsRequiredField.Equals(value) != true)) {
                    this.parmInvalidRequestMainAccountIsRequiredField = value;
                    this.RaisePropertyChanged("parmInvalidRequestMainAccountIsRequired");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmInvalidStructure {
            get => this.parmInvalidStructureField;
            set {
                if ((object.ReferenceEquals(this.parmInvalidStructureField, value) != true)) {
                    this.parmInvalidStructureField = value;
                    this.RaisePropertyChanged("parmInvalidStructure");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionAttributeValueContract parmInvalidValue {
            get => this.parmInvalidValueField;
            set {
                if ((object.ReferenceEquals(this.parmInvalidValueField, value) != true)) {
                    this.parmInvalidValueField = value;
                    this.RaisePropertyChanged("parmInvalidValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidValueConstraintNotFound {
            get => this.parmInvalidValueConstraintNotFoundField;
            set {
                if ((this.parmInvalidValueConstraintNotFoundField.Equals(value) != true)) {
                    this.parmInvalidValueConstraintNotFoundField = value;
                    this.RaisePropertyChanged("parmInvalidValueConstraintNotFound");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidValueIsActive {
            get => this.parmInvalidValueIsActiveField;
            set {
                if ((this.parmInvalidValueIsActiveField.Equals(value) != true)) {
                    this.parmInvalidValueIsActiveField = value;
                    this.RaisePropertyChanged("parmInvalidValueIsActive");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidValueIsSuspended {
            get => this.parmInvalidValueIsSuspendedField;
            set {
                if ((this.parmInvalidValueIsSuspendedField.Equals(value) != true)) {
                    this.parmInvalidValueIsSuspendedField = value;
                    this.RaisePropertyChanged("parmInvalidValueIsSuspended");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmInvalidValueIsTotal {
            get => this.parmInvalidValueIsTotalField;
            set {
                if ((this.parmInvalidValueIsTotalField.Equals(value) != true)) {
                    this.parmInvalidValueIsTotalField = value;
                    this.RaisePropertyChanged("parmInvalidValueIsTotal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int parmInvalidValueLevel {
            get => this.parmInvalidValueLevelField;
            set {
                if ((this.parmInvalidValueLevelField.Equals(value) != true)) {
                    this.parmInvalidValueLevelField = value;
                    this.RaisePropertyChanged("parmInvalidValueLevel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionStructureChangedError parmStructureChangedError {
            get => this.parmStructureChangedErrorField;
            set {
                if ((this.parmStructureChangedErrorField.Equals(value) != true)) {
                    this.parmStructureChangedErrorField = value;
                    this.RaisePropertyChanged("parmStructureChangedError");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionAttributeValueContract[] parmValidValues {
            get => this.parmValidValuesField;
            set {
                if ((object.ReferenceEquals(this.parmValidValuesField, value) != true)) {
                    this.parmValidValuesField = value;
                    this.RaisePropertyChanged("parmValidValues");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] parmValidationMessages {
            get => this.parmValidationMessagesField;
            set {
                if ((object.ReferenceEquals(this.parmValidationMessagesField, value) != true)) {
                    this.parmValidationMessagesField = value;
                    this.RaisePropertyChanged("parmValidationMessages");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionValidationStatus parmValidationStatus {
            get => this.parmValidationStatusField;
            set {
                if ((this.parmValidationStatusField.Equals(value) != true)) {
                    this.parmValidationStatusField = value;
                    this.RaisePropertyChanged("parmValidationStatus");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetDimensionValidationStatusContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class BudgetDimensionValidationStatusContract : DimensionValidationStatusContract {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetPlanAccountListValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class BudgetPlanAccountListValidationContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BudgetPlanningValidationContract[] parmValidationContractsField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public BudgetPlanningValidationContract[] parmValidationContracts {
            get => this.parmValidationContractsField;
            set {
                if ((object.ReferenceEquals(this.parmValidationContractsField, value) != true)) {
                    this.parmValidationContractsField = value;
                    this.RaisePropertyChanged("parmValidationContracts");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetPlanningValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class BudgetPlanningValidationContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BudgetPlanningContract parmBudgetPlanningContractField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmValidDateField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public BudgetPlanningContract parmBudgetPlanningContract {
            get => this.parmBudgetPlanningContractField;
            set {
                if ((object.ReferenceEquals(this.parmBudgetPlanningContractField, value) != true)) {
                    this.parmBudgetPlanningContractField = value;
                    this.RaisePropertyChanged("parmBudgetPlanningContract");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmValidDate {
            get => this.parmValidDateField;
            set {
                if ((this.parmValidDateField.Equals(value) != true)) {
                    this.parmValidDateField = value;
                    this.RaisePropertyChanged("parmValidDate");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetPlanningContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class BudgetPlanningContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmAccountStructureField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionAttributeValueContract[] parmValuesField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmAccountStructure {
            get => this.parmAccountStructureField;
            set {
                if ((object.ReferenceEquals(this.parmAccountStructureField, value) != true)) {
                    this.parmAccountStructureField = value;
                    this.RaisePropertyChanged("parmAccountStructure");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionAttributeValueContract[] parmValues {
            get => this.parmValuesField;
            set {
                if ((object.ReferenceEquals(this.parmValuesField, value) != true)) {
                    this.parmValuesField = value;
                    this.RaisePropertyChanged("parmValues");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionSetBalanceContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionSetBalanceContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal parmAccountingCurrencyAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal parmQuantityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal parmReportingCurrencyAmountField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal parmAccountingCurrencyAmount {
            get => this.parmAccountingCurrencyAmountField;
            set {
                if ((this.parmAccountingCurrencyAmountField.Equals(value) != true)) {
                    this.parmAccountingCurrencyAmountField = value;
                    this.RaisePropertyChanged("parmAccountingCurrencyAmount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal parmQuantity {
            get => this.parmQuantityField;
            set {
                if ((this.parmQuantityField.Equals(value) != true)) {
                    this.parmQuantityField = value;
                    this.RaisePropertyChanged("parmQuantity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal parmReportingCurrencyAmount {
            get => this.parmReportingCurrencyAmountField;
            set {
                if ((this.parmReportingCurrencyAmountField.Equals(value) != true)) {
                    this.parmReportingCurrencyAmountField = value;
                    this.RaisePropertyChanged("parmReportingCurrencyAmount");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionSetCombinationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionSetCombinationContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDimensionSetNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionAttributeValueContract[] parmValuesField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDimensionSetName {
            get => this.parmDimensionSetNameField;
            set {
                if ((object.ReferenceEquals(this.parmDimensionSetNameField, value) != true)) {
                    this.parmDimensionSetNameField = value;
                    this.RaisePropertyChanged("parmDimensionSetName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionAttributeValueContract[] parmValues {
            get => this.parmValuesField;
            set {
                if ((object.ReferenceEquals(this.parmValuesField, value) != true)) {
                    this.parmValuesField = value;
                    this.RaisePropertyChanged("parmValues");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionSetContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionSetContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmAccountingDateFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmAccountingDateToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionSetCombinationContract parmCombinationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmIncludeClosingFiscalPeriodField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmIncludeOpeningFiscalPeriodField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmIncludeOperatingFiscalPeriodField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private NoYes parmIsSystemGeneratedUltimoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmLedgerNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OperationsTax parmPostingLayerField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmAccountingDateFrom {
            get => this.parmAccountingDateFromField;
            set {
                if ((this.parmAccountingDateFromField.Equals(value) != true)) {
                    this.parmAccountingDateFromField = value;
                    this.RaisePropertyChanged("parmAccountingDateFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmAccountingDateTo {
            get => this.parmAccountingDateToField;
            set {
                if ((this.parmAccountingDateToField.Equals(value) != true)) {
                    this.parmAccountingDateToField = value;
                    this.RaisePropertyChanged("parmAccountingDateTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionSetCombinationContract parmCombination {
            get => this.parmCombinationField;
            set {
                if ((object.ReferenceEquals(this.parmCombinationField, value) != true)) {
                    this.parmCombinationField = value;
                    this.RaisePropertyChanged("parmCombination");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmIncludeClosingFiscalPeriod {
            get => this.parmIncludeClosingFiscalPeriodField;
            set {
                if ((this.parmIncludeClosingFiscalPeriodField.Equals(value) != true)) {
                    this.parmIncludeClosingFiscalPeriodField = value;
                    this.RaisePropertyChanged("parmIncludeClosingFiscalPeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmIncludeOpeningFiscalPeriod {
            get => this.parmIncludeOpeningFiscalPeriodField;
            set {
                if ((this.parmIncludeOpeningFiscalPeriodField.Equals(value) != true)) {
                    this.parmIncludeOpeningFiscalPeriodField = value;
                    this.RaisePropertyChanged("parmIncludeOpeningFiscalPeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmIncludeOperatingFiscalPeriod {
            get => this.parmIncludeOperatingFiscalPeriodField;
            set {
                if ((this.parmIncludeOperatingFiscalPeriodField.Equals(value) != true)) {
                    this.parmIncludeOperatingFiscalPeriodField = value;
                    this.RaisePropertyChanged("parmIncludeOperatingFiscalPeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NoYes parmIsSystemGeneratedUltimo {
            get => this.parmIsSystemGeneratedUltimoField;
            set {
                if ((this.parmIsSystemGeneratedUltimoField.Equals(value) != true)) {
                    this.parmIsSystemGeneratedUltimoField = value;
                    this.RaisePropertyChanged("parmIsSystemGeneratedUltimo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmLedgerName {
            get => this.parmLedgerNameField;
            set {
                if ((object.ReferenceEquals(this.parmLedgerNameField, value) != true)) {
                    this.parmLedgerNameField = value;
                    this.RaisePropertyChanged("parmLedgerName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OperationsTax parmPostingLayer {
            get => this.parmPostingLayerField;
            set {
                if ((this.parmPostingLayerField.Equals(value) != true)) {
                    this.parmPostingLayerField = value;
                    this.RaisePropertyChanged("parmPostingLayer");
                }
            }
        }
    }
}
