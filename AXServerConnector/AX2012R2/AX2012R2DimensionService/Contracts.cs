// Data and message contracts of the service reference that its generated files use; written in
// the style of the generated proxy code.
namespace AXServerConnector.AX2012R2.AX2012R2DimensionService {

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
    [System.Runtime.Serialization.DataContractAttribute(Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
    [System.SerializableAttribute()]
    public class AifFault : object, System.Runtime.Serialization.IExtensibleDataObject {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
    [System.Runtime.Serialization.DataContractAttribute(Name="CallContext", Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
    [System.SerializableAttribute()]
    public class CallContext : object, System.Runtime.Serialization.IExtensibleDataObject {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LanguageField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PartitionKeyField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Company {
            get {
                return this.CompanyField;
            }
            set {
                this.CompanyField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Language {
            get {
                return this.LanguageField;
            }
            set {
                this.LanguageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PartitionKey {
            get {
                return this.PartitionKeyField;
            }
            set {
                this.PartitionKeyField = value;
            }
        }
    }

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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DimensionServiceGetDimensionsAllRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class DimensionServiceGetDimensionsAllRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;

        public DimensionServiceGetDimensionsAllRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DimensionServiceGetDimensionsAllResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class DimensionServiceGetDimensionsAllResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public System.Collections.Generic.List<DimensionContract> response;

        public DimensionServiceGetDimensionsAllResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DimensionServiceGetDimensionsRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class DimensionServiceGetDimensionsRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public AccountStructureContract _accountStructureContract;

        public DimensionServiceGetDimensionsRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DimensionServiceGetDimensionsResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class DimensionServiceGetDimensionsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public System.Collections.Generic.List<DimensionContract> response;

        public DimensionServiceGetDimensionsResponse() {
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionValueContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.SerializableAttribute()]
    public class DimensionValueContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmActiveFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmActiveToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int parmBackingEntityTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDimensionAttributeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmGroupDimensionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012R2.AX2012R2DimensionService.NoYes parmIsBlockedForManualEntryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AXServerConnector.AX2012R2.AX2012R2DimensionService.NoYes parmIsSuspendedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmPersonnelNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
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
        public AXServerConnector.AX2012R2.AX2012R2DimensionService.NoYes parmIsBlockedForManualEntry {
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
        public AXServerConnector.AX2012R2.AX2012R2DimensionService.NoYes parmIsSuspended {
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DimensionValueServiceCreateDimensionValueRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class DimensionValueServiceCreateDimensionValueRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public DimensionValueContract _dimensionValueContract;

        public DimensionValueServiceCreateDimensionValueRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DimensionValueServiceCreateDimensionValueResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class DimensionValueServiceCreateDimensionValueResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public bool response;

        public DimensionValueServiceCreateDimensionValueResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DimensionValueServiceGetDimensionValuesRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class DimensionValueServiceGetDimensionValuesRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public DimensionContract _dimensionContract;

        public DimensionValueServiceGetDimensionValuesRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DimensionValueServiceGetDimensionValuesResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class DimensionValueServiceGetDimensionValuesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public System.Collections.Generic.List<DimensionValueContract> response;

        public DimensionValueServiceGetDimensionValuesResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinancialDimensionBalanceServiceGetBalanceRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class FinancialDimensionBalanceServiceGetBalanceRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public DimensionSetContract _dimensionSet;

        public FinancialDimensionBalanceServiceGetBalanceRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinancialDimensionBalanceServiceGetBalanceResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class FinancialDimensionBalanceServiceGetBalanceResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public DimensionSetBalanceContract response;

        public FinancialDimensionBalanceServiceGetBalanceResponse() {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX2012R3DimensionService.FinancialDimensionValidationService")]
    public interface FinancialDimensionValidationService {
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/validateLedgerAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/validateLedgerAccountResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/validateLedgerAccountAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionValidationServiceValidateLedgerAccountResponse validateLedgerAccount(FinancialDimensionValidationServiceValidateLedgerAccountRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/validateBudgetAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/validateBudgetAccountResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/validateBudgetAccountAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionValidationServiceValidateBudgetAccountResponse validateBudgetAccount(FinancialDimensionValidationServiceValidateBudgetAccountRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/validateBudgetPlanningAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/validateBudgetPlanningAccountResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/validateBudgetPlanningAccountAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionValidationServiceValidateBudgetPlanningAccountResponse validateBudgetPlanningAccount(FinancialDimensionValidationServiceValidateBudgetPlanningAccountRequest request);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinancialDimensionValidationServiceValidateBudgetAccountRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class FinancialDimensionValidationServiceValidateBudgetAccountRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public BudgetAccountValidationContract _budgetAccountValidationContract;

        public FinancialDimensionValidationServiceValidateBudgetAccountRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinancialDimensionValidationServiceValidateBudgetAccountResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class FinancialDimensionValidationServiceValidateBudgetAccountResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public bool response;

        public FinancialDimensionValidationServiceValidateBudgetAccountResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinancialDimensionValidationServiceValidateBudgetPlanningAccountRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class FinancialDimensionValidationServiceValidateBudgetPlanningAccountRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public BudgetPlanningValidationContract _budgetPlanningValidationContract;

        public FinancialDimensionValidationServiceValidateBudgetPlanningAccountRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinancialDimensionValidationServiceValidateBudgetPlanningAccountResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class FinancialDimensionValidationServiceValidateBudgetPlanningAccountResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public bool response;

        public FinancialDimensionValidationServiceValidateBudgetPlanningAccountResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinancialDimensionValidationServiceValidateLedgerAccountRequest", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class FinancialDimensionValidationServiceValidateLedgerAccountRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public LedgerAccountValidationContract _ledgerAccountValidationContract;

        public FinancialDimensionValidationServiceValidateLedgerAccountRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinancialDimensionValidationServiceValidateLedgerAccountResponse", WrapperNamespace="http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped=true)]
    public class FinancialDimensionValidationServiceValidateLedgerAccountResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", Order=0)]
        public bool response;

        public FinancialDimensionValidationServiceValidateLedgerAccountResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.SerializableAttribute()]
    public class LedgerAccountValidationContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LedgerAccountContract parmLedgerAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmValidDateField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LedgerAccountContract parmLedgerAccount {
            get {
                return this.parmLedgerAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.parmLedgerAccountField, value) != true)) {
                    this.parmLedgerAccountField = value;
                    this.RaisePropertyChanged("parmLedgerAccount");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.SerializableAttribute()]
    public class LedgerAccountContract : XppObjectBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmMainAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DimensionAttributeValueContract[] parmValuesField;
        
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
        public DimensionAttributeValueContract[] parmValues {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="NoYes", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public enum NoYes : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        No,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Yes,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OperationsTax", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public enum OperationsTax {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Current = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operations = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tax = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DminusS = 3,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnlyOperations = 4,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnlyTax = 5,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationsPlusTax = 6,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Total = 7,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WarehouseCur_RU = 17,
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="XppObjectBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Ax.Xpp")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AccountStructureContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionValueContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetAccountValidationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetPlanningContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LedgerAccountContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetAccountContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BudgetPlanningValidationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LedgerAccountValidationContract))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DimensionContract))]
    [System.SerializableAttribute()]
    public class XppObjectBase : ProxyBase {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ProxyBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Ax.Xpp")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(XppObjectBase))]
    [System.SerializableAttribute()]
    public class ProxyBase : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }


}
