namespace AXServerConnector.AXFO26.AX26MetaDataService {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AxMetadataServiceClient : System.ServiceModel.ClientBase<IAxMetadataService>, IAxMetadataService {
        public AxMetadataServiceClient() {
        }

        public AxMetadataServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public AxMetadataServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public AxMetadataServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AxMetadataServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string[] GetConfigKeyNames() {
            return base.Channel.GetConfigKeyNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetConfigKeyNamesAsync() {
            return base.Channel.GetConfigKeyNamesAsync();
        }
        
        public ConfigKeyMetadata[] GetConfigKeyMetadataById(int[] ids) {
            return base.Channel.GetConfigKeyMetadataById(ids);
        }
        
        public System.Threading.Tasks.Task<ConfigKeyMetadata[]> GetConfigKeyMetadataByIdAsync(int[] ids) {
            return base.Channel.GetConfigKeyMetadataByIdAsync(ids);
        }
        
        public ConfigKeyMetadata[] GetConfigKeyMetadataByNames(string[] names) {
            return base.Channel.GetConfigKeyMetadataByNames(names);
        }
        
        public System.Threading.Tasks.Task<ConfigKeyMetadata[]> GetConfigKeyMetadataByNamesAsync(string[] names) {
            return base.Channel.GetConfigKeyMetadataByNamesAsync(names);
        }
        
        public string[] GetWebControlNames() {
            return base.Channel.GetWebControlNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetWebControlNamesAsync() {
            return base.Channel.GetWebControlNamesAsync();
        }
        
        public WebControlMetadata[] GetWebControlMetadataByName(string[] webControlNames) {
            return base.Channel.GetWebControlMetadataByName(webControlNames);
        }
        
        public System.Threading.Tasks.Task<WebControlMetadata[]> GetWebControlMetadataByNameAsync(string[] webControlNames) {
            return base.Channel.GetWebControlMetadataByNameAsync(webControlNames);
        }
        
        public string[] GetWebPageDefinitionNodeNames() {
            return base.Channel.GetWebPageDefinitionNodeNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetWebPageDefinitionNodeNamesAsync() {
            return base.Channel.GetWebPageDefinitionNodeNamesAsync();
        }
        
        public WebPageDefinitionMetadata[] GetWebPageDefinitionMetadataByName(string[] webPageDefinitionNodeNames) {
            return base.Channel.GetWebPageDefinitionMetadataByName(webPageDefinitionNodeNames);
        }
        
        public System.Threading.Tasks.Task<WebPageDefinitionMetadata[]> GetWebPageDefinitionMetadataByNameAsync(string[] webPageDefinitionNodeNames) {
            return base.Channel.GetWebPageDefinitionMetadataByNameAsync(webPageDefinitionNodeNames);
        }
        
        public string[] GetEnumNames() {
            return base.Channel.GetEnumNames();
        }

        public System.Threading.Tasks.Task<string[]> GetEnumNamesAsync() {
            return base.Channel.GetEnumNamesAsync();
        }
        
        public EnumMetadata[] GetEnumMetadataByName(string[] enumNames) {
            return base.Channel.GetEnumMetadataByName(enumNames);
        }
        
        public System.Threading.Tasks.Task<EnumMetadata[]> GetEnumMetadataByNameAsync(string[] enumNames) {
            return base.Channel.GetEnumMetadataByNameAsync(enumNames);
        }
        
        public EnumMetadata[] GetEnumMetadataById(int[] enumIds) {
            return base.Channel.GetEnumMetadataById(enumIds);
        }
        
        public System.Threading.Tasks.Task<EnumMetadata[]> GetEnumMetadataByIdAsync(int[] enumIds) {
            return base.Channel.GetEnumMetadataByIdAsync(enumIds);
        }
        
        public string[] GetLabelNames() {
            return base.Channel.GetLabelNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetLabelNamesAsync() {
            return base.Channel.GetLabelNamesAsync();
        }
        
        public LabelMetadata[] GetLabelMetadataById(string[] labelIds) {
            return base.Channel.GetLabelMetadataById(labelIds);
        }
        
        public System.Threading.Tasks.Task<LabelMetadata[]> GetLabelMetadataByIdAsync(string[] labelIds) {
            return base.Channel.GetLabelMetadataByIdAsync(labelIds);
        }
        
        public LabelMetadata[] GetLabelMetadataForLanguageById(string languageId, string[] labelIds) {
            return base.Channel.GetLabelMetadataForLanguageById(languageId, labelIds);
        }
        
        public System.Threading.Tasks.Task<LabelMetadata[]> GetLabelMetadataForLanguageByIdAsync(string languageId, string[] labelIds) {
            return base.Channel.GetLabelMetadataForLanguageByIdAsync(languageId, labelIds);
        }
        
        public string[] GetExtendedDataTypeNames() {
            return base.Channel.GetExtendedDataTypeNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetExtendedDataTypeNamesAsync() {
            return base.Channel.GetExtendedDataTypeNamesAsync();
        }
        
        public EdtMetadata[] GetExtendedDataTypeMetadataByName(string[] edtNames) {
            return base.Channel.GetExtendedDataTypeMetadataByName(edtNames);
        }
        
        public System.Threading.Tasks.Task<EdtMetadata[]> GetExtendedDataTypeMetadataByNameAsync(string[] edtNames) {
            return base.Channel.GetExtendedDataTypeMetadataByNameAsync(edtNames);
        }
        
        public EdtMetadata[] GetExtendedDataTypeMetadataById(int[] edtIds) {
            return base.Channel.GetExtendedDataTypeMetadataById(edtIds);
        }
        
        public System.Threading.Tasks.Task<EdtMetadata[]> GetExtendedDataTypeMetadataByIdAsync(int[] edtIds) {
            return base.Channel.GetExtendedDataTypeMetadataByIdAsync(edtIds);
        }
        
        public DimensionMetadata[] GetDimensionMetadataByName(string[] dimensionNames) {
            return base.Channel.GetDimensionMetadataByName(dimensionNames);
        }
        
        public System.Threading.Tasks.Task<DimensionMetadata[]> GetDimensionMetadataByNameAsync(string[] dimensionNames) {
            return base.Channel.GetDimensionMetadataByNameAsync(dimensionNames);
        }
        
        public DimensionMetadata[] GetDimensionMetadataById(int[] dimensionIds) {
            return base.Channel.GetDimensionMetadataById(dimensionIds);
        }
        
        public System.Threading.Tasks.Task<DimensionMetadata[]> GetDimensionMetadataByIdAsync(int[] dimensionIds) {
            return base.Channel.GetDimensionMetadataByIdAsync(dimensionIds);
        }
        
        public string[] GetTableNames() {
            return base.Channel.GetTableNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetTableNamesAsync() {
            return base.Channel.GetTableNamesAsync();
        }
        
        public TableInformation[] GetTableInformation() {
            return base.Channel.GetTableInformation();
        }
        
        public System.Threading.Tasks.Task<TableInformation[]> GetTableInformationAsync() {
            return base.Channel.GetTableInformationAsync();
        }
        
        public TableMetadata[] GetTableMetadataByName(string[] tableNames) {
            return base.Channel.GetTableMetadataByName(tableNames);
        }
        
        public System.Threading.Tasks.Task<TableMetadata[]> GetTableMetadataByNameAsync(string[] tableNames) {
            return base.Channel.GetTableMetadataByNameAsync(tableNames);
        }
        
        public TableMetadata[] GetTableMetadataById(int[] tableIds) {
            return base.Channel.GetTableMetadataById(tableIds);
        }
        
        public System.Threading.Tasks.Task<TableMetadata[]> GetTableMetadataByIdAsync(int[] tableIds) {
            return base.Channel.GetTableMetadataByIdAsync(tableIds);
        }
        
        public TableMetadata[] GetTableMetadataByTypeDiscriminatorValue(long[] typeDiscriminatorValues) {
            return base.Channel.GetTableMetadataByTypeDiscriminatorValue(typeDiscriminatorValues);
        }
        
        public System.Threading.Tasks.Task<TableMetadata[]> GetTableMetadataByTypeDiscriminatorValueAsync(long[] typeDiscriminatorValues) {
            return base.Channel.GetTableMetadataByTypeDiscriminatorValueAsync(typeDiscriminatorValues);
        }
        
        public string[] GetQueryNames() {
            return base.Channel.GetQueryNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetQueryNamesAsync() {
            return base.Channel.GetQueryNamesAsync();
        }

        public string[] GetSearchableQueryNames() {
            return base.Channel.GetSearchableQueryNames();
        }

        public System.Threading.Tasks.Task<string[]> GetSearchableQueryNamesAsync() {
            return base.Channel.GetSearchableQueryNamesAsync();
        }

        public QueryMetadata[] GetQueryMetadataByName(string[] queryNames) {
            return base.Channel.GetQueryMetadataByName(queryNames);
        }
        
        public System.Threading.Tasks.Task<QueryMetadata[]> GetQueryMetadataByNameAsync(string[] queryNames) {
            return base.Channel.GetQueryMetadataByNameAsync(queryNames);
        }
        
        public QueryMetadata GetDocumentDataSourceQueryMetadata(string customQueryName) {
            return base.Channel.GetDocumentDataSourceQueryMetadata(customQueryName);
        }
        
        public System.Threading.Tasks.Task<QueryMetadata> GetDocumentDataSourceQueryMetadataAsync(string customQueryName) {
            return base.Channel.GetDocumentDataSourceQueryMetadataAsync(customQueryName);
        }
        
        public string[] GetMenuNames() {
            return base.Channel.GetMenuNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetMenuNamesAsync() {
            return base.Channel.GetMenuNamesAsync();
        }
        
        public MenuMetadata[] GetMenuMetadataByName(string[] menuNames) {
            return base.Channel.GetMenuMetadataByName(menuNames);
        }
        
        public System.Threading.Tasks.Task<MenuMetadata[]> GetMenuMetadataByNameAsync(string[] menuNames) {
            return base.Channel.GetMenuMetadataByNameAsync(menuNames);
        }
        
        public MenuItemKey[] GetMenuItemKeys() {
            return base.Channel.GetMenuItemKeys();
        }
        
        public System.Threading.Tasks.Task<MenuItemKey[]> GetMenuItemKeysAsync() {
            return base.Channel.GetMenuItemKeysAsync();
        }
        
        public MenuItemMetadata[] GetMenuItemMetadata(MenuItemKey[] menuItemKey) {
            return base.Channel.GetMenuItemMetadata(menuItemKey);
        }
        
        public System.Threading.Tasks.Task<MenuItemMetadata[]> GetMenuItemMetadataAsync(MenuItemKey[] menuItemKey) {
            return base.Channel.GetMenuItemMetadataAsync(menuItemKey);
        }
        
        public string[] GetWebMenuNames() {
            return base.Channel.GetWebMenuNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetWebMenuNamesAsync() {
            return base.Channel.GetWebMenuNamesAsync();
        }
        
        public WebMenuMetadata[] GetWebMenuMetadataByName(string[] menuNames) {
            return base.Channel.GetWebMenuMetadataByName(menuNames);
        }
        
        public System.Threading.Tasks.Task<WebMenuMetadata[]> GetWebMenuMetadataByNameAsync(string[] menuNames) {
            return base.Channel.GetWebMenuMetadataByNameAsync(menuNames);
        }
        
        public WebMenuItemKey[] GetWebMenuItemKeys() {
            return base.Channel.GetWebMenuItemKeys();
        }
        
        public System.Threading.Tasks.Task<WebMenuItemKey[]> GetWebMenuItemKeysAsync() {
            return base.Channel.GetWebMenuItemKeysAsync();
        }
        
        public WebMenuItemMetadata[] GetWebMenuItemMetadata(WebMenuItemKey[] menuItemKey) {
            return base.Channel.GetWebMenuItemMetadata(menuItemKey);
        }
        
        public System.Threading.Tasks.Task<WebMenuItemMetadata[]> GetWebMenuItemMetadataAsync(WebMenuItemKey[] menuItemKey) {
            return base.Channel.GetWebMenuItemMetadataAsync(menuItemKey);
        }
        
        public string[] GetServiceNames() {
            return base.Channel.GetServiceNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetServiceNamesAsync() {
            return base.Channel.GetServiceNamesAsync();
        }
        
        public ServiceMetadata[] GetServiceMetadataByName(string[] serviceNames) {
            return base.Channel.GetServiceMetadataByName(serviceNames);
        }
        
        public System.Threading.Tasks.Task<ServiceMetadata[]> GetServiceMetadataByNameAsync(string[] serviceNames) {
            return base.Channel.GetServiceMetadataByNameAsync(serviceNames);
        }
        
        public string[] GetServiceGroupNames() {
            return base.Channel.GetServiceGroupNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetServiceGroupNamesAsync() {
            return base.Channel.GetServiceGroupNamesAsync();
        }
        
        public ServiceGroupMetadata[] GetServiceGroupMetadataByName(string[] serviceGroupNames) {
            return base.Channel.GetServiceGroupMetadataByName(serviceGroupNames);
        }
        
        public System.Threading.Tasks.Task<ServiceGroupMetadata[]> GetServiceGroupMetadataByNameAsync(string[] serviceGroupNames) {
            return base.Channel.GetServiceGroupMetadataByNameAsync(serviceGroupNames);
        }
        
        public string[] GetInfoPartNames() {
            return base.Channel.GetInfoPartNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetInfoPartNamesAsync() {
            return base.Channel.GetInfoPartNamesAsync();
        }
        
        public InfoPartMetadata[] GetInfoPartMetadataByName(string[] infoPartNames) {
            return base.Channel.GetInfoPartMetadataByName(infoPartNames);
        }
        
        public System.Threading.Tasks.Task<InfoPartMetadata[]> GetInfoPartMetadataByNameAsync(string[] infoPartNames) {
            return base.Channel.GetInfoPartMetadataByNameAsync(infoPartNames);
        }
        
        public string[] GetListPageNames() {
            return base.Channel.GetListPageNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetListPageNamesAsync() {
            return base.Channel.GetListPageNamesAsync();
        }
        
        public ListPageMetadata[] GetListPageMetadataByName(string[] listPageNames) {
            return base.Channel.GetListPageMetadataByName(listPageNames);
        }
        
        public System.Threading.Tasks.Task<ListPageMetadata[]> GetListPageMetadataByNameAsync(string[] listPageNames) {
            return base.Channel.GetListPageMetadataByNameAsync(listPageNames);
        }
        
        public string[] GetFormPartNames() {
            return base.Channel.GetFormPartNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetFormPartNamesAsync() {
            return base.Channel.GetFormPartNamesAsync();
        }
        
        public FormPartMetadata[] GetFormPartMetadataByName(string[] formPartNames) {
            return base.Channel.GetFormPartMetadataByName(formPartNames);
        }
        
        public System.Threading.Tasks.Task<FormPartMetadata[]> GetFormPartMetadataByNameAsync(string[] formPartNames) {
            return base.Channel.GetFormPartMetadataByNameAsync(formPartNames);
        }
        
        public LanguageInfo[] GetLanguages() {
            return base.Channel.GetLanguages();
        }
        
        public System.Threading.Tasks.Task<LanguageInfo[]> GetLanguagesAsync() {
            return base.Channel.GetLanguagesAsync();
        }
        
        public string[] GetCueNames() {
            return base.Channel.GetCueNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetCueNamesAsync() {
            return base.Channel.GetCueNamesAsync();
        }
        
        public CueMetadata[] GetCueMetadataByName(string[] cueNames) {
            return base.Channel.GetCueMetadataByName(cueNames);
        }
        
        public System.Threading.Tasks.Task<CueMetadata[]> GetCueMetadataByNameAsync(string[] cueNames) {
            return base.Channel.GetCueMetadataByNameAsync(cueNames);
        }
        
        public string[] GetCueGroupNames() {
            return base.Channel.GetCueGroupNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetCueGroupNamesAsync() {
            return base.Channel.GetCueGroupNamesAsync();
        }
        
        public CueGroupMetadata[] GetCueGroupMetadataByName(string[] cueGroupNames) {
            return base.Channel.GetCueGroupMetadataByName(cueGroupNames);
        }
        
        public System.Threading.Tasks.Task<CueGroupMetadata[]> GetCueGroupMetadataByNameAsync(string[] cueGroupNames) {
            return base.Channel.GetCueGroupMetadataByNameAsync(cueGroupNames);
        }
        
        public VersionInformation GetServicesVersionInformation(System.Guid versionId) {
            return base.Channel.GetServicesVersionInformation(versionId);
        }
        
        public System.Threading.Tasks.Task<VersionInformation> GetServicesVersionInformationAsync(System.Guid versionId) {
            return base.Channel.GetServicesVersionInformationAsync(versionId);
        }
        
        public string[] GetClassNames() {
            return base.Channel.GetClassNames();
        }
        
        public System.Threading.Tasks.Task<string[]> GetClassNamesAsync() {
            return base.Channel.GetClassNamesAsync();
        }
        
        public ClassMetadata[] GetClassMetadataByName(string[] classNames) {
            return base.Channel.GetClassMetadataByName(classNames);
        }
        
        public System.Threading.Tasks.Task<ClassMetadata[]> GetClassMetadataByNameAsync(string[] classNames) {
            return base.Channel.GetClassMetadataByNameAsync(classNames);
        }
        
        public ClassMetadata[] GetClassMetadataById(int[] classIds) {
            return base.Channel.GetClassMetadataById(classIds);
        }
        
        public System.Threading.Tasks.Task<ClassMetadata[]> GetClassMetadataByIdAsync(int[] classIds) {
            return base.Channel.GetClassMetadataByIdAsync(classIds);
        }
    }
}
