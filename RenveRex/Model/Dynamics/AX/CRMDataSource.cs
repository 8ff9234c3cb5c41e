/*
 * Holds the settings for a Dynamics 365 source that is read through Azure storage and a Synapse
 * SQL endpoint, together with the tables found for it. GetTablesFromJson deserializes a model JSON
 * into SynapseLinkClass and keeps each entity that has at least one partition. For each kept
 * entity it derives a wildcard CSV location from the first partition and maps every attribute type
 * to SQL with cdmToSQLDataType. GenerateSynapseQuery then wraps the columns and location in an
 * OPENROWSET query. Table IDs continue after the highest ID already used by the instance's CRM
 * data sources.
 */
using AXServerConnector.Model;
using AXServerConnector.Model.BusinessConnector;
using RenveRex.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;

namespace RenveRex.Model.Dynamics.AX
{
    /// <summary>
    /// Class that holds information about Dynamics 365 Data Source
    /// </summary>
    public class CRMDataSource
    {
        #region [Properties]

        private int crm_ID;

        public int CRM_ID
        {
            get
            {
                return crm_ID;
            }
            set
            {
                crm_ID = value;
            }
        }

        /// <summary>
        /// Settings start as empty strings rather than null, and Tables starts as an empty list, so
        /// a new instance can be read without null checks.
        /// </summary>
        private string azureStorageAccount = string.Empty;
        private string azureBlobKey = string.Empty;
        private string azureContainerName = string.Empty;
        private string synapseSQLEndpoint = string.Empty;
        private string synapseAdminUsername = string.Empty;
        private string synapseAdminPassword = string.Empty;
        private bool synapseIsAADAuth = false;
        private List<CRMTables> tables = new List<CRMTables>();
        public string AzureStorageAccount
        {
            get
            {
                return azureStorageAccount;
            }

            set
            {
                azureStorageAccount = value;
            }
        }

        public string AzureBlobKey
        {
            get
            {
                return azureBlobKey;
            }

            set
            {
                azureBlobKey = value;
            }
        }

        public string AzureContainerName
        {
            get
            {
                return azureContainerName;
            }

            set
            {
                azureContainerName = value;
            }
        }

        public string SynapseSQLEndpoint
        {
            get
            {
                return synapseSQLEndpoint;
            }

            set
            {
                synapseSQLEndpoint = value;
            }
        }

        public string SynapseAdminUsername
        {
            get
            {
                return synapseAdminUsername;
            }

            set
            {
                synapseAdminUsername = value;
            }
        }

        public string SynapseAdminPassword
        {
            get
            {
                return synapseAdminPassword;
            }

            set
            {
                synapseAdminPassword = value;
            }
        }

        public bool SynapseIsAADAuth
        {
            get
            {
                return synapseIsAADAuth;
            }

            set
            {
                synapseIsAADAuth = value;
            }
        }

        public List<CRMTables> Tables
        {
            get
            {
                return tables;
            }

            set
            {
                tables = value;
            }
        }

        /// <summary>
        /// Kept as its "#AARRGGBB" text, so that the model itself holds no WPF type.
        /// </summary>
        private string color = "#00FFFFFF";

        /// <summary>
        /// The colour is parsed from the stored text on every read and stored back through
        /// Color.ToString, which gives the #AARRGGBB form. The default text has alpha 00, so the
        /// colour starts fully transparent. XmlIgnore keeps the WPF type out of XML.
        /// </summary>
        [XmlIgnore]
        public Color Color
        {
            get
            {
                return (Color)ColorConverter.ConvertFromString(color);
            }

            set
            {
                color = value.ToString();
            }
        }

        #endregion


