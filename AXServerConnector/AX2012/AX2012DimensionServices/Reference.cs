namespace AXServerConnector.AX2012.AX2012DimensionServices {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX2012DimensionServices.DimensionService")]
    public interface DimensionService {
        
        // CODEGEN: Generating message contract since the wrapper name (DimensionServiceGetDimensionsAllRequest) of message getDimensionsAllRequest does not match the default value (getDimensionsAll)
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimen" +
            "sionsAll", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimen" +
            "sionsAllResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AX2012.AX2012DimensionServices.AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimen" +
            "sionsAllAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        AXServerConnector.AX2012.AX2012DimensionServices.DimensionServiceGetDimensionsAllResponse getDimensionsAll(AXServerConnector.AX2012.AX2012DimensionServices.DimensionServiceGetDimensionsAllRequest request);

        // CODEGEN: Generating message contract since the wrapper name (DimensionServiceGetDimensionsRequest) of message getDimensionsRequest does not match the default value (getDimensions)
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimen" +
            "sions", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimen" +
            "sionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AX2012.AX2012DimensionServices.AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimen" +
            "sionsAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        AXServerConnector.AX2012.AX2012DimensionServices.DimensionServiceGetDimensionsResponse getDimensions(AXServerConnector.AX2012.AX2012DimensionServices.DimensionServiceGetDimensionsRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX2012DimensionServices.DimensionValueService")]
    public interface DimensionValueService {
        
        // CODEGEN: Generating message contract since the wrapper name (DimensionValueServiceGetDimensionValuesRequest) of message getDimensionValuesRequest does not match the default value (getDimensionValues)
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/ge" +
            "tDimensionValues", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/ge" +
            "tDimensionValuesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AX2012.AX2012DimensionServices.AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/ge" +
            "tDimensionValuesAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        AXServerConnector.AX2012.AX2012DimensionServices.DimensionValueServiceGetDimensionValuesResponse getDimensionValues(AXServerConnector.AX2012.AX2012DimensionServices.DimensionValueServiceGetDimensionValuesRequest request);

        // CODEGEN: Generating message contract since the wrapper name (DimensionValueServiceCreateDimensionValueRequest) of message createDimensionValueRequest does not match the default value (createDimensionValue)
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/cr" +
            "eateDimensionValue", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/cr" +
            "eateDimensionValueResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AX2012.AX2012DimensionServices.AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/cr" +
            "eateDimensionValueAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        AXServerConnector.AX2012.AX2012DimensionServices.DimensionValueServiceCreateDimensionValueResponse createDimensionValue(AXServerConnector.AX2012.AX2012DimensionServices.DimensionValueServiceCreateDimensionValueRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX2012DimensionServices.FinancialDimensionBalanceService")]
    public interface FinancialDimensionBalanceService {
        
        // CODEGEN: Generating message contract since the wrapper name (FinancialDimensionBalanceServiceGetBalanceRequest) of message getBalanceRequest does not match the default value (getBalance)
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionBalanc" +
            "eService/getBalance", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionBalanc" +
            "eService/getBalanceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AX2012.AX2012DimensionServices.AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionBalanc" +
            "eService/getBalanceAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        AXServerConnector.AX2012.AX2012DimensionServices.FinancialDimensionBalanceServiceGetBalanceResponse getBalance(AXServerConnector.AX2012.AX2012DimensionServices.FinancialDimensionBalanceServiceGetBalanceRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX2012DimensionServices.FinancialDimensionValidationService")]
    public interface FinancialDimensionValidationService {
        
        // CODEGEN: Generating message contract since the wrapper name (FinancialDimensionValidationServiceValidateLedgerAccountRequest) of message validateLedgerAccountRequest does not match the default value (validateLedgerAccount)
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValid" +
            "ationService/validateLedgerAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValid" +
            "ationService/validateLedgerAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AX2012.AX2012DimensionServices.AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValid" +
            "ationService/validateLedgerAccountAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        AXServerConnector.AX2012.AX2012DimensionServices.FinancialDimensionValidationServiceValidateLedgerAccountResponse validateLedgerAccount(AXServerConnector.AX2012.AX2012DimensionServices.FinancialDimensionValidationServiceValidateLedgerAccountRequest request);

        // CODEGEN: Generating message contract since the wrapper name (FinancialDimensionValidationServiceValidateBudgetAccountRequest) of message validateBudgetAccountRequest does not match the default value (validateBudgetAccount)
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValid" +
            "ationService/validateBudgetAccount", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValid" +
            "ationService/validateBudgetAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AX2012.AX2012DimensionServices.AifFault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/FinancialDimensionValid" +
            "ationService/validateBudgetAccountAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        AXServerConnector.AX2012.AX2012DimensionServices.FinancialDimensionValidationServiceValidateBudgetAccountResponse validateBudgetAccount(AXServerConnector.AX2012.AX2012DimensionServices.FinancialDimensionValidationServiceValidateBudgetAccountRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OperationsTax", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public enum OperationsTax {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Current,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operations,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tax,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DminusS,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnlyOperations,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnlyTax,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationsPlusTax,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Total,
    }
}
