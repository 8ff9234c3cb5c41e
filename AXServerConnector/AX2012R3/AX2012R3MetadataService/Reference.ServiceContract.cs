namespace AXServerConnector.AX2012R3.AX2012R3MetadataService {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImageLocationType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Met" +
        "adata.Enums")]
    public enum ImageLocationType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        File = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AOTResource = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EmbeddedResource = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName="AX2012R3MetadataService.IAxMetadataService")]
    public interface IAxMetadataService {
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyNamesResponse")]
        string[] GetConfigKeyNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByIdResponse")]
        ConfigKeyMetadata[] GetConfigKeyMetadataById(int[] ids);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByNamesResponse")]
        ConfigKeyMetadata[] GetConfigKeyMetadataByNames(string[] names);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebControlNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebControlNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebControlNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetWebControlNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebControlMetadata[] GetWebControlMetadataByName(string[] webControlNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetWebPageDefinitionNodeNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByNameMetadataFaultFau" +
            "lt", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebPageDefinitionMetadata[] GetWebPageDefinitionMetadataByName(string[] webPageDefinitionNodeNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetEnumNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetEnumNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        EnumMetadata[] GetEnumMetadataByName(string[] enumNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumMetadataByIdResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        EnumMetadata[] GetEnumMetadataById(int[] enumIds);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetLabelNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetLabelNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelMetadataByIdResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        LabelMetadata[] GetLabelMetadataById(string[] labelIds);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageById", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageByIdResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageByIdMetadataFaultFault" +
            "", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        LabelMetadata[] GetLabelMetadataForLanguageById(string languageId, string[] labelIds);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetExtendedDataTypeNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByNameMetadataFaultFaul" +
            "t", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        EdtMetadata[] GetExtendedDataTypeMetadataByName(string[] edtNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByIdResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByIdMetadataFaultFault" +
            "", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        EdtMetadata[] GetExtendedDataTypeMetadataById(int[] edtIds);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        DimensionMetadata[] GetDimensionMetadataByName(string[] dimensionNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByIdResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        DimensionMetadata[] GetDimensionMetadataById(int[] dimensionIds);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetTableNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableInformation", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableInformationResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableInformationMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        TableInformation[] GetTableInformation();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        TableMetadata[] GetTableMetadataByName(string[] tableNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByIdResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        TableMetadata[] GetTableMetadataById(int[] tableIds);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValue", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValueResponse" +
            "")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValueMetadata" +
            "FaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        TableMetadata[] GetTableMetadataByTypeDiscriminatorValue(long[] typeDiscriminatorValues);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetQueryNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetQueryNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetQueryNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetQueryNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetSearchableQueryNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetSearchableQueryNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetSearchableQueryNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetSearchableQueryNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetQueryMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetQueryMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetQueryMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        QueryMetadata[] GetQueryMetadataByName(string[] queryNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDocumentDataSourceQueryMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetDocumentDataSourceQueryMetadataResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetDocumentDataSourceQueryMetadataMetadataFaultFa" +
            "ult", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        QueryMetadata GetDocumentDataSourceQueryMetadata(string customQueryName);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetMenuNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        MenuMetadata[] GetMenuMetadataByName(string[] menuNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuItemKeys", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuItemKeysResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuItemKeysMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        MenuItemKey[] GetMenuItemKeys();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuItemMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuItemMetadataResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuItemMetadataMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        MenuItemMetadata[] GetMenuItemMetadata(MenuItemKey[] menuItemKey);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetWebMenuNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebMenuMetadata[] GetWebMenuMetadataByName(string[] menuNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeys", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeysResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeysMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebMenuItemKey[] GetWebMenuItemKeys();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadataResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadataMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        WebMenuItemMetadata[] GetWebMenuItemMetadata(WebMenuItemKey[] menuItemKey);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetServiceNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ServiceMetadata[] GetServiceMetadataByName(string[] serviceNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceGroupNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceGroupNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceGroupNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetServiceGroupNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByNameMetadataFaultFault" +
            "", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ServiceGroupMetadata[] GetServiceGroupMetadataByName(string[] serviceGroupNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetInfoPartNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetInfoPartNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetInfoPartNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetInfoPartNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        InfoPartMetadata[] GetInfoPartMetadataByName(string[] infoPartNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetListPageNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetListPageNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetListPageNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetListPageNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetListPageMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetListPageMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetListPageMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ListPageMetadata[] GetListPageMetadataByName(string[] listPageNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetFormPartNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetFormPartNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetFormPartNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetFormPartNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        FormPartMetadata[] GetFormPartMetadataByName(string[] formPartNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLanguages", ReplyAction="http://tempuri.org/IAxMetadataService/GetLanguagesResponse")]
        LanguageInfo[] GetLanguages();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetCueNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        CueMetadata[] GetCueMetadataByName(string[] cueNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueGroupNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueGroupNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueGroupNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetCueGroupNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        CueGroupMetadata[] GetCueGroupMetadataByName(string[] cueGroupNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServicesVersionInformation", ReplyAction="http://tempuri.org/IAxMetadataService/GetServicesVersionInformationResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServicesVersionInformationMetadataFaultFaul" +
            "t", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        VersionInformation GetServicesVersionInformation(System.Guid versionId);
    
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassNamesResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetClassNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        string[] GetClassNames();
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassMetadataByNameResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ClassMetadata[] GetClassMetadataByName(string[] classNames);
        
        [OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassMetadataByIdResponse")]
        [FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        ClassMetadata[] GetClassMetadataById(int[] classIds);
    }
}