        /// <summary>
        /// Builds new CRMTables objects; the instance is only read to pick IDs and is not changed
        /// here.
        /// </summary>
        public static List<CRMTables> GetTablesFromJson(string modelJson, RalreTo instance)
        {
            SynapseLinkClass model = Newtonsoft.Json.JsonConvert.DeserializeObject<SynapseLinkClass>(modelJson);
            List<CRMTables> tables = new List<CRMTables>();
            int tableID = 1;
            // The next table ID follows the highest DataSourceTableID in any CRM data source of
            // the instance, and a source with no tables counts as 0. For example, maxima of 4 and
            // 7 give 8. With no sources the ID stays 1.
            if (instance.CRMDataSources.Count > 0)
                tableID = instance.CRMDataSources.Max(x => x.Tables.Count > 0 ? x.Tables.Max(y => y.DataSourceTableID) : 0) + 1;

            // Field IDs start at 1 on each call and keep counting across all entities. Tables with
            // 3 and 2 attributes get IDs 1 to 3 and 4 to 5.
            int fieldID = 1;

            foreach (Entity ent in model.entities)
            {
                if (ent.partitions.Count == 0)
                    //If no partitions found skip this table as it's not physical
                    continue;

                string fields = string.Empty;

                //Check if the entity is a table
                //If it has at least 1 partition it means its a table as without any partition there is no data
                //CommonDataService table
                string location = ent.partitions[0].location.Replace(":443", "");
                string[] locationSplit = location.Split(new string[] { "/" + ent.name + "/" }, StringSplitOptions.None);
                location = locationSplit[0] + "/" + ent.name + "/*.csv";

                List<CRMFields> crmFields = new List<CRMFields>();

                foreach (Attribute attr in ent.attributes)
                {
                    string _dataType = attr.dataType.ToLower();
                    string sqlEndpointFields = string.Empty;

                    
                        string dataSqlType = cdmToSQLDataType(_dataType);
                        // Closing brackets in the name are doubled so it stays one bracketed SQL
                        // identifier. A name "a]b" of type int becomes "[a]]b] bigInt".
                        sqlEndpointFields = "[" + attr.name?.Replace("]", "]]") + "] " + dataSqlType;
                        fields = fields + sqlEndpointFields + ",";
                        // FieldType keeps the lowercase model type and FieldTypeWhole the SQL type
                        // used in the query; every field starts unselected.
                        crmFields.Add(new CRMFields() { FieldName = attr.name, FieldType = _dataType, DataSourceFieldID = fieldID, IsSelected = false, FieldTypeWhole = dataSqlType });
                    

                    fieldID++;
                }

                // Drops the comma added after the last column, so "[id] bigInt,[name]
                // nvarchar(MAX)," ends after "nvarchar(MAX)".
                fields = fields.Remove(fields.Length - 1, 1);
                string query = GenerateSynapseQuery(fields, location);

                // SQLFields keeps the same column list that goes into the query's WITH clause.
                tables.Add(new CRMTables() { TableName = ent.name, TableQuery = query, Fields = crmFields, DataSourceTableID = tableID, IsSelected = false,SQLFields = fields, Location = location });
                tableID++;
            }

            return tables;
        }

        private static string GenerateSynapseQuery(string fields, string location)
        {
            return "SELECT * FROM OPENROWSET(BULK '" + location.Replace("'", "''") + "',FORMAT = 'CSV',FIELDTERMINATOR = ',',ESCAPECHAR = '\"') WITH (" + fields + ") AS QUERYTABLE";
        }
        /// <summary>
        /// Maps a model type name to SQL type text for the WITH clause, ignoring case. Any name not
        /// listed falls to nvarchar(1000).
        /// </summary>
        private static string cdmToSQLDataType(string dataType)
        {
            int scale = 32;
            int precision = 6;
            // Yields "(32,6)", so decimal and double both become "decimal (32,6)".
            string decimalScalePrecision = string.Format("({0},{1})", scale, precision);

            string fieldType;

            bool alwaysReturnString = true;

            switch (dataType.ToLower())
            {
                case "biginteger":
                case "int64":
                case "bigint":
                    fieldType = "bigInt";
                    break;
                // Smaller integer types also map to bigInt, so every whole-number column gets the
                // same SQL type.
                case "smallinteger":
                case "int":
                case "int32":
                    fieldType = "bigInt";
                    break;
                case "uniqueidentifier":
                    fieldType = "uniqueidentifier";
                    break;
                // With alwaysReturnString set to true, date and time columns come out as
                // nvarchar(100) text rather than datetime2.
                case "date":
                case "datetime":
                case "datetime2":
                    //Check if it returns data first, if it's all null it fails
                    if (alwaysReturnString) fieldType = "nvarchar(100)";
                    else fieldType = "datetime2";
                    break;
                case "decimal":
                    fieldType = "decimal " + decimalScalePrecision;
                    break;
                case "double":
                    fieldType = "decimal " + decimalScalePrecision;
                    break;
                case "boolean":
                    fieldType = "bit";
                    break;
                case "binary":
                    fieldType = "nvarchar(1000)";
                    break;
                case "string":
                    fieldType = "nvarchar(MAX)";
                    break;
                default:
                    fieldType = "nvarchar(1000)";
                    break;
            }

            return fieldType;
        }

    }
}
