#pragma warning disable 1591

namespace AXServerConnector.AX2012.AX2012MetadataService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AX2012MetadataService.IAxMetadataService")]
    public interface IAxMetadataService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetFormPartNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetFormPartNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetFormPartNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetFormPartNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetFormPartMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<FormPartMetadata> GetFormPartMetadataByName(System.Collections.Generic.List<string> formPartNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLanguages", ReplyAction="http://tempuri.org/IAxMetadataService/GetLanguagesResponse")]
        System.Collections.Generic.List<LanguageInfo> GetLanguages();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetCueNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<CueMetadata> GetCueMetadataByName(System.Collections.Generic.List<string> cueNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueGroupNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueGroupNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueGroupNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetCueGroupNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetCueGroupMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<CueGroupMetadata> GetCueGroupMetadataByName(System.Collections.Generic.List<string> cueGroupNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServicesVersionInformation", ReplyAction="http://tempuri.org/IAxMetadataService/GetServicesVersionInformationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServicesVersionInformationMetadataFaul" +
            "tFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        VersionInformation GetServicesVersionInformation(System.Guid versionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetClassNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetClassNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<ClassMetadata> GetClassMetadataByName(System.Collections.Generic.List<string> classNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetClassMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetClassMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetClassMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<ClassMetadata> GetClassMetadataById(System.Collections.Generic.List<int> classIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyNamesResponse")]
        System.Collections.Generic.List<string> GetConfigKeyNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByIdResponse")]
        System.Collections.Generic.List<ConfigKeyMetadata> GetConfigKeyMetadataById(System.Collections.Generic.List<int> ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetConfigKeyMetadataByNamesResponse")]
        System.Collections.Generic.List<ConfigKeyMetadata> GetConfigKeyMetadataByNames(System.Collections.Generic.List<string> names);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebControlNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebControlNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebControlNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetWebControlNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebControlMetadataByNameMetadataFaultF" +
            "ault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<WebControlMetadata> GetWebControlMetadataByName(System.Collections.Generic.List<string> webControlNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionNodeNamesMetadataF" +
            "aultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetWebPageDefinitionNodeNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebPageDefinitionMetadataByNameMet" +
            "adataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<WebPageDefinitionMetadata> GetWebPageDefinitionMetadataByName(System.Collections.Generic.List<string> webPageDefinitionNodeNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetEnumNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetEnumNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByNameMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<EnumMetadata> GetEnumMetadataByName(System.Collections.Generic.List<string> enumNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetEnumMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetEnumMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<EnumMetadata> GetEnumMetadataById(System.Collections.Generic.List<int> enumIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetLabelNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetLabelNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataByIdMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<LabelMetadata> GetLabelMetadataById(System.Collections.Generic.List<string> labelIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageById", ReplyAction="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetLabelMetadataForLanguageByIdMetadat" +
            "aFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<LabelMetadata> GetLabelMetadataForLanguageById(string languageId, System.Collections.Generic.List<string> labelIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeNamesMetadataFault" +
            "Fault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetExtendedDataTypeNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByNameMeta" +
            "dataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<EdtMetadata> GetExtendedDataTypeMetadataByName(System.Collections.Generic.List<string> edtNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetExtendedDataTypeMetadataByIdMetad" +
            "ataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<EdtMetadata> GetExtendedDataTypeMetadataById(System.Collections.Generic.List<int> edtIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByNameMetadataFau" +
            "ltFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<DimensionMetadata> GetDimensionMetadataByName(System.Collections.Generic.List<string> dimensionNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetDimensionMetadataByIdMetadataFaul" +
            "tFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<DimensionMetadata> GetDimensionMetadataById(System.Collections.Generic.List<int> dimensionIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetTableNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableInformation", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableInformationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableInformationMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<TableInformation> GetTableInformation();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByNameMetadataFaultFau" +
            "lt", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<TableMetadata> GetTableMetadataByName(System.Collections.Generic.List<string> tableNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataById", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByIdMetadataFaultFaul" +
            "t", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<TableMetadata> GetTableMetadataById(System.Collections.Generic.List<int> tableIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValue", ReplyAction="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorValueRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetTableMetadataByTypeDiscriminatorVa" +
            "lueMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<TableMetadata> GetTableMetadataByTypeDiscriminatorValue(System.Collections.Generic.List<long> typeDiscriminatorValues);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetQueryNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetQueryNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetQueryNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetQueryNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetSearchableQueryNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetSearchableQueryNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetSearchableQueryNamesMetadataFaul" +
            "tFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetSearchableQueryNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetQueryMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetQueryMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetQueryMetadataByNameMetadataFaultF" +
            "ault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<QueryMetadata> GetQueryMetadataByName(System.Collections.Generic.List<string> queryNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetMenuNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuMetadataByNameMetadataFaultFa" +
            "ult", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<MenuMetadata> GetMenuMetadataByName(System.Collections.Generic.List<string> menuNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuItemKeys", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuItemKeysResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuItemKeysMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<MenuItemKey> GetMenuItemKeys();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetMenuItemMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetMenuItemMetadataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetMenuItemMetadataMetadataFaultFaul" +
            "t", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<MenuItemMetadata> GetMenuItemMetadata(System.Collections.Generic.List<MenuItemKey> menuItemKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetWebMenuNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuMetadataByNameMetadataFault" +
            "Fault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<WebMenuMetadata> GetWebMenuMetadataByName(System.Collections.Generic.List<string> menuNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeys", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeysResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemKeysMetadataFaultFaul" +
            "t", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<WebMenuItemKey> GetWebMenuItemKeys();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadata", ReplyAction="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetWebMenuItemMetadataMetadataFault" +
            "Fault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<WebMenuItemMetadata> GetWebMenuItemMetadata(System.Collections.Generic.List<WebMenuItemKey> menuItemKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetServiceNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceMetadataByNameMetadataFau" +
            "ltFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<ServiceMetadata> GetServiceMetadataByName(System.Collections.Generic.List<string> serviceNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceGroupNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceGroupNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceGroupNamesMetadataFaultFa" +
            "ult", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetServiceGroupNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetServiceGroupMetadataByNameMetadata" +
            "FaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<ServiceGroupMetadata> GetServiceGroupMetadataByName(System.Collections.Generic.List<string> serviceGroupNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetInfoPartNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetInfoPartNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetInfoPartNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetInfoPartNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetInfoPartMetadataByNameMetadataFaul" +
            "tFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<InfoPartMetadata> GetInfoPartMetadataByName(System.Collections.Generic.List<string> infoPartNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetListPageNames", ReplyAction="http://tempuri.org/IAxMetadataService/GetListPageNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetListPageNamesMetadataFaultFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<string> GetListPageNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAxMetadataService/GetListPageMetadataByName", ReplyAction="http://tempuri.org/IAxMetadataService/GetListPageMetadataByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(MetadataFault), Action="http://tempuri.org/IAxMetadataService/GetListPageMetadataByNameMetadataFau" +
            "ltFault", Name="MetadataFault", Namespace="http://schemas.micosoft.com/dynamics/ax/aif/services/metadata/2008/10")]
        System.Collections.Generic.List<ListPageMetadata> GetListPageMetadataByName(System.Collections.Generic.List<string> listPageNames);
    }
}
#pragma warning restore 1591
