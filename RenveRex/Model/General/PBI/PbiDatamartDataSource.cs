/*
 * Groups a datamart's id, friendly name and schema names with its database connection settings.
 * The DatamartId, FriendlyName and StagingSchemaName setters store the value first and then call
 * OnPropertyChanged with the property name. MetadataSchema, DeployedSchema and the nested
 * connection object are plain auto-properties that raise nothing. Of the strings, only
 * FriendlyName and StagingSchemaName start empty; the other two start null.
 */
using System.Xml.Serialization;

namespace RenveRex.Model.General.PBI
{
    public class PbiDatamartDataSource : ModelBase<PbiDatamartDataSource>
    {
        #region Properties

        private int _DatamartId;
        public int DatamartId
        {
            get
            {
                return _DatamartId;
            }
            set
            {
                _DatamartId = value;
                OnPropertyChanged("DatamartId");
            }
        }

        private string _friendlyName = "";
        public string FriendlyName
        {
            get
            {
                return _friendlyName;
            }

            set
            {
                _friendlyName = value;
                OnPropertyChanged("FriendlyName");
            }
        }

        /// <summary>
        /// Starts as a new connection object, whose constructor sets its authentication type to
        /// AzureActiveDirectory.
        /// </summary>
        public PbiDatamartDatabaseDataSource PbiDatamartDatabaseDataSource { get; set; } = new PbiDatamartDatabaseDataSource();

        private string _stagingSchemaName = string.Empty;
        public string StagingSchemaName
        {
            get
            {
                return _stagingSchemaName;
            }

            set
            {
                _stagingSchemaName = value;
                OnPropertyChanged("StagingSchemaName");
            }
        }

        public string MetadataSchema { get; set; }
        public string DeployedSchema { get; set; }

        #endregion


    }
}
