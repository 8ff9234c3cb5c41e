namespace AXServerConnector.AX2012R3.AX2012R3DimensionService {
    
    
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

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX2012R3DimensionService.DimensionService")]
    public interface DimensionService {
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensions" +
            "All", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensionsAll" +
            "Response")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensionsAll" +
            "AifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        DimensionServiceGetDimensionsAllResponse getDimensionsAll(DimensionServiceGetDimensionsAllRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getActiveDime" +
            "nsionsFromLedger", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getActiveDime" +
            "nsionsFromLedgerResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getActiveDime" +
            "nsionsFromLedgerAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        DimensionServiceGetActiveDimensionsFromLedgerResponse getActiveDimensionsFromLedger(DimensionServiceGetActiveDimensionsFromLedgerRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensions", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensions" +
            "Response")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensions" +
            "AifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        DimensionServiceGetDimensionsResponse getDimensions(DimensionServiceGetDimensionsRequest request);
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX2012R3DimensionService.DimensionValueService")]
    public interface DimensionValueService {
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/getD" +
            "imensionValues", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/getD" +
            "imensionValuesResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/getD" +
            "imensionValuesAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        DimensionValueServiceGetDimensionValuesResponse getDimensionValues(DimensionValueServiceGetDimensionValuesRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/create" +
            "DimensionValue", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/create" +
            "DimensionValueResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/create" +
            "DimensionValueAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        DimensionValueServiceCreateDimensionValueResponse createDimensionValue(DimensionValueServiceCreateDimensionValueRequest request);
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX2012R3DimensionService.FinancialDimensionBalanceService")]
    public interface FinancialDimensionBalanceService {
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionBalanceService/getBalance", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionBalanceService/getBalanceResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionBalanceService/getBalanceAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionBalanceServiceGetBalanceResponse getBalance(FinancialDimensionBalanceServiceGetBalanceRequest request);
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX2012R3DimensionService.FinancialDimensionValidationService")]
    public interface FinancialDimensionValidationService {
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetPlanningList", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetPlanningListResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetPlanningListAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionValidationServiceGetStatusForBudgetPlanningListResponse getStatusForBudgetPlanningList(FinancialDimensionValidationServiceGetStatusForBudgetPlanningListRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetAccountResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetAccountAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionValidationServiceGetStatusForBudgetAccountResponse getStatusForBudgetAccount(FinancialDimensionValidationServiceGetStatusForBudgetAccountRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetPlanning", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetPlanningResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetPlanningAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionValidationServiceGetStatusForBudgetPlanningResponse getStatusForBudgetPlanning(FinancialDimensionValidationServiceGetStatusForBudgetPlanningRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetAccountList", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetAccountListResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForBudgetAccountListAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionValidationServiceGetStatusForBudgetAccountListResponse getStatusForBudgetAccountList(FinancialDimensionValidationServiceGetStatusForBudgetAccountListRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForLedgerAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForLedgerAccountResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForLedgerAccountAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionValidationServiceGetStatusForLedgerAccountResponse getStatusForLedgerAccount(FinancialDimensionValidationServiceGetStatusForLedgerAccountRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForLedgerAccountList", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForLedgerAccountListResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/Financ" +
            "ialDimensionValidationService/getStatusForLedgerAccountListAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        FinancialDimensionValidationServiceGetStatusForLedgerAccountListResponse getStatusForLedgerAccountList(FinancialDimensionValidationServiceGetStatusForLedgerAccountListRequest request);
        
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
}
