using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AXServerConnector.Model.Metadata;
using RenveRex.Utility.ActionResultReporting;
using RenveRex.Utility.LoggerService;

namespace AXServerConnector.Model
{
    /// <summary>
    /// Reads metadata (tables, fields, enums, labels, languages) and financial dimensions from an
    /// AX server. AXConnectorFactory creates the connector of each AX version.
    /// </summary>
    public abstract class AXConnectorBase : IAXServerConnector
    {
        protected AXConnectorConfig config;
        protected ILoggerService m_logger;

        public AXConnectorBase()
        { }

        public AXConnectorBase(AXConnectorConfig configuration)
        {
            config = configuration;
        }

        public AXConnectorBase(AXConnectorConfig configuration, ILoggerService logger) : this(configuration)
        {
            m_logger = logger;
        }

        public AXVersion Version { get; set; }

        public abstract ConnectionTestResult CanConnectToService();
        public abstract ConnectionTestResult CanConnectToMetaDataService();

        public abstract List<string> GetAllAXTableNames();
        public abstract List<STableMetadata> GetTablesMetadata(IEnumerable<string> tableNames);
        public abstract Task<bool> GetTableMetadataByNameOptimized(List<string> tableNames);
        public abstract List<STableMetadata> GetTableMetadataByName_Service(List<string> tableNames);

        public abstract IEnumerable<AXEnum> GetAxEnums();
        public abstract Dictionary<int, AXEnum> GetAxEnums(IEnumerable<STableMetadata> arg_sTables);
        public abstract List<string> GetEnumNames_Service(List<string> except);
        public abstract List<AXEnum> GetEnumMetadataByName_Service(List<AXEnum> AXEnum, string lang);

        public abstract List<SLabelMetadata> GetLabelMetadataForLanguageByIDList(string languageISO, List<string> labelIds);
        public abstract object GetLabelMetadataForLanguageById_Service(string languageID, List<string> fieldid);
        public abstract List<SLangDesc> GetLanguages_Service();

        public abstract IEnumerable<AXDimension> GetAxDimensions(string companyName, string partitionKey);

        /// <summary>
        /// Values of one financial dimension of a company; null where the server gives no
        /// dimension values (the Business Connector versions).
        /// </summary>
        public virtual IEnumerable<AXDimensionValue> GetDimensionValues(string companyName, string partitionKey, string dimensionName, int backingEntityType)
        {
            return null;
        }

        /// <summary>
        /// Template of the translation options file for this server version, without tables.
        /// </summary>
        protected virtual RenveRex.Model.Modules.Translations.TranslationOptions CreateTranslationOptionsFile()
        {
            return new RenveRex.Model.Modules.Translations.TranslationOptions();
        }

        public virtual void Dispose()
        { }
    }
}
