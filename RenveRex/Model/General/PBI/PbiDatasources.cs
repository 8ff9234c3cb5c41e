namespace RenveRex.Model.General.PBI
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Lite version of actual PbiDatasource it is realistically class with only the most important informations
    /// </summary>
    [XmlRoot("PbiDatasources")]
    public class PbiDatasources
    {
        /// <summary>
        /// Representing Id of datamart filled with according information 
        /// </summary>
        [DataMember]
        public int DatamartId { get; set; }

        /// <summary>
        /// Datasource friendly name separated from real name which could for example have number at the end
        /// </summary>
        [DataMember]
        public string FriendlyName { get; set; }

        /// <summary>
        /// True - if this datasource has been selected for deployment
        /// False - if this datasource has been skipped for deployment
        /// </summary>
        [DataMember]
        public bool IsSelected { get; set; }

        /// <summary>
        /// I assume that for rare cases "_Staging" schema could be renamed
        /// </summary>
        [DataMember]
        public string StagingSchemaName { get; set; }

        /// <summary>
        /// I assume that for rare cases "md" schema could be renamed
        /// </summary>
        [DataMember]
        public string MetadataSchema { get; set; }

        /// <summary>
        /// I assume that for rare cases "Config" schema could be renamed
        /// </summary>
        [DataMember]
        public string DeployedSchema { get; set; }

        /// <summary>
        /// Database credentials for connection
        /// </summary>
        [DataMember]
        public PbiDatamartDatabaseDataSource PbiDatamartDatabaseDataSource { get; set; } = new PbiDatamartDatabaseDataSource();
    }
}
