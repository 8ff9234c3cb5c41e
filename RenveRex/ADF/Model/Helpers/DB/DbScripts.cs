/*
 * Builds the T-SQL, blob files and Business Central requests that link a warehouse to a data lake.
 * For each cloud data source ID it scripts external tables in an extbc_<ID> schema over CSV
 * folders under RenveRex/<ID>/ in the storage container, and for lake exports described by
 * cdm.json files it scripts tables in an ext_<ID> schema. DeployToDataLake is the main path: it
 * recreates the static external tables, reads the selected tables and columns back through
 * GetTACSql, uploads the setup JSON files, then creates one full and one incremental external
 * table per table and company. Business Central calls use the bearer token kept on the DatabaseADF
 * object; GetFirstCompany stores a fresh token there and, with GetCompanyID, fills the static
 * company fields that GetNoOfUsers reads, the order InsertBCCredentials follows. Other members
 * copy users, groups and reporting-security rows into setup tables, test storage and Synapse
 * connections, and delete lake folders.
 */
using RenveRex.AccessToken;
using RenveRex.Model;
using RenveRex.Model.General.Database;
using RenveRex.Model.Interface;
using RenveRex.RoboticTests;
using RenveRex.Utility;
using RenveRex.Utility.ActionResultReporting;
using Microsoft.Azure.Management.DataFactory;
using Microsoft.Azure.Management.DataFactory.Models;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using System.Threading;
using System.IO;
using System.Data;

namespace RenveRex.ADF.Model.Helpers.DB
{
    /// <summary>
    /// A static helper class: every public method works on its arguments and on the constants and
    /// two static fields below, so there is no instance state to set up before calling.
    /// </summary>
    public class DbScripts
    {
        /// <summary>
        /// CdmExternalTable reads EXT_DATA_SOURCE_NAME and FILE_FORMAT_NAME, while the extbc_
        /// scripts in this class spell bi4EntityStoreStorage and bi4FileFormat out as literals, so
        /// a rename has to change both places.
        /// </summary>
        private const string EXT_DATA_SOURCE_NAME = "bi4EntityStoreStorage";
        private const string DB_CREDENTIALS_NAME = "bi4StorageCredential";
        private const string FILE_FORMAT_NAME = "bi4FileFormat";
        /// <summary>
        /// Key handed to BI4Encryption.EncryptString for every credential value this class writes
        /// to SQL or to BCCredentials.json; whatever reads those values back must decrypt with the
        /// same key.
        /// </summary>
        private const string PRIVATE_KEY = "YOUR_PRIVATE_KEY";
        /// <summary>
        /// Values kept between calls: GetFirstCompany sets FIRST_COMPANY_NAME, GetCompanyID turns
        /// it into COMPANY_ID, and GetNoOfUsers builds its URL from COMPANY_ID, so it uses
        /// whichever company was looked up last by any caller.
        /// </summary>
        private static string COMPANY_ID = string.Empty;
        private static string FIRST_COMPANY_NAME = string.Empty;
        /// <summary>
        /// Key of one group returned by GetTACSql: a data source, a company and a table, with the
        /// stage forms of the company and table names made by InvalidChar. UploadJsonTacToBlob
        /// writes each key as a JSON object beside its field list.
        /// </summary>
        public class TacKeys
        {
            public int DataSourceID { get; set; }
            public string CompanyName { get; set; }
            public int TableId { get; set; }
            public string TableName { get; set; }
            public string CompanyID { get; set; }
            public int PrivateCompanyID { get; set; }
            /// <summary>
            /// Both stage names are derived in GetTACSql: CompanyNameStage is CompanyName without
            /// dots and TableNameStage is TableName with "/" and "." turned into "_".
            /// </summary>
            public string CompanyNameStage { get; set; }
            public string TableNameStage { get; set; }
            /// <summary>
            /// Read from setup.DataSourceTable; it is one of the six columns whose change starts a
            /// new group in GetTACSql.
            /// </summary>
            public int CheckForDeletedRecords { get; set; }
            public TacKeys(int DataSourceID, string CompanyName, int TableId, string TableName, int PrivateCompanyID, string CompanyNameStage, string TableNameStage, int CheckForDeletedRecords)
            {
                this.CompanyName = CompanyName;
                this.DataSourceID = DataSourceID;
                this.TableId = TableId;
                this.TableName = TableName;
                this.PrivateCompanyID = PrivateCompanyID;
                this.CompanyNameStage = CompanyNameStage;
                this.TableNameStage = TableNameStage;
                this.CheckForDeletedRecords = CheckForDeletedRecords;
            }
        }
        /// <summary>
        /// One column of a TAC group as GetTACSql reads it: metadata field number, name, source
        /// type and length, whether setup.DataSourceColumn selects it, and the app it belongs to.
        /// </summary>
        public class FieldData
        {
            public int FieldID { get; set; }
            public string FieldName { get; set; }
            public string FieldType { get; set; }
            public int FieldLen { get; set; }
            /// <summary>
            /// True when the field has a row in setup.DataSourceColumn; the query computes it as a
            /// 0 or 1 CASE value.
            /// </summary>
            public bool isSelected { get; set; }
            /// <summary>
            /// Lower-cased text of the TABLECOLLECTION App Package ID after
            /// StringExtension.RemoveFirstLastCharacter, or empty when the column is empty.
            /// </summary>
            public string AppID { get; set; }
            public string AppName { get; set; }
            public FieldData(int FieldID, string FieldName, string FieldType, int FieldLen, bool isSelected, string AppID, string AppName)
            {
                this.FieldID = FieldID;
                this.FieldName = FieldName;
                this.FieldType = FieldType;
                this.FieldLen = FieldLen;
                this.isSelected = isSelected;
                this.AppID = AppID;
                this.AppName = AppName;
            }
        }
        /// <summary>
        /// Shape of Setup/BCCredentials.json written by UploadJsonBCCredentials. Every string
        /// except BCTokenCache is encrypted with PRIVATE_KEY, and TokenType is written as the enum
        /// value.
        /// </summary>
        private class JsonBCCredentials
        {
            public string AzureContainerName { get; set; }
            public string AzureAccountName { get; set; }
            public string AzureBlobKey { get; set; }
            public string BCEnvironmentName { get; set; }
            public string BCSandboxEnvironmentName { get; set; }
            public string BCTenantID { get; set; }
            public string BCClientID { get; set; }
            public string InstanceName { get; set; }
            public string BCTokenCache { get; set; }
            public string AppRegistrationClientSecret { get; set; }
            public GetTokenType TokenType { get; set; }
        }
        private class DynamicExtension
        {
            public string Version { get; set; }
        }
        /// <summary>
        /// Regex helpers that turn company and table names into the stage forms stored in TacKeys.
        /// </summary>
        private class InvalidChar
        {
            /// <summary>
            /// Removes every dot: "A.B." becomes "AB".
            /// </summary>
            public static Regex changeCompany = new Regex(@"[.]");
            /// <summary>
            /// Regex.Replace throws on a null company name, so GetTACSql needs a CompanyName in
            /// every row.
            /// </summary>
            public static string ReplaceCompany(string CompanyName)
            {
                return changeCompany.Replace(CompanyName, "");
            }
            /// <summary>
            /// Turns "/" and "." into "_": "G/L Entry" becomes "G_L Entry".
            /// </summary>
            public static Regex changeTableName = new Regex(@"[/.]");
            /// <summary>
            /// The table form is used as TacKeys.TableNameStage, which DeployToDataLake passes to
            /// the table builders as the stage name of the blob folder.
            /// </summary>
            public static string ReplaceTableName(string TableName)
            {
                return changeTableName.Replace(TableName, @"_");
            }
        }
        /// <summary>
        /// Key of the dictionary built by GetOptionFieldsMetadata; it holds only the table name,
        /// and OptionFields.json writes it as an object in each key/value pair.
        /// </summary>
        public class OptionFieldsTables
        {
            public string TableName { get; set; }
            public OptionFieldsTables(string TableName)
            {
                this.TableName = TableName;
            }
        }
        /// <summary>
        /// One option value of a field: the field name, the stored number and the text shown for
        /// it, as read from the metadata rows.
        /// </summary>
        public class OptionFieldsColumns
        {
            public string FieldName { get; set; }
            public int OptionInteger { get; set; }
            public string OptionText { get; set; }
            public OptionFieldsColumns(string FieldName, int OptionInteger, string OptionText)
            {
                this.FieldName = FieldName;
                this.OptionInteger = OptionInteger;
                this.OptionText = OptionText;
            }
        }
        internal class InitalInstallObject
        {
            public string Url { get; set; }
            public int Status { get; set; }
            public InitalInstallObject(string Url, int Status)
            {
                this.Url = Url;
                this.Status = Status;
            }

        }
        /// <summary>
        /// Result of TestDataLakeConnectionMethod: StorageAccountExists is true once the key was
        /// accepted, ContainerExists only when the named container is found as well.
        /// </summary>
        public class DataLakeConnection
        {
            public bool StorageAccountExists { get; set; }
            public bool ContainerExists { get; set; }

        }

        /// <summary>
        /// The data lake account, key and container that a Synapse source reads from.
        /// </summary>
        public class SynapseCredentials
        {
            public string DataLakeAccount { get; set; }
            public string DataLakeBlobKey { get; set; }
            public string DataLakeContainer { get; set; }
        }

        /// <summary>
        /// Doubles single quotes for use inside a SQL string literal: O'Neil becomes O''Neil. Null
        /// passes through.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets for use inside [ ]: a]b becomes a]]b. Null passes through.
        /// </summary>
        private static string EscapeSqlIdentifier(string value)
        {
            return value?.Replace("]", "]]");
        }

