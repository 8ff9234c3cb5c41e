namespace AXServerConnector.AXFO26.AX26DimensionService
{
    using System.ServiceModel;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX26DimensionService.FinancialDimensionValidationService")]
    public interface FinancialDimensionValidationService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForBudgetAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForBudgetAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getStatusForBudgetAccountResponse getStatusForBudgetAccount(getStatusForBudgetAccount request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForBudgetAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForBudgetAccountResponse")]
        System.Threading.Tasks.Task<getStatusForBudgetAccountResponse> getStatusForBudgetAccountAsync(getStatusForBudgetAccount request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForBudgetAccountList", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForBudgetAccountListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getStatusForBudgetAccountListResponse getStatusForBudgetAccountList(getStatusForBudgetAccountList request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForBudgetAccountList", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForBudgetAccountListResponse")]
        System.Threading.Tasks.Task<getStatusForBudgetAccountListResponse> getStatusForBudgetAccountListAsync(getStatusForBudgetAccountList request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForBudgetPlanning", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForBudgetPlanningResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getStatusForBudgetPlanningResponse getStatusForBudgetPlanning(getStatusForBudgetPlanning request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForBudgetPlanning", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForBudgetPlanningResponse")]
        System.Threading.Tasks.Task<getStatusForBudgetPlanningResponse> getStatusForBudgetPlanningAsync(getStatusForBudgetPlanning request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForBudgetPlanningList", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForBudgetPlanningListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getStatusForBudgetPlanningListResponse getStatusForBudgetPlanningList(getStatusForBudgetPlanningList request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForBudgetPlanningList", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForBudgetPlanningListResponse")]
        System.Threading.Tasks.Task<getStatusForBudgetPlanningListResponse> getStatusForBudgetPlanningListAsync(getStatusForBudgetPlanningList request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForLedgerAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForLedgerAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getStatusForLedgerAccountResponse getStatusForLedgerAccount(getStatusForLedgerAccount request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForLedgerAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForLedgerAccountResponse")]
        System.Threading.Tasks.Task<getStatusForLedgerAccountResponse> getStatusForLedgerAccountAsync(getStatusForLedgerAccount request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForLedgerAccountList", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForLedgerAccountListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getStatusForLedgerAccountListResponse getStatusForLedgerAccountList(getStatusForLedgerAccountList request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/getStatusForLedgerAccountList", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/getStatusForLedgerAccountListResponse")]
        System.Threading.Tasks.Task<getStatusForLedgerAccountListResponse> getStatusForLedgerAccountListAsync(getStatusForLedgerAccountList request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/validateBudgetAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/validateBudgetAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        validateBudgetAccountResponse validateBudgetAccount(validateBudgetAccount request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/validateBudgetAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/validateBudgetAccountResponse")]
        System.Threading.Tasks.Task<validateBudgetAccountResponse> validateBudgetAccountAsync(validateBudgetAccount request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/validateBudgetPlanningAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/validateBudgetPlanningAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        validateBudgetPlanningAccountResponse validateBudgetPlanningAccount(validateBudgetPlanningAccount request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/validateBudgetPlanningAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/validateBudgetPlanningAccountResponse")]
        System.Threading.Tasks.Task<validateBudgetPlanningAccountResponse> validateBudgetPlanningAccountAsync(validateBudgetPlanningAccount request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/validateLedgerAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/validateLedgerAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        validateLedgerAccountResponse validateLedgerAccount(validateLedgerAccount request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValidatio" +
            "nService/validateLedgerAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionV" +
            "alidationService/validateLedgerAccountResponse")]
        System.Threading.Tasks.Task<validateLedgerAccountResponse> validateLedgerAccountAsync(validateLedgerAccount request);
    }
}
