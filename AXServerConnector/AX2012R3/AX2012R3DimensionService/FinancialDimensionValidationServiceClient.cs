using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ServiceModel;
namespace AXServerConnector.AX2012R3.AX2012R3DimensionService
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class FinancialDimensionValidationServiceClient : ClientBase<FinancialDimensionValidationService>, FinancialDimensionValidationService
    {
        public FinancialDimensionValidationServiceClient() { }

        public FinancialDimensionValidationServiceClient(string endpointConfigurationName) : base(endpointConfigurationName) { }

        public FinancialDimensionValidationServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress) { }

        public FinancialDimensionValidationServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress) { }

        public FinancialDimensionValidationServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceGetStatusForBudgetPlanningListResponse FinancialDimensionValidationService.getStatusForBudgetPlanningList(FinancialDimensionValidationServiceGetStatusForBudgetPlanningListRequest request)
        {
            return base.Channel.getStatusForBudgetPlanningList(request);
        }

        public DimensionValidationStatusListContract getStatusForBudgetPlanningList(CallContext CallContext, BudgetPlanAccountListValidationContract budgetPlanAccountListValidationContract)
        {
            FinancialDimensionValidationServiceGetStatusForBudgetPlanningListRequest inValue = new FinancialDimensionValidationServiceGetStatusForBudgetPlanningListRequest();
            inValue.CallContext = CallContext;
            inValue.budgetPlanAccountListValidationContract = budgetPlanAccountListValidationContract;
            FinancialDimensionValidationServiceGetStatusForBudgetPlanningListResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForBudgetPlanningList(inValue);
            return retVal.response;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceGetStatusForBudgetAccountResponse FinancialDimensionValidationService.getStatusForBudgetAccount(FinancialDimensionValidationServiceGetStatusForBudgetAccountRequest request)
        {
            return base.Channel.getStatusForBudgetAccount(request);
        }

        public DimensionValidationStatusContract getStatusForBudgetAccount(CallContext CallContext, BudgetAccountValidationContract _budgetAccountValidationContract)
        {
            FinancialDimensionValidationServiceGetStatusForBudgetAccountRequest inValue = new FinancialDimensionValidationServiceGetStatusForBudgetAccountRequest();
            inValue.CallContext = CallContext;
            inValue._budgetAccountValidationContract = _budgetAccountValidationContract;
            FinancialDimensionValidationServiceGetStatusForBudgetAccountResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForBudgetAccount(inValue);
            return retVal.response;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceGetStatusForBudgetPlanningResponse FinancialDimensionValidationService.getStatusForBudgetPlanning(FinancialDimensionValidationServiceGetStatusForBudgetPlanningRequest request)
        {
            return base.Channel.getStatusForBudgetPlanning(request);
        }

        public DimensionValidationStatusContract getStatusForBudgetPlanning(CallContext CallContext, BudgetPlanningValidationContract _budgetPlanningValidationContract)
        {
            FinancialDimensionValidationServiceGetStatusForBudgetPlanningRequest inValue = new FinancialDimensionValidationServiceGetStatusForBudgetPlanningRequest();
            inValue.CallContext = CallContext;
            inValue._budgetPlanningValidationContract = _budgetPlanningValidationContract;
            FinancialDimensionValidationServiceGetStatusForBudgetPlanningResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForBudgetPlanning(inValue);
            return retVal.response;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceGetStatusForBudgetAccountListResponse FinancialDimensionValidationService.getStatusForBudgetAccountList(FinancialDimensionValidationServiceGetStatusForBudgetAccountListRequest request)
        {
            return base.Channel.getStatusForBudgetAccountList(request);
        }

        public DimensionValidationStatusListContract getStatusForBudgetAccountList(CallContext CallContext, BudgetAccountListValidationContract budgetAccountListValidationContract)
        {
            FinancialDimensionValidationServiceGetStatusForBudgetAccountListRequest inValue = new FinancialDimensionValidationServiceGetStatusForBudgetAccountListRequest();
            inValue.CallContext = CallContext;
            inValue.budgetAccountListValidationContract = budgetAccountListValidationContract;
            FinancialDimensionValidationServiceGetStatusForBudgetAccountListResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForBudgetAccountList(inValue);
            return retVal.response;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceGetStatusForLedgerAccountResponse FinancialDimensionValidationService.getStatusForLedgerAccount(FinancialDimensionValidationServiceGetStatusForLedgerAccountRequest request)
        {
            return base.Channel.getStatusForLedgerAccount(request);
        }

        public DimensionValidationStatusContract getStatusForLedgerAccount(CallContext CallContext, LedgerAccountValidationContract _ledgerAccountValidationContract)
        {
            FinancialDimensionValidationServiceGetStatusForLedgerAccountRequest inValue = new FinancialDimensionValidationServiceGetStatusForLedgerAccountRequest();
            inValue.CallContext = CallContext;
            inValue._ledgerAccountValidationContract = _ledgerAccountValidationContract;
            FinancialDimensionValidationServiceGetStatusForLedgerAccountResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForLedgerAccount(inValue);
            return retVal.response;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceGetStatusForLedgerAccountListResponse FinancialDimensionValidationService.getStatusForLedgerAccountList(FinancialDimensionValidationServiceGetStatusForLedgerAccountListRequest request)
        {
            return base.Channel.getStatusForLedgerAccountList(request);
        }

        public DimensionValidationStatusListContract getStatusForLedgerAccountList(CallContext CallContext, LedgerAccountListValidationContract ledgerAccountListValidationContract)
        {
            FinancialDimensionValidationServiceGetStatusForLedgerAccountListRequest inValue = new FinancialDimensionValidationServiceGetStatusForLedgerAccountListRequest();
            inValue.CallContext = CallContext;
            inValue.ledgerAccountListValidationContract = ledgerAccountListValidationContract;
            FinancialDimensionValidationServiceGetStatusForLedgerAccountListResponse retVal = ((FinancialDimensionValidationService)(this)).getStatusForLedgerAccountList(inValue);
            return retVal.response;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceValidateLedgerAccountResponse FinancialDimensionValidationService.validateLedgerAccount(FinancialDimensionValidationServiceValidateLedgerAccountRequest request)
        {
            return base.Channel.validateLedgerAccount(request);
        }

        public bool validateLedgerAccount(CallContext CallContext, LedgerAccountValidationContract _ledgerAccountValidationContract)
        {
            FinancialDimensionValidationServiceValidateLedgerAccountRequest inValue = new FinancialDimensionValidationServiceValidateLedgerAccountRequest();
            inValue.CallContext = CallContext;
            inValue._ledgerAccountValidationContract = _ledgerAccountValidationContract;
            FinancialDimensionValidationServiceValidateLedgerAccountResponse retVal = ((FinancialDimensionValidationService)(this)).validateLedgerAccount(inValue);
            return retVal.response;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceValidateBudgetAccountResponse FinancialDimensionValidationService.validateBudgetAccount(FinancialDimensionValidationServiceValidateBudgetAccountRequest request)
        {
            return base.Channel.validateBudgetAccount(request);
        }

        public bool validateBudgetAccount(CallContext CallContext, BudgetAccountValidationContract _budgetAccountValidationContract)
        {
            FinancialDimensionValidationServiceValidateBudgetAccountRequest inValue = new FinancialDimensionValidationServiceValidateBudgetAccountRequest();
            inValue.CallContext = CallContext;
            inValue._budgetAccountValidationContract = _budgetAccountValidationContract;
            FinancialDimensionValidationServiceValidateBudgetAccountResponse retVal = ((FinancialDimensionValidationService)(this)).validateBudgetAccount(inValue);
            return retVal.response;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        FinancialDimensionValidationServiceValidateBudgetPlanningAccountResponse FinancialDimensionValidationService.validateBudgetPlanningAccount(FinancialDimensionValidationServiceValidateBudgetPlanningAccountRequest request)
        {
            return base.Channel.validateBudgetPlanningAccount(request);
        }

        public bool validateBudgetPlanningAccount(CallContext CallContext, BudgetPlanningValidationContract _budgetPlanningValidationContract)
        {
            FinancialDimensionValidationServiceValidateBudgetPlanningAccountRequest inValue = new FinancialDimensionValidationServiceValidateBudgetPlanningAccountRequest();
            inValue.CallContext = CallContext;
            inValue._budgetPlanningValidationContract = _budgetPlanningValidationContract;
            FinancialDimensionValidationServiceValidateBudgetPlanningAccountResponse retVal = ((FinancialDimensionValidationService)(this)).validateBudgetPlanningAccount(inValue);
            return retVal.response;
        }
    }
}