        /// <summary>
        /// Builds a drop-and-create script for extbc_&lt;dsID&gt;.MAXTIMETABLE. An IF without
        /// BEGIN/END controls only the next statement, so only the DROP is conditional and the
        /// CREATE always runs; the schema, data source and file format must exist already.
        /// UploadProcessTypeToBlob queries this table.
        /// </summary>
        public static string ExternalMaxIncTime(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[MAXTIMETABLE]'))");
            sb.AppendLine($"DROP EXTERNAL TABLE [extbc_{dsID}].[MAXTIMETABLE]");
            sb.AppendLine($"CREATE EXTERNAL TABLE [extbc_{dsID}].[MAXTIMETABLE]");
            sb.AppendLine(@"(");
            sb.AppendLine("	[TableName] nvarchar(255),");
            sb.AppendLine("	[CompanyName] nvarchar(255),");
            sb.AppendLine("	[NoOfRecords] int,");
            sb.AppendLine("	[NoOfTotalRecords] int,");
            sb.AppendLine("	[MinModifiedDateTime] datetime2,");
            sb.AppendLine("	[MaxModifiedDateTime] datetime2");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            // Unlike the static tables below, this location has no leading slash; for dsID 2 it
            // reads RenveRex/2/Setup/setup_Table_MaxTime.csv through the data source.
            sb.AppendLine("	LOCATION = 'RenveRex/" + dsID.ToString() + "/Setup/setup_Table_MaxTime.csv',");
            sb.AppendLine("	DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("	FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// Same drop-and-create pattern for COMPANY over the first file of the Company Information_
        /// static table. GetTACSql joins this table on NAME, and CheckIfExternalTableIsNew reads
        /// its location from sys.external_tables.
        /// </summary>
        public static string ExternalCompany(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[COMPANY]'))");
            sb.AppendLine($"DROP EXTERNAL TABLE [extbc_{dsID}].[COMPANY]");
            sb.AppendLine($"CREATE EXTERNAL TABLE [extbc_{dsID}].[COMPANY]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [NAME] [nvarchar](250) NULL,");
            sb.AppendLine("  [Country_Region Code] [nvarchar](250) NULL");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/" + dsID.ToString() + "/Framework/StaticTables/Company Information_/0.csv',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// Same pattern for DIMENSION, with company name, code and name read from Dimension_/0.csv
        /// of the source's StaticTables folder.
        /// </summary>
        public static string ExternalDimension(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[DIMENSION]'))");
            sb.AppendLine($"DROP EXTERNAL TABLE [extbc_{dsID}].[DIMENSION]");
            sb.AppendLine($"CREATE EXTERNAL TABLE [extbc_{dsID}].[DIMENSION]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [CompanyName] [nvarchar](250) NULL,");
            sb.AppendLine("  [CODE] [nvarchar](250) NULL,");
            sb.AppendLine("  [NAME] [nvarchar](250) NULL");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/" + dsID.ToString() + "/Framework/StaticTables/Dimension_/0.csv',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// Same pattern for COUNTRY, with company name, code and name read from
        /// Country_Region_/0.csv.
        /// </summary>
        public static string ExternalCountry(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[COUNTRY]'))");
            sb.AppendLine($"DROP EXTERNAL TABLE [extbc_{dsID}].[COUNTRY]");
            sb.AppendLine($"CREATE EXTERNAL TABLE [extbc_{dsID}].[COUNTRY]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [CompanyName] [nvarchar](250) NULL,");
            sb.AppendLine("  [CODE] [nvarchar](250) NULL,");
            sb.AppendLine("  [NAME] [nvarchar](250) NULL");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/" + dsID.ToString() + "/Framework/StaticTables/Country_Region_/0.csv',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// Same pattern for COMPANYCURRENCY, with the LCY Code and Additional Reporting Currency
        /// columns read from General Ledger Setup_/0.csv.
        /// </summary>
        public static string ExternalCompanyCurrency(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[COMPANYCURRENCY]'))");
            sb.AppendLine($"DROP EXTERNAL TABLE [extbc_{dsID}].[COMPANYCURRENCY]");
            sb.AppendLine($"CREATE EXTERNAL TABLE [extbc_{dsID}].[COMPANYCURRENCY]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [CompanyName] [nvarchar](250) NULL,");
            sb.AppendLine("  [LCY Code] [nvarchar](250) NULL,");
            sb.AppendLine("  [Additional Reporting Currency] [nvarchar](250) NULL");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/" + dsID.ToString() + "/Framework/StaticTables/General Ledger Setup_/0.csv',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// Same pattern for CURRENCY, with company name and code read from Currency_/0.csv.
        /// </summary>
        public static string ExternalCurrrency(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[CURRENCY]'))");
            sb.AppendLine($"DROP EXTERNAL TABLE [extbc_{dsID}].[CURRENCY]");
            sb.AppendLine($"CREATE EXTERNAL TABLE [extbc_{dsID}].[CURRENCY]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [CompanyName] [nvarchar](250) NULL,");
            sb.AppendLine("  [Code] [nvarchar](250) NULL");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/" + dsID.ToString() + "/Framework/StaticTables/Currency_/0.csv',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// Same pattern for TABLECOLLECTION over AllObj.csv; GetTACSql joins it on table and column
        /// name to find the App Package ID of each field.
        /// </summary>
        public static string ExternalTableCollection(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[TABLECOLLECTION]'))");
            sb.AppendLine($"DROP EXTERNAL TABLE [extbc_{dsID}].[TABLECOLLECTION]");
            sb.AppendLine($"CREATE EXTERNAL TABLE [extbc_{dsID}].[TABLECOLLECTION]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [TABLE_SCHEMA] [nvarchar](250) NULL,");
            sb.AppendLine("  [TABLE_NAME] [nvarchar](250) NULL,");
            sb.AppendLine("  [COLUMN_NAME] [nvarchar](250) NULL,");
            sb.AppendLine("  [DATA_TYPE] [nvarchar](250) NULL,");
            sb.AppendLine("  [PRIMARY_KEY] [nvarchar](250) NULL,");
            sb.AppendLine("  [App Package ID] [nvarchar](250) NULL");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/" + dsID.ToString() + "/Framework/AllObj/AllObj.csv',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// Same pattern for NAVAPPINSTALLEDAPP over NavInstalledApp.csv; GetTACSql joins it on App
        /// ID to put the app name beside each field.
        /// </summary>
        public static string ExternalNavAppInstalledApp(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[NAVAPPINSTALLEDAPP]'))");
            sb.AppendLine($"DROP EXTERNAL TABLE [extbc_{dsID}].[NAVAPPINSTALLEDAPP]");
            sb.AppendLine($"CREATE EXTERNAL TABLE [extbc_{dsID}].[NAVAPPINSTALLEDAPP]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [App ID] [nvarchar](250) NULL,");
            sb.AppendLine("  [Name] [nvarchar](250) NULL");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/" + dsID.ToString() + "/Framework/AllObj/NavInstalledApp.csv',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// Same pattern for GETTABLEID over GetTableId.csv, with the object ID, subtype, name, app
        /// and type as text columns.
        /// </summary>
        public static string ExternalTableIDs(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[GETTABLEID]'))");
            sb.AppendLine($"DROP EXTERNAL TABLE [extbc_{dsID}].[GETTABLEID]");
            sb.AppendLine($"CREATE EXTERNAL TABLE [extbc_{dsID}].[GETTABLEID]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [ID] [nvarchar](250) NULL,");
            sb.AppendLine("  [Object Subtype] [nvarchar](250) NULL,");
            sb.AppendLine("  [Name] [nvarchar](250) NULL,");
            sb.AppendLine("  [App ID] [nvarchar](250) NULL,");
            sb.AppendLine("  [Type] [nvarchar](250) NULL");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/" + dsID.ToString() + "/Framework/AllObj/GetTableId.csv',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// DockerDownloadTimes for one data source. The drop loop of DeleteExternalTablesScript
        /// removes it and does not recreate it, so DeployToDataLake recreates it afterwards through
        /// CreateExternalDownloadTimes.
        /// </summary>
        public static string ExternalTableDownloadTimes(int dsID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_{dsID}].[DockerDownloadTimes]'))");
            sb.AppendLine($@"    DROP EXTERNAL TABLE [extbc_{dsID}].[DockerDownloadTimes]");
            sb.AppendLine($@"CREATE EXTERNAL TABLE [extbc_{dsID}].[DockerDownloadTimes]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [TableName] [nvarchar](100),");
            sb.AppendLine("  [CompanyName] [nvarchar](100),");
            sb.AppendLine("  [DownloadTime] [nvarchar](100),");
            sb.AppendLine("  [ProcessType] [nvarchar](100),");
            sb.AppendLine("  [NoOfRecords] int,");
            sb.AppendLine("  [FileName] [nvarchar](100)");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            // The location is a folder, so the table reads every file inside it.
            sb.AppendLine("  LOCATION = '/RenveRex/" + dsID.ToString() + "/Setup/DownloadTimes/',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// The schema is fixed to extbc_1, and the folder is shared by all data sources.
        /// </summary>
        public static string ExternalTableBatchTimes()
        {
            // Two-digit columns such as DS_ID and BatchID are read as int, StartTime and StopTime
            // as datetime2, so the shared files must hold values those types accept in every row.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_1].[DockerBatchTimes]'))");
            sb.AppendLine($@"    DROP EXTERNAL TABLE [extbc_1].[DockerBatchTimes]");
            sb.AppendLine($@"CREATE EXTERNAL TABLE [extbc_1].[DockerBatchTimes]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [TableName] [nvarchar](100),");
            sb.AppendLine("  [CompanyName] [nvarchar](100),");
            sb.AppendLine("  [DownloadTime] [nvarchar](100),");
            sb.AppendLine("  [ProcessType] [nvarchar](100),");
            sb.AppendLine("  [NoOfRecords] int,");
            sb.AppendLine("  [BatchID] int,");
            sb.AppendLine("  [StartTime] datetime2,");
            sb.AppendLine("  [StopTime] datetime2,");
            sb.AppendLine("  [EnvironmentName] [nvarchar](100),");
            sb.AppendLine("  [DS_ID] int,");
            sb.AppendLine("  [FileName] [nvarchar](100)");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/BatchTimes/',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }
        /// <summary>
        /// Process times live in one CSV at the RenveRex root of the container, read into the fixed
        /// extbc_1 schema, so that schema must exist before this script runs.
        /// </summary>
        public static string ExternalTableProcessTimes()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($@"IF EXISTS ( SELECT * FROM sys.external_tables WHERE object_id = OBJECT_ID('[extbc_1].[DockerProcessTimes]'))");
            sb.AppendLine($@"    DROP EXTERNAL TABLE [extbc_1].[DockerProcessTimes]");
            sb.AppendLine($@"CREATE EXTERNAL TABLE [extbc_1].[DockerProcessTimes]");
            sb.AppendLine(@"(");
            sb.AppendLine("  [ProcessTime] [nvarchar](100),");
            sb.AppendLine("  [DateTime] datetime2,");
            sb.AppendLine("  [ProcessType] [nvarchar](100)");
            sb.AppendLine(@")");
            sb.AppendLine(@"WITH");
            sb.AppendLine(@"(");
            sb.AppendLine("  LOCATION = '/RenveRex/ProcessingTimes.csv',");
            sb.AppendLine("  DATA_SOURCE = bi4EntityStoreStorage,");
            sb.AppendLine("  FILE_FORMAT = bi4FileFormat");
            sb.AppendLine(@");");

            return sb.ToString();
        }

        /// <summary>
        /// Returns the script only; the caller runs it. Besides the identity column the table has
        /// eleven nvarchar(MAX) columns for the values that InsertAzureCredentials encrypts.
        /// </summary>
        public static string CreateAzureCredentialTables()
        {
            // Finds the table by name in any schema and drops it, so stored credentials are lost
            // on every run.
            return @"IF EXISTS ( SELECT * FROM sys.tables WHERE [name] = 'DataSourceAzure')
DROP TABLE [setup].[DataSourceAzure]
CREATE TABLE [setup].[DataSourceAzure]
(
   DataSourceID int IDENTITY(1, 1) NOT NULL,
   ADFAppId nvarchar(MAX),
   ADFAuthenticationKey nvarchar(MAX),
   ADFSubscriptionId nvarchar(MAX),
   ADFTenantId nvarchar(MAX),
   ADFResourceGroup nvarchar(MAX),
   ADFRegion nvarchar(MAX),
   ADFIntegrationRuntime nvarchar(MAX),
   AdfDFName nvarchar(MAX),
   BlobStorageContainerName nvarchar(MAX),
   BlobStorageAccountName nvarchar(MAX),
   BlobStorageAccessKey nvarchar(MAX)
);";
        }

        /// <summary>
        /// Same drop-by-name-then-create pattern for the tenant table filled by
        /// InsertBCCredentials. With IDENTITY(1, 1) the first row after each recreate gets
        /// DataSourceID 1, and AccessToken holds the raw token cache bytes.
        /// </summary>
        public static string CreateBCCredentialTables()
        {
            return @"IF EXISTS ( SELECT * FROM sys.tables WHERE [name] = 'DataSourceAzureBCTenant')
DROP TABLE [setup].[DataSourceAzureBCTenant]
CREATE TABLE [setup].[DataSourceAzureBCTenant]
(
   DataSourceID int IDENTITY(1, 1) NOT NULL,
   BCEnviromentName nvarchar(MAX),
   BCSandboxEnviromentName nvarchar(MAX),
   BCTenantID nvarchar(MAX),
   AppRegistrationClientID nvarchar(MAX),
   NoOfUsers int,
   UsedDatabaseStorageKB int,
   AccessToken varbinary(MAX));";
        }

        /// <summary>
        /// There is no existence check, so this fails when the table already exists.
        /// </summary>
        public static string CreateAzureStatus()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("CREATE TABLE [setup].[DataSourceAzureStatus](");
            sb.AppendLine("	[ID] [int] IDENTITY(1,1) NOT NULL,");
            sb.AppendLine("	[DataSourceID] [int] NOT NULL,");
            sb.AppendLine("	[CurrentStatus] [int] NOT NULL,");
            sb.AppendLine("	[StatusDate] [datetime2](3) NOT NULL,");
            sb.AppendLine("	[StatusError] [varchar](max) NULL,");
            sb.AppendLine(" CONSTRAINT [PK_DataSourceAzureStatus] PRIMARY KEY CLUSTERED ");
            sb.AppendLine("(");
            sb.AppendLine("	[ID] ASC");
            sb.AppendLine(")WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]");
            sb.AppendLine(") ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];");
            // The defaults of 0 and getdate() allow inserts that name only DataSourceID;
            // InsertIntoAzureStatus supplies CurrentStatus and StatusDate explicitly.
            sb.AppendLine("ALTER TABLE [setup].[DataSourceAzureStatus] ADD  CONSTRAINT [DF_DataSourceAzureStatus_CurrentStatus]  DEFAULT ((0)) FOR [CurrentStatus];");
            sb.AppendLine("ALTER TABLE [setup].[DataSourceAzureStatus] ADD  CONSTRAINT [DF_DataSourceAzureStatus_StatusDate]  DEFAULT (getdate()) FOR [StatusDate];");
            return sb.ToString();
        }

        /// <summary>
        /// Builds one INSERT in which each value is encrypted by BI4Encryption under PRIVATE_KEY
        /// and placed inside a quoted literal. The VALUES order must match the column list;
        /// ADFContainerName, ADFAccountName and ADFBlobKey go to the three BlobStorage columns.
        /// </summary>
        public static string InsertAzureCredentials(DatabaseADF adf)
        {
            return @"INSERT INTO [setup].[DataSourceAzure] (ADFAppId,ADFAuthenticationKey,ADFSubscriptionId,ADFTenantId,  ADFResourceGroup,ADFRegion,ADFIntegrationRuntime,AdfDFName,BlobStorageContainerName,BlobStorageAccountName,  BlobStorageAccessKey)
VALUES
(
   '" + BI4Encryption.EncryptString(adf.ADFAppId, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.ADFAuthenticationKey, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.ADFSubscriptionId, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.ADFTenantId, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.ADFResourceGroup, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.ADFRegion, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.ADFIntegrationRuntime, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.AdfDFName, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.ADFContainerName, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.ADFAccountName, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.ADFBlobKey, PRIVATE_KEY) + @"'
);
";
        }

        public static string InsertBCCredentials(DatabaseADF adf)
        {
            // Order matters. GetFirstCompany stores the access token on adf and sets
            // FIRST_COMPANY_NAME. GetCompanyID needs both, and GetNoOfUsers below reads the
            // COMPANY_ID it sets. These values live in static fields shared by every caller.
            GetFirstCompany(adf);
            GetCompanyID(adf);

            // Three HTTP calls run while this string is being built: GetNoOfUsers and
            // GetUsedStorage, after the two above. The token cache becomes a lower-case hex
            // literal that CONVERT with style 1 turns back into varbinary; bytes 0x0A and 0xFF
            // give "0A-FF" from BitConverter, then '0x0aff'. A null BCAccessTokenCache throws in
            // BitConverter.ToString.
            return @"INSERT INTO [setup].[DataSourceAzureBCTenant](BCEnviromentName,BCSandboxEnviromentName,BCTenantID,AppRegistrationClientID,NoOfUsers,UsedDatabaseStorageKB,AccessToken)
VALUES
(
   '" + BI4Encryption.EncryptString(adf.BCEnviromentName, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.BCSandboxEnviromentName, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.BCTenantId, PRIVATE_KEY) + @"',
   '" + BI4Encryption.EncryptString(adf.AppRegistrationClientId, PRIVATE_KEY) + @"',
" + $"   '{GetNoOfUsers(adf)}',\n" +
$"   '{GetUsedStorage(adf)}',\n" +
@"   CONVERT(varbinary(max),'0x" + BitConverter.ToString(adf.BCAccessTokenCache).Replace("-", "").ToLower() + @"',1)
);
";
        }

        /// <summary>
        /// Fetches a fresh token, stores it on adf.BCAccessToken for the later calls in this class,
        /// then lists the environment's companies through the automation API. With TokenType
        /// UserInteraction the user token is refreshed, in robotic mode through the test variant;
        /// any other type asks for a client-secret token. Every call blocks on Result.
        /// </summary>
        public static void GetFirstCompany(DatabaseADF adf)
        {
            string url = "https://api.businesscentral.dynamics.com/v2.0/" + adf.BCEnviromentName + "/api/microsoft/automation/v1.0/companies";
            HttpClient client = new HttpClient();

            GetTokenResult getTokenResult;

            if (!RoboticTests.RoboticTestsHandler.IsRoboticMode)
            {
                getTokenResult = adf.TokenType == GetTokenType.UserInteraction
                    ? GetAccessToken.RefreshToken(adf).Result
                    : GetAccessToken.GetTokenWithSecret(adf).Result;
            }
            else
            {
                getTokenResult = adf.TokenType == GetTokenType.UserInteraction
                    ? GetAccessToken.RefreshTokenRoboticTests(adf).Result
                    : GetAccessToken.GetTokenWithSecret(adf).Result;
            }

            adf.BCAccessToken = getTokenResult.AccessToken;

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", adf.BCAccessToken);

            List<CompanyJson> resultJson = new List<CompanyJson>();

            HttpResponseMessage response = client.GetAsync(url).Result;

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.StatusCode.ToString());
            }
            // The response is an OData envelope; only its value array is turned back into text and
            // deserialized into CompanyJson objects.
            var content = response.Content.ReadAsStringAsync();
            var json = JsonConvert.DeserializeObject(content.Result);
            var valueJson = ((dynamic)json).value.ToString();
            resultJson = JsonConvert.DeserializeObject<List<CompanyJson>>(valueJson);
            // Takes the first company in the response; an empty list throws.
            FIRST_COMPANY_NAME = resultJson[0].name;
        }
        /// <summary>
        /// Repeats the companies request with the token GetFirstCompany stored on adf and keeps
        /// only the id of the company carrying FIRST_COMPANY_NAME.
        /// </summary>
        public static void GetCompanyID(DatabaseADF adf)
        {
            string url = "https://api.businesscentral.dynamics.com/v2.0/" + adf.BCEnviromentName + "/api/microsoft/automation/v1.0/companies";
            HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", adf.BCAccessToken);

            HttpResponseMessage response = client.GetAsync(url).Result;

            if (!response.IsSuccessStatusCode) throw new Exception(response.StatusCode.ToString());

            var content = response.Content.ReadAsStringAsync();
            var json = JsonConvert.DeserializeObject(content.Result);
            var valueJson = ((dynamic)json).value.ToString();
            List<CompanyJson> resultJson = JsonConvert.DeserializeObject<List<CompanyJson>>(valueJson);

            // Throws when no company carries the name stored by GetFirstCompany, so that method
            // must run first.
            COMPANY_ID = resultJson.First(x => x.name == FIRST_COMPANY_NAME).id;
        }

        /// <summary>
        /// Returns the id of the first listed company without touching the static fields;
        /// adf.BCAccessToken must already hold a valid token, because this method fetches none.
        /// </summary>
        public static string GetFirstCompanyID(DatabaseADF adf)
        {
            string url = "https://api.businesscentral.dynamics.com/v2.0/" + adf.BCEnviromentName + "/api/microsoft/automation/v1.0/companies";
            HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", adf.BCAccessToken);

            HttpResponseMessage response = client.GetAsync(url).Result;

            if (!response.IsSuccessStatusCode) throw new Exception(response.StatusCode.ToString());

            var content = response.Content.ReadAsStringAsync();
            var json = JsonConvert.DeserializeObject(content.Result);
            var valueJson = ((dynamic)json).value.ToString();
            List<CompanyJson> resultJson = JsonConvert.DeserializeObject<List<CompanyJson>>(valueJson);

            // Throws on an empty company list.
            return resultJson[0].id;
        }

        /// <summary>
        /// Reads the users of the company held in COMPANY_ID, so GetCompanyID has to have run for
        /// the same environment first.
        /// </summary>
        public static int GetNoOfUsers(DatabaseADF adf)
        {
            string url = "https://api.businesscentral.dynamics.com/v2.0/" + adf.BCEnviromentName + "/api/microsoft/automation/v1.0/companies(" + COMPANY_ID + ")/users";
            HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", adf.BCAccessToken);

            HttpResponseMessage response = client.GetAsync(url).Result;

            var content = response.Content.ReadAsStringAsync().Result;
            var json = JsonConvert.DeserializeObject(content);
            var value = ((dynamic)json).value;

            // Count of the users array of COMPANY_ID's company. The status code is not checked
            // here, so an error body without "value" fails at this line.
            return value.Count;
        }

        /// <summary>
        /// Asks the admin API for database storage per environment and keeps the entry whose
        /// environmentName equals adf.BCEnviromentName; with no matching entry the result is 0.
        /// Convert.ToInt32 throws when a size exceeds int.MaxValue kilobytes.
        /// </summary>
        public static int GetUsedStorage(DatabaseADF adf)
        {
            int UsedSize = 0;
            string url = "https://api.businesscentral.dynamics.com/admin/v2.3/environments/usedstorage";
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", adf.BCAccessToken);
            // The storage report gets five minutes, unlike the default timeout used by the other
            // calls.
            client.Timeout = new TimeSpan(0, 5, 0);

            HttpResponseMessage response = client.GetAsync(url).Result;

            // A failed request reports 0 KB instead of throwing.
            if (!response.IsSuccessStatusCode) return 0;
            var content = response.Content.ReadAsStringAsync().Result;
            var json = JsonConvert.DeserializeObject(content);
            var value = ((dynamic)json).value;

            foreach (var items in value)
            {

                // If several entries match the environment, the last one wins.
                if (items.environmentName.ToString() == adf.BCEnviromentName)
                {
                    UsedSize = Convert.ToInt32(items.databaseStorageInKilobytes);
                }
            }

            return UsedSize;
        }

        /// <summary>
        /// Lists the environments visible to the token and deserializes the value array into
        /// BCEnvironment. The method awaits nothing and blocks on Result, so the returned task is
        /// already complete and a failure arrives as a faulted task.
        /// </summary>
        public static async Task<List<BCEnvironment>> GetEnviroments(string AccessToken)
        {
            List<BCEnvironment> environments = new List<BCEnvironment>();
            var url = "https://api.businesscentral.dynamics.com/admin/v2.3/applications/environments";
            HttpClient httpClient = new HttpClient();

            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);
            List<string> environmentsName = new List<string>();
            HttpResponseMessage response = httpClient.GetAsync(url).Result;

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.StatusCode.ToString());
            }
            var content = response.Content.ReadAsStringAsync().Result;
            var json = JsonConvert.DeserializeObject(content);
            var valueJson = ((dynamic)json).value.ToString();
            environments = JsonConvert.DeserializeObject<List<BCEnvironment>>(valueJson);

            return environments;
        }

        public static string TestConnectionToBC(string accessToken, string environmentName)
        {
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                    // The query asks for at most one company and only its name, so the probe moves
                    // little data while still needing access to the environment.
                    string url = "https://api.businesscentral.dynamics.com/v2.0/" + environmentName + "/api/microsoft/automation/v1.0/companies?$top=1&$select=name";
                    HttpResponseMessage response = client.GetAsync(url).Result;

                    // An empty string means success; otherwise the response body or exception
                    // message is returned.
                    if (response.IsSuccessStatusCode) return "";

                    return response.Content.ReadAsStringAsync().Result;
                }
                catch (Exception e)
                {
                    return e.Message;
                }
            }
        }

        /// <summary>
        /// Runs the two initial-install web service calls through StartInitialInstallHelper and
        /// returns their error text, empty when both succeed.
        /// </summary>
        public static async Task<string> StartInitialInstall(DatabaseADF adf, int dsID)
        {
            string error = string.Empty;
            try
            {

                var urls = new List<string>();
                // Each URL's task is awaited inside the loop, so the two requests run one after
                // the other despite the limit of three.
                var throttler = new SemaphoreSlim(3);
                var allTasks = new List<Task>();

                // Both endpoints are addressed by tenant and environment; the first starts the
                // storage install and the second the tables install, in that order.
                urls.Add("https://api.businesscentral.dynamics.com/v2.0/" + adf.BCTenantId + "/" + adf.BCEnviromentName + "/ODataV4/BI4WxAzureBlobStorage_BI4InitialInstallWithID");
                urls.Add("https://api.businesscentral.dynamics.com/v2.0/" + adf.BCTenantId + "/" + adf.BCEnviromentName + "/ODataV4/BI4WxAzureBlobStorageTables_BI4InitialInstallWithID");

                foreach (string item in urls)
                {
                    await throttler.WaitAsync();

                    allTasks.Add(Task.Run(async () =>
                    {
                        try
                        {
                            string result = await StartInitialInstallHelper(item, adf, dsID);
                            // Holds the result of the helper that finished last. An earlier
                            // message is replaced even by an empty result.
                            error = result;
                        }
                        finally
                        {
                            throttler.Release();
                        }
                    }));

                    await Task.WhenAll(allTasks);
                }

                // A helper that throws escapes through Task.WhenAll into the catch below, where
                // its message becomes the return value, so exceptions reach callers as text.
                if (!string.IsNullOrEmpty(error)) return error;

            }
            catch (Exception ex)
            {
                if (string.IsNullOrEmpty(error)) error = ex.Message;
                return error;
            }
            return string.Empty;
        }

        /// <summary>
        /// Fetches users, user groups and group members in parallel. Each worker adds only to its
        /// own list, so no list is written by two threads.
        /// </summary>
        public static BCUserGroupData GetPermissionsFromBC(DatabaseADF adf)
        {
            // Three requests, each with its own URL, target list kind and error slot, are run by
            // the Parallel.ForEach below.
            List<BCUserGroupPermData> permissionLists = new List<BCUserGroupPermData>();
            BCUserGroupData returnData = new BCUserGroupData(new List<BI4ADUser>(), new List<BI4ADGroups>(), new List<BCUserGroupMember>());

            try
            {
                // List users that have rights to the Azure Lake
                permissionLists.Add(new BCUserGroupPermData("https://api.businesscentral.dynamics.com/v2.0/" + adf.BCTenantId + "/" + adf.BCEnviromentName + "/ODataV4/BI4WxAzureBlobStorage_GetUserInfo", BCUserGroupDataEnum.BCUser, null));

                // List users group that have rights to the Azure Lake
                permissionLists.Add(new BCUserGroupPermData("https://api.businesscentral.dynamics.com/v2.0/" + adf.BCTenantId + "/" + adf.BCEnviromentName + "/ODataV4/BI4WxAzureBlobStorage_GetUserGroupInfo", BCUserGroupDataEnum.BCUserGroup, null));

                // List user and the group that have rights to the Azure Lake
                permissionLists.Add(new BCUserGroupPermData("https://api.businesscentral.dynamics.com/v2.0/" + adf.BCTenantId + "/" + adf.BCEnviromentName + "/ODataV4/BI4WxAzureBlobStorage_GetUserGroupMemebersInfo", BCUserGroupDataEnum.BCUserGroupMembers, null));

                // Get all permission data
                Parallel.ForEach(permissionLists, permData =>
                {
                    // sends request to BC for wanted Permisson Data. Any errors will be packed in the object
                    GetValueForPermission(adf.BCAccessToken, permData);

                    // Exceptions thrown inside Parallel.ForEach surface as one AggregateException.
                    // That is caught below, and the partly filled lists are returned with errors
                    // set.
                    if (permData.error != null) throw new Exception(permData.error.Message, permData.error.InnerException);

                    // parse data after it is returned
                    string[] userList = permData.PermData.Split(';');

                    // get value for the user and get the type of link to retrive from BC
                    foreach (var user in userList)
                    {
                        // Each response is a list of records joined by ";" and fields joined by
                        // ","; a field value holding a comma shifts every field after it.
                        string[] userRecord = user.Split(',');
                        switch (permData.BCUserGroupDataEnum)
                        {
                            case BCUserGroupDataEnum.BCUser:
                                // Records with fewer than two fields are skipped; an empty
                                // response splits to one empty record. The MSOLSYNC account is
                                // left out.
                                if (userRecord.Length > 1 && userRecord[0] != "MSOLSYNC")
                                    returnData.BCUserList.Add(new BI4ADUser(userRecord[0], userRecord[1]));
                                break;
                            case BCUserGroupDataEnum.BCUserGroup:
                                if (userRecord.Length > 1)
                                    returnData.BCUserGroupsList.Add(new BI4ADGroups(userRecord[0], userRecord[1]));
                                break;
                            // Member records are read in the order user name, full name, group
                            // code and company, which matches the BCUserGroupMember constructor.
                            case BCUserGroupDataEnum.BCUserGroupMembers:
                                // A member record longer than one field must have four fields, or
                                // the index check throws.
                                if (userRecord.Length > 1 && !String.IsNullOrEmpty(userRecord[3])) // if user group is not empty
                                    returnData.BCUserGroupMembersList.Add(new BCUserGroupMember(userRecord[0], userRecord[1], userRecord[2], userRecord[3]));
                                break;
                        }
                    }
                });

                return returnData;
            }
            catch (AggregateException e)
            {
                // The AggregateException holds every worker failure; returnData keeps whatever the
                // other workers added before or after.
                returnData.errors = e;
                return returnData;
            }
        }

        /// <summary>
        /// Inserts one row per user into setup.DataSourceUsers with parameters: UserName goes to
        /// Username and Authentication, the login, to Authentication. Any exception, including a
        /// failed open, gives false. A null property becomes a parameter with no value, which SQL
        /// Server reports as missing, so that insert fails too.
        /// </summary>
        public static bool InsertUserToSql(List<BI4ADUser> users, string connectionString, int dsID)
        {
            string insertSql = @"insert into [setup].[DataSourceUsers](DataSourceID, Username, Authentication) values(@DataSourceID, @Username, @Authentication)";
            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();

                    // No transaction: on failure the method returns false, and the rows already
                    // inserted remain.
                    foreach (var user in users)
                    {
                        SqlCommand cmd = new SqlCommand(insertSql, con);
                        cmd.Parameters.AddWithValue("@DataSourceID", dsID);
                        cmd.Parameters.AddWithValue("@Username", user.UserName);
                        cmd.Parameters.AddWithValue("@Authentication", user.Authentication);

                        cmd.ExecuteNonQuery();
                    }

                    con.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Inserts one row per group into setup.DataSourceUserGroups, Code and Name as given; any
        /// exception gives false.
        /// </summary>
        public static bool InsertUserGroupsToSql(List<BI4ADGroups> userGroups, string connectionString, int dsID)
        {
            string insertSql = @"insert into [setup].[DataSourceUserGroups](DataSourceID, Code, Name) values(@DataSourceID, @Code, @Name)";
            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();

                    // Same rule: rows inserted before a failure remain when false is returned.
                    foreach (var userGroup in userGroups)
                    {
                        SqlCommand cmd = new SqlCommand(insertSql, con);
                        cmd.Parameters.AddWithValue("@DataSourceID", dsID);
                        cmd.Parameters.AddWithValue("@Code", userGroup.Code);
                        cmd.Parameters.AddWithValue("@Name", userGroup.Name);

                        cmd.ExecuteNonQuery();
                    }

                    con.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the extensions of the first company for RenveRexStandardExtension.
        /// GetFirstCompanyID makes its own request first, so two calls go out, and both need
        /// dataSource.BCAccessToken to be set already.
        /// </summary>
        public static bool CheckIfStandardExtIsNew(DatabaseADF dataSource)
        {
            bool ret = false;
            string companyID = GetFirstCompanyID(dataSource);
            string url = @"https://api.businesscentral.dynamics.com/v2.0/" + dataSource.BCTenantId + "/" + dataSource.BCEnviromentName + "/api/microsoft/automation/v1.0/companies(" + companyID + ")/extensions?$filter=displayName eq 'RenveRexStandardExtension'";
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", dataSource.BCAccessToken);
                httpClient.Timeout = new TimeSpan(0, 5, 0);
                var getReport = httpClient.GetAsync(url).Result;
                var result = getReport.Content.ReadAsStringAsync().Result;
                var resultSet = JsonConvert.DeserializeObject<oDataExtensions>(result).value;
                List<ValueExtensions> installedExts = resultSet.Where(x => x.isInstalled).ToList();
                // True when any installed copy has major version 2 or higher.
                ret = installedExts.Any(x => x.versionMajor >= 2);
            }
            return ret;
        }

        /// <summary>
        /// Enumerates every user principal of the domain and returns enabled users as
        /// BI4ADUser(full name, DOMAIN\sam). Entries missing givenName, sn or userPrincipalName are
        /// skipped.
        /// </summary>
        public static List<BI4ADUser> GetUsersFromAD(string domainName)
        {
            List<BI4ADUser> users = new List<BI4ADUser>();

            using (var context = new PrincipalContext(ContextType.Domain, domainName))
            using (var searcher = new PrincipalSearcher(new UserPrincipal(context)))
            {
                foreach (var result in searcher.FindAll())
                {
                    var de = result.GetUnderlyingObject() as DirectoryEntry;
                    // Only users with a given name, a surname and a user principal name are taken.
                    if (de.Properties["givenName"].Value != null && de.Properties["sn"].Value != null && de.Properties["userPrincipalName"].Value != null)
                    {
                        int userFlags = (int)de.Properties["userAccountControl"].Value;
                        // Bit 0x0002 of userAccountControl marks a disabled account; those users
                        // are skipped.
                        bool userIsActive = !Convert.ToBoolean(userFlags & 0x0002);

                        if (userIsActive)
                        {
                            var name = de.Path.Split(',').Where(x => x.Contains("DC=")).ToList()[0].Remove(0, 3);
                            var shortName = de.Properties["samAccountName"].Value.ToString();
                            var completeShortName = name + @"\" + shortName;

                            // The full name is the given name and surname joined by one space.
                            var fullName = de.Properties["givenName"].Value.ToString() + " " + de.Properties["sn"].Value.ToString();
                            users.Add(new BI4ADUser(fullName, completeShortName));
                        }
                    }
                }
            }
            return users;
        }

        /// <summary>
        /// Returns groups found through the domain's group search as BI4ADGroups, without
        /// duplicates by Name, in the order they are first met.
        /// </summary>
        public static List<BI4ADGroups> GetGroupsFromAD(string domainName)
        {
            List<BI4ADGroups> users = new List<BI4ADGroups>();
            using (var context = new PrincipalContext(ContextType.Domain, domainName))
            using (var searcher = new PrincipalSearcher(new GroupPrincipal(context)))
            {
                foreach (var result in searcher.FindAll())
                {
                    // Collects the groups each group belongs to, not the groups found by the
                    // search. A group with no parent group adds nothing.
                    var de = result.GetGroups();
                    if (de.Count() != 0)
                    {
                        foreach (var item in de)
                        {
                            // Duplicates are dropped by Name; the group's Name is stored as Code
                            // and its SamAccountName as Name.
                            if (!users.Exists(x => x.Name == item.Name))
                            {
                                users.Add(new BI4ADGroups(item.Name, item.SamAccountName));
                            }
                        }
                    }
                }
            }
            return users;
        }

        /// <summary>
        /// Inserts one row per member into setup.DataSourceUserGroupMembers, mapping the four
        /// BCUserGroupMember properties to their columns; any exception gives false.
        /// </summary>
        public static bool InsertCloudUserGroupMembersToSql(List<BCUserGroupMember> userGroupMembers, string connectionString, int dsID)
        {
            string insertSql = @"insert into [setup].[DataSourceUserGroupMembers](DataSourceID, Username, UserFullName, UserGroupCode, CompanyName) 
                                    values(@DataSourceID, @Username, @UserFullName, @UserGroupCode, @CompanyName)";
            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();

                    // Same rule: rows inserted before a failure remain when false is returned.
                    foreach (var userGroup in userGroupMembers)
                    {
                        SqlCommand cmd = new SqlCommand(insertSql, con);
                        cmd.Parameters.AddWithValue("@DataSourceID", dsID);
                        cmd.Parameters.AddWithValue("@Username", userGroup.UserName);
                        cmd.Parameters.AddWithValue("@UserFullName", userGroup.UserFullName);
                        cmd.Parameters.AddWithValue("@UserGroupCode", userGroup.UserGroupCode);
                        cmd.Parameters.AddWithValue("@CompanyName", userGroup.CompanyName);

                        cmd.ExecuteNonQuery();
                    }

                    con.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves each row's option texts and company name to integers, then inserts all rows
        /// into stage.BI4REPORTINGSECURITY with parameters. The lookups and the date clamp below
        /// write into the objects of dataList, so callers see the changed values afterwards.
        /// </summary>
        public static bool InsertBI4REPORTINGSECURITYToSql(List<REPORTINGSECURITYValue> dataList, string connectionString, int dsID)
        {
            var minimumDateTime = new DateTime(1753, 1, 1);
            string insertSql = @"insert into [stage].[BI4REPORTINGSECURITY]
                                    ([Deny], EndDate, StartDate, MemberType, PermissionBase, PermissionID, Company, MemberName, PermissionDetails, Permissionfilter, CompanyID, DataSourceID)
                                    values
                                    (@Deny, @EndDate, @StartDate, @MemberType, @PermissionBase, @PermissionID, @Company, @MemberName, @PermissionDetails, @Permissionfilter, @CompanyID, @DataSourceID)";

            // Both reference lists are read once, each over its own connection, before any row is
            // touched.
            var metadata = GetMetadataProfile3BI4REPORTINGSECURITY(connectionString);
            var companies = GetCompaniesBI4REPORTINGSECURITY(connectionString);

            foreach (var data in dataList)
            {
                // These lookups run outside the try, so a member type, permission base or company
                // with no match throws instead of returning false.
                var MemberType = metadata.First(x => x.OptionText == data.MemberType).OptionInteger;
                var PermissionBase = metadata.First(x => x.OptionText == data.PermissionBase).OptionInteger;
                var CompanyID = companies.First(x => x.CompanyName == data.CompanyStage).CompanyID;

                data.MemberTypeInt = MemberType;
                data.PermissionBaseInt = PermissionBase;
                data.CompanyID = CompanyID;
            }

            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();

                    // There is no transaction, so rows inserted before a failure stay when false
                    // is returned.
                    foreach (var item in dataList)
                    {
                        // Dates below 1753-01-01, the lowest value of SQL datetime, are raised to
                        // it. DateTime.MinValue (0001-01-01) becomes 1753-01-01.
                        if (item.StartDate < minimumDateTime)
                            item.StartDate = minimumDateTime;

                        if (item.EndDate < minimumDateTime)
                            item.EndDate = minimumDateTime;

                        SqlCommand cmd = new SqlCommand(insertSql, con);
                        cmd.Parameters.AddWithValue("@Deny", item.Deny);
                        cmd.Parameters.AddWithValue("@EndDate", item.EndDate);
                        cmd.Parameters.AddWithValue("@StartDate", item.StartDate);
                        cmd.Parameters.AddWithValue("@MemberType", item.MemberTypeInt);
                        cmd.Parameters.AddWithValue("@PermissionBase", item.PermissionBaseInt);
                        cmd.Parameters.AddWithValue("@PermissionID", item.PermissionID);
                        cmd.Parameters.AddWithValue("@Company", item.Company);
                        cmd.Parameters.AddWithValue("@MemberName", item.MemberName);
                        cmd.Parameters.AddWithValue("@PermissionDetails", item.PermissionDetails);
                        cmd.Parameters.AddWithValue("@Permissionfilter", item.Permissionfilter);
                        cmd.Parameters.AddWithValue("@CompanyID", item.CompanyID);
                        cmd.Parameters.AddWithValue("@DataSourceID", dsID);
                        cmd.ExecuteNonQuery();
                    }
                    con.Close();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads all setup.Company rows as name and integer ID; a NULL CompanyID makes
        /// Convert.ToInt32 throw on DBNull.
        /// </summary>
        private static List<REPORTINGSECURITYCompanies> GetCompaniesBI4REPORTINGSECURITY(string connectionString)
        {
            string query = @"select * from setup.Company";

            List<REPORTINGSECURITYCompanies> returnValue = new List<REPORTINGSECURITYCompanies>();
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(query, con))
                {
                    con.Open();
                    SqlDataReader rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        returnValue.Add(new REPORTINGSECURITYCompanies(rdr["CompanyName"].ToString(), Convert.ToInt32(rdr["CompanyID"])));
                    }

                    con.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the option rows of BI4REPORTINGSECURITY with Profile 3 from metadata.NAV; the
        /// insert method looks up MemberType and PermissionBase texts among them.
        /// </summary>
        private static List<REPORTINGSECURITYProfile3> GetMetadataProfile3BI4REPORTINGSECURITY(string connectionString)
        {
            string query = $@"select [FieldName], [OptionInteger], [OptionText] from metadata.NAV
                                where[Profile] = 3
                                and[TableName] = 'BI4REPORTINGSECURITY'";

            List<REPORTINGSECURITYProfile3> returnValue = new List<REPORTINGSECURITYProfile3>();
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(query, con))
                {
                    con.Open();
                    SqlDataReader rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        returnValue.Add(new REPORTINGSECURITYProfile3(rdr["FieldName"].ToString(), Convert.ToInt32(rdr["OptionInteger"]), rdr["OptionText"].ToString()));
                    }

                    con.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Runs one command, text or stored procedure as commandType says, on a new connection; the
        /// caller learns only true or false, and the exception itself is not passed on.
        /// </summary>
        public static bool ExecuteNonQueryWrapper(string connectionString, CommandType commandType, string command)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(command, con) { CommandType = commandType })
                    {
                        con.Open();
                        cmd.ExecuteNonQuery();
                        con.Close();
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Posts with an empty body to the OData action and keeps the value property as text in
        /// permData.PermData. Any failure, a non-success status included with its ReasonPhrase as
        /// message, is stored in permData.error instead of thrown; GetPermissionsFromBC checks that
        /// field.
        /// </summary>
        private static void GetValueForPermission(string accessToken, BCUserGroupPermData permData)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                    httpClient.Timeout = TimeSpan.FromMinutes(2.0);

                    var url = permData.Url;
                    var getReport = httpClient.PostAsync(url, null).Result;

                    if (!getReport.IsSuccessStatusCode) throw new Exception(getReport.ReasonPhrase);

                    var result = getReport.Content.ReadAsStringAsync().Result;

                    var json = JsonConvert.DeserializeObject(result);
                    permData.PermData = ((dynamic)json).value.ToString();
                }
            }
            catch (Exception e)
            {
                permData.error = e;
            }
        }

        public static List<BI4ADUser> GetWindowsLogin(DatabaseDataSource dataSource)
        {
            // The token and environment come from dataSource.ADF, so a token must already be
            // stored there.
            string AccessToken = dataSource.ADF.BCAccessToken;
            string Environment = dataSource.ADF.BCEnviromentName;
            // Uses the first company; an empty company list throws here.
            string CompanyName = dataSource.Companies.FirstOrDefault().Name;
            // The company name is URL-escaped, so names with spaces or ampersands reach the query
            // intact.
            string url = $"https://api.businesscentral.dynamics.com/v2.0/{Environment}/api/RenveRex/app/v1.0/bI4QxBI4WindowLoginxD?company={Uri.EscapeDataString(CompanyName)}";

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);
                    httpClient.Timeout = TimeSpan.FromMinutes(2.0);

                    var getReport = httpClient.GetAsync(url).Result;

                    if (!getReport.IsSuccessStatusCode) throw new Exception(getReport.ReasonPhrase);

                    var result = getReport.Content.ReadAsStringAsync().Result;

                    // The BI4ADUser JsonProperty names bind the two response fields to UserName
                    // and Authentication.
                    var entities = JsonConvert.DeserializeObject<WindowsUsersRoot>(result);

                    return entities.Value;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private static void InsertIntoAzureStatus(IDataWarehouseConnector dwhConnector, int CurrentStatus, string Time, string Error)
        {
            // DataSourceID is always written as 0.
            if (string.IsNullOrEmpty(Error))
                dwhConnector.ExecuteSqlScript($@"INSERT INTO [setup].[DataSourceAzureStatus] ([DataSourceID],[CurrentStatus],[StatusDate]) VALUES (0,{CurrentStatus},'{EscapeSqlLiteral(Time)}')", true);
            else
                dwhConnector.ExecuteSqlScript($@"INSERT INTO [setup].[DataSourceAzureStatus] ([DataSourceID],[CurrentStatus],[StatusDate],[StatusError]) VALUES (0,{CurrentStatus},'{EscapeSqlLiteral(Time)}','{EscapeSqlLiteral(Error)}')", true);
        }

        /// <summary>
        /// Returns an empty string on success, or the service's error body after the last failed
        /// attempt.
        /// </summary>
        public static async Task<string> StartInitialInstallHelper(string url, DatabaseADF adf, int dsID)
        {
            int counter = 1;
            int errorCount = 5;

            try
            {
                // Attempts run with counter 1 to 4. A non-success on attempts 1 to 3 is rethrown
                // as TimeoutException and retried. On attempt 4 the response body is returned as
                // the error text.
                while (counter < errorCount)
                {
                    using (HttpClient client = new HttpClient())
                    {
                        try
                        {
                            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", adf.BCAccessToken);


                            // A real timeout of this HttpClient surfaces as TaskCanceledException,
                            // not TimeoutException, so it goes to the general catch and is
                            // rethrown instead of retried.
                            client.Timeout = TimeSpan.FromMinutes(10);

                            // The body carries the container, the account, a write SAS token from
                            // GetBlobUrlToken, the data source ID as text and debug "0". The token
                            // is made anew on each attempt, each valid one day from that moment.
                            var values = new Dictionary<string, string>
                            {
                               { "containerName", adf.ADFContainerName },
                               { "accountName", adf.ADFAccountName },
                               { "tokenString", GetBlobUrlToken(adf) },
                               { "dsID", dsID.ToString() },
                               { "debug", "0" }
                            };

                            string json = JsonConvert.SerializeObject(values);
                            var stringContent = new StringContent(json, UnicodeEncoding.UTF8, "application/json");

                            HttpResponseMessage response = await client.PostAsync(url, stringContent);
                            if (!response.IsSuccessStatusCode && counter < errorCount - 1) throw new TimeoutException(response.ReasonPhrase);
                            if (!response.IsSuccessStatusCode) return (response.Content.ReadAsStringAsync().Result);
                            // Moves counter past errorCount so that a successful post leaves the
                            // loop.
                            counter = errorCount + 1;
                        }
                        catch (TimeoutException)
                        {
                            client.Dispose();
                            counter++;
                            continue;
                        }
                        catch (Exception e)
                        {
                            throw e;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return string.Empty;
        }

        public static DataLakeConnection TestDataLakeConnectionMethod(string accountName, string blobKey, string cointainer)
        {
            DataLakeConnection retVal = new DataLakeConnection()
            {
                StorageAccountExists = false,
                ContainerExists = false
            };

            try
            {
                var creds = new Microsoft.Azure.Storage.Auth.StorageCredentials(accountName, blobKey);

                // The true argument selects HTTPS endpoints for the account.
                var storageAccount = new Microsoft.Azure.Storage.CloudStorageAccount(creds, true);

                var client = storageAccount.CreateCloudBlobClient();

                // This call sends a real request, so a wrong account name or key fails here with
                // StorageException before the container is checked.
                client.GetAccountProperties();

                var cloudContainer = client.GetContainerReference(cointainer);

                var cloudContainerExists = cloudContainer.Exists();

                // GetAccountProperties above has already validated the key, so the account counts
                // as present here.
                retVal.StorageAccountExists = true;
                retVal.ContainerExists = cloudContainerExists;
            }
            catch (StorageException)
            {
                // Any storage error reports both flags false, even when only the container lookup
                // failed.
                retVal.StorageAccountExists = false;
                retVal.ContainerExists = false;
            }
            catch (Exception ex)
            {
                // Other errors are shown to the user, and both flags stay false.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return retVal;
        }

        /// <summary>
        /// Two results, in this order: the Synapse SQL endpoint opens with the connection string,
        /// and the lake container at dataLakePath holds the model.json that Synapse Link writes.
        /// A failure of either is reported in its result, never thrown.
        /// </summary>
        public static List<IActionResult> TestSynapseConnection(string connectionString, string dataLakePath, SynapseCredentials credentials)
        {
            ConnectionTestResult server = new ConnectionTestResult(true) { Target = "Synapse server" };
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                    connection.Open();
            }
            catch (Exception ex)
            {
                server.Success = false;
                server.Exception = ex;
            }

            ConnectionTestResult lake = new ConnectionTestResult(true) { Target = "Data lake" };
            try
            {
                // dataLakePath only appears in the message; the lookup uses the account, key and
                // container from credentials and the blob name model.json at the container root.
                if (!FileInBlobExists(credentials.DataLakeAccount, credentials.DataLakeBlobKey, credentials.DataLakeContainer, "model.json"))
                {
                    lake.Success = false;
                    lake.Error = "No model.json in " + dataLakePath;
                }
            }
            catch (Exception ex)
            {
                lake.Success = false;
                lake.Exception = ex;
            }

            return new List<IActionResult> { server, lake };
        }

        public static string GetBlobUrlToken(DatabaseADF adf)
        {
            // Returns a query string starting with "?" for a container SAS with write permission,
            // its expiry passed as DateTime.Now plus one day.
            return "?" + AzureHelpers.GetContainerSasToken(AzureHelpers.GetStorageConnectionString(adf.ADFAccountName, adf.ADFBlobKey), adf.ADFContainerName, DateTime.Now.AddDays(1), Microsoft.Azure.Storage.Blob.SharedAccessBlobPermissions.Write);
        }

        /// <summary>
        /// Any error, a missing setup.DataSourceTable included, gives false.
        /// </summary>
        public static bool ExistsTableBI4REPORTINGSECURITY(string connectionString)
        {
            string query = @"SELECT COUNT(*) AS reportingSelected
                FROM setup.DataSourceTable
                WHERE TableNameSql = 'BI4REPORTINGSECURITY';";

            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(query, con))
                    {
                        con.Open();
                        string reportingExtSelectedResult = cmd.ExecuteScalar().ToString();
                        con.Close();

                        // True only when exactly one row matches; two or more rows give false.
                        return reportingExtSelectedResult == "1";
                    }
                }

            }
            catch
            {
                return false;
            }
        }

        public static bool ExistsBCUserGroupTables(string connectionString)
        {
            // Counts these names in every schema, so tables of the same name in another schema
            // also count.
            string query = @"IF (SELECT COUNT(*) AS numOfTables FROM INFORMATION_SCHEMA.TABLES 
		            WHERE TABLE_NAME IN ('DataSourceUsers', 'DataSourceUserGroups', 'DataSourceUserGroupMembers')
	            ) = 3
                BEGIN
                    SELECT 1;
                END
                ELSE
                BEGIN
                    SELECT 0;
                END";

            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(query, con))
                    {
                        con.Open();
                        string reportingExtSelectedResult = cmd.ExecuteScalar().ToString();
                        con.Close();

                        // A count above 3, from same-named tables in several schemas, also gives 0
                        // and so false.
                        return reportingExtSelectedResult == "1";
                    }
                }

            }
            catch
            {
                return false;
            }
        }

