namespace AXServerConnector.AX2012R3.AX2012R3MetadataService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AxMetadataServiceClient : System.ServiceModel.ClientBase<IAxMetadataService>, IAxMetadataService
    {

        public AxMetadataServiceClient()
        {
        }

        public AxMetadataServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public AxMetadataServiceClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public AxMetadataServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public AxMetadataServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public string[] GetConfigKeyNames()
        {
            return base.Channel.GetConfigKeyNames();
        }

        public ConfigKeyMetadata[] GetConfigKeyMetadataById(int[] ids)
        {
            return base.Channel.GetConfigKeyMetadataById(ids);
        }

        public ConfigKeyMetadata[] GetConfigKeyMetadataByNames(string[] names)
        {
            return base.Channel.GetConfigKeyMetadataByNames(names);
        }

        public string[] GetWebControlNames()
        {
            return base.Channel.GetWebControlNames();
        }

        public WebControlMetadata[] GetWebControlMetadataByName(string[] webControlNames)
        {
            return base.Channel.GetWebControlMetadataByName(webControlNames);
        }

        public string[] GetWebPageDefinitionNodeNames()
        {
            return base.Channel.GetWebPageDefinitionNodeNames();
        }

        public WebPageDefinitionMetadata[] GetWebPageDefinitionMetadataByName(string[] webPageDefinitionNodeNames)
        {
            return base.Channel.GetWebPageDefinitionMetadataByName(webPageDefinitionNodeNames);
        }

        public string[] GetEnumNames()
        {
            return base.Channel.GetEnumNames();
        }

        public EnumMetadata[] GetEnumMetadataByName(string[] enumNames)
        {
            return base.Channel.GetEnumMetadataByName(enumNames);
        }

        public EnumMetadata[] GetEnumMetadataById(int[] enumIds)
        {
            return base.Channel.GetEnumMetadataById(enumIds);
        }

        public string[] GetLabelNames()
        {
            return base.Channel.GetLabelNames();
        }

        public LabelMetadata[] GetLabelMetadataById(string[] labelIds)
        {
            return base.Channel.GetLabelMetadataById(labelIds);
        }

        public LabelMetadata[] GetLabelMetadataForLanguageById(string languageId, string[] labelIds)
        {
            return base.Channel.GetLabelMetadataForLanguageById(languageId, labelIds);
        }

        public string[] GetExtendedDataTypeNames()
        {
            return base.Channel.GetExtendedDataTypeNames();
        }

        public EdtMetadata[] GetExtendedDataTypeMetadataByName(string[] edtNames)
        {
            return base.Channel.GetExtendedDataTypeMetadataByName(edtNames);
        }

        public EdtMetadata[] GetExtendedDataTypeMetadataById(int[] edtIds)
        {
            return base.Channel.GetExtendedDataTypeMetadataById(edtIds);
        }

        public DimensionMetadata[] GetDimensionMetadataByName(string[] dimensionNames)
        {
            return base.Channel.GetDimensionMetadataByName(dimensionNames);
        }

        public DimensionMetadata[] GetDimensionMetadataById(int[] dimensionIds)
        {
            return base.Channel.GetDimensionMetadataById(dimensionIds);
        }

        public string[] GetTableNames()
        {
            return base.Channel.GetTableNames();
        }

        public TableInformation[] GetTableInformation()
        {
            return base.Channel.GetTableInformation();
        }

        public TableMetadata[] GetTableMetadataByName(string[] tableNames)
        {
            return base.Channel.GetTableMetadataByName(tableNames);
        }

        public TableMetadata[] GetTableMetadataById(int[] tableIds)
        {
            return base.Channel.GetTableMetadataById(tableIds);
        }

        public TableMetadata[] GetTableMetadataByTypeDiscriminatorValue(long[] typeDiscriminatorValues)
        {
            return base.Channel.GetTableMetadataByTypeDiscriminatorValue(typeDiscriminatorValues);
        }

        public string[] GetQueryNames()
        {
            return base.Channel.GetQueryNames();
        }

        public string[] GetSearchableQueryNames()
        {
            return base.Channel.GetSearchableQueryNames();
        }

        public QueryMetadata[] GetQueryMetadataByName(string[] queryNames)
        {
            return base.Channel.GetQueryMetadataByName(queryNames);
        }

        public QueryMetadata GetDocumentDataSourceQueryMetadata(string customQueryName)
        {
            return base.Channel.GetDocumentDataSourceQueryMetadata(customQueryName);
        }

        public string[] GetMenuNames()
        {
            return base.Channel.GetMenuNames();
        }

        public MenuMetadata[] GetMenuMetadataByName(string[] menuNames)
        {
            return base.Channel.GetMenuMetadataByName(menuNames);
        }

        public MenuItemKey[] GetMenuItemKeys()
        {
            return base.Channel.GetMenuItemKeys();
        }

        public MenuItemMetadata[] GetMenuItemMetadata(MenuItemKey[] menuItemKey)
        {
            return base.Channel.GetMenuItemMetadata(menuItemKey);
        }

        public string[] GetWebMenuNames()
        {
            return base.Channel.GetWebMenuNames();
        }

        public WebMenuMetadata[] GetWebMenuMetadataByName(string[] menuNames)
        {
            return base.Channel.GetWebMenuMetadataByName(menuNames);
        }

        public WebMenuItemKey[] GetWebMenuItemKeys()
        {
            return base.Channel.GetWebMenuItemKeys();
        }

        public WebMenuItemMetadata[] GetWebMenuItemMetadata(WebMenuItemKey[] menuItemKey)
        {
            return base.Channel.GetWebMenuItemMetadata(menuItemKey);
        }

        public string[] GetServiceNames()
        {
            return base.Channel.GetServiceNames();
        }

        public ServiceMetadata[] GetServiceMetadataByName(string[] serviceNames)
        {
            return base.Channel.GetServiceMetadataByName(serviceNames);
        }

        public string[] GetServiceGroupNames()
        {
            return base.Channel.GetServiceGroupNames();
        }

        public ServiceGroupMetadata[] GetServiceGroupMetadataByName(string[] serviceGroupNames)
        {
            return base.Channel.GetServiceGroupMetadataByName(serviceGroupNames);
        }

        public string[] GetInfoPartNames()
        {
            return base.Channel.GetInfoPartNames();
        }

        public InfoPartMetadata[] GetInfoPartMetadataByName(string[] infoPartNames)
        {
            return base.Channel.GetInfoPartMetadataByName(infoPartNames);
        }

        public string[] GetListPageNames()
        {
            return base.Channel.GetListPageNames();
        }

        public ListPageMetadata[] GetListPageMetadataByName(string[] listPageNames)
        {
            return base.Channel.GetListPageMetadataByName(listPageNames);
        }

        public string[] GetFormPartNames()
        {
            return base.Channel.GetFormPartNames();
        }

        public FormPartMetadata[] GetFormPartMetadataByName(string[] formPartNames)
        {
            return base.Channel.GetFormPartMetadataByName(formPartNames);
        }

        public LanguageInfo[] GetLanguages()
        {
            return base.Channel.GetLanguages();
        }

        public string[] GetCueNames()
        {
            return base.Channel.GetCueNames();
        }

        public CueMetadata[] GetCueMetadataByName(string[] cueNames)
        {
            return base.Channel.GetCueMetadataByName(cueNames);
        }

        public string[] GetCueGroupNames()
        {
            return base.Channel.GetCueGroupNames();
        }

        public CueGroupMetadata[] GetCueGroupMetadataByName(string[] cueGroupNames)
        {
            return base.Channel.GetCueGroupMetadataByName(cueGroupNames);
        }

        public VersionInformation GetServicesVersionInformation(System.Guid versionId)
        {
            return base.Channel.GetServicesVersionInformation(versionId);
        }

        public string[] GetClassNames()
        {
            return base.Channel.GetClassNames();
        }

        public ClassMetadata[] GetClassMetadataByName(string[] classNames)
        {
            return base.Channel.GetClassMetadataByName(classNames);
        }

        public ClassMetadata[] GetClassMetadataById(int[] classIds)
        {
            return base.Channel.GetClassMetadataById(classIds);
        }
    }
}
