namespace AXServerConnector.AXFO26.AX26MetaDataService {
    using System;

    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AX26MetaDataService.IAxMetadataService")]
    public interface IAxMetadataService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyNamesResponse")]
        string[] GetConfigKeyNames();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetConfigKeyNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByIdResponse")]
        ConfigKeyMetadata[] GetConfigKeyMetadataById(int[] ids);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByIdResponse")]
        System.Threading.Tasks.Task<ConfigKeyMetadata[]> GetConfigKeyMetadataByIdAsync(int[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByNamesResponse")]
        ConfigKeyMetadata[] GetConfigKeyMetadataByNames(string[] names);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByNamesResponse")]
        System.Threading.Tasks.Task<ConfigKeyMetadata[]> GetConfigKeyMetadataByNamesAsync(string[] names);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebControlNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebControlNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebControlNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetWebControlNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebControlNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebControlNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetWebControlNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebControlMetadata[] GetWebControlMetadataByName(string[] webControlNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByNameResponse")]
        System.Threading.Tasks.Task<WebControlMetadata[]> GetWebControlMetadataByNameAsync(string[] webControlNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetWebPageDefinitionNodeNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetWebPageDefinitionNodeNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebPageDefinitionMetadata[] GetWebPageDefinitionMetadataByName(string[] webPageDefinitionNodeNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByNameResponse")]
        System.Threading.Tasks.Task<WebPageDefinitionMetadata[]> GetWebPageDefinitionMetadataByNameAsync(string[] webPageDefinitionNodeNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetEnumNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetEnumNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetEnumNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        EnumMetadata[] GetEnumMetadataByName(string[] enumNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumMetadataByNameResponse")]
        System.Threading.Tasks.Task<EnumMetadata[]> GetEnumMetadataByNameAsync(string[] enumNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        EnumMetadata[] GetEnumMetadataById(int[] enumIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumMetadataByIdResponse")]
        System.Threading.Tasks.Task<EnumMetadata[]> GetEnumMetadataByIdAsync(int[] enumIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetLabelNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetLabelNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetLabelNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        LabelMetadata[] GetLabelMetadataById(string[] labelIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelMetadataByIdResponse")]
        System.Threading.Tasks.Task<LabelMetadata[]> GetLabelMetadataByIdAsync(string[] labelIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageById", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        LabelMetadata[] GetLabelMetadataForLanguageById(string languageId, string[] labelIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageById", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageByIdResponse")]
        System.Threading.Tasks.Task<LabelMetadata[]> GetLabelMetadataForLanguageByIdAsync(string languageId, string[] labelIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetExtendedDataTypeNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetExtendedDataTypeNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        EdtMetadata[] GetExtendedDataTypeMetadataByName(string[] edtNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByNameResponse")]
        System.Threading.Tasks.Task<EdtMetadata[]> GetExtendedDataTypeMetadataByNameAsync(string[] edtNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        EdtMetadata[] GetExtendedDataTypeMetadataById(int[] edtIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByIdResponse")]
        System.Threading.Tasks.Task<EdtMetadata[]> GetExtendedDataTypeMetadataByIdAsync(int[] edtIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        DimensionMetadata[] GetDimensionMetadataByName(string[] dimensionNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByNameResponse")]
        System.Threading.Tasks.Task<DimensionMetadata[]> GetDimensionMetadataByNameAsync(string[] dimensionNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        DimensionMetadata[] GetDimensionMetadataById(int[] dimensionIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByIdResponse")]
        System.Threading.Tasks.Task<DimensionMetadata[]> GetDimensionMetadataByIdAsync(int[] dimensionIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetTableNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetTableNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableInformation", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableInformationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableInformationMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        TableInformation[] GetTableInformation();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableInformation", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableInformationResponse")]
        System.Threading.Tasks.Task<TableInformation[]> GetTableInformationAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        TableMetadata[] GetTableMetadataByName(string[] tableNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByNameResponse")]
        System.Threading.Tasks.Task<TableMetadata[]> GetTableMetadataByNameAsync(string[] tableNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        TableMetadata[] GetTableMetadataById(int[] tableIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByIdResponse")]
        System.Threading.Tasks.Task<TableMetadata[]> GetTableMetadataByIdAsync(int[] tableIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValue", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValueResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValueMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        TableMetadata[] GetTableMetadataByTypeDiscriminatorValue(long[] typeDiscriminatorValues);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValue", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValueResponse")]
        System.Threading.Tasks.Task<TableMetadata[]> GetTableMetadataByTypeDiscriminatorValueAsync(long[] typeDiscriminatorValues);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetQueryNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetQueryNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetQueryNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetQueryNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetQueryNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetQueryNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetQueryNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetSearchableQueryNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetSearchableQueryNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetSearchableQueryNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetSearchableQueryNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetSearchableQueryNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetSearchableQueryNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetSearchableQueryNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetQueryMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetQueryMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetQueryMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        QueryMetadata[] GetQueryMetadataByName(string[] queryNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetQueryMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetQueryMetadataByNameResponse")]
        System.Threading.Tasks.Task<QueryMetadata[]> GetQueryMetadataByNameAsync(string[] queryNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDocumentDataSourceQueryMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetDocumentDataSourceQueryMetadataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetDocumentDataSourceQueryMetadataMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        QueryMetadata GetDocumentDataSourceQueryMetadata(string customQueryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDocumentDataSourceQueryMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetDocumentDataSourceQueryMetadataResponse")]
        System.Threading.Tasks.Task<QueryMetadata> GetDocumentDataSourceQueryMetadataAsync(string customQueryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetMenuNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetMenuNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        MenuMetadata[] GetMenuMetadataByName(string[] menuNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuMetadataByNameResponse")]
        System.Threading.Tasks.Task<MenuMetadata[]> GetMenuMetadataByNameAsync(string[] menuNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuItemKeys", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuItemKeysResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuItemKeysMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        MenuItemKey[] GetMenuItemKeys();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuItemKeys", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuItemKeysResponse")]
        System.Threading.Tasks.Task<MenuItemKey[]> GetMenuItemKeysAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuItemMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuItemMetadataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuItemMetadataMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        MenuItemMetadata[] GetMenuItemMetadata(MenuItemKey[] menuItemKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuItemMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuItemMetadataResponse")]
        System.Threading.Tasks.Task<MenuItemMetadata[]> GetMenuItemMetadataAsync(MenuItemKey[] menuItemKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetWebMenuNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetWebMenuNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebMenuMetadata[] GetWebMenuMetadataByName(string[] menuNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByNameResponse")]
        System.Threading.Tasks.Task<WebMenuMetadata[]> GetWebMenuMetadataByNameAsync(string[] menuNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeys", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeysResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeysMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebMenuItemKey[] GetWebMenuItemKeys();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeys", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeysResponse")]
        System.Threading.Tasks.Task<WebMenuItemKey[]> GetWebMenuItemKeysAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadataMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebMenuItemMetadata[] GetWebMenuItemMetadata(WebMenuItemKey[] menuItemKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadataResponse")]
        System.Threading.Tasks.Task<WebMenuItemMetadata[]> GetWebMenuItemMetadataAsync(WebMenuItemKey[] menuItemKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetServiceNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetServiceNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ServiceMetadata[] GetServiceMetadataByName(string[] serviceNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceMetadataByNameResponse")]
        System.Threading.Tasks.Task<ServiceMetadata[]> GetServiceMetadataByNameAsync(string[] serviceNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceGroupNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceGroupNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceGroupNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetServiceGroupNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceGroupNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceGroupNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetServiceGroupNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ServiceGroupMetadata[] GetServiceGroupMetadataByName(string[] serviceGroupNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByNameResponse")]
        System.Threading.Tasks.Task<ServiceGroupMetadata[]> GetServiceGroupMetadataByNameAsync(string[] serviceGroupNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetInfoPartNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetInfoPartNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetInfoPartNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetInfoPartNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetInfoPartNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetInfoPartNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetInfoPartNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        InfoPartMetadata[] GetInfoPartMetadataByName(string[] infoPartNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByNameResponse")]
        System.Threading.Tasks.Task<InfoPartMetadata[]> GetInfoPartMetadataByNameAsync(string[] infoPartNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetListPageNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetListPageNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetListPageNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetListPageNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetListPageNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetListPageNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetListPageNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetListPageMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetListPageMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetListPageMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ListPageMetadata[] GetListPageMetadataByName(string[] listPageNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetListPageMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetListPageMetadataByNameResponse")]
        System.Threading.Tasks.Task<ListPageMetadata[]> GetListPageMetadataByNameAsync(string[] listPageNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetFormPartNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetFormPartNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetFormPartNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetFormPartNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetFormPartNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetFormPartNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetFormPartNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        FormPartMetadata[] GetFormPartMetadataByName(string[] formPartNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByNameResponse")]
        System.Threading.Tasks.Task<FormPartMetadata[]> GetFormPartMetadataByNameAsync(string[] formPartNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLanguages", ReplyAction="http://tempuri.org/IAxMetadataService/GetLanguagesResponse")]
        LanguageInfo[] GetLanguages();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLanguages", ReplyAction="http://tempuri.org/IAxMetadataService/GetLanguagesResponse")]
        System.Threading.Tasks.Task<LanguageInfo[]> GetLanguagesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetCueNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetCueNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        CueMetadata[] GetCueMetadataByName(string[] cueNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueMetadataByNameResponse")]
        System.Threading.Tasks.Task<CueMetadata[]> GetCueMetadataByNameAsync(string[] cueNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueGroupNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueGroupNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueGroupNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetCueGroupNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueGroupNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueGroupNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetCueGroupNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        CueGroupMetadata[] GetCueGroupMetadataByName(string[] cueGroupNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByNameResponse")]
        System.Threading.Tasks.Task<CueGroupMetadata[]> GetCueGroupMetadataByNameAsync(string[] cueGroupNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServicesVersionInformation", ReplyAction="http://tempuri.org/IAxMetadataService/GetServicesVersionInformationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServicesVersionInformationMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        VersionInformation GetServicesVersionInformation(System.Guid versionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServicesVersionInformation", ReplyAction="http://tempuri.org/IAxMetadataService/GetServicesVersionInformationResponse")]
        System.Threading.Tasks.Task<VersionInformation> GetServicesVersionInformationAsync(System.Guid versionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetClassNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetClassNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassNamesResponse")]
        System.Threading.Tasks.Task<string[]> GetClassNamesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ClassMetadata[] GetClassMetadataByName(string[] classNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassMetadataByNameResponse")]
        System.Threading.Tasks.Task<ClassMetadata[]> GetClassMetadataByNameAsync(string[] classNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AXServerConnector.AXFO26.AX26MetaDataService.MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ClassMetadata[] GetClassMetadataById(int[] classIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassMetadataByIdResponse")]
        System.Threading.Tasks.Task<ClassMetadata[]> GetClassMetadataByIdAsync(int[] classIds);
    }
}
