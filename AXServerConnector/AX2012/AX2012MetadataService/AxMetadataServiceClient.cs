namespace AXServerConnector.AX2012.AX2012MetadataService {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AxMetadataServiceClient : System.ServiceModel.ClientBase<IAxMetadataService>, IAxMetadataService {
        /// <remarks/>
        public AxMetadataServiceClient() {
        }

        /// <remarks/>
        public AxMetadataServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        /// <remarks/>
        public AxMetadataServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        /// <remarks/>
        public AxMetadataServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        /// <remarks/>
        public AxMetadataServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetFormPartNames() {
            return base.Channel.GetFormPartNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<FormPartMetadata> GetFormPartMetadataByName(System.Collections.Generic.List<string> formPartNames) {
            return base.Channel.GetFormPartMetadataByName(formPartNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<LanguageInfo> GetLanguages() {
            return base.Channel.GetLanguages();
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetCueNames() {
            return base.Channel.GetCueNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<CueMetadata> GetCueMetadataByName(System.Collections.Generic.List<string> cueNames) {
            return base.Channel.GetCueMetadataByName(cueNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetCueGroupNames() {
            return base.Channel.GetCueGroupNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<CueGroupMetadata> GetCueGroupMetadataByName(System.Collections.Generic.List<string> cueGroupNames) {
            return base.Channel.GetCueGroupMetadataByName(cueGroupNames);
        }

        /// <remarks/>
        public VersionInformation GetServicesVersionInformation(System.Guid versionId) {
            return base.Channel.GetServicesVersionInformation(versionId);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetClassNames() {
            return base.Channel.GetClassNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<ClassMetadata> GetClassMetadataByName(System.Collections.Generic.List<string> classNames) {
            return base.Channel.GetClassMetadataByName(classNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<ClassMetadata> GetClassMetadataById(System.Collections.Generic.List<int> classIds) {
            return base.Channel.GetClassMetadataById(classIds);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetConfigKeyNames() {
            return base.Channel.GetConfigKeyNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<ConfigKeyMetadata> GetConfigKeyMetadataById(System.Collections.Generic.List<int> ids) {
            return base.Channel.GetConfigKeyMetadataById(ids);
        }

        /// <remarks/>
        public System.Collections.Generic.List<ConfigKeyMetadata> GetConfigKeyMetadataByNames(System.Collections.Generic.List<string> names) {
            return base.Channel.GetConfigKeyMetadataByNames(names);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetWebControlNames() {
            return base.Channel.GetWebControlNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<WebControlMetadata> GetWebControlMetadataByName(System.Collections.Generic.List<string> webControlNames) {
            return base.Channel.GetWebControlMetadataByName(webControlNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetWebPageDefinitionNodeNames() {
            return base.Channel.GetWebPageDefinitionNodeNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<WebPageDefinitionMetadata> GetWebPageDefinitionMetadataByName(System.Collections.Generic.List<string> webPageDefinitionNodeNames) {
            return base.Channel.GetWebPageDefinitionMetadataByName(webPageDefinitionNodeNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetEnumNames() {
            return base.Channel.GetEnumNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<EnumMetadata> GetEnumMetadataByName(System.Collections.Generic.List<string> enumNames) {
            return base.Channel.GetEnumMetadataByName(enumNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<EnumMetadata> GetEnumMetadataById(System.Collections.Generic.List<int> enumIds) {
            return base.Channel.GetEnumMetadataById(enumIds);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetLabelNames() {
            return base.Channel.GetLabelNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<LabelMetadata> GetLabelMetadataById(System.Collections.Generic.List<string> labelIds) {
            return base.Channel.GetLabelMetadataById(labelIds);
        }

        /// <remarks/>
        public System.Collections.Generic.List<LabelMetadata> GetLabelMetadataForLanguageById(string languageId, System.Collections.Generic.List<string> labelIds) {
            return base.Channel.GetLabelMetadataForLanguageById(languageId, labelIds);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetExtendedDataTypeNames() {
            return base.Channel.GetExtendedDataTypeNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<EdtMetadata> GetExtendedDataTypeMetadataByName(System.Collections.Generic.List<string> edtNames) {
            return base.Channel.GetExtendedDataTypeMetadataByName(edtNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<EdtMetadata> GetExtendedDataTypeMetadataById(System.Collections.Generic.List<int> edtIds) {
            return base.Channel.GetExtendedDataTypeMetadataById(edtIds);
        }

        /// <remarks/>
        public System.Collections.Generic.List<DimensionMetadata> GetDimensionMetadataByName(System.Collections.Generic.List<string> dimensionNames) {
            return base.Channel.GetDimensionMetadataByName(dimensionNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<DimensionMetadata> GetDimensionMetadataById(System.Collections.Generic.List<int> dimensionIds) {
            return base.Channel.GetDimensionMetadataById(dimensionIds);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetTableNames() {
            return base.Channel.GetTableNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<TableInformation> GetTableInformation() {
            return base.Channel.GetTableInformation();
        }

        /// <remarks/>
        public System.Collections.Generic.List<TableMetadata> GetTableMetadataByName(System.Collections.Generic.List<string> tableNames) {
            return base.Channel.GetTableMetadataByName(tableNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<TableMetadata> GetTableMetadataById(System.Collections.Generic.List<int> tableIds) {
            return base.Channel.GetTableMetadataById(tableIds);
        }

        /// <remarks/>
        public System.Collections.Generic.List<TableMetadata> GetTableMetadataByTypeDiscriminatorValue(System.Collections.Generic.List<long> typeDiscriminatorValues) {
            return base.Channel.GetTableMetadataByTypeDiscriminatorValue(typeDiscriminatorValues);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetQueryNames() {
            return base.Channel.GetQueryNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetSearchableQueryNames() {
            return base.Channel.GetSearchableQueryNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<QueryMetadata> GetQueryMetadataByName(System.Collections.Generic.List<string> queryNames) {
            return base.Channel.GetQueryMetadataByName(queryNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetMenuNames() {
            return base.Channel.GetMenuNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<MenuMetadata> GetMenuMetadataByName(System.Collections.Generic.List<string> menuNames) {
            return base.Channel.GetMenuMetadataByName(menuNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<MenuItemKey> GetMenuItemKeys() {
            return base.Channel.GetMenuItemKeys();
        }

        /// <remarks/>
        public System.Collections.Generic.List<MenuItemMetadata> GetMenuItemMetadata(System.Collections.Generic.List<MenuItemKey> menuItemKey) {
            return base.Channel.GetMenuItemMetadata(menuItemKey);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetWebMenuNames() {
            return base.Channel.GetWebMenuNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<WebMenuMetadata> GetWebMenuMetadataByName(System.Collections.Generic.List<string> menuNames) {
            return base.Channel.GetWebMenuMetadataByName(menuNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<WebMenuItemKey> GetWebMenuItemKeys() {
            return base.Channel.GetWebMenuItemKeys();
        }

        /// <remarks/>
        public System.Collections.Generic.List<WebMenuItemMetadata> GetWebMenuItemMetadata(System.Collections.Generic.List<WebMenuItemKey> menuItemKey) {
            return base.Channel.GetWebMenuItemMetadata(menuItemKey);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetServiceNames() {
            return base.Channel.GetServiceNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<ServiceMetadata> GetServiceMetadataByName(System.Collections.Generic.List<string> serviceNames) {
            return base.Channel.GetServiceMetadataByName(serviceNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetServiceGroupNames() {
            return base.Channel.GetServiceGroupNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<ServiceGroupMetadata> GetServiceGroupMetadataByName(System.Collections.Generic.List<string> serviceGroupNames) {
            return base.Channel.GetServiceGroupMetadataByName(serviceGroupNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetInfoPartNames() {
            return base.Channel.GetInfoPartNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<InfoPartMetadata> GetInfoPartMetadataByName(System.Collections.Generic.List<string> infoPartNames) {
            return base.Channel.GetInfoPartMetadataByName(infoPartNames);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetListPageNames() {
            return base.Channel.GetListPageNames();
        }

        /// <remarks/>
        public System.Collections.Generic.List<ListPageMetadata> GetListPageMetadataByName(System.Collections.Generic.List<string> listPageNames) {
            return base.Channel.GetListPageMetadataByName(listPageNames);
        }
    }
}
