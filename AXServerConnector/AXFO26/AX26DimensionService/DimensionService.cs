namespace AXServerConnector.AXFO26.AX26DimensionService {
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionStructureChangedError", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public enum DimensionStructureChangedError : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StructureChanged = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DimensionNotEnabledForBudget = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX26DimensionService.DimensionService")]
    public interface DimensionService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getActiveDimens" +
            "ionsFromLedger", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getActiveDimens" +
            "ionsFromLedgerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getActiveDimensionsFromLedgerResponse getActiveDimensionsFromLedger(getActiveDimensionsFromLedger request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getActiveDimens" +
            "ionsFromLedger", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getActiveDimens" +
            "ionsFromLedgerResponse")]
        System.Threading.Tasks.Task<getActiveDimensionsFromLedgerResponse> getActiveDimensionsFromLedgerAsync(getActiveDimensionsFromLedger request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensio" +
            "ns", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensio" +
            "nsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getDimensionsResponse getDimensions(getDimensions request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensio" +
            "ns", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensio" +
            "nsResponse")]
        System.Threading.Tasks.Task<getDimensionsResponse> getDimensionsAsync(getDimensions request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensio" +
            "nsAll", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensio" +
            "nsAllResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getDimensionsAllResponse getDimensionsAll(getDimensionsAll request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensio" +
            "nsAll", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionService/getDimensio" +
            "nsAllResponse")]
        System.Threading.Tasks.Task<getDimensionsAllResponse> getDimensionsAllAsync(getDimensionsAll request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionValidationStatus", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.AX.Application")]
    public enum DimensionValidationStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Valid = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StructureChanged = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName="AX26DimensionService.DimensionValueService")]
    public interface DimensionValueService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/create" +
            "DimensionValue", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/create" +
            "DimensionValueResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        createDimensionValueResponse createDimensionValue(createDimensionValue request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/create" +
            "DimensionValue", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/create" +
            "DimensionValueResponse")]
        System.Threading.Tasks.Task<createDimensionValueResponse> createDimensionValueAsync(createDimensionValue request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/getDim" +
            "ensionValues", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/getDim" +
            "ensionValuesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Fault), Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/Fault", Name="Fault", Namespace="http://schemas.microsoft.com/dynamics/2013/01/datacontracts")]
        getDimensionValuesResponse getDimensionValues(getDimensionValues request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/getDim" +
            "ensionValues", ReplyAction="http://schemas.microsoft.com/dynamics/2008/01/services/DimensionValueService/getDim" +
            "ensionValuesResponse")]
        System.Threading.Tasks.Task<getDimensionValuesResponse> getDimensionValuesAsync(getDimensionValues request);
    }
}
