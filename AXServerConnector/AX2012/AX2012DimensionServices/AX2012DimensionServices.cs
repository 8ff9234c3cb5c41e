namespace AXServerConnector.AX2012.AX2012DimensionServices {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private int parmBackingEntityTypeField;

        [System.Runtime.Serialization.OptionalField()]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccountStructureContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class AccountStructureContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private string parmDescriptionField;

        [System.Runtime.Serialization.OptionalField()]
        private string parmNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDescription {
            get {
                return this.parmDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDescriptionField, value) != true)) {
                    this.parmDescriptionField = value;
                    this.RaisePropertyChanged("parmDescription");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmName {
            get {
                return this.parmNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmNameField, value) != true)) {
                    this.parmNameField = value;
                    this.RaisePropertyChanged("parmName");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetAccountContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class BudgetAccountContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private string parmAccountStructureField;

        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<DimensionAttributeValueContract> parmValuesField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmAccountStructure {
            get {
                return this.parmAccountStructureField;
            }
            set {
                if ((object.ReferenceEquals(this.parmAccountStructureField, value) != true)) {
                    this.parmAccountStructureField = value;
                    this.RaisePropertyChanged("parmAccountStructure");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<DimensionAttributeValueContract> parmValues {
            get {
                return this.parmValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValuesField, value) != true)) {
                    this.parmValuesField = value;
                    this.RaisePropertyChanged("parmValues");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionAttributeValueContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionAttributeValueContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private string parmNameField;

        [System.Runtime.Serialization.OptionalField()]
        private string parmValueField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmName {
            get {
                return this.parmNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmNameField, value) != true)) {
                    this.parmNameField = value;
                    this.RaisePropertyChanged("parmName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmValue {
            get {
                return this.parmValueField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValueField, value) != true)) {
                    this.parmValueField = value;
                    this.RaisePropertyChanged("parmValue");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BudgetAccountValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class BudgetAccountValidationContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private BudgetAccountContract parmBudgetAccountContractField;

        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmValidDateField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public BudgetAccountContract parmBudgetAccountContract {
            get {
                return this.parmBudgetAccountContractField;
            }
            set {
                if ((object.ReferenceEquals(this.parmBudgetAccountContractField, value) != true)) {
                    this.parmBudgetAccountContractField = value;
                    this.RaisePropertyChanged("parmBudgetAccountContract");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmValidDate {
            get {
                return this.parmValidDateField;
            }
            set {
                if ((this.parmValidDateField.Equals(value) != true)) {
                    this.parmValidDateField = value;
                    this.RaisePropertyChanged("parmValidDate");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionSetBalanceContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionSetBalanceContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private decimal parmAccountingCurrencyAmountField;

        [System.Runtime.Serialization.OptionalField()]
        private decimal parmQuantityField;

        [System.Runtime.Serialization.OptionalField()]
        private decimal parmReportingCurrencyAmountField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal parmAccountingCurrencyAmount {
            get {
                return this.parmAccountingCurrencyAmountField;
            }
            set {
                if ((this.parmAccountingCurrencyAmountField.Equals(value) != true)) {
                    this.parmAccountingCurrencyAmountField = value;
                    this.RaisePropertyChanged("parmAccountingCurrencyAmount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal parmQuantity {
            get {
                return this.parmQuantityField;
            }
            set {
                if ((this.parmQuantityField.Equals(value) != true)) {
                    this.parmQuantityField = value;
                    this.RaisePropertyChanged("parmQuantity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal parmReportingCurrencyAmount {
            get {
                return this.parmReportingCurrencyAmountField;
            }
            set {
                if ((this.parmReportingCurrencyAmountField.Equals(value) != true)) {
                    this.parmReportingCurrencyAmountField = value;
                    this.RaisePropertyChanged("parmReportingCurrencyAmount");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionSetCombinationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionSetCombinationContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private string parmDimensionSetNameField;

        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<DimensionAttributeValueContract> parmValuesField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDimensionSetName {
            get {
                return this.parmDimensionSetNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDimensionSetNameField, value) != true)) {
                    this.parmDimensionSetNameField = value;
                    this.RaisePropertyChanged("parmDimensionSetName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<DimensionAttributeValueContract> parmValues {
            get {
                return this.parmValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValuesField, value) != true)) {
                    this.parmValuesField = value;
                    this.RaisePropertyChanged("parmValues");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionSetContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionSetContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmAccountingDateFromField;

        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmAccountingDateToField;

        [System.Runtime.Serialization.OptionalField()]
        private DimensionSetCombinationContract parmCombinationField;

        [System.Runtime.Serialization.OptionalField()]
        private bool parmIncludeClosingFiscalPeriodField;

        [System.Runtime.Serialization.OptionalField()]
        private bool parmIncludeOpeningFiscalPeriodField;

        [System.Runtime.Serialization.OptionalField()]
        private bool parmIncludeOperatingFiscalPeriodField;

        [System.Runtime.Serialization.OptionalField()]
        private NoYes parmIsSystemGeneratedUltimoField;

        [System.Runtime.Serialization.OptionalField()]
        private string parmLedgerNameField;

        [System.Runtime.Serialization.OptionalField()]
        private OperationsTax parmPostingLayerField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmAccountingDateFrom {
            get {
                return this.parmAccountingDateFromField;
            }
            set {
                if ((this.parmAccountingDateFromField.Equals(value) != true)) {
                    this.parmAccountingDateFromField = value;
                    this.RaisePropertyChanged("parmAccountingDateFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmAccountingDateTo {
            get {
                return this.parmAccountingDateToField;
            }
            set {
                if ((this.parmAccountingDateToField.Equals(value) != true)) {
                    this.parmAccountingDateToField = value;
                    this.RaisePropertyChanged("parmAccountingDateTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DimensionSetCombinationContract parmCombination {
            get {
                return this.parmCombinationField;
            }
            set {
                if ((object.ReferenceEquals(this.parmCombinationField, value) != true)) {
                    this.parmCombinationField = value;
                    this.RaisePropertyChanged("parmCombination");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmIncludeClosingFiscalPeriod {
            get {
                return this.parmIncludeClosingFiscalPeriodField;
            }
            set {
                if ((this.parmIncludeClosingFiscalPeriodField.Equals(value) != true)) {
                    this.parmIncludeClosingFiscalPeriodField = value;
                    this.RaisePropertyChanged("parmIncludeClosingFiscalPeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmIncludeOpeningFiscalPeriod {
            get {
                return this.parmIncludeOpeningFiscalPeriodField;
            }
            set {
                if ((this.parmIncludeOpeningFiscalPeriodField.Equals(value) != true)) {
                    this.parmIncludeOpeningFiscalPeriodField = value;
                    this.RaisePropertyChanged("parmIncludeOpeningFiscalPeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmIncludeOperatingFiscalPeriod {
            get {
                return this.parmIncludeOperatingFiscalPeriodField;
            }
            set {
                if ((this.parmIncludeOperatingFiscalPeriodField.Equals(value) != true)) {
                    this.parmIncludeOperatingFiscalPeriodField = value;
                    this.RaisePropertyChanged("parmIncludeOperatingFiscalPeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NoYes parmIsSystemGeneratedUltimo {
            get {
                return this.parmIsSystemGeneratedUltimoField;
            }
            set {
                if ((this.parmIsSystemGeneratedUltimoField.Equals(value) != true)) {
                    this.parmIsSystemGeneratedUltimoField = value;
                    this.RaisePropertyChanged("parmIsSystemGeneratedUltimo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmLedgerName {
            get {
                return this.parmLedgerNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmLedgerNameField, value) != true)) {
                    this.parmLedgerNameField = value;
                    this.RaisePropertyChanged("parmLedgerName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OperationsTax parmPostingLayer {
            get {
                return this.parmPostingLayerField;
            }
            set {
                if ((this.parmPostingLayerField.Equals(value) != true)) {
                    this.parmPostingLayerField = value;
                    this.RaisePropertyChanged("parmPostingLayer");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionValueContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class DimensionValueContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmActiveFromField;

        [System.Runtime.Serialization.OptionalField()]
        private System.DateTime parmActiveToField;

        [System.Runtime.Serialization.OptionalField()]
        private int parmBackingEntityTypeField;

        [System.Runtime.Serialization.OptionalField()]
        private string parmDescriptionField;

        [System.Runtime.Serialization.OptionalField()]
        private string parmDimensionAttributeField;

        [System.Runtime.Serialization.OptionalField()]
        private string parmGroupDimensionField;

        [System.Runtime.Serialization.OptionalField()]
        private NoYes parmIsBlockedForManualEntryField;

        [System.Runtime.Serialization.OptionalField()]
        private NoYes parmIsSuspendedField;

        [System.Runtime.Serialization.OptionalField()]
        private string parmPersonnelNumberField;

        [System.Runtime.Serialization.OptionalField()]
        private string parmValueField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmActiveFrom {
            get {
                return this.parmActiveFromField;
            }
            set {
                if ((this.parmActiveFromField.Equals(value) != true)) {
                    this.parmActiveFromField = value;
                    this.RaisePropertyChanged("parmActiveFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmActiveTo {
            get {
                return this.parmActiveToField;
            }
            set {
                if ((this.parmActiveToField.Equals(value) != true)) {
                    this.parmActiveToField = value;
                    this.RaisePropertyChanged("parmActiveTo");
                }
            }
        }
        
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
        public string parmDescription {
            get {
                return this.parmDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDescriptionField, value) != true)) {
                    this.parmDescriptionField = value;
                    this.RaisePropertyChanged("parmDescription");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDimensionAttribute {
            get {
                return this.parmDimensionAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDimensionAttributeField, value) != true)) {
                    this.parmDimensionAttributeField = value;
                    this.RaisePropertyChanged("parmDimensionAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmGroupDimension {
            get {
                return this.parmGroupDimensionField;
            }
            set {
                if ((object.ReferenceEquals(this.parmGroupDimensionField, value) != true)) {
                    this.parmGroupDimensionField = value;
                    this.RaisePropertyChanged("parmGroupDimension");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NoYes parmIsBlockedForManualEntry {
            get {
                return this.parmIsBlockedForManualEntryField;
            }
            set {
                if ((this.parmIsBlockedForManualEntryField.Equals(value) != true)) {
                    this.parmIsBlockedForManualEntryField = value;
                    this.RaisePropertyChanged("parmIsBlockedForManualEntry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NoYes parmIsSuspended {
            get {
                return this.parmIsSuspendedField;
            }
            set {
                if ((this.parmIsSuspendedField.Equals(value) != true)) {
                    this.parmIsSuspendedField = value;
                    this.RaisePropertyChanged("parmIsSuspended");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmPersonnelNumber {
            get {
                return this.parmPersonnelNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.parmPersonnelNumberField, value) != true)) {
                    this.parmPersonnelNumberField = value;
                    this.RaisePropertyChanged("parmPersonnelNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmValue {
            get {
                return this.parmValueField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValueField, value) != true)) {
                    this.parmValueField = value;
                    this.RaisePropertyChanged("parmValue");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public class LedgerAccountContract : XppObjectBase {
        [System.Runtime.Serialization.OptionalField()]
        private string parmMainAccountField;

        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.Generic.List<DimensionAttributeValueContract> parmValuesField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmMainAccount {
            get {
                return this.parmMainAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.parmMainAccountField, value) != true)) {
                    this.parmMainAccountField = value;
                    this.RaisePropertyChanged("parmMainAccount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<DimensionAttributeValueContract> parmValues {
            get {
                return this.parmValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.parmValuesField, value) != true)) {
                    this.parmValuesField = value;
                    this.RaisePropertyChanged("parmValues");
                }
            }
        }
    }
}