        public static List<REPORTINGSECURITYValue> GetDataBI4REPORTINGSECURITY(string accessToken, string companyName, DatabaseADF adf)
        {
            // The environment comes from adf, but the token is the accessToken argument; the
            // company name is URL-escaped.
            string url = $@"https://api.businesscentral.dynamics.com/v2.0/" + adf.BCEnviromentName + $"/api/RenveRex/app/v1.0/bI4QxBI4REPORTINGSECURITYxD?company={Uri.EscapeDataString(companyName)}";

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                    httpClient.Timeout = TimeSpan.FromMinutes(2.0);

                    var getReport = httpClient.GetAsync(url).Result;

                    if (!getReport.IsSuccessStatusCode)
                    {
                        // A "not found" reason becomes ExtensionNotFoundException, so callers can
                        // tell a missing endpoint from other failures.
                        if (getReport.ReasonPhrase.ToLower() == "not found") throw new ExtensionNotFoundException(getReport.ReasonPhrase);
                        throw new Exception(getReport.ReasonPhrase);
                    }

                    var result = getReport.Content.ReadAsStringAsync().Result;

                    // A response without a value property leaves entities.value null, and ForEach
                    // below then throws.
                    var entities = JsonConvert.DeserializeObject<REPORTINGSECURITYRoot>(result);

                    // Tags every row with the requested company so the company ID can be resolved
                    // later.
                    entities.value.ForEach(x => x.CompanyStage = companyName);

                    return entities.value;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Assigns a cloud data source ID when none is set, fetches a fresh Business Central token,
        /// may clear the lake, then runs the initial install and logs the outcome. Any failure is
        /// thrown again as an Exception with the same message and the original inside.
        /// </summary>
        public static async Task InitializeDataLake(DatabaseDataSource DatabaseDataSource, RalreTo Instance)
        {
            try
            {
                DatabaseADF adf = DatabaseDataSource.ADF;

                // Must run before StartInitialInstall, which sends CloudDataSourceID as dsID to
                // Business Central.
                GetCloudDataSourceID(DatabaseDataSource, Instance);

                // A fresh Business Central token first, fetched as "Get permissions" fetches it.
                GetTokenResult token = adf.TokenType == GetTokenType.ClientSecret ? await GetAccessToken.GetTokenWithSecret(adf)
                    : RoboticTestsHandler.IsRoboticMode ? await GetAccessToken.RefreshTokenRoboticTests(adf) : await GetAccessToken.RefreshToken(adf);
                if (token.IsError)
                    throw new Exception(token.ErrorMessage);
                // Stored on adf because StartInitialInstallHelper reads adf.BCAccessToken for
                // every post.
                adf.BCAccessToken = token.AccessToken;

                // Both branches below run the same steps; only the token fetch above depends on
                // TokenType.
                if (adf.TokenType == GetTokenType.ClientSecret)
                {
                    // With no cloud source in the instance, every blob under RenveRex is deleted,
                    // whatever the data source ID.
                    if (Instance.DataSources.Where(x => x.IsCloudSource == true).ToList().Count == 0)
                        DeleteAllFromDataLake(adf.ADFAccountName, adf.ADFBlobKey, adf.ADFContainerName, DatabaseDataSource.CloudDataSourceID);

                    string error = await StartInitialInstall(adf, DatabaseDataSource.CloudDataSourceID);

                    if (!string.IsNullOrEmpty(error))
                    {
                        RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, RoboticTests.LogStepEnum.DSAInitializationProcess, RoboticTests.LogTypeEnum.Error, error);
                        throw new Exception(error);
                    }

                    RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, RoboticTests.LogStepEnum.DSAInitializationProcess, RoboticTests.LogTypeEnum.Detailed, "Initialization completed");
                }
                else
                {
                    if (Instance.DataSources.Where(x => x.IsCloudSource == true).ToList().Count == 0)
                        DeleteAllFromDataLake(adf.ADFAccountName, adf.ADFBlobKey, adf.ADFContainerName, DatabaseDataSource.CloudDataSourceID);

                    string error = await StartInitialInstall(adf, DatabaseDataSource.CloudDataSourceID);

                    if (!string.IsNullOrEmpty(error))
                    {
                        RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, RoboticTests.LogStepEnum.DSAInitializationProcess, RoboticTests.LogTypeEnum.Error, error);
                        throw new Exception(error);
                    }

                    RoboticTests.RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, RoboticTests.LogStepEnum.DSAInitializationProcess, RoboticTests.LogTypeEnum.Detailed, "Initialization completed");
                }
            }
            catch(Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// Runs the MAXTIMETABLE script on its own connection. An inner failure is rethrown as a
        /// plain Exception with the message only, without the original exception attached.
        /// </summary>
        public static void CreateExternalMaxIncTime(string connectionString, int dsID)
        {
            try
            {
                string createExternalMaxIncTimeSQLString = ExternalMaxIncTime(dsID);
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(createExternalMaxIncTimeSQLString, con))
                    {
                        try
                        {
                            con.Open();
                            int result = cmd.ExecuteNonQuery();
                            con.Close();
                        }
                        catch (Exception ex)
                        {
                            con.Close();
                            throw new Exception(ex.Message);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Same as CreateExternalMaxIncTime, for the DockerDownloadTimes table of dsID.
        /// </summary>
        public static void CreateExternalDownloadTimes(string connectionString, int dsID)
        {
            try
            {
                string createExternalDownloadTimesSQLString = ExternalTableDownloadTimes(dsID);
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(createExternalDownloadTimesSQLString, con))
                    {
                        try
                        {
                            con.Open();
                            int result = cmd.ExecuteNonQuery();
                            con.Close();
                        }
                        catch (Exception ex)
                        {
                            con.Close();
                            throw new Exception(ex.Message);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Same pattern for the shared DockerBatchTimes table in extbc_1.
        /// </summary>
        public static void CreateExternalBatchTimes(string connectionString)
        {
            try
            {
                string createExternalBatchTimesSQLString = ExternalTableBatchTimes();
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(createExternalBatchTimesSQLString, con))
                    {
                        try
                        {
                            con.Open();
                            int result = cmd.ExecuteNonQuery();
                            con.Close();
                        }
                        catch (Exception ex)
                        {
                            con.Close();
                            throw new Exception(ex.Message);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Same pattern for the shared DockerProcessTimes table in extbc_1.
        /// </summary>
        public static void CreateExternalProcessTimes(string connectionString)
        {
            try
            {
                string createExternalProcessTimesSQLString = ExternalTableProcessTimes();
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(createExternalProcessTimesSQLString, con))
                    {
                        try
                        {
                            con.Open();
                            int result = cmd.ExecuteNonQuery();
                            con.Close();
                        }
                        catch (Exception ex)
                        {
                            con.Close();
                            throw new Exception(ex.Message);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        public static string CreateExternalDataSource(string dwhName, DatabaseADF adf, IDataWarehouseConnector dwhConnector, int dsID)
        {
            if (dwhConnector.DataSource.ServerVersion.StartsWith("16"))
                return CreateExternalDataSource_SQL2022(dwhName, adf, dwhConnector, dsID);
            else
                return CreateExternalDataSource_Classic(dwhName, adf, dwhConnector, dsID);
        }

        public static string CreateExternalDataSource_Classic(string dwhName, DatabaseADF adf, IDataWarehouseConnector dwhConnector, int dsID)
        {
            string returnValue = string.Empty;

            try
            {
                // Opens the connector only when it is closed; it is closed again at the end
                // whether the script succeeds or fails.
                if (!dwhConnector.IsConnectionOpen()) dwhConnector.OpenConnection(true);

                #region Create Setup Schema
                // CREATE SCHEMA must be the only statement of its batch, so it runs through EXEC
                // inside the IF.
                dwhConnector.ExecuteSqlScript($@"IF NOT EXISTS (SELECT * FROM sys.schemas WHERE name = 'extbc_{dsID}')
" +
@"BEGIN
" +
 $"EXEC('CREATE SCHEMA extbc_{dsID}')\n" +
 @"END
"
 , true);

                dwhConnector.ExecuteSqlScript($@"IF NOT EXISTS (SELECT * FROM sys.schemas WHERE name = 'setup')
BEGIN
EXEC('CREATE SCHEMA setup')
END
"
 , true);
                #endregion

                // Runs as one script. The data source and file format are created before the
                // external tables appended at the end, which reference them by name. Every create
                // is guarded by IF NOT EXISTS, so a rerun with a new account key or container
                // leaves the existing credential and data source unchanged.
                string controlDmoQuery = @"
               EXEC sp_configure 'show advanced option', '1'; 
               RECONFIGURE; 
               EXEC sp_configure 'hadoop connectivity', 7; 
               RECONFIGURE; 
               EXEC sp_configure 'polybase enabled', 1 
               RECONFIGURE; 
               ALTER DATABASE [" + EscapeSqlIdentifier(dwhName) + @"]
               SET COMPATIBILITY_LEVEL = 130;   
               ALTER DATABASE SCOPED CONFIGURATION  
               SET LEGACY_CARDINALITY_ESTIMATION = OFF; 
               ALTER DATABASE [" + EscapeSqlIdentifier(dwhName) + @"]
               SET QUERY_STORE = ON; 
               IF NOT EXISTS(SELECT * FROM sys.symmetric_keys WHERE name = '##MS_DatabaseMasterKey##') 
                   CREATE MASTER KEY ENCRYPTION BY PASSWORD = 'YOUR_MASTER_KEY_PASSWORD';
               IF NOT EXISTS(SELECT* FROM sys.database_credentials WHERE name= 'bi4StorageCredential') 
	            BEGIN 
                   CREATE DATABASE SCOPED CREDENTIAL bi4StorageCredential
                   WITH 
	                    IDENTITY = '" + EscapeSqlLiteral(adf.ADFAccountName) + @"',  
	                    SECRET = '" + EscapeSqlLiteral(adf.ADFBlobKey) + @"'; 
	            END; 
               IF NOT EXISTS(SELECT* FROM sys.external_data_sources WHERE name = 'bi4EntityStoreStorage')  
               BEGIN 
                   CREATE EXTERNAL DATA SOURCE  bi4EntityStoreStorage
                   WITH 
                   ( 
	                    TYPE = HADOOP, 
	                    LOCATION = '" + $"wasbs://{(adf.ADFContainerName.IndexOf('/') > -1 ? adf.ADFContainerName.Substring(0, adf.ADFContainerName.IndexOf('/')) : adf.ADFContainerName)}@{adf.ADFAccountName}.blob.core.windows.net" + @"', 
	                    CREDENTIAL =  bi4StorageCredential
                   )
               END;
               IF NOT EXISTS(SELECT* FROM sys.external_file_formats WHERE name= 'bi4FileFormat') 
               BEGIN 
                   CREATE EXTERNAL FILE FORMAT  bi4FileFormat
                   WITH  
                   ( 
                       FORMAT_TYPE = DELIMITEDTEXT, 
                       FORMAT_OPTIONS 
                       ( 
		                    FIELD_TERMINATOR =',', 
		                    STRING_DELIMITER = '0x07', 
                           DATE_FORMAT='yyyy-MM-dd HH:mm:ss'
	                    ) 
                   ); 
               END;
" + ExternalMaxIncTime(dsID) + ExternalCompany(dsID) + ExternalCompanyCurrency(dsID) + ExternalCountry(dsID) + ExternalCurrrency(dsID) + ExternalDimension(dsID) + ExternalNavAppInstalledApp(dsID) + ExternalTableCollection(dsID) + ExternalTableIDs(dsID);

                dwhConnector.ExecuteSqlScript(controlDmoQuery, true);

                if (dwhConnector.IsConnectionOpen()) dwhConnector.CloseConnection();
            }
            catch (Exception ex)
            {
                // Failures come back as the exception message instead of being thrown; an empty
                // string means success.
                if (string.IsNullOrEmpty(returnValue)) returnValue = ex.Message;
                if (dwhConnector.IsConnectionOpen()) dwhConnector.CloseConnection();
                return returnValue;
            }
            return returnValue;

        }

        public static string CreateExternalDataSource_SQL2022(string dwhName, DatabaseADF adf, IDataWarehouseConnector dwhConnector, int dsID)
        {
            string returnValue = string.Empty;

            try
            {
                if (!dwhConnector.IsConnectionOpen()) dwhConnector.OpenConnection(true);

                #region Create Setup Schema
                dwhConnector.ExecuteSqlScript($@"IF NOT EXISTS (SELECT * FROM sys.schemas WHERE name = 'extbc_{dsID}')
" +
@"BEGIN
" +
 $"EXEC('CREATE SCHEMA extbc_{dsID}')\n" +
 @"END
"
 , true);

                dwhConnector.ExecuteSqlScript($@"IF NOT EXISTS (SELECT * FROM sys.schemas WHERE name = 'setup')
BEGIN
EXEC('CREATE SCHEMA setup')
END
"
 , true);
                #endregion

                // Only polybase enabled is set here; the hadoop connectivity option of the other
                // script is left out, and this runs as its own script before the database
                // settings.
                dwhConnector.ExecuteSqlScript(@"EXEC sp_configure 'show advanced option', '1'; 
RECONFIGURE; 
EXEC sp_configure 'polybase enabled', 1 
RECONFIGURE; 
", true);

                // The SAS token allows read and list for 100 years. The credential is created only
                // when missing, so this token is never replaced by a later run of this method.
                string sasToken = AzureHelpers.GetContainerSasToken(AzureHelpers.GetStorageConnectionString(adf.ADFAccountName, adf.ADFBlobKey), adf.ADFContainerName, DateTime.Now.AddYears(100), Microsoft.Azure.Storage.Blob.SharedAccessBlobPermissions.Read | Microsoft.Azure.Storage.Blob.SharedAccessBlobPermissions.List);

                string controlDmoQuery = @"
               ALTER DATABASE [" + EscapeSqlIdentifier(dwhName) + @"]
               SET COMPATIBILITY_LEVEL = 130;   
               ALTER DATABASE SCOPED CONFIGURATION  
               SET LEGACY_CARDINALITY_ESTIMATION = OFF; 
               ALTER DATABASE [" + EscapeSqlIdentifier(dwhName) + @"]
               SET QUERY_STORE = ON; 
               IF NOT EXISTS(SELECT * FROM sys.symmetric_keys WHERE name = '##MS_DatabaseMasterKey##') 
                   CREATE MASTER KEY ENCRYPTION BY PASSWORD = 'YOUR_MASTER_KEY_PASSWORD';
               IF NOT EXISTS(SELECT* FROM sys.database_credentials WHERE name= 'bi4StorageCredential') 
	            BEGIN 
                   CREATE DATABASE SCOPED CREDENTIAL bi4StorageCredential
                   WITH 
	                    IDENTITY = 'SHARED ACCESS SIGNATURE',  
	                    SECRET = '" + EscapeSqlLiteral(sasToken) + @"'; 
	            END; 
               IF NOT EXISTS(SELECT* FROM sys.external_data_sources WHERE name = 'bi4EntityStoreStorage')  
               BEGIN 
                   CREATE EXTERNAL DATA SOURCE  bi4EntityStoreStorage
                   WITH 
                   ( 
	                    LOCATION = '" + $"abs://{(adf.ADFContainerName.IndexOf('/') > -1 ? adf.ADFContainerName.Substring(0, adf.ADFContainerName.IndexOf('/')) : adf.ADFContainerName)}@{adf.ADFAccountName}.blob.core.windows.net" + @"', 
	                    CREDENTIAL =  bi4StorageCredential
                   )
               END;
               IF NOT EXISTS(SELECT* FROM sys.external_file_formats WHERE name= 'bi4FileFormat') 
               BEGIN 
                   CREATE EXTERNAL FILE FORMAT  bi4FileFormat
                   WITH  
                   ( 
                       FORMAT_TYPE = DELIMITEDTEXT, 
                       FORMAT_OPTIONS 
                       ( 
		                    FIELD_TERMINATOR =',', 
		                    STRING_DELIMITER = '0x07', 
                           DATE_FORMAT='yyyy-MM-dd HH:mm:ss'
	                    ) 
                   ); 
               END;
" + ExternalMaxIncTime(dsID) + ExternalCompany(dsID) + ExternalCompanyCurrency(dsID) + ExternalCountry(dsID) + ExternalCurrrency(dsID) + ExternalDimension(dsID) + ExternalNavAppInstalledApp(dsID) + ExternalTableCollection(dsID) + ExternalTableIDs(dsID);

                dwhConnector.ExecuteSqlScript(controlDmoQuery, true);

                if (dwhConnector.IsConnectionOpen()) dwhConnector.CloseConnection();
            }
            catch (Exception ex)
            {
                // Same contract: the error is returned as a message, and an empty string means
                // success.
                if (string.IsNullOrEmpty(returnValue)) returnValue = ex.Message;
                if (dwhConnector.IsConnectionOpen()) dwhConnector.CloseConnection();
                return returnValue;
            }
            return returnValue;
        }

        /// <summary>
        /// Overload without a table filter: a null table name makes the other overload return every
        /// table that has a selected column.
        /// </summary>
        public static Dictionary<TacKeys, List<FieldData>> GetTACSql(string connectionString, int dsID)
        {
            try
            {
                return GetTACSql(connectionString, null, dsID);
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Groups the selected columns of the warehouse metadata by data source, company and table,
        /// enriched from the COMPANY, TABLECOLLECTION and NAVAPPINSTALLEDAPP external tables of
        /// extbc_&lt;dsID&gt;, which must therefore exist. Rows come sorted, and the loop below
        /// turns each run of equal keys into one dictionary entry.
        /// </summary>
        public static Dictionary<TacKeys, List<FieldData>> GetTACSql(string connectionString, string tableName, int dsID)
        {
            Dictionary<TacKeys, List<FieldData>> returnValue = new Dictionary<TacKeys, List<FieldData>>();

            try
            {
                StringBuilder query = new StringBuilder();
                query.AppendLine($@"select * from (");
                query.AppendLine(@"select Com.CompanyID,T.[DataSourceID],ComExt.[NAME] as CompanyName,M.[Table],M.[TableName],M.[Field],M.[FieldName],D.[DatabaseName],M.[FieldType],M.[FieldLen], T.CheckForDeletedRecords, isSelected = CASE WHEN C.ColumnID IS NULL THEN 0 ELSE 1 END,");
                query.AppendLine(@"SUM( CASE WHEN C.ColumnID IS NULL THEN 0 ELSE 1 END) OVER (PARTITION BY M.[TableNameStage] ORDER BY M.[TableNameStage] ) AS TableSelected, TC.[App Package ID], NIA.[Name] as AppPackageName");
                query.AppendLine(@"from [metadata].[NAV_All_Datasources] M");
                query.AppendLine(@"left outer join [setup].[DataSourceTable] T on T.[TableNameStage] = M.[TableNameStage]");
                // The dsID test sits in the join; rows with no matching DataSource are then
                // removed by the D.[Version] test in the WHERE, since NULL never equals a text.
                query.AppendLine($@"left outer join [setup].[DataSource] D on D.[DataSourceID] = T.[DataSourceID] and D.CloudDataSourceID = {dsID}");
                query.AppendLine(@"left outer join [setup].[DataSourceColumn] C on M.[FieldName] = C.[ColumnNameSql] AND C.[DataSourceTableID] = T.[DataSourceTableID]");
                query.AppendLine($@"left outer join [setup].[Company] Com on Com.DataSourceID = D.DataSourceID and D.CloudDataSourceID = {dsID}");
                // Company names are compared after removing double-quote characters from
                // ComExt.NAME.
                query.AppendLine($@"left outer join [extbc_{dsID}].[COMPANY] ComExt on Com.[CompanyName] = REPLACE(ComExt.[NAME], '""', '')");
                // Commas in a field name are replaced by "_" before matching COLUMN_NAME in
                // TABLECOLLECTION.
                query.AppendLine($@"left outer join [extbc_{dsID}].[TABLECOLLECTION] TC on TC.TABLE_NAME = M.[TableName] AND TC.[COLUMN_NAME] = REPLACE(M.[FieldName],',','_')");
                query.AppendLine($@"left outer join [extbc_{dsID}].[NAVAPPINSTALLEDAPP] NIA on TC.[App Package ID] = NIA.[App ID]");
                // The trailing "--" comment is part of the SQL text; it ends at the line break
                // AppendLine adds, so the next line still runs.
                query.AppendLine($@"where M.[Profile]= 1 and D.[Version] = '123.0' and T.ExistsInDataSource = 1 and M.DataSourceID = {dsID} --and REPLACE(ComExt.[NAME], '""', '') = Com.CompanyName");
                // TableSelected is the number of selected columns per stage table. Only tables
                // with at least one selected column are returned, and three system fields are
                // always left out.
                if (string.IsNullOrEmpty(tableName)) query.AppendLine(") a where a.TableSelected > 0 and not a.[FieldName] = '$systemId' and not a.[FieldName] = 'SystemModifiedAt' and not a.[FieldName] = 'SystemCreatedAt'");
                else query.AppendLine(") a where a.TableSelected > 0 and not a.[FieldName] = '$systemId' and not a.[FieldName] = 'SystemModifiedAt' and not a.[FieldName] = 'SystemCreatedAt' and a.[TableName] = @TableName");
                query.AppendLine("order by DataSourceID, CompanyName, [Table],[Field]");

                DataSet result = new DataSet();

                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(query.ToString(), con))
                    {
                        con.Open();
                        // The metadata join can be slow, so this command gets 15 minutes.
                        cmd.CommandTimeout = 900;
                        // The table name goes in as a parameter, not as text inside the query.
                        if (!string.IsNullOrEmpty(tableName)) cmd.Parameters.AddWithValue("@TableName", tableName);
                        SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                        adapter.Fill(result);
                        con.Close();
                    }
                }

                string currentCompany = string.Empty;
                int currentDataSourceID = int.MinValue;
                int currentTableId = int.MinValue;
                string currentTableName = string.Empty;
                int currentCompanyID = int.MinValue;
                int currentCheckForDeletedRecords = 1;

                // A row with no matching company has a DBNull CompanyID, which Convert.ToInt32
                // rejects, so one such row makes the whole call throw.
                for (int i = 0; i < result.Tables[0].Rows.Count; i++)
                {
                    var rows = result.Tables[0].Rows;
                    // Starts a new TacKeys entry when any of the six key columns differs from the
                    // previous row. The ORDER BY on DataSourceID, CompanyName, Table and Field
                    // keeps each key's rows together. The int.MinValue starting values make sure
                    // the first row always opens an entry.
                    if (currentCompany != rows[i]["CompanyName"].ToString() || currentDataSourceID != Convert.ToInt32(rows[i]["DataSourceID"]) || currentTableId != Convert.ToInt32(rows[i]["Table"]) || currentTableName != rows[i]["TableName"].ToString() || currentCompanyID != Convert.ToInt32(rows[i]["CompanyID"]) || currentCheckForDeletedRecords != Convert.ToInt32(rows[i]["CheckForDeletedRecords"]))
                    {
                        InitializeCurrentKey(out currentCompany, out currentDataSourceID, out currentTableId, out currentTableName, out currentCompanyID, out currentCheckForDeletedRecords, rows, i);

                        // TacKeys does not override equality either, so a table that reappears
                        // later in the sort would get a second entry rather than a collision.
                        returnValue.Add(new TacKeys(currentDataSourceID, currentCompany, currentTableId, currentTableName, currentCompanyID, InvalidChar.ReplaceCompany(currentCompany), InvalidChar.ReplaceTableName(currentTableName), currentCheckForDeletedRecords), new List<FieldData>());
                    }

                    string appID = string.Empty;
                    // The App Package ID passes through StringExtension.RemoveFirstLastCharacter
                    // and is lower-cased before it is stored in FieldData.AppID.
                    if (!string.IsNullOrEmpty(rows[i]["App Package ID"].ToString()))
                        appID = StringExtension.RemoveFirstLastCharacter(rows[i]["App Package ID"].ToString()).ToLowerInvariant();

                    // Appends the field to the entry added most recently. This relies on the
                    // Dictionary keeping insertion order, which holds because nothing is ever
                    // removed. Both ToArray calls copy the whole dictionary for every row.
                    returnValue.ToArray()[returnValue.ToArray().Count() - 1].Value.Add(new FieldData(Convert.ToInt32(rows[i]["Field"]), rows[i]["FieldName"].ToString(), rows[i]["FieldType"].ToString(), Convert.ToInt32(rows[i]["FieldLen"]), Convert.ToBoolean(rows[i]["isSelected"]), appID, rows[i]["AppPackageName"].ToString()));

                    // Refreshes the current key after every row, so the next row is compared with
                    // this one.
                    InitializeCurrentKey(out currentCompany, out currentDataSourceID, out currentTableId, out currentTableName, out currentCompanyID, out currentCheckForDeletedRecords, rows, i);
                }
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }

            return returnValue;
        }

        /// <summary>
        /// Drops only one trailing dot: "Acme Inc." becomes "Acme Inc" and "A.." becomes "A.". An
        /// empty string is returned unchanged, and null throws on EndsWith.
        /// </summary>
        private static string StandardizeCompanyName(string company)
        {
            if (company.EndsWith("."))
                return company.Substring(0, company.LastIndexOf('.'));
            else
                return company;
        }

        /// <summary>
        /// Fills ExternalTableTemplate for one table and company. CompanyName shapes the blob
        /// folder and orgCompanyName the table name; DeployToDataLake passes the same value for
        /// both. decimalPlacess is copied between the parentheses of Decimal columns, so "38,20"
        /// gives [Decimal](38,20).
        /// </summary>
        public static string CreateExternalTable(List<FieldData> fields, string tableName, string CompanyName, string orgCompanyName, string tablenamestage, string decimalPlacess, int dsID, string dwhServerVer)
        {
            try
            {
                string query = ExternalTableTemplate();
                StringBuilder columns = new StringBuilder();
                StringBuilder columnsWrapped = new StringBuilder();
                int FieldCount = 0;
                foreach (var field in fields)
                {
                    FieldCount++;

                    string fieldType = field.FieldType;
                    int fieldLen = field.FieldLen;

                    // Maps the source field types to SQL types. Any type not listed, "Decimal"
                    // included, passes through unchanged as the SQL type name.
                    if (fieldType == "Code"
                        || fieldType == "Text"
                        || fieldType == "RecordID"
                        || fieldType == "BLOB"
                        || fieldType == "DateFormula"
                        || fieldType == "Media"
                        || fieldType == "MediaSet") fieldType = "nvarchar";
                    else if (fieldType == "Boolean") fieldType = "bit";
                    else if (fieldType == "BigInteger" || fieldType == "Duration") fieldType = "bigint";
                    else if (fieldType == "Option") fieldType = "int";
                    else if (fieldType == "GUID")
                    {
                        fieldType = "nvarchar";
                        // GUID columns are forced to 36 characters whatever FieldLen says.
                        fieldLen = 36;
                    }
                    else if (fieldType == "Date" || fieldType == "DateTime") fieldType = "datetime2";

                    // On servers whose version starts with "16", Boolean columns are declared as
                    // nvarchar(6) instead of bit.
                    if (fieldType == "bit" && dwhServerVer.StartsWith("16"))
                    {
                        fieldType = "nvarchar";
                        fieldLen = 6;
                    }

                    // nvarchar columns carry their length: a Text field of length 50 gives [Name]
                    // [nvarchar](50) NULL, while bigint, int, datetime2 and bit take no length. A
                    // length of 0 gives nvarchar(0), which SQL Server rejects.
                    if (fieldType == "nvarchar")
                        columns.AppendLine("[" + EscapeSqlIdentifier(field.FieldName) + "] [" + EscapeSqlIdentifier(fieldType) + "](" + fieldLen.ToString() + ") NULL,");
                    else if (fieldType == "Decimal")
                        columns.AppendLine("[" + EscapeSqlIdentifier(field.FieldName) + "][" + EscapeSqlIdentifier(fieldType) + "](" + decimalPlacess + ") NULL,");
                    else
                        columns.AppendLine("[" + EscapeSqlIdentifier(field.FieldName) + "] [" + EscapeSqlIdentifier(fieldType) + "] NULL,");

                    // The quoted names are built alongside the column definitions and go through
                    // EscapeSqlLiteral, so a name like O'Brien becomes 'O''Brien'.
                    columnsWrapped.AppendLine("'" + EscapeSqlLiteral(field.FieldName) + "',");
                }

                string Columns = columns.ToString();
                // AppendLine ends each column with ",\r\n", so removing the last three characters
                // drops the final comma and line break. For example "[A] [int] NULL,\r\n" becomes
                // "[A] [int] NULL". An empty field list makes Remove throw, so at least one field
                // is required.
                Columns = Columns.Remove(Columns.Length - 3);
                string ColumnsWrapped = columnsWrapped.ToString();
                // Same trimming of the trailing comma and line break for the quoted column names.
                ColumnsWrapped = ColumnsWrapped.Remove(ColumnsWrapped.Length - 3);


                columns.Clear();

                // Builds the bracketed name from company and table. For dsID 3, company "Acme" and
                // table "Customer" the result is [extbc_3].[Acme$Customer].
                string tableWithSchema = $"[extbc_{dsID}].[" + EscapeSqlIdentifier(orgCompanyName + "$" + tableName) + "]";
                // The quoted placeholder is replaced first so that the OBJECT_ID literal gets its
                // quotes doubled. The bare replacement on the next line then fills the DROP and
                // CREATE occurrences. Swapping the two lines would leave the literal unescaped.
                query = query.Replace("'%TableWithSchema%'", "'" + EscapeSqlLiteral(tableWithSchema) + "'");
                query = query.Replace("%TableWithSchema%", tableWithSchema);
                // The folder drops spaces from the stage name and turns "/" into "_". For dsID 2,
                // company "Acme Inc." and stage "G/L Entry" the path is "RenveRex/2/Records/Acme
                // Inc/GLEntry/"? No: spaces are removed first, giving "RenveRex/2/Records/Acme
                // Inc/G_LEntry/".
                query = query.Replace("%BlobPath%", EscapeSqlLiteral("RenveRex/" + dsID.ToString() + "/Records/" + StandardizeCompanyName(CompanyName) + "/" + tablenamestage.Replace(" ", "").Replace("/", "_") + "/"));
                query = query.Replace("%Columns%", Columns);
                query = query.Replace("%NoOfColumns%", FieldCount.ToString());
                query = query.Replace("%ColumnsQuery%", ColumnsWrapped);
                query = query.Replace("%TableWithCompany%", orgCompanyName + "$" + tableName);

                return query;
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Same steps as CreateExternalTable, but the table name ends in _INC and the folder is
        /// ModifiedRecords; the two must stay in step when either changes.
        /// </summary>
        public static string CreateExternalIncrementalTable(List<FieldData> fields, string tableName, string CompanyName, string orgCompanyName, string tablenamestage, string decimalPlacess, int dsID, string dwhServerVer)
        {
            try
            {
                string query = ExternalIncrementalTableTemplate();
                StringBuilder columns = new StringBuilder();
                StringBuilder columnsWrapped = new StringBuilder();
                int FieldCount = 0;
                foreach (var field in fields)
                {
                    FieldCount++;

                    string fieldType = field.FieldType;
                    int fieldLen = field.FieldLen;

                    if (fieldType == "Code"
                        || fieldType == "Text"
                        || fieldType == "RecordID"
                        || fieldType == "BLOB"
                        || fieldType == "DateFormula"
                        || fieldType == "Media"
                        || fieldType == "MediaSet") fieldType = "nvarchar";
                    else if (fieldType == "Boolean") fieldType = "bit";
                    else if (fieldType == "BigInteger" || fieldType == "Duration") fieldType = "bigint";
                    else if (fieldType == "Option") fieldType = "int";
                    else if (fieldType == "GUID")
                    {
                        fieldType = "nvarchar";
                        // Same fixed 36-character width for GUIDs in the incremental table.
                        fieldLen = 36;
                    }
                    else if (fieldType == "Date" || fieldType == "DateTime") fieldType = "datetime2";

                    if (fieldType == "bit" && dwhServerVer.StartsWith("16"))
                    {
                        fieldType = "nvarchar";
                        fieldLen = 6;
                    }

                    if (fieldType == "nvarchar")
                        columns.AppendLine("[" + EscapeSqlIdentifier(field.FieldName) + "] [" + EscapeSqlIdentifier(fieldType) + "](" + fieldLen.ToString() + ") NULL,");
                    else if (fieldType == "Decimal")
                        columns.AppendLine("[" + EscapeSqlIdentifier(field.FieldName) + "][" + EscapeSqlIdentifier(fieldType) + "](" + decimalPlacess + ") NULL,");
                    else
                        columns.AppendLine("[" + EscapeSqlIdentifier(field.FieldName) + "] [" + EscapeSqlIdentifier(fieldType) + "] NULL,");

                    columnsWrapped.AppendLine("'" + EscapeSqlLiteral(field.FieldName) + "',");
                }

                string Columns = columns.ToString();
                // Same trailing ",\r\n" removal as the full table; an empty field list throws here
                // too.
                Columns = Columns.Remove(Columns.Length - 3);
                string ColumnsWrapped = columnsWrapped.ToString();
                // Same trimming for the quoted names of the incremental table.
                ColumnsWrapped = ColumnsWrapped.Remove(ColumnsWrapped.Length - 3);


                columns.Clear();

                // Incremental tables get the "_INC" suffix, so [extbc_3].[Acme$Customer_INC] sits
                // beside the full table without clashing.
                string tableWithSchema = $"[extbc_{dsID}].[" + EscapeSqlIdentifier(orgCompanyName + "$" + tableName + "_INC") + "]";
                // Same two-step placeholder replacement as the full table; the quoted form must go
                // first.
                query = query.Replace("'%TableWithSchema%'", "'" + EscapeSqlLiteral(tableWithSchema) + "'");
                query = query.Replace("%TableWithSchema%", tableWithSchema);
                // Same path rule, under ModifiedRecords instead of Records.
                query = query.Replace("%BlobPath%", EscapeSqlLiteral("RenveRex/" + dsID.ToString() + "/ModifiedRecords/" + StandardizeCompanyName(CompanyName) + "/" + tablenamestage.Replace(" ", "").Replace("/", "_") + "/"));
                query = query.Replace("%Columns%", Columns);
                query = query.Replace("%NoOfColumns%", FieldCount.ToString());
                query = query.Replace("%ColumnsQuery%", ColumnsWrapped);
                query = query.Replace("%TableWithCompany%", orgCompanyName + "$" + tableName);

                return query;
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Every table starts with a SystemModifiedAt datetime2(7) column before the metadata
        /// columns; GetTACSql leaves SystemModifiedAt out of the field list, so the column is
        /// declared once. Delimited-text external tables map columns by position, so this order has
        /// to match the column order in the files.
        /// </summary>
        private static string ExternalTableTemplate()
        {
            return @"IF(OBJECT_ID('%TableWithSchema%') IS NOT NULL)
   DROP EXTERNAL TABLE %TableWithSchema%;
CREATE EXTERNAL TABLE %TableWithSchema%
(
   [SystemModifiedAt] [datetime2] (7) NULL,
   %Columns%
)
WITH
(
  DATA_SOURCE = [bi4EntityStoreStorage],
  LOCATION = N'%BlobPath%',
  FILE_FORMAT = [bi4FileFormat]
)
";
        }

        /// <summary>
        /// Same text as ExternalTableTemplate; only the table name and folder that the caller fills
        /// in differ.
        /// </summary>
        private static string ExternalIncrementalTableTemplate()
        {
            return @"IF(OBJECT_ID('%TableWithSchema%') IS NOT NULL)
   DROP EXTERNAL TABLE %TableWithSchema%;
CREATE EXTERNAL TABLE %TableWithSchema%
(
   [SystemModifiedAt] [datetime2] (7) NULL,
   %Columns%
)
WITH
(
  DATA_SOURCE = [bi4EntityStoreStorage],
  LOCATION = N'%BlobPath%',
  FILE_FORMAT = [bi4FileFormat]
)
";
        }

        /// <summary>
        /// Each call opens its own connection, which lets DeployToDataLake run it from parallel
        /// workers without sharing one.
        /// </summary>
        public static void ExecuteSqlString(string sql, string connectionString)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sql, con))
                    {
                        con.Open();
                        // Each script gets 3000 seconds because external table DDL can take long.
                        cmd.CommandTimeout = 3000;
                        cmd.ExecuteNonQuery();
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Copies the six grouping columns of row i into the out variables; a DBNull in any of the
        /// four integer columns throws in Convert.ToInt32.
        /// </summary>
        private static void InitializeCurrentKey(out string currentCompany, out int currentDataSourceID, out int currentTableId, out string currentTableName, out int currentCompanyID, out int CheckForDeletedRecords, DataRowCollection rows, int i)
        {
            currentCompanyID = Convert.ToInt32(rows[i]["CompanyID"]);
            currentCompany = rows[i]["CompanyName"].ToString();
            currentDataSourceID = Convert.ToInt32(rows[i]["DataSourceID"]);
            currentTableId = Convert.ToInt32(rows[i]["Table"]);
            currentTableName = rows[i]["TableName"].ToString();
            CheckForDeletedRecords = Convert.ToInt32(rows[i]["CheckForDeletedRecords"]);
        }

        /// <summary>
        /// Any error while opening or reading gives false; a true result comes only from the
        /// seven-part location described below.
        /// </summary>
        public static bool CheckIfExternalTableIsNew(DatabaseDataSource ds, IDataWarehouseConnector dwhConnector)
        {
            try
            {
                if (!dwhConnector.IsConnectionOpen()) dwhConnector.OpenConnection(true);
                string retVal = dwhConnector.ExecuteScalar($@"
                SELECT [location] FROM sys.external_tables
                WHERE [name] = 'COMPANY'").ToString().Trim();

                if (dwhConnector.IsConnectionOpen()) dwhConnector.CloseConnection();

                int elementCount = retVal.Split('/').Count();
                // A location in the current layout splits into seven parts:
                // "/RenveRex/3/Framework/StaticTables/Company Information_/0.csv" gives "",
                // RenveRex, 3, Framework, StaticTables, Company Information_ and 0.csv. Only one
                // matching name is read, whatever the schema.
                return elementCount == 7;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the storage connection from the source's account and key.
        /// ListBlobsSegmentedAsync(null) reads only the first segment, which is enough for Any to
        /// tell empty from not empty.
        /// </summary>
        public static bool CheckIfInstanceIsNew(DatabaseDataSource ds)
        {
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + ds.ADF.ADFAccountName + ";AccountKey=" + ds.ADF.ADFBlobKey + ";EndpointSuffix=core.windows.net";
            var storageAccount = CloudStorageAccount.Parse(storConnString);
            var client = storageAccount.CreateCloudBlobClient();
            var cloudContainer = client.GetContainerReference(ds.ADF.ADFContainerName);

            // Checks only the folder of data source 1. The result is true when any blob exists
            // there.
            return cloudContainer.GetDirectoryReference($"RenveRex/1").ListBlobsSegmentedAsync(null).Result.Results.Any();
        }

        /// <summary>
        /// Matches setup.DataSource rows by database and server name, so every row with that pair
        /// gets the same cloud ID.
        /// </summary>
        public static void UpdateDataSourceWithDataSourceID(IDataWarehouseConnector dwhConnector, DatabaseDataSource ds)
        {
            if (!dwhConnector.IsConnectionOpen()) dwhConnector.OpenConnection(true);
            dwhConnector.ExecuteSqlScript(
            $@"
                UPDATE  [setup].[DataSource]
                SET [CloudDataSourceID] = {ds.CloudDataSourceID}
                WHERE DatabaseName = '{EscapeSqlLiteral(ds.DatabaseName)}' and ServerName = '{EscapeSqlLiteral(ds.ServerInstanceName)}'"
                , true);
            if (dwhConnector.IsConnectionOpen()) dwhConnector.CloseConnection();
        }

        /// <summary>
        /// Adds the nullable CloudDataSourceID column once; GetTACSql and GetTableList read that
        /// column in their joins and filters.
        /// </summary>
        public static void CheckAndAddCloudDataSourceID(IDataWarehouseConnector dwhConnector)
        {
            if (!dwhConnector.IsConnectionOpen()) dwhConnector.OpenConnection(true);
            dwhConnector.ExecuteSqlScript(
                @"
                IF NOT EXISTS (
                SELECT * 
                FROM   sys.columns 
                WHERE  object_id = OBJECT_ID(N'setup.DataSource') 
                        AND name = 'CloudDataSourceID'
                )
                BEGIN
                    ALTER TABLE [setup].[DataSource]
                    ADD [CloudDataSourceID] INT
                END"
                , true);
            if (dwhConnector.IsConnectionOpen()) dwhConnector.CloseConnection();
        }

        public static void DeployToDataLake(RalreTo Instance, DatabaseDataSource ds, List<string> tableList = null)
        {
            try
            {
                Dictionary<DbScripts.TacKeys, List<DbScripts.FieldData>> tac = new Dictionary<TacKeys, List<FieldData>>();
                // This one connection string serves every SQL step below, the parallel workers
                // included.
                string connectionString = Instance.WarehouseDataSource.GetConnectionString(true, false, 0);
                // The drop-and-recreate of the static external tables must run before GetTACSql,
                // which joins the COMPANY, TABLECOLLECTION and NAVAPPINSTALLEDAPP tables of this
                // schema.
                ExecuteSqlString(DeleteExternalTablesScript(ds.CloudDataSourceID), connectionString);
                tac = GetTACSql(connectionString, ds.CloudDataSourceID);
                // MAXTIMETABLE must exist before UploadProcessTypeToBlob, which queries it.
                CreateExternalMaxIncTime(connectionString, ds.CloudDataSourceID);
                CreateExternalDownloadTimes(connectionString, ds.CloudDataSourceID);
                CreateExternalBatchTimes(connectionString);
                CreateExternalProcessTimes(connectionString);
                // These uploads write TAC/<instance name>.json, DynamicExtensionVersion.json,
                // BCCredentials.json and OptionFields.json under
                // RenveRex/<CloudDataSourceID>/Setup.
                UploadJsonTacToBlob(ds, Instance, tac);
                UploadDynamicExtVersion(ds, Instance);
                UploadJsonBCCredentials(ds, Instance);
                UploadJsonOptionFields(ds, Instance);
                UploadProcessTypeToBlob(ds, Instance, connectionString, ds.CloudDataSourceID);

                // Each parallel worker opens its own connection through ExecuteSqlString, so the
                // full tables are created concurrently.
                Parallel.ForEach(tac, items =>
                {
                    // Double quotes are removed from the company name before it becomes a table
                    // name and folder, and TableNameStage, with "/" and "." already turned into
                    // "_", is the stage name. A failure in any table ends the loop with an
                    // AggregateException, which the catch below rethrows, and the incremental
                    // tables are then not created.
                    string query = CreateExternalTable(items.Value, items.Key.TableName, items.Key.CompanyName.Replace("\"", ""), items.Key.CompanyName.Replace("\"", ""), items.Key.TableNameStage, Instance.DecimalPrecisionStage, ds.CloudDataSourceID, Instance.WarehouseDataSource.ServerVersion);
                    ExecuteSqlString(query, connectionString);
                });

                // Runs only after every full table has been created, because Parallel.ForEach
                // blocks until all items finish.
                Parallel.ForEach(tac, items =>
                {
                    string query = CreateExternalIncrementalTable(items.Value, items.Key.TableName, items.Key.CompanyName.Replace("\"", ""), items.Key.CompanyName.Replace("\"", ""), items.Key.TableNameStage, Instance.DecimalPrecisionStage, ds.CloudDataSourceID, Instance.WarehouseDataSource.ServerVersion);
                    ExecuteSqlString(query, connectionString);
                });

                // A null or empty table list skips the upload of ProcessSelectedTables.json.
                if (tableList != null)
                {
                    if(tableList.Count > 0) UploadSingleTableProcess(ds, tableList);
                }
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        public static void UploadJsonTacToBlob(DatabaseDataSource ds, RalreTo instance, Dictionary<DbScripts.TacKeys, List<DbScripts.FieldData>> tac)
        {
            try
            {
                // Written as an array of key/value pairs, so each TacKeys appears as a full
                // object; written as a dictionary, Json.NET would use the key's ToString as the
                // property name. TypeNameHandling.Auto adds $type only where a runtime type
                // differs from the declared one.
                string json = JsonConvert.SerializeObject(tac.ToArray(), new JsonSerializerSettings
                {
                    Formatting = Formatting.Indented,
                    TypeNameHandling = TypeNameHandling.Auto,
                    TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
                });
                // The file is named after the instance, so one file per instance exists per data
                // source and a new upload replaces it.
                UploadToBlob(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Setup/TAC/" + instance.Name + ".json", json);
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        public static void UploadJsonTacToBlobSingleTable(DatabaseDataSource ds, string tableName, Dictionary<DbScripts.TacKeys, List<DbScripts.FieldData>> tac)
        {
            string json = JsonConvert.SerializeObject(tac.ToArray(), new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                TypeNameHandling = TypeNameHandling.Auto,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
            });
            // The file is named after the table; CheckIfTableBlobExists and DeleteTableBlob build
            // the same path.
            UploadToBlob(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Setup/TAC/" + tableName + ".json", json);
        }

        public static Stream GenerateStreamFromString(string s)
        {
            // The StreamWriter writes UTF-8 without a byte order mark, so the uploaded JSON starts
            // directly with its first character.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // The position is reset so that the upload reads from the start. The writer is not
            // disposed, which keeps the stream open.
            stream.Position = 0;
            return stream;
        }

        public static void UploadJsonBCCredentials(DatabaseDataSource ds, RalreTo instance)
        {
            try
            {
                string key = PRIVATE_KEY;
                JsonBCCredentials bcCred = new JsonBCCredentials();
                bcCred.AzureAccountName = BI4Encryption.EncryptString(ds.ADF.ADFAccountName, key);
                bcCred.AzureBlobKey = BI4Encryption.EncryptString(ds.ADF.ADFBlobKey, key);
                bcCred.AzureContainerName = BI4Encryption.EncryptString(ds.ADF.ADFContainerName, key);
                bcCred.BCClientID = BI4Encryption.EncryptString(ds.ADF.AppRegistrationClientId, key);
                bcCred.BCEnvironmentName = BI4Encryption.EncryptString(ds.ADF.BCEnviromentName, key);
                bcCred.BCSandboxEnvironmentName = BI4Encryption.EncryptString(ds.ADF.BCSandboxEnviromentName, key);
                bcCred.BCTenantID = BI4Encryption.EncryptString(ds.ADF.BCTenantId, key);
                bcCred.InstanceName = BI4Encryption.EncryptString(instance.Name, key);
                // The token cache is written as text through Encoding.Default, so reading it back
                // needs the same code page. A client-secret source has none (its app token is not
                // kept in the user cache).
                bcCred.BCTokenCache = ds.ADF.BCAccessTokenCache == null ? null : Encoding.Default.GetString(ds.ADF.BCAccessTokenCache);
                bcCred.AppRegistrationClientSecret = BI4Encryption.EncryptString(ds.ADF.AppRegistrationClientSecret, key);
                bcCred.TokenType = ds.ADF.TokenType;
                string json = JsonConvert.SerializeObject(bcCred, Formatting.Indented);
                UploadToBlob(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Setup/BCCredentials.json", json);
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        public static void UploadDynamicExtVersion(DatabaseDataSource ds, RalreTo instance)
        {
            try
            {
                DynamicExtension dynamicExt = new DynamicExtension();
                // An existing file is read, parsed and written back, which keeps its Version and
                // drops any property that DynamicExtension does not declare.
                string blobName = "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Setup/DynamicExtensionVersion.json";
                // check if file is on blob, if it is not, it is a first instalation
                if (FileInBlobExists(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, blobName))
                {
                    // if it is upgrade of Instance, it is already here
                    dynamicExt = JsonConvert.DeserializeObject<DynamicExtension>(ReadFromBlob(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, blobName));
                    string json = JsonConvert.SerializeObject(dynamicExt, Formatting.Indented);
                    UploadToBlob(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, blobName, json);
                }
                else
                {
                    // write down standard
                    dynamicExt.Version = "1.0.0.0";
                    string json = JsonConvert.SerializeObject(dynamicExt, Formatting.Indented);
                    UploadToBlob(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, blobName, json);
                }
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Builds a connection string from account and key on each call and downloads the whole
        /// blob as text, blocking on Result.
        /// </summary>
        public static string ReadFromBlob(string AccountName, string AccountKey, string ContainerName, string blobName)
        {
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + AccountName + ";AccountKey=" + AccountKey + ";EndpointSuffix=core.windows.net";
            var storageAccount = CloudStorageAccount.Parse(storConnString);
            var client = storageAccount.CreateCloudBlobClient();
            var cloudContainer = client.GetContainerReference(ContainerName);
            CloudBlockBlob blob = cloudContainer.GetBlockBlobReference(blobName);

            return blob.DownloadTextAsync().Result;
        }

        /// <summary>
        /// Exists sends a request: a missing blob or container gives false, while a rejected key
        /// throws StorageException.
        /// </summary>
        public static bool FileInBlobExists(string AccountName, string AccountKey, string ContainerName, string blobName)
        {
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + AccountName + ";AccountKey=" + AccountKey + ";EndpointSuffix=core.windows.net";
            var storageAccount = CloudStorageAccount.Parse(storConnString);
            var client = storageAccount.CreateCloudBlobClient();
            var cloudContainer = client.GetContainerReference(ContainerName);
            CloudBlockBlob blob = cloudContainer.GetBlockBlobReference(blobName);

            return blob.Exists();
        }

        public static void UploadJsonOptionFields(DatabaseDataSource ds, RalreTo instance)
        {
            try
            {
                // The option rows come from GetOptionFieldsMetadata for this data source and are
                // written as key/value pairs, like the TAC file.
                Dictionary<OptionFieldsTables, List<OptionFieldsColumns>> optionFieldsMetadata = GetOptionFieldsMetadata(instance.WarehouseDataSource.GetConnectionString(true,false,0), ds.CloudDataSourceID);
                string json = JsonConvert.SerializeObject(optionFieldsMetadata.ToArray(), new JsonSerializerSettings
                {
                    Formatting = Formatting.Indented,
                    TypeNameHandling = TypeNameHandling.Auto,
                    TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
                });
                UploadToBlob(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Setup/OptionFields.json", json);
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Writes the list of table names as a plain JSON array to
        /// Setup/ProcessSelectedTables.json, replacing any earlier file.
        /// </summary>
        public static void UploadSingleTableProcess(DatabaseDataSource ds, List<String> TableNames)
        {
            try
            {
                string json = JsonConvert.SerializeObject(TableNames, Formatting.Indented, new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
                });
                UploadToBlob(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Setup/ProcessSelectedTables.json", json);
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        public static void GetCloudDataSourceID(DatabaseDataSource datasource, RalreTo instance)
        {
            // An ID is assigned only when none is set. The next ID is one past the highest cloud
            // source, so {1, 3} gives 4 and no sources gives 1.
            if (datasource.CloudDataSourceID == 0)
            {
                List<DatabaseDataSource> dss = instance.DataSources.Where(x => x.IsCloudSource == true).ToList();
                List<int> ids = dss.Select(x => x.CloudDataSourceID).ToList();
                int max = 0;
                if (ids.Count > 0)
                    max = ids.Max();
                if (max == 0)
                    datasource.CloudDataSourceID = 1;
                else
                    datasource.CloudDataSourceID = max + 1;
            }
        }

        public static void UploadProcessTypeToBlob(DatabaseDataSource ds, RalreTo instance, string connectionString, int dsID)
        {
            try
            {
                List<CloudProcessTable> processTables = new List<CloudProcessTable>();
                DateTime MinDateTime;
                MinDateTime = new DateTime();

                // For each table and company, keeps the row with the latest MaxModifiedDateTime.
                // Rows holding the 0001-01-01 value are left out.
                string query = $@"
                SELECT MTT.TableName, MTT.CompanyName, MTT.MaxModifiedDateTime as MinDate, DST.CheckForDeletedRecords
                FROM [extbc_{dsID}].[MAXTIMETABLE] MTT
                INNER JOIN 
	                (SELECT TableName, CompanyName, MAX(MaxModifiedDateTime) as MaxTime 
	                FROM [extbc_{dsID}].[MAXTIMETABLE]
	                GROUP By TableName, CompanyName) MaxGrouped
                ON MTT.TableName = MaxGrouped.TableName
                AND MTT.CompanyName = MaxGrouped.CompanyName
                AND MTT.MaxModifiedDateTime = MaxGrouped.MaxTime
                INNER JOIN setup.DataSourceTable DST
                ON UPPER(DST.TableNameSql) = UPPER(MTT.TableName)
                WHERE MTT.MaxModifiedDateTime <> '0001-01-01 00:00:00.0000000'
                GROUP BY MTT.TableName, MTT.CompanyName, MTT.MaxModifiedDateTime, DST.CheckForDeletedRecords
                ORDER BY MTT.MaxModifiedDateTime DESC";

                // The join to setup.DataSourceTable matches upper-cased names across all data
                // sources; the GROUP BY merges identical rows, but one table with two different
                // CheckForDeletedRecords values still gives two rows.
                using (SqlConnection con = new SqlConnection(connectionString))
                {

                    using (SqlCommand cmd = new SqlCommand(query, con))
                    {
                        con.Open();
                        try
                        {
                            SqlDataReader rdr = cmd.ExecuteReader();

                            while (rdr.Read())
                            {
                                // The date travels through its text form in the current culture,
                                // which drops fractions of a second: 10:15:30.1234567 comes back
                                // as 10:15:30.
                                string d = rdr["MinDate"].ToString();
                                // An empty date falls back to three days before now.
                                if (string.IsNullOrEmpty(d)) MinDateTime = DateTime.Now.Subtract(new TimeSpan(3, 0, 0, 0));
                                else MinDateTime = Convert.ToDateTime(d);
                                processTables.Add(new CloudProcessTable() { TableName = rdr["TableName"].ToString(), CompanyName = rdr["CompanyName"].ToString(), MaxDateTime = MinDateTime, CheckForDeletedRecords = Convert.ToInt32(rdr["CheckForDeletedRecords"]) });
                            }
                        }
                        catch (Exception ex)
                        {
                            // A read error is only shown to the user. The process file is still
                            // uploaded with the rows read so far.
                            MessageBox.Show(ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        con.Close();
                    }
                }

                // The instance's CloudProcessType is stored as its integer value in the Type field
                // of ProcessType.json.
                CloudProcessType processType = new CloudProcessType((int)instance.CloudProcessType, processTables);

                string json = JsonConvert.SerializeObject(processType, Formatting.Indented, new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
                });

                UploadToBlob(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Setup/ProcessType.json", json);
            }
            catch (Exception ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
        }

        /// <summary>
        /// Deletes only the Records and ModifiedRecords data of the data source; Setup and
        /// Framework files stay.
        /// </summary>
        public static void DeleteRecords(string AccountName, string AccountKey, string ContainerName, int dsID)
        {
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + AccountName + ";AccountKey=" + AccountKey + ";EndpointSuffix=core.windows.net";
            var storageAccount = CloudStorageAccount.Parse(storConnString);
            var client = storageAccount.CreateCloudBlobClient();
            var cloudContainer = client.GetContainerReference(ContainerName);
            // ListBlobs(true) lists flat, so every blob below the folder is returned at any depth.
            foreach (var blobItem in cloudContainer.GetDirectoryReference("RenveRex/" + dsID.ToString() + "/Records").ListBlobs(true))
            {
                // Block blobs derive from CloudBlob, so the BaseType check lets them be deleted
                // too; directory entries are skipped.
                if ((blobItem.GetType() == typeof(CloudBlob)) || (blobItem.GetType().BaseType == typeof(CloudBlob)))
                {
                    ((CloudBlob)blobItem).DeleteIfExists();
                }
            }
            foreach (var blobItem in cloudContainer.GetDirectoryReference("RenveRex/" + dsID.ToString() + "/ModifiedRecords").ListBlobs(true))
            {
                if ((blobItem.GetType() == typeof(CloudBlob)) || (blobItem.GetType().BaseType == typeof(CloudBlob)))
                {
                    ((CloudBlob)blobItem).DeleteIfExists();
                }
            }
        }

        /// <summary>
        /// Shortcut that takes account, key and container from the data source.
        /// </summary>
        public static void DeleteAllFromDataLake(DatabaseDataSource ds)
        {
            DeleteAllFromDataLake(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, ds.CloudDataSourceID);
        }

        public static void DeleteAllFromDataLake(string AccountName, string AccountKey, string ContainerName, int dsID)
        {
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + AccountName + ";AccountKey=" + AccountKey + ";EndpointSuffix=core.windows.net";
            var storageAccount = CloudStorageAccount.Parse(storConnString);
            var client = storageAccount.CreateCloudBlobClient();
            var cloudContainer = client.GetContainerReference(ContainerName);
            // Walks the whole RenveRex folder, so every data source's files go. The dsID parameter
            // is not used.
            foreach (var blobItem in cloudContainer.GetDirectoryReference("RenveRex").ListBlobs(true))
            {
                if ((blobItem.GetType() == typeof(CloudBlob)) || (blobItem.GetType().BaseType == typeof(CloudBlob)))
                {
                    ((CloudBlob)blobItem).DeleteIfExists();
                }
            }
        }

        /// <summary>
        /// Deletes everything under RenveRex/&lt;CloudDataSourceID&gt;, Setup and Framework files
        /// included, which DeleteRecords leaves in place.
        /// </summary>
        public static void DeleteDSFromDataLake(DatabaseDataSource ds)
        {
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + ds.ADF.ADFAccountName + ";AccountKey=" + ds.ADF.ADFBlobKey + ";EndpointSuffix=core.windows.net";
            var storageAccount = CloudStorageAccount.Parse(storConnString);
            var client = storageAccount.CreateCloudBlobClient();
            var cloudContainer = client.GetContainerReference(ds.ADF.ADFContainerName);
            foreach (var blobItem in cloudContainer.GetDirectoryReference($"RenveRex/{ds.CloudDataSourceID}").ListBlobs(true))
            {
                if ((blobItem.GetType() == typeof(CloudBlob)) || (blobItem.GetType().BaseType == typeof(CloudBlob)))
                {
                    ((CloudBlob)blobItem).DeleteIfExists();
                }
            }
        }

        /// <summary>
        /// Replaces any blob of the same name with the JSON text; the stream from
        /// GenerateStreamFromString is read from its start.
        /// </summary>
        private static void UploadToBlob(string AccountName, string AccountKey, string ContainerName, string blobName, string json)
        {
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + AccountName + ";AccountKey=" + AccountKey + ";EndpointSuffix=core.windows.net";
            var storageAccount = CloudStorageAccount.Parse(storConnString);
            var client = storageAccount.CreateCloudBlobClient();
            var cloudContainer = client.GetContainerReference(ContainerName);
            var blob = cloudContainer.GetBlockBlobReference(blobName);
            blob.UploadFromStreamAsync(GenerateStreamFromString(json)).Wait();
        }

        private static Dictionary<OptionFieldsTables, List<OptionFieldsColumns>> GetOptionFieldsMetadata(string connectionString, int dsID)
        {
            DataSet dataSet = new DataSet();
            Dictionary<OptionFieldsTables, List<OptionFieldsColumns>> returnValue = new Dictionary<OptionFieldsTables, List<OptionFieldsColumns>>();
            // DISTINCT covers all five columns, and the ORDER BY on table, field and option number
            // fixes the order of each table's list.
            string query = @"SELECT DISTINCT [TableName],[FieldName],[OptionInteger],[OptionText],DataSourceID
FROM [metadata].[NAV_All_Datasources]
WHERE [Profile] IN (3,4)
" + $@"AND DataSourceID = {dsID}
" +
@"ORDER BY [TableName],[FieldName],[OptionInteger]";

            using (SqlConnection con = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(query, con))
                {
                    con.Open();
                    // The metadata read gets 300 seconds.
                    cmd.CommandTimeout = 300;
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    adapter.Fill(dataSet);
                    con.Close();
                }
            }

            string currentTable = string.Empty;
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                var rows = dataSet.Tables[0].Rows;
                if (currentTable != rows[i]["TableName"].ToString())
                {
                    currentTable = rows[i]["TableName"].ToString();
                    // OptionFieldsTables does not override equality, so each key is a separate
                    // object and Add never hits a duplicate key.
                    returnValue.Add(new OptionFieldsTables(currentTable), new List<OptionFieldsColumns>());
                }

                string fieldName = rows[i]["FieldName"].ToString();
                // A NULL OptionInteger makes Convert.ToInt32 throw on DBNull.
                int optionInteger = Convert.ToInt32(rows[i]["OptionInteger"]);
                string optionText = rows[i]["OptionText"].ToString();

                OptionFieldsColumns optionFieldData = new OptionFieldsColumns(fieldName, optionInteger, optionText);

                // Adds the option to the table entry added last. The ORDER BY TableName keeps rows
                // of one table together.
                returnValue.ToArray()[returnValue.ToArray().Count() - 1].Value.Add(optionFieldData);
                currentTable = rows[i]["TableName"].ToString();
            }

            return returnValue;
        }

        public static bool CheckIfTableBlobExists(DatabaseDataSource ds, string tableName)
        {
            string blobName = "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Setup/TAC/" + tableName + ".json";
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + ds.ADF.ADFAccountName + ";AccountKey=" + ds.ADF.ADFBlobKey + ";EndpointSuffix=core.windows.net";
            var storageAccount = CloudStorageAccount.Parse(storConnString);
            var client = storageAccount.CreateCloudBlobClient();
            var cloudContainer = client.GetContainerReference(ds.ADF.ADFContainerName);
            CloudBlockBlob blob = cloudContainer.GetBlockBlobReference(blobName);

            return blob.Exists();
        }

        /// <summary>
        /// Delete throws a StorageException when the blob does not exist, unlike the DeleteIfExists
        /// calls of the folder methods.
        /// </summary>
        public static void DeleteTableBlob(DatabaseDataSource ds, string tableName)
        {
            string blobName = "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Setup/TAC/" + tableName + ".json";
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + ds.ADF.ADFAccountName + ";AccountKey=" + ds.ADF.ADFBlobKey + ";EndpointSuffix=core.windows.net";
            var storageAccount = CloudStorageAccount.Parse(storConnString);
            var client = storageAccount.CreateCloudBlobClient();
            var cloudContainer = client.GetContainerReference(ds.ADF.ADFContainerName);
            CloudBlockBlob blob = cloudContainer.GetBlockBlobReference(blobName);

            blob.Delete();
        }

        /// <summary>
        /// The whole text, cursor loop and CREATE statements, runs as one batch through
        /// ExecuteSqlString, with no GO between the parts.
        /// </summary>
        public static string DeleteExternalTablesScript(int dsID)
        {
            // Drops every external table in the extbc_{dsID} schema, then recreates the static
            // tables and MAXTIMETABLE. The plain CREATE statements rely on the drop loop having
            // removed them first.
            return @"DECLARE 
	@schema VARCHAR(MAX),
    @name VARCHAR(MAX),
	@SQLExec VARCHAR(MAX)
DECLARE cursor_tables CURSOR
	FOR 
" + $"	SELECT schema_name(schema_id), [name] FROM sys.external_tables WHERE schema_name(schema_id) = 'extbc_{dsID}' \n" +
@"	OPEN cursor_tables;
	FETCH NEXT FROM cursor_tables INTO @schema,@name
	WHILE @@FETCH_STATUS = 0
		BEGIN
			SET @SQLExec = 'DROP EXTERNAL TABLE ' + @schema + '.' + QUOTENAME(@name)
			EXEC (@SQLExec)
	
			Print 'Droped external table: ' + @schema + '.' + QUOTENAME(@name)
			FETCH NEXT FROM cursor_tables INTO @schema,@name
		END;
	CLOSE cursor_tables;
	DEALLOCATE cursor_tables;
" + $@"CREATE EXTERNAL TABLE [extbc_{dsID}].[COMPANY]
" +
@"		(
			[NAME] [nvarchar](250) NULL,
			[Country_Region Code] [nvarchar](250) NULL
		)
		WITH
		(
			LOCATION = '/RenveRex/" + dsID.ToString() + @"/Framework/StaticTables/Company Information_/0.csv',
			DATA_SOURCE = bi4EntityStoreStorage,
			FILE_FORMAT = bi4FileFormat
		);
" + $@"	CREATE EXTERNAL TABLE [extbc_{dsID}].[COMPANYCURRENCY]
" +
@"		(
			[CompanyName] [nvarchar](250) NULL,
			[LCY Code] [nvarchar](250) NULL,
			[Additional Reporting Currency] [nvarchar](250) NULL
		)
		WITH
		(
			LOCATION = '/RenveRex/" + dsID.ToString() + @"/Framework/StaticTables/General Ledger Setup_/0.csv',
			DATA_SOURCE = bi4EntityStoreStorage,
			FILE_FORMAT = bi4FileFormat
		);
" + $@"	CREATE EXTERNAL TABLE [extbc_{dsID}].[COUNTRY]
" +
@"		(
			[CompanyName] [nvarchar](250) NULL,
			[CODE] [nvarchar](250) NULL,
			[NAME] [nvarchar](250) NULL
		)
		WITH
		(
			LOCATION = '/RenveRex/" + dsID.ToString() + @"/Framework/StaticTables/Country_Region_/0.csv',
			DATA_SOURCE = bi4EntityStoreStorage,
			FILE_FORMAT = bi4FileFormat
		);
" + $@"	CREATE EXTERNAL TABLE [extbc_{dsID}].[CURRENCY]
" +
@"		(
			[CompanyName] [nvarchar](250) NULL,
			[Code] [nvarchar](250) NULL
		)
		WITH
		(
			LOCATION = '/RenveRex/" + dsID.ToString() + @"/Framework/StaticTables/Currency_/0.csv',
			DATA_SOURCE = bi4EntityStoreStorage,
			FILE_FORMAT = bi4FileFormat
		);
" + $@"	CREATE EXTERNAL TABLE [extbc_{dsID}].[DIMENSION]
" +
@"		(
			[CompanyName] [nvarchar](250) NULL,
			[CODE] [nvarchar](250) NULL,
			[NAME] [nvarchar](250) NULL
		)
		WITH
		(
			LOCATION = '/RenveRex/" + dsID.ToString() + @"/Framework/StaticTables/Dimension_/0.csv',
			DATA_SOURCE = bi4EntityStoreStorage,
			FILE_FORMAT = bi4FileFormat
		);
" + $@"	CREATE EXTERNAL TABLE [extbc_{dsID}].[NAVAPPINSTALLEDAPP]
" +
@"		(
			[App ID] [nvarchar](250) NULL,
			[Name] [nvarchar](250) NULL
		)
		WITH
		(
			LOCATION = '/RenveRex/" + dsID.ToString() + @"/Framework/AllObj/NavInstalledApp.csv',
			DATA_SOURCE = bi4EntityStoreStorage,
			FILE_FORMAT = bi4FileFormat
		);
" + $@"	CREATE EXTERNAL TABLE [extbc_{dsID}].[TABLECOLLECTION]
" +
@"		(
			[TABLE_SCHEMA] [nvarchar](250) NULL,
			[TABLE_NAME] [nvarchar](250) NULL,
			[COLUMN_NAME] [nvarchar](250) NULL,
			[DATA_TYPE] [nvarchar](250) NULL,
			[PRIMARY_KEY] [nvarchar](250) NULL,
			[App Package ID] [nvarchar](250) NULL
		)
		WITH
		(
			LOCATION = '/RenveRex/" + dsID.ToString() + @"/Framework/AllObj/AllObj.csv',
			DATA_SOURCE = bi4EntityStoreStorage,
			FILE_FORMAT = bi4FileFormat
		);
" + $@"	CREATE EXTERNAL TABLE [extbc_{dsID}].[GETTABLEID]
" +
@"		(
			[ID] [nvarchar](250) NULL,
			[Object Subtype] [nvarchar](250) NULL,
			[Name] [nvarchar](250) NULL,
			[App ID] [nvarchar](250) NULL,
			[Type] [nvarchar](250) NULL
		)
		WITH
		(
			LOCATION = '/RenveRex/" + dsID.ToString() + @"/Framework/AllObj/GetTableId.csv',
			DATA_SOURCE = bi4EntityStoreStorage,
			FILE_FORMAT = bi4FileFormat
		);
" + ExternalMaxIncTime(dsID);
        }

        /// <summary>
        /// Body of ProcessType.json: the instance's process type number and one entry per table and
        /// company read from MAXTIMETABLE.
        /// </summary>
        public class CloudProcessType
        {
            public int Type { get; set; }
            /// <summary>
            /// Serialized as "table", the name written to ProcessType.json.
            /// </summary>
            public List<CloudProcessTable> table { get; set; }

            public CloudProcessType(int Type, List<CloudProcessTable> table)
            {
                this.Type = Type;
                this.table = table;
            }
        }

        /// <summary>
        /// One table and company of ProcessType.json; MaxDateTime holds the MinDate column of the
        /// query, which is the latest MaxModifiedDateTime of that pair.
        /// </summary>
        public class CloudProcessTable
        {
            public string TableName { get; set; }
            public string CompanyName { get; set; }
            public DateTime MaxDateTime { get; set; }
            public int CheckForDeletedRecords { get; set; }
        }

        /// <summary>
        /// One company of the automation API; GetFirstCompany, GetCompanyID and GetFirstCompanyID
        /// read only name and id.
        /// </summary>
        private class CompanyJson
        {
            public string id { get; set; }
            public string systemVersion { get; set; }
            public string name { get; set; }
            public string displayName { get; set; }
            public string businessProfileId { get; set; }
        }

        /// <summary>
        /// The statements the CDM SQL handler runs, each marked with whether it ran.
        /// </summary>
        public class SQLStatements
        {
            public List<SQLStatement> Statements { get; set; } = new List<SQLStatement>();
        }

        public class SQLStatement
        {
            public string Statement { get; set; }
            public bool Created { get; set; }
            /// <summary>
            /// The last error message when the statement failed.
            /// </summary>
            public string Detail { get; set; }
        }

        /// <summary>
        /// Property names match the fields of an OAuth token response, so Json.NET binds them
        /// without attributes.
        /// </summary>
        public class AccessTokenClass
        {
            public string token_type { get; set; }
            public string expires_in { get; set; }
            public string resource { get; set; }
            public string scope { get; set; }
            public string access_token { get; set; }
            public string refresh_token { get; set; }
        }

        /// <summary>
        /// Filled by GetEnviroments from the admin API value array; Json.NET binds the lower-case
        /// names to the response fields.
        /// </summary>
        public class BCEnvironment
        {
            public string friendlyName { get; set; }
            public string type { get; set; }
            public string name { get; set; }
            public string countryCode { get; set; }
            public string applicationFamily { get; set; }
            public string aadTenantId { get; set; }
            public string applicationVersion { get; set; }
            public string status { get; set; }
            public string webClientLoginUrl { get; set; }
            public string webServiceUrl { get; set; }
            public string locationName { get; set; }
            public string platformVersion { get; set; }
            public BCEnvironmentDatabaseSize databaseSize { get; set; }
            public string ringName { get; set; }
            public string appInsightsKey { get; set; }
        }

        public class BCEnvironmentDatabaseSize
        {
            public string value { get; set; }
            public string unit { get; set; }
        }

        public class BI4ADUser
        {
            /// <summary>
            /// GetUsersFromAD passes the full name and DOMAIN\sam; GetPermissionsFromBC passes the
            /// first two fields of each user record.
            /// </summary>
            public BI4ADUser(string UserName, string Authentication)
            {
                this.UserName = UserName;
                this.Authentication = Authentication;
            }

            /// <summary>
            /// These names map the fields of the OData response onto the two properties.
            /// </summary>
            [JsonProperty("bI4USERFULLNAMExTEXTx80")]
            public string UserName { get; set; }

            [JsonProperty("bI4WINDOWLOGNAMExTEXTx250")]
            public string Authentication { get; set; }

        }

        /// <summary>
        /// From Business Central, Code and Name are the first two record fields; from Active
        /// Directory they are the group's Name and SamAccountName.
        /// </summary>
        public class BI4ADGroups
        {
            public BI4ADGroups(string Code, string Name)
            {
                this.Code = Code;
                this.Name = Name;
            }
            public string Code { get; set; }
            public string Name { get; set; }
        }

        public class BCUserGroupMember
        {
            /// <summary>
            /// The argument order matches the four record fields that GetPermissionsFromBC reads.
            /// </summary>
            public BCUserGroupMember(string UserName, string UserFullName, string UserGroupCode, string CompanyName)
            {
                this.CompanyName = CompanyName;
                this.UserGroupCode = UserGroupCode;
                this.UserFullName = UserFullName;
                this.UserName = UserName;
            }
            public string UserName { get; set; }
            public string UserFullName { get; set; }
            public string UserGroupCode { get; set; }
            public string CompanyName { get; set; }
        }

        /// <summary>
        /// errors is set only when a permission request failed; the three lists may then be partly
        /// filled.
        /// </summary>
        public class BCUserGroupData
        {
            public List<BI4ADUser> BCUserList { get; set; }
            public List<BI4ADGroups> BCUserGroupsList { get; set; }
            public List<BCUserGroupMember> BCUserGroupMembersList { get; set; }
            public AggregateException errors { get; set; }

            public BCUserGroupData(List<BI4ADUser> bcUserList, List<BI4ADGroups> bcUserGroupsList, List<BCUserGroupMember> bcUserGroupMembersList)
            {
                BCUserList = bcUserList;
                BCUserGroupsList = bcUserGroupsList;
                BCUserGroupMembersList = bcUserGroupMembersList;
            }
        }

        /// <summary>
        /// Tells GetPermissionsFromBC which list a record of that response goes into.
        /// </summary>
        public enum BCUserGroupDataEnum
        {
            BCUser,
            BCUserGroup,
            BCUserGroupMembers
        }

        /// <summary>
        /// One permission request and its outcome: PermData holds the raw value text, and error any
        /// failure GetValueForPermission met.
        /// </summary>
        public class BCUserGroupPermData
        {
            public BCUserGroupPermData(string url, BCUserGroupDataEnum BCUserGroupDataEnum, Exception error)
            {
                Url = url;
                this.BCUserGroupDataEnum = BCUserGroupDataEnum;
                this.error = error;
            }

            public string Url { get; set; }
            public BCUserGroupDataEnum BCUserGroupDataEnum { get; set; }
            public string PermData { get; set; }
            public Exception error { get; set; }
        }

        /// <summary>
        /// OData envelope of GetWindowsLogin; value holds the users.
        /// </summary>
        public class WindowsUsersRoot
        {
            [JsonProperty("@odata.context")]
            public string OdataContext { get; set; }

            [JsonProperty("value")]
            public List<BI4ADUser> Value { get; set; }
        }

        /// <summary>
        /// One reporting-security row. The JsonProperty names bind the OData fields; CompanyStage
        /// is set by GetDataBI4REPORTINGSECURITY, and MemberTypeInt, PermissionBaseInt and
        /// CompanyID by InsertBI4REPORTINGSECURITYToSql.
        /// </summary>
        public class REPORTINGSECURITYValue
        {
            [JsonProperty("BI4MODIFIEDATxPKx1")]
            public DateTime BI4MODIFIEDATxPKx1 { get; set; }

            [JsonProperty("BI4PERMISSIONIDxINTEGERx4")]
            public int PermissionID { get; set; }

            [JsonProperty("BI4MEMBERTYPExOPTIONx4")]
            public string MemberType { get; set; }

            [JsonProperty("BI4MEMBERNAMExTEXTx256")]
            public string MemberName { get; set; }

            [JsonProperty("BI4COMPANYxTEXTx256")]
            public string Company { get; set; }

            [JsonProperty("BI4PERMISSIONBASExOPTIONx4")]
            public string PermissionBase { get; set; }

            [JsonProperty("BI4PERMISSIONFILTERxTEXTx256")]
            public string Permissionfilter { get; set; }

            [JsonProperty("BI4PERMISSIONDETAILSxTEXTx256")]
            public string PermissionDetails { get; set; }

            [JsonProperty("BI4DENYxBOOLEANx4")]
            public bool Deny { get; set; }

            [JsonProperty("BI4STARTDATExDATEx4")]
            public DateTime StartDate { get; set; }

            [JsonProperty("BI4ENDDATExDATEx4")]
            public DateTime EndDate { get; set; }

            public int MemberTypeInt { get; set; }

            public int PermissionBaseInt { get; set; }

            public int CompanyID { get; set; }

            public string CompanyStage { get; set; }
        }

        /// <summary>
        /// OData envelope of GetDataBI4REPORTINGSECURITY; value holds the rows.
        /// </summary>
        public class REPORTINGSECURITYRoot
        {
            [JsonProperty("@odata.context")]
            public string OdataContext { get; set; }

            public List<REPORTINGSECURITYValue> value { get; set; }
        }

        /// <summary>
        /// One Profile 3 option row of metadata.NAV, matched by OptionText during the
        /// reporting-security insert.
        /// </summary>
        public class REPORTINGSECURITYProfile3
        {
            public REPORTINGSECURITYProfile3(string FieldName, int OptionInteger, string OptionText)
            {
                this.FieldName = FieldName;
                this.OptionInteger = OptionInteger;
                this.OptionText = OptionText;
            }
            public string FieldName { get; set; }
            public int OptionInteger { get; set; }
            public string OptionText { get; set; }
        }

        /// <summary>
        /// One setup.Company row, matched by CompanyName against each row's CompanyStage.
        /// </summary>
        public class REPORTINGSECURITYCompanies
        {
            public REPORTINGSECURITYCompanies(string CompanyName, int CompanyID)
            {
                this.CompanyName = CompanyName;
                this.CompanyID = CompanyID;
            }
            public string CompanyName { get; set; }
            public int CompanyID { get; set; }
        }

        /// <summary>
        /// Thrown by GetDataBI4REPORTINGSECURITY when the reason phrase is "not found".
        /// </summary>
        public class ExtensionNotFoundException : Exception
        {
            public ExtensionNotFoundException(string message) : base(message)
            {
            }

            public ExtensionNotFoundException(string message, Exception inner) : base(message, inner)
            {
            }
        }

        /// <summary>
        /// Wakes the serverless Synapse pool the cloud sources are read through: the warehouse's
        /// setup procedure queries it once, so the stage loads that follow do not time out.
        /// </summary>
        public static void WakeUpSynapseCallStoredProcedure(RalreTo instance, IConnector connector, Utility.LoggerService.ILoggerService logger)
        {
            using (IDataWarehouseConnector dataWarehouse = connector.GetDataWarehouseConnector(instance.WarehouseDataSource))
            {
                // The boolean from OpenConnection decides: when it is false only WARNING_100 is
                // logged, and the using block disposes the connector either way.
                if (dataWarehouse.OpenConnection(true))
                    dataWarehouse.ExecuteSqlScript("EXEC [setup].[WakeUpSynapse]", false);
                else
                    logger.LogWarning("WARNING_100", "The warehouse could not be opened to wake up Synapse.");
            }
        }

        /// <summary>
        /// One table of an F&amp;O data lake export: its lake name, the folder of its files, and the
        /// script creating its external table in the source's ext_ schema.
        /// </summary>
        public class SQLMetadata
        {
            public string TableName { get; set; }
            public string Location { get; set; }
            public string Statement { get; set; }
        }

        /// <summary>
        /// The change feed tables of the source's data lake export (its ChangeFeed folder), scripted
        /// as [ext_&lt;CloudDataSourceID&gt;].[TABLE_INC]; nothing is created here.
        /// </summary>
        public static List<SQLMetadata> GetChangeFeedTables(RenveRex.Model.Dynamics.AX.AXDataSource ds, RalreTo instance)
        {
            var config = (AXServerConnector.Model.Services.AXServicesConfig)ds.ConnectorConfiguration;
            // No table filter: every change feed table is returned, each named with the _INC
            // suffix.
            return ReadDataLakeTables(config, "ChangeFeed", config.CloudDataSourceID, "_INC", null);
        }

        /// <summary>
        /// The tables of the source's data lake export (its Tables folder) as external tables in
        /// [ext_&lt;dsID&gt;]; with execute the schema and tables are created in the warehouse. A
        /// table list limits the result to those tables.
        /// </summary>
        public static List<SQLMetadata> CreateExternalTables(int dsID, string connectionString, RenveRex.Model.Dynamics.AX.AXDataSource ds, RalreTo instance, bool execute = true, List<string> tableList = null)
        {
            List<SQLMetadata> tables = ReadDataLakeTables((AXServerConnector.Model.Services.AXServicesConfig)ds.ConnectorConfiguration, "Tables", dsID, "", tableList);
            // With execute false the scripts are only returned, so a caller can inspect or compare
            // them first.
            if (execute)
                SynapseDataTableWrapper(connectionString, dsID.ToString(), tables);
            return tables;
        }

        /// <summary>
        /// Creates the [ext_&lt;dsID&gt;] schema when missing and runs the scripts of the given lake
        /// tables in the warehouse, each dropping and recreating its external table.
        /// </summary>
        public static void SynapseDataTableWrapper(string connectionString, string dsID, List<SQLMetadata> tables)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand("DECLARE @sql nvarchar(300) = N'CREATE SCHEMA ' + QUOTENAME(@schema); IF SCHEMA_ID(@schema) IS NULL EXEC(@sql);", con))
            {
                cmd.Parameters.AddWithValue("@schema", $"ext_{dsID}");
                con.Open();
                cmd.ExecuteNonQuery();
            }
            // The statements run in list order, each on its own connection with the 3000-second
            // timeout of ExecuteSqlString; the first failure stops the rest.
            foreach (SQLMetadata table in tables)
                ExecuteSqlString(table.Statement, connectionString);
        }

        /// <summary>
        /// Creates the change feed external tables ([ext_&lt;dsID&gt;].[TABLE_INC], from
        /// GetChangeFeedTables) the same way as the lake tables.
        /// </summary>
        public static void SynapseDataChangeFeedTableWrapper(string connectionString, string dsID, List<SQLMetadata> tables)
        {
            // Same work as SynapseDataTableWrapper; the tables passed in carry the _INC names.
            SynapseDataTableWrapper(connectionString, dsID, tables);
        }

        /// <summary>
        /// The source tables the warehouse loads from cloud sources: TableNameSql of the
        /// setup.DataSourceTable rows whose data source has a CloudDataSourceID.
        /// </summary>
        public static List<string> GetTableList(string connectionString)
        {
            List<string> tables = new List<string>();
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT T.[TableNameSql] FROM [setup].[DataSourceTable] T INNER JOIN [setup].[DataSource] D ON D.[DataSourceID] = T.[DataSourceID] WHERE D.[CloudDataSourceID] IS NOT NULL", con))
            {
                con.Open();
                // GetString throws on a NULL TableNameSql.
                using (SqlDataReader reader = cmd.ExecuteReader())
                    while (reader.Read())
                        tables.Add(reader.GetString(0));
            }
            return tables;
        }

        /// <summary>
        /// Returns the listed tables that the data lake export does not hold (names compared
        /// without case) and warns of them with the lake path ("container/folder"): through the
        /// logger, or without one in a message box (not in robotic mode).
        /// </summary>
        public static List<string> CompareDataLakeToTableList(List<SQLMetadata> dataLakeTables, List<string> tableList, string dataLakePath, Utility.LoggerService.ILoggerService logger)
        {
            // A listed table counts as present when any lake table has the same name ignoring
            // case.
            List<string> missing = tableList.Where(t => !dataLakeTables.Any(d => string.Equals(d.TableName, t, StringComparison.OrdinalIgnoreCase))).ToList();
            if (missing.Count > 0)
            {
                string message = "Tables not found in data lake " + dataLakePath + ": " + string.Join(", ", missing);
                if (logger != null)
                    logger.LogWarning("WARNING_100", message);
                else if (!RoboticTestsHandler.IsRoboticMode)
                    MessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return missing;
        }

        /// <summary>
        /// Reads every table definition (&lt;TABLE&gt;.cdm.json, folder manifests excepted) under
        /// &lt;folder&gt;/&lt;lakeFolder&gt;/ of the export's container; each table's files lie in
        /// the folder of the same name beside it.
        /// </summary>
        private static List<SQLMetadata> ReadDataLakeTables(AXServerConnector.Model.Services.AXServicesConfig config, string lakeFolder, int dsID, string tableSuffix, List<string> tableList)
        {
            string storConnString = $"DefaultEndpointsProtocol=https;AccountName=" + config.AdfBlobAccountName + ";AccountKey=" + config.AdfBlobKey + ";EndpointSuffix=core.windows.net";
            var cloudContainer = CloudStorageAccount.Parse(storConnString).CreateCloudBlobClient().GetContainerReference(config.AdfBlobContainerName);
            List<SQLMetadata> tables = new List<SQLMetadata>();
            // The listing is flat from the folder prefix, so definitions in deeper subfolders are
            // read too; OfType keeps only block blobs.
            foreach (CloudBlockBlob blob in cloudContainer.ListBlobs(config.AdfBlobFolderName + "/" + lakeFolder + "/", true).OfType<CloudBlockBlob>()
                .Where(b => b.Name.EndsWith(".cdm.json") && !b.Name.EndsWith(".manifest.cdm.json")))
            {
                // The location is the blob name without .cdm.json plus "/":
                // exports/Tables/CustTable.cdm.json gives exports/Tables/CustTable/.
                SQLMetadata table = CdmExternalTable(blob.DownloadText(), blob.Name.Substring(0, blob.Name.Length - ".cdm.json".Length) + "/", dsID, tableSuffix);
                if (tableList == null || tableList.Contains(table.TableName, StringComparer.OrdinalIgnoreCase))
                    tables.Add(table);
            }
            return tables;
        }

        /// <summary>
        /// Scripts the external table of one lake table from its cdm.json (entityName and the
        /// attributes' name, dataFormat and maximumLength) over the files at location.
        /// </summary>
        public static SQLMetadata CdmExternalTable(string cdmJson, string location, int dsID, string tableSuffix)
        {
            // The first definition that has an entityName is used; a file with none makes First
            // throw.
            var entity = Newtonsoft.Json.Linq.JObject.Parse(cdmJson)["definitions"].First(d => d["entityName"] != null);
            StringBuilder columns = new StringBuilder();
            foreach (var attribute in entity["hasAttributes"])
            {
                // A missing maximumLength reads as 0.
                int length = (int?)attribute["maximumLength"] ?? 0;
                string sqlType;
                switch ((string)attribute["dataFormat"])
                {
                    case "Int32": sqlType = "[int]"; break;
                    case "Int64": sqlType = "[bigint]"; break;
                    case "Decimal": sqlType = "[decimal](32,6)"; break;
                    case "Double": sqlType = "[float]"; break;
                    case "Boolean": sqlType = "[bit]"; break;
                    case "Guid": sqlType = "[uniqueidentifier]"; break;
                    case "Date":
                    case "DateTime":
                    case "DateTimeOffset": sqlType = "[datetime2]"; break;
                    // Strings and unlisted formats get the declared length when it is 1 to 4000,
                    // else max: length 60 gives [nvarchar](60), while 0 or 8000 gives
                    // [nvarchar](max).
                    default: sqlType = "[nvarchar](" + (length > 0 && length <= 4000 ? length.ToString() : "max") + ")"; break;
                }
                columns.AppendLine("   [" + EscapeSqlIdentifier((string)attribute["name"]) + "] " + sqlType + " NULL,");
            }
            string tableName = (string)entity["entityName"];
            string tableWithSchema = $"[ext_{dsID}].[" + EscapeSqlIdentifier(tableName + tableSuffix) + "]";
            // TrimEnd strips the final line break and comma of the last column. No
            // SystemModifiedAt column is prepended here, and the data source and file format are
            // the same ones the extbc_ scripts use.
            string query = $@"IF(OBJECT_ID('{EscapeSqlLiteral(tableWithSchema)}') IS NOT NULL)
   DROP EXTERNAL TABLE {tableWithSchema};
CREATE EXTERNAL TABLE {tableWithSchema}
(
{columns.ToString().TrimEnd('\r', '\n', ',')}
)
WITH
(
  DATA_SOURCE = [{EXT_DATA_SOURCE_NAME}],
  LOCATION = N'{EscapeSqlLiteral(location)}',
  FILE_FORMAT = [{FILE_FORMAT_NAME}]
)
";
            return new SQLMetadata { TableName = tableName, Location = location, Statement = query };
        }
    }
}
