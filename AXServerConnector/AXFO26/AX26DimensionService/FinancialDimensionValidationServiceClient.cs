namespace AXServerConnector.AXFO26.AX26DimensionService {
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class FinancialDimensionValidationServiceClient : System.ServiceModel.ClientBase<FinancialDimensionValidationService>, FinancialDimensionValidationService {
        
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

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        getStatusForBudgetAccountResponse FinancialDimensionValidationService.getStatusForBudgetAccount(getStatusForBudgetAccount request) {
            return base.Channel.getStatusForBudgetAccount(request);
        }
        
        public Infolog getStatusForBudgetAccount(CallContext CallContext, BudgetAccountValidationContract _budgetAccountValidationContract, out DimensionValidationStatusContract result) {
            getStatusForBudgetAccount inValue = new getStatusForBudgetAccount();
            inValue.CallContext = CallContext;
            inValue._budgetAccountValidationContract = _budgetAccountValidationContract;
            getStatusForBudgetAccountResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForBudgetAccount(inValue);
            result = retVal.result;
            return retVal.Infolog;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getStatusForBudgetAccountResponse> FinancialDimensionValidationService.getStatusForBudgetAccountAsync(getStatusForBudgetAccount request) {
            return base.Channel.getStatusForBudgetAccountAsync(request);
        }
        
        public System.Threading.Tasks.Task<getStatusForBudgetAccountResponse> getStatusForBudgetAccountAsync(CallContext CallContext, BudgetAccountValidationContract _budgetAccountValidationContract) {
            getStatusForBudgetAccount inValue = new getStatusForBudgetAccount();
            inValue.CallContext = CallContext;
            inValue._budgetAccountValidationContract = _budgetAccountValidationContract;
            return ((FinancialDimensionValidationService)(this)).getStatusForBudgetAccountAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        getStatusForBudgetAccountListResponse FinancialDimensionValidationService.getStatusForBudgetAccountList(getStatusForBudgetAccountList request) {
            return base.Channel.getStatusForBudgetAccountList(request);
        }
        
        public Infolog getStatusForBudgetAccountList(CallContext CallContext, BudgetAccountListValidationContract budgetAccountListValidationContract, out DimensionValidationStatusListContract result) {
            getStatusForBudgetAccountList inValue = new getStatusForBudgetAccountList();
            inValue.CallContext = CallContext;
            inValue.budgetAccountListValidationContract = budgetAccountListValidationContract;
            getStatusForBudgetAccountListResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForBudgetAccountList(inValue);
            result = retVal.result;
            return retVal.Infolog;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getStatusForBudgetAccountListResponse> FinancialDimensionValidationService.getStatusForBudgetAccountListAsync(getStatusForBudgetAccountList request) {
            return base.Channel.getStatusForBudgetAccountListAsync(request);
        }
        
        public System.Threading.Tasks.Task<getStatusForBudgetAccountListResponse> getStatusForBudgetAccountListAsync(CallContext CallContext, BudgetAccountListValidationContract budgetAccountListValidationContract) {
            getStatusForBudgetAccountList inValue = new getStatusForBudgetAccountList();
            inValue.CallContext = CallContext;
            inValue.budgetAccountListValidationContract = budgetAccountListValidationContract;
            return ((FinancialDimensionValidationService)(this)).getStatusForBudgetAccountListAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        getStatusForBudgetPlanningResponse FinancialDimensionValidationService.getStatusForBudgetPlanning(getStatusForBudgetPlanning request) {
            return base.Channel.getStatusForBudgetPlanning(request);
        }
        
        public Infolog getStatusForBudgetPlanning(CallContext CallContext, BudgetPlanningValidationContract _budgetPlanningValidationContract, out DimensionValidationStatusContract result) {
            getStatusForBudgetPlanning inValue = new getStatusForBudgetPlanning();
            inValue.CallContext = CallContext;
            inValue._budgetPlanningValidationContract = _budgetPlanningValidationContract;
            getStatusForBudgetPlanningResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForBudgetPlanning(inValue);
            result = retVal.result;
            return retVal.Infolog;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getStatusForBudgetPlanningResponse> FinancialDimensionValidationService.getStatusForBudgetPlanningAsync(getStatusForBudgetPlanning request) {
            return base.Channel.getStatusForBudgetPlanningAsync(request);
        }
        
        public System.Threading.Tasks.Task<getStatusForBudgetPlanningResponse> getStatusForBudgetPlanningAsync(CallContext CallContext, BudgetPlanningValidationContract _budgetPlanningValidationContract) {
            getStatusForBudgetPlanning inValue = new getStatusForBudgetPlanning();
            inValue.CallContext = CallContext;
            inValue._budgetPlanningValidationContract = _budgetPlanningValidationContract;
            return ((FinancialDimensionValidationService)(this)).getStatusForBudgetPlanningAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        getStatusForBudgetPlanningListResponse FinancialDimensionValidationService.getStatusForBudgetPlanningList(getStatusForBudgetPlanningList request) {
            return base.Channel.getStatusForBudgetPlanningList(request);
        }
        
        public Infolog getStatusForBudgetPlanningList(CallContext CallContext, BudgetPlanAccountListValidationContract budgetPlanAccountListValidationContract, out DimensionValidationStatusListContract result) {
            getStatusForBudgetPlanningList inValue = new getStatusForBudgetPlanningList();
            inValue.CallContext = CallContext;
            inValue.budgetPlanAccountListValidationContract = budgetPlanAccountListValidationContract;
            getStatusForBudgetPlanningListResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForBudgetPlanningList(inValue);
            result = retVal.result;
            return retVal.Infolog;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getStatusForBudgetPlanningListResponse> FinancialDimensionValidationService.getStatusForBudgetPlanningListAsync(getStatusForBudgetPlanningList request) {
            return base.Channel.getStatusForBudgetPlanningListAsync(request);
        }
        
        public System.Threading.Tasks.Task<getStatusForBudgetPlanningListResponse> getStatusForBudgetPlanningListAsync(CallContext CallContext, BudgetPlanAccountListValidationContract budgetPlanAccountListValidationContract) {
            getStatusForBudgetPlanningList inValue = new getStatusForBudgetPlanningList();
            inValue.CallContext = CallContext;
            inValue.budgetPlanAccountListValidationContract = budgetPlanAccountListValidationContract;
            return ((FinancialDimensionValidationService)(this)).getStatusForBudgetPlanningListAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        getStatusForLedgerAccountResponse FinancialDimensionValidationService.getStatusForLedgerAccount(getStatusForLedgerAccount request) {
            return base.Channel.getStatusForLedgerAccount(request);
        }
        
        public Infolog getStatusForLedgerAccount(CallContext CallContext, LedgerAccountValidationContract _ledgerAccountValidationContract, out DimensionValidationStatusContract result) {
            getStatusForLedgerAccount inValue = new getStatusForLedgerAccount();
            inValue.CallContext = CallContext;
            inValue._ledgerAccountValidationContract = _ledgerAccountValidationContract;
            getStatusForLedgerAccountResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForLedgerAccount(inValue);
            result = retVal.result;
            return retVal.Infolog;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getStatusForLedgerAccountResponse> FinancialDimensionValidationService.getStatusForLedgerAccountAsync(getStatusForLedgerAccount request) {
            return base.Channel.getStatusForLedgerAccountAsync(request);
        }
        
        public System.Threading.Tasks.Task<getStatusForLedgerAccountResponse> getStatusForLedgerAccountAsync(CallContext CallContext, LedgerAccountValidationContract _ledgerAccountValidationContract) {
            getStatusForLedgerAccount inValue = new getStatusForLedgerAccount();
            inValue.CallContext = CallContext;
            inValue._ledgerAccountValidationContract = _ledgerAccountValidationContract;
            return ((FinancialDimensionValidationService)(this)).getStatusForLedgerAccountAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        getStatusForLedgerAccountListResponse FinancialDimensionValidationService.getStatusForLedgerAccountList(getStatusForLedgerAccountList request) {
            return base.Channel.getStatusForLedgerAccountList(request);
        }
        
        public Infolog getStatusForLedgerAccountList(CallContext CallContext, LedgerAccountListValidationContract ledgerAccountListValidationContract, out DimensionValidationStatusListContract result) {
            getStatusForLedgerAccountList inValue = new getStatusForLedgerAccountList();
            inValue.CallContext = CallContext;
            inValue.ledgerAccountListValidationContract = ledgerAccountListValidationContract;
            getStatusForLedgerAccountListResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForLedgerAccountList(inValue);
            result = retVal.result;
            return retVal.Infolog;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getStatusForLedgerAccountListResponse> FinancialDimensionValidationService.getStatusForLedgerAccountListAsync(getStatusForLedgerAccountList request) {
            return base.Channel.getStatusForLedgerAccountListAsync(request);
        }
        
        public System.Threading.Tasks.Task<getStatusForLedgerAccountListResponse> getStatusForLedgerAccountListAsync(CallContext CallContext, LedgerAccountListValidationContract ledgerAccountListValidationContract) {
            getStatusForLedgerAccountList inValue = new getStatusForLedgerAccountList();
            inValue.CallContext = CallContext;
            inValue.ledgerAccountListValidationContract = ledgerAccountListValidationContract;
            return ((FinancialDimensionValidationService)(this)).getStatusForLedgerAccountListAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        validateBudgetAccountResponse FinancialDimensionValidationService.validateBudgetAccount(validateBudgetAccount request) {
            return base.Channel.validateBudgetAccount(request);
        }
        
        public Infolog validateBudgetAccount(CallContext CallContext, BudgetAccountValidationContract _budgetAccountValidationContract, out bool result) {
            validateBudgetAccount inValue = new validateBudgetAccount();
            inValue.CallContext = CallContext;
            inValue._budgetAccountValidationContract = _budgetAccountValidationContract;
            validateBudgetAccountResponse retVal = ((FinancialDimensionValidationService)(this)).validateBudgetAccount(inValue);
            result = retVal.result;
            return retVal.Infolog;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<validateBudgetAccountResponse> FinancialDimensionValidationService.validateBudgetAccountAsync(validateBudgetAccount request) {
            return base.Channel.validateBudgetAccountAsync(request);
        }
        
        public System.Threading.Tasks.Task<validateBudgetAccountResponse> validateBudgetAccountAsync(CallContext CallContext, BudgetAccountValidationContract _budgetAccountValidationContract) {
            validateBudgetAccount inValue = new validateBudgetAccount();
            inValue.CallContext = CallContext;
            inValue._budgetAccountValidationContract = _budgetAccountValidationContract;
            return ((FinancialDimensionValidationService)(this)).validateBudgetAccountAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        validateBudgetPlanningAccountResponse FinancialDimensionValidationService.validateBudgetPlanningAccount(validateBudgetPlanningAccount request) {
            return base.Channel.validateBudgetPlanningAccount(request);
        }
        
        public Infolog validateBudgetPlanningAccount(CallContext CallContext, BudgetPlanningValidationContract _budgetPlanningValidationContract, out bool result) {
            validateBudgetPlanningAccount inValue = new validateBudgetPlanningAccount();
            inValue.CallContext = CallContext;
            inValue._budgetPlanningValidationContract = _budgetPlanningValidationContract;
            validateBudgetPlanningAccountResponse retVal = ((FinancialDimensionValidationService)(this)).validateBudgetPlanningAccount(inValue);
            result = retVal.result;
            return retVal.Infolog;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<validateBudgetPlanningAccountResponse> FinancialDimensionValidationService.validateBudgetPlanningAccountAsync(validateBudgetPlanningAccount request) {
            return base.Channel.validateBudgetPlanningAccountAsync(request);
        }
        
        public System.Threading.Tasks.Task<validateBudgetPlanningAccountResponse> validateBudgetPlanningAccountAsync(CallContext CallContext, BudgetPlanningValidationContract _budgetPlanningValidationContract) {
            validateBudgetPlanningAccount inValue = new validateBudgetPlanningAccount();
            inValue.CallContext = CallContext;
            inValue._budgetPlanningValidationContract = _budgetPlanningValidationContract;
            return ((FinancialDimensionValidationService)(this)).validateBudgetPlanningAccountAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        validateLedgerAccountResponse FinancialDimensionValidationService.validateLedgerAccount(validateLedgerAccount request) {
            return base.Channel.validateLedgerAccount(request);
        }
        
        public Infolog validateLedgerAccount(CallContext CallContext, LedgerAccountValidationContract _ledgerAccountValidationContract, out bool result) {
            validateLedgerAccount inValue = new validateLedgerAccount();
            inValue.CallContext = CallContext;
            inValue._ledgerAccountValidationContract = _ledgerAccountValidationContract;
            validateLedgerAccountResponse retVal = ((FinancialDimensionValidationService)(this)).validateLedgerAccount(inValue);
            result = retVal.result;
            return retVal.Infolog;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<validateLedgerAccountResponse> FinancialDimensionValidationService.validateLedgerAccountAsync(validateLedgerAccount request) {
            return base.Channel.validateLedgerAccountAsync(request);
        }
        
        public System.Threading.Tasks.Task<validateLedgerAccountResponse> validateLedgerAccountAsync(CallContext CallContext, LedgerAccountValidationContract _ledgerAccountValidationContract) {
            validateLedgerAccount inValue = new validateLedgerAccount();
            inValue.CallContext = CallContext;
            inValue._ledgerAccountValidationContract = _ledgerAccountValidationContract;
            return ((FinancialDimensionValidationService)(this)).validateLedgerAccountAsync(inValue);
        }
    }
}
