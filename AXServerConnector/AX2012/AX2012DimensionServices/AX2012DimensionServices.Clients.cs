namespace AXServerConnector.AX2012.AX2012DimensionServices {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LedgerAccountValidationContract", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    [System.SerializableAttribute()]
    public partial class LedgerAccountValidationContract : XppObjectBase {
        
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class DimensionServiceClient : System.ServiceModel.ClientBase<DimensionService>, DimensionService {
        
        public DimensionServiceClient() {
        }
        
        public DimensionServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DimensionServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DimensionServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DimensionServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DimensionServiceGetDimensionsAllResponse DimensionService.getDimensionsAll(DimensionServiceGetDimensionsAllRequest request) {
            return base.Channel.getDimensionsAll(request);
        }

        public System.Collections.Generic.List<DimensionContract> getDimensionsAll(CallContext CallContext) {
            DimensionServiceGetDimensionsAllRequest inValue = new DimensionServiceGetDimensionsAllRequest();
            inValue.CallContext = CallContext;
            DimensionServiceGetDimensionsAllResponse retVal = ((DimensionService)(this)).getDimensionsAll(inValue);
            return retVal.response;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DimensionServiceGetDimensionsResponse DimensionService.getDimensions(DimensionServiceGetDimensionsRequest request) {
            return base.Channel.getDimensions(request);
        }
        
        public System.Collections.Generic.List<DimensionContract> getDimensions(CallContext CallContext, AccountStructureContract _accountStructureContract) {
            DimensionServiceGetDimensionsRequest inValue = new DimensionServiceGetDimensionsRequest();
            inValue.CallContext = CallContext;
            inValue._accountStructureContract = _accountStructureContract;
            DimensionServiceGetDimensionsResponse retVal = ((DimensionService)(this)).getDimensions(inValue);
            return retVal.response;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class DimensionValueServiceClient : System.ServiceModel.ClientBase<DimensionValueService>, DimensionValueService {
        
        public DimensionValueServiceClient() {
        }
        
        public DimensionValueServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DimensionValueServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DimensionValueServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DimensionValueServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DimensionValueServiceGetDimensionValuesResponse DimensionValueService.getDimensionValues(DimensionValueServiceGetDimensionValuesRequest request) {
            return base.Channel.getDimensionValues(request);
        }

        public System.Collections.Generic.List<DimensionValueContract> getDimensionValues(CallContext CallContext, DimensionContract _dimensionContract) {
            DimensionValueServiceGetDimensionValuesRequest inValue = new DimensionValueServiceGetDimensionValuesRequest();
            inValue.CallContext = CallContext;
            inValue._dimensionContract = _dimensionContract;
            DimensionValueServiceGetDimensionValuesResponse retVal = ((DimensionValueService)(this)).getDimensionValues(inValue);
            return retVal.response;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DimensionValueServiceCreateDimensionValueResponse DimensionValueService.createDimensionValue(DimensionValueServiceCreateDimensionValueRequest request) {
            return base.Channel.createDimensionValue(request);
        }
        
        public bool createDimensionValue(CallContext CallContext, DimensionValueContract _dimensionValueContract) {
            DimensionValueServiceCreateDimensionValueRequest inValue = new DimensionValueServiceCreateDimensionValueRequest();
            inValue.CallContext = CallContext;
            inValue._dimensionValueContract = _dimensionValueContract;
            DimensionValueServiceCreateDimensionValueResponse retVal = ((DimensionValueService)(this)).createDimensionValue(inValue);
            return retVal.response;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class FinancialDimensionBalanceServiceClient : System.ServiceModel.ClientBase<FinancialDimensionBalanceService>, FinancialDimensionBalanceService {
        
        public FinancialDimensionBalanceServiceClient() {
        }
        
        public FinancialDimensionBalanceServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FinancialDimensionBalanceServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FinancialDimensionBalanceServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FinancialDimensionBalanceServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FinancialDimensionBalanceServiceGetBalanceResponse FinancialDimensionBalanceService.getBalance(FinancialDimensionBalanceServiceGetBalanceRequest request) {
            return base.Channel.getBalance(request);
        }

        public DimensionSetBalanceContract getBalance(CallContext CallContext, DimensionSetContract _dimensionSet) {
            FinancialDimensionBalanceServiceGetBalanceRequest inValue = new FinancialDimensionBalanceServiceGetBalanceRequest();
            inValue.CallContext = CallContext;
            inValue._dimensionSet = _dimensionSet;
            FinancialDimensionBalanceServiceGetBalanceResponse retVal = ((FinancialDimensionBalanceService)(this)).getBalance(inValue);
            return retVal.response;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class FinancialDimensionValidationServiceClient : System.ServiceModel.ClientBase<FinancialDimensionValidationService>, FinancialDimensionValidationService {
        
        public FinancialDimensionValidationServiceClient() {
        }
        
        public FinancialDimensionValidationServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FinancialDimensionValidationServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FinancialDimensionValidationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FinancialDimensionValidationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceValidateLedgerAccountResponse FinancialDimensionValidationService.validateLedgerAccount(FinancialDimensionValidationServiceValidateLedgerAccountRequest request) {
            return base.Channel.validateLedgerAccount(request);
        }

        public bool validateLedgerAccount(CallContext CallContext, LedgerAccountValidationContract _ledgerAccountValidationContract) {
            FinancialDimensionValidationServiceValidateLedgerAccountRequest inValue = new FinancialDimensionValidationServiceValidateLedgerAccountRequest();
            inValue.CallContext = CallContext;
            inValue._ledgerAccountValidationContract = _ledgerAccountValidationContract;
            FinancialDimensionValidationServiceValidateLedgerAccountResponse retVal = ((FinancialDimensionValidationService)(this)).validateLedgerAccount(inValue);
            return retVal.response;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceValidateBudgetAccountResponse FinancialDimensionValidationService.validateBudgetAccount(FinancialDimensionValidationServiceValidateBudgetAccountRequest request) {
            return base.Channel.validateBudgetAccount(request);
        }
        
        public bool validateBudgetAccount(CallContext CallContext, BudgetAccountValidationContract _budgetAccountValidationContract) {
            FinancialDimensionValidationServiceValidateBudgetAccountRequest inValue = new FinancialDimensionValidationServiceValidateBudgetAccountRequest();
            inValue.CallContext = CallContext;
            inValue._budgetAccountValidationContract = _budgetAccountValidationContract;
            FinancialDimensionValidationServiceValidateBudgetAccountResponse retVal = ((FinancialDimensionValidationService)(this)).validateBudgetAccount(inValue);
            return retVal.response;
        }
    }
}
