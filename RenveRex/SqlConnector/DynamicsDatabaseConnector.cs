/*
 * Loads table metadata for a source database into a list of MetaTable objects and estimates which
 * columns hold data. For SQL sources, ReadDSMetaData runs a standard-table query and, when
 * extensions are requested, an extension-table query. It decompresses each row's blob through
 * GetDecompressedStream and feeds the XML text to addMetadataTableToCollection; cloud sources
 * instead download one XML document from Azure blob storage through ReadDSMetaDataBC. Enum
 * captions from GetEnums are copied onto enum fields, and GetDSMetaData writes the IDs of tables
 * that came back without a name to an exclusion file. The HasValue methods run generated T-SQL
 * scripts company by company, passing results forward in a caller-owned list, and mark BI4MetaData
 * fields on the last company.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Microsoft.Data.SqlClient;

using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Nav;
using RenveRex.Model.Dynamics.Nav;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Utility;
using RenveRex.Utility.Serialization;

using System.Data.SqlTypes;

using static System.Collections.Specialized.BitVector32;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.ADF.Model.Helpers.DB;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;


namespace RenveRex.SqlConnector
{
    /// <summary>
    /// Abstract base for the concrete connectors. They supply the license key, collation and
    /// structure readers, while the metadata and HasValue logic below is shared and relies on the
    /// DataSource and CreateSqlCommand that DatabaseConnector provides.
    /// </summary>
    public abstract class DynamicsDatabaseConnector : DatabaseConnector,IDynamicsDatabaseConnector
    {
        #region Structures
        /// <summary>
        /// One enum as built by addEnumToCollection from its metadata XML. ReadDSMetaData copies
        /// its two option strings onto every field whose EnumTypeId equals ID.
        /// </summary>
        public class EnumList
        {
            public int ID { get; set; }
            public string Name {  get; set; }
            /// <summary>
            /// Comma-joined Name attributes of the enum values in document order, e.g. "A,B".
            /// </summary>
            public string OptionString { get; set; }
            /// <summary>
            /// Caption pairs grouped by key: keys are separated by ';' and each key's captions are
            /// joined with ',', e.g. "X=Alpha,Beta;Y=Alfa".
            /// </summary>
            public string OptionCaptionML { get; set; }
        }
        #endregion
        #region PrivateData

        /// <summary>
        /// Implemented by each concrete connector; nothing in this class calls it.
        /// </summary>
        public abstract void ReadDynamicsStructure(RalreTo instance);
      
        #endregion
        #region Properties
        /// <summary>
        /// Returns the DatabaseSize value held by the base connector; no query is run here.
        /// </summary>
        public double GetDatabaseSize()
        {

            return DatabaseSize;
        }
        /// <summary>
        /// Tenant mode selects the app database name. The query builders further down choose
        /// differently: they use DatabaseNameApp whenever it is non-empty, regardless of tenant
        /// mode, so the two can name different databases.
        /// </summary>
        public string DatabaseName
        {
          
            get { if (DataSource.IsTenantMode)
                    return DataSource.DatabaseNameApp;
                else 
                    return DataSource.DatabaseName;
                   
            }
            
        }

        public string ServerName
        {
            get
            {
                return DataSource.ServerInstanceName;
            }

        }
        #endregion
        #region Methods

        /// <summary>
        /// Holds no state of its own; the data source is handed to the base connector.
        /// </summary>
        public DynamicsDatabaseConnector(DatabaseDataSource dataSource) : base(dataSource) 
        {
           

        }

    
        
        /// <summary>
        /// The abstract members below are filled in by each concrete connector for its own source.
        /// </summary>
        public abstract string GetLicenseKey(string key);
        public abstract void GetSQLCollation();
        public abstract void GetSQLCollation(string sqlConnection);
        /// <summary>
        /// All-or-nothing: if any read table has an empty name, no table is returned and only the
        /// nameless IDs are reported. For example, reads of tables 18, 27 and 50 where 50 has no
        /// name give an empty list, append "50" to _errorDSTableId and write 50 to the exclusion
        /// file. IDs the caller already put in the list are considered for writing too.
        /// </summary>
        public List<MetaTable> GetDSMetaData(ref List<string> _errorDSTableId, List<int> excludeMetaDataTblId, List<string> excludeMetaDataTblExt, string metaDataExcludeTableIdFileName, bool exstensionTable, string instancePath, ILoggerService logger)
        {
            var metaTable = new List<MetaTable>();
            try
            {
                var extentionTable = exstensionTable;
                // On the SQL path a table whose blob was NULL or empty comes back as a MetaTable
                // holding only its ID, which is what the name check below catches.
                var _metaData = ReadDSMetaData(extentionTable, excludeMetaDataTblId, excludeMetaDataTblExt, instancePath, logger);

                if (_metaData.All(l => !string.IsNullOrEmpty(l.Name)))
                {
                    metaTable.AddRange(_metaData);
                }
                else
                {
                    // IDs are stored as text here; WriteErrorDSTableIdToFile parses them back with
                    // int.Parse.
                    _errorDSTableId.AddRange(_metaData.Where(l => string.IsNullOrEmpty(l.Name)).Select(o => o.ID.ToString()).ToList());
                }
                // Both branches write the exclusion file the same way. They differ only in the
                // code used when writing fails: ERROR_306 here, ERROR_272 through the outer
                // handler in the other branch.
                if (exstensionTable)
                {
                    try
                    {
                        // The file is touched only when at least one ID is pending, so a clean
                        // read leaves it unchanged.
                        if (_errorDSTableId.Count > 0)
                        {
                            WriteErrorDSTableIdToFile(_errorDSTableId, metaDataExcludeTableIdFileName);
                        }
                        return metaTable;
                    }
                    catch (BI4Exception be)
                    {
                        throw be;
                    }
                    catch (Exception ex)
                    {
                        throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.GetDSMetaData");
                    }
                }
                else
                {
                    if (_errorDSTableId.Count > 0)
                    {
                        WriteErrorDSTableIdToFile(_errorDSTableId, metaDataExcludeTableIdFileName);
                    }
                }
            }
            catch (BI4Exception be)
            {
                throw be;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.GetDSMetaData");
            }

            // Reached only when extension tables were not requested, returning the same list the
            // other branch returns.
            return metaTable;
        }
        /// <summary>
        /// Loads key definitions for each extension table that has fields, by calling
        /// addKeysExtTableMetaData per table. tableName trails the loop so that an unexpected error
        /// names the table being processed; the method returns true or throws.
        /// </summary>
        private bool FindExtTablesKeys(List<MetaTable> decompresedDataExt, string databaseName)
        {
            string tableName = string.Empty;
            string SQL = string.Empty;
            try
            {
                foreach (var itemExtTable in decompresedDataExt)
                {
                    tableName = itemExtTable.Name;
                    if (itemExtTable.Fields.Count > 0)
                    addKeysExtTableMetaData(itemExtTable, databaseName);
                }
            }
            catch (BI4Exception be)
            {
                throw be;
            }
            catch (Exception ex)
            {
                // Produces "TableName 'X'", a line break, then the error text, e.g. "TableName
                // 'Sales.Ext'" followed by the exception message.
                string errorMessage = string.Format("TableName '{1}'{0}{2}", Environment.NewLine, tableName, ex.Message);
                throw new BI4Exception("ERROR_304", errorMessage, ex.InnerException, "DynamicsDatabaseConnector.FindExtTablesKeys");
            }
            return true;
        }
        /// <summary>
        /// Renames each extension table that has fields to the table name the database reports for
        /// its field list, turning underscores back into dots. For example, a lookup result
        /// "Cust_Ext" renames the table to "Cust.Ext", and an empty lookup keeps the current name.
        /// Tables without fields are left untouched because updateExtTableMetaData reads Fields[0].
        /// </summary>
        private void ExtTableMetaData(List<MetaTable> decompresedDataExt, string databaseName)
        {
            try
            {
                foreach (var itemExtTable in decompresedDataExt)
                {
                    if (itemExtTable.Fields.Count > 0)
                    {
                        string TableExtId = updateExtTableMetaData(itemExtTable, databaseName);
                        itemExtTable.Name = string.IsNullOrEmpty(TableExtId) ? itemExtTable.Name : TableExtId.Replace("_", ".");
                    }
                }
            }
            catch (BI4Exception be)
            {
                throw be;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ExtTableMetaData");
            }
        }
        /// <summary>
        /// Looks up the SQL table that holds a given set of extension fields. The field names, with
        /// dots turned into underscores, are joined into a quoted list: fields "No." and "Amount"
        /// give '''No_'',''Amount''' before being handed to queryGetExtTableName together with the
        /// first field's SourceAppId.
        /// </summary>
        private string updateExtTableMetaData(MetaTable itemExtTable, string databaseName)
        {
            string tableName = string.Empty;
            StringBuilder sb = null;
            try
            {
                sb = new StringBuilder();
                sb.Append("'''");
                // The separator goes between names only, so a single field gives '''Name''' with
                // no trailing separator.
                for (int i = 0; i < itemExtTable.Fields.Count; i++)
                {
                    string fieldName = itemExtTable.Fields[i].Name.Replace(".", "_");
                    sb.Append(fieldName);
                    if (i < itemExtTable.Fields.Count - 1)
                    {
                        sb.Append("'',''");
                    }
                }
                sb.Append("'''");
                // Only the first field's SourceAppId is passed, so the lookup takes all fields of
                // the table as coming from one app; callers ensure at least one field exists.
                string SQLExtTable = DatabaseSqlScripts.queryGetExtTableName(databaseName, "dbo", itemExtTable.Fields[0].SourceAppId, sb.ToString());
                using (SqlCommand SQLCommand = CreateSqlCommand(SQLExtTable))
                {
                    try
                    {
                        SqlDataReader SQLsdrExtTable = SQLCommand.ExecuteReader();
                        // When several rows come back the last one wins. With no rows the method
                        // returns an empty string, which ExtTableMetaData treats as no rename.
                        while (SQLsdrExtTable.Read())
                        {
                            tableName = SQLsdrExtTable.GetString(0);
                        }
                        SQLsdrExtTable.Close();
                    }
                    catch (ArgumentException ex)
                    {
                        // Each exception type gets its own source tag under ERROR_306, so the log
                        // shows which kind of failure occurred.
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, sb.ToString(), ex.Message);
                        throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.updateExtTableMetaData.ArgumentException");
                    }
                    catch (InvalidOperationException ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, sb.ToString(), ex.Message);
                        throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.updateExtTableMetaData.InvalidOperationException");
                    }
                    catch (InvalidCastException ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, sb.ToString(), ex.Message);
                        throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.updateExtTableMetaData.InvalidCastException");
                    }
                    catch (SqlException ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, sb.ToString(), ex.Message);
                        throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.updateExtTableMetaData.SqlException");
                    }
                    catch (IOException ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, sb.ToString(), ex.Message);
                        throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.updateExtTableMetaData.IOException");
                    }
                    catch (Exception ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, sb.ToString(), ex.Message);
                        throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.updateExtTableMetaData.Exception");
                    }
                }
            }
            catch (BI4Exception be)
            {
                throw be;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, sb.ToString(), ex.Message);
                throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.updateExtTableMetaData");
            }
            return tableName;
        }
        /// <summary>
        /// Appends the key definitions of one extension table to its Keys list. The table name
        /// becomes a pattern with a leading % and the app ID after '$': a table "Sales.Ext" with
        /// NavAppID G gives "%Sales_Ext$G". Keys are added, never replaced, so calling this twice
        /// for the same table lists each key twice.
        /// </summary>
        private bool addKeysExtTableMetaData(MetaTable itemExtTable, string databaseName)
        {
            string extTableName = string.Empty;
            string SQL = string.Empty;
            try
            {
                extTableName = string.Format("%{0}${1}", itemExtTable.Name.Replace(".", "_"), itemExtTable.NavAppID);
                SQL = DatabaseSqlScripts.queryMetaDataDSTableKeys("dbo", extTableName);
                using (SqlCommand SQLCommand = CreateSqlCommand(SQL))
                {
                    try
                    {
                        SqlDataReader SQLSDR = SQLCommand.ExecuteReader();
                        while (SQLSDR.Read())
                        {
                            // Column 1 holds the key text. Underscores become dots so the key
                            // reads in the same form as the metadata names, e.g. "Doc_No_" becomes
                            // "Doc.No.".
                            string KeyValue = SQLSDR.GetString(1);
                           
                            itemExtTable.Keys.Add(new MetaTableKey() { Key = KeyValue.Replace("_", "."), isExtTable = true });
                        }
                        SQLSDR.Close();
                    }
                    catch (ArgumentException ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, SQL, ex.Message);
                        throw new BI4Exception("ERROR_304", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.addKeysExtTableMetaData.ArgumentException");
                    }
                    catch (InvalidOperationException ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, SQL, ex.Message);
                        throw new BI4Exception("ERROR_304", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.addKeysExtTableMetaData.InvalidOperationException");
                    }
                    catch (InvalidCastException ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, SQL, ex.Message);
                        throw new BI4Exception("ERROR_304", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.addKeysExtTableMetaData.InvalidCastException");
                    }
                    catch (SqlException ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, SQL, ex.Message);
                        throw new BI4Exception("ERROR_304", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.addKeysExtTableMetaData.SqlException");
                    }
                    catch (IOException ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, SQL, ex.Message);
                        throw new BI4Exception("ERROR_304", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.addKeysExtTableMetaData.IOException");
                    }
                    catch (Exception ex)
                    {
                        string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, SQL, ex.Message);
                        throw new BI4Exception("ERROR_304", errorMessage, ex.InnerException, "DynamicsDatabaseConnector.addKeysExtTableMetaData.Exception");
                    }
                }
            }
            catch (BI4Exception be)
            {
                throw be;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("{1}{0}{2}", Environment.NewLine, SQL, ex.Message);
                throw new BI4Exception("ERROR_304", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.addKeysExtTableMetaData");
            }
            return true;
        }
        /// <summary>
        /// Appends table IDs to the exclusion file unless they are already listed there. Existing
        /// lines that are blank or start with '#' are skipped; every other line must parse as an
        /// integer, and because only BI4Exception is caught here a parse error reaches the caller
        /// as is. Example: a file holding 18 and 27 with new IDs "27" and "50" appends only 50. IDs
        /// repeated within the new list are not collapsed.
        /// </summary>
        private void WriteErrorDSTableIdToFile(List<string> _NewTableId, string metaDataExcludeTableIdFileName)
        {
            try
            {

                // Each ID string must parse as an integer; a non-numeric entry throws
                // FormatException here.
                var NewTableID = new List<int>(_NewTableId.ToList().Select(l => int.Parse(l)).ToList());
                var FileID = new List<int>();
                var SaveID = new List<int>();
                // A missing file counts as an empty list, and the StreamWriter below creates it.
                if (File.Exists(metaDataExcludeTableIdFileName))
                {
                    using (StreamReader sr = new StreamReader(metaDataExcludeTableIdFileName))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (!string.IsNullOrWhiteSpace(line) && !line.StartsWith("#"))
                            {
                                FileID.Add(int.Parse(line));
                            }
                        }
                        sr.Close();
                    }
                }

                foreach (int tableID in NewTableID)
                {
                    if (!FileID.Contains(tableID))
                    {
                        SaveID.Add(tableID);
                    }
                }

                if (SaveID.Count > 0)
                {
                    using (StreamWriter sw = new StreamWriter(metaDataExcludeTableIdFileName, true))
                    {
                        foreach (var item in SaveID)
                        {
                            // The line break goes before each ID, so an existing last line without
                            // a trailing newline is not joined to the first new ID. A freshly
                            // created file therefore starts with an empty line, which the reader
                            // above skips.
                            sw.Write(Environment.NewLine);
                            sw.Write(item.ToString());
                        }
                        sw.Flush();
                        sw.Close();
                    }
                }
            }
            catch (BI4Exception be)
            {
                // Rewraps with the same code and message but a source tag naming this method.
                throw new BI4Exception(be.Code, be.Message4BI(), be.InnerException, "DynamicsDatabaseConnector.WriteErrorDSTableIdToFile");
            }
            return;
        }

        /// <summary>
        /// Convenience overload for standard tables: GUIDs and names are empty and parentTableID is
        /// 0. As a result, a runtime-deltas document never takes its own branch, and duplicate
        /// checks match entries whose ParentTableID is 0.
        /// </summary>
        public void addMetadataTableToCollection(string xmlNAVResult, int TableId, List<MetaTable> metaTables, string instancePath)
        {
            addMetadataTableToCollection(xmlNAVResult, TableId, metaTables, Guid.Empty, String.Empty, Guid.Empty, String.Empty, 0, instancePath);
        }
        /// <summary>
        /// Turns one metadata XML string into a MetaTable and adds it to metaTables; text that does
        /// not begin with '&lt;' is ignored and adds nothing. The kind of document decides the
        /// branch. Plain metadata is always added, and runtime deltas need a positive parent ID.
        /// Deltas and everything else are added only when no entry with the same ID and
        /// ParentTableID exists yet.
        /// </summary>
        public void addMetadataTableToCollection(string xmlNAVResult, int TableId, List<MetaTable> metaTables, Guid TableGUID, string NavAppObjMDObjectName, Guid IDNavApp, string NavAppTableName, int parentTableID, string instancePath)
        {
            if (xmlNAVResult.IndexOf("<") == 0)
            {
                bool isRuntime = false;
                bool isDeltas = false;
                bool isNormalMetadata = false;

                #region CheckInDs
                // Tags are searched case-insensitively anywhere in the text, in this order. The
                // trailing space matters: "<metadata " does not match inside "<MetadataDeltas ",
                // so each tag selects only its own kind.
                if (xmlNAVResult.ToLower().IndexOf("<Metadata ".ToLower()) > -1)
                {
                    isNormalMetadata = true;
                }
                else if (xmlNAVResult.ToLower().IndexOf("<MetadataRuntimeDeltas ".ToLower()) > -1)
                {
                    isRuntime = true;
                }
                else if (xmlNAVResult.ToLower().IndexOf("<MetadataDeltas ".ToLower()) > -1)
                {
                    isDeltas = true;
                }
                #endregion

                #region setupTextFile
                // The setup file is read again for every table. The flag is set only when the file
                // contains the exact text RemoveInvalidChars=true, compared case-sensitively.
                bool RemoveInvalidChars = false;
                if (File.Exists(Path.Combine(instancePath, "0 Setup\\MetaData\\MetadataSetup.txt")))
                    RemoveInvalidChars = File.ReadAllText(Path.Combine(instancePath, "0 Setup\\MetaData\\MetadataSetup.txt")).IndexOf("RemoveInvalidChars=true") > -1;
                #endregion

                // U+0001 is not a legal character in XML 1.0, so it is blanked before the
                // serializer sees the text.
                xmlNAVResult = xmlNAVResult.Replace('\u0001', ' ');

                if(RemoveInvalidChars)
                    xmlNAVResult = RemoveInvalidCharatersFromString(xmlNAVResult);

                // Plain metadata is added without a duplicate check, unlike the other branches.
                if (!String.IsNullOrEmpty(xmlNAVResult) & isNormalMetadata)
                {
                    metaTables.Add(StringXmlSerializer.DeserializeFromString<MetaTable>(xmlNAVResult, null, true)); 
                }
                else if (!String.IsNullOrEmpty(xmlNAVResult) & isRuntime && parentTableID > 0)
                {
                    //MetadataRuntimeDeltas
                    MetadataRuntimeDeltas _DeltaMetaTable = StringXmlSerializer.DeserializeFromString<RenveRex.Model.Dynamics.Nav.MetadataRuntimeDeltas>(xmlNAVResult, null, true);
                    // The runtime deltas take the row's table ID, overriding whatever the document
                    // held.
                    _DeltaMetaTable.ID = TableId;

                    // May be null when the parent table has not been added yet. It is passed to
                    // the mapper as is, so parents need to be read before their extensions.
                    var parentMeta = metaTables.Where(l => l.ID == parentTableID).FirstOrDefault();

                    // Entries are identified by the pair (ID, ParentTableID); a second document
                    // with the same pair is dropped.
                    if (!metaTables.Exists(l => l.ID == TableId & l.ParentTableID == parentTableID))
                    {
                        metaTables.Add(new RenveRex.Model.Dynamics.Nav.MetaTableMapper().getMetaTable(_DeltaMetaTable, TableGUID, NavAppObjMDObjectName, IDNavApp, NavAppTableName, parentTableID, parentMeta));
                    }
                }
                else if (!String.IsNullOrEmpty(xmlNAVResult))
                {
                    // Also reached by runtime-deltas text whose parentTableID is 0 or less, and by
                    // text with none of the three tags; both are read below as a standard
                    // MetaTable.
                    if (isDeltas)
                    {
                        // EXSTENSION TABLES 
                        MetadataDeltas _DeltaMetaTable = StringXmlSerializer.DeserializeFromString<RenveRex.Model.Dynamics.Nav.MetadataDeltas>(xmlNAVResult, null, true);
                        var parentMeta = metaTables.Where(l => l.ID == parentTableID).FirstOrDefault();

                        if (!metaTables.Exists(l => l.ID == TableId & l.ParentTableID == parentTableID))
                        {
                            // This sets the ID of the parent entry already in the list while the
                            // extension is mapped from it, and restores it afterwards. It throws
                            // when no parent with parentTableID is present.
                            int parentMetaID = parentMeta.ID;
                            parentMeta.ID = TableId;
                            metaTables.Add(new RenveRex.Model.Dynamics.Nav.MetaTableMapper().getMetaTableDeltas(_DeltaMetaTable, TableGUID, NavAppObjMDObjectName, IDNavApp, NavAppTableName, parentTableID, parentMeta));
                            parentMeta.ID = parentMetaID;
                        }
                    }
                    else
                    {
                        // STANDARD TABLES
                        var metaTable = StringXmlSerializer.DeserializeFromString<MetaTable>(xmlNAVResult, null, true);

                        // Same (ID, ParentTableID) duplicate rule as the delta branches.
                        if (!metaTables.Exists(l => l.ID == TableId & l.ParentTableID == parentTableID))
                        {
                            metaTables.Add(metaTable);
                        }
                    }
                }
                else
                {
                    metaTables.Add(new MetaTable() { ID = TableId });
                }
            }
        }
        /// <summary>
        /// Cloud path: asks the remote service to run its initial install for this data source. It
        /// then downloads one metadata XML document from Azure blob storage and adds each table
        /// element through addMetadataTableToCollection.
        /// </summary>
        public List<MetaTable> ReadDSMetaDataBC(bool isExtension, List<int> ExcludeTblId, List<string> ExcludeTblExt, DatabaseDataSource ds, string instancePath, ILoggerService logger)
        {
            Guid TableGUID = new Guid();
            Guid IDNavApp = new Guid();
            string NavAppObjMDObjectName = String.Empty;
            string NavAppTableName = String.Empty;
            int TableId = -1;
            List<MetaTable> metaTables = new List<MetaTable>();
            string SQLString = String.Empty;
            string XMLMetadataString = String.Empty;
            try
            {
                // The endpoint is built from the tenant ID and environment name held in ds.ADF.
                string initialInstallUrl = "https://api.businesscentral.dynamics.com/v2.0/" + ds.ADF.BCTenantId + "/" + ds.ADF.BCEnviromentName + "/ODataV4/BI4WxAzureBlobStorageMetadata_BI4InitialInstallWithID";
                // Task.Result blocks until the helper finishes. A failure inside it arrives
                // wrapped in AggregateException, which falls to the general handler and becomes
                // ERROR_272. A non-empty returned text is treated as an error message.
                string initialInstallError = DbScripts.StartInitialInstallHelper(initialInstallUrl, ds.ADF, ds.CloudDataSourceID).Result;
                if (!string.IsNullOrEmpty(initialInstallError))
                    throw new BI4Exception("ERROR_CLOUD_1", initialInstallError, null, "");

                string ADFAccountName = ds.ADF.ADFAccountName;
                string ADFBlobKey = ds.ADF.ADFBlobKey;
                string ADFContainerName = ds.ADF.ADFContainerName;
                // The account name and key from the data source form a standard storage connection
                // string. The endpoint suffix is fixed, so only accounts under core.windows.net
                // are reached.
                string connectionString = String.Format("DefaultEndpointsProtocol=https;AccountName={0};AccountKey={1};EndpointSuffix=core.windows.net", ADFAccountName, ADFBlobKey);

                // The blob path is fixed per cloud data source:
                // RenveRex/<CloudDataSourceID>/Metadata/Metadata.xml in the configured container.
                string sBlobNameMetadata = "RenveRex/" + ds.CloudDataSourceID.ToString() + "/Metadata/Metadata.xml";

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(connectionString);
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference(ADFContainerName);
                CloudBlockBlob blobMetadata = container.GetBlockBlobReference(sBlobNameMetadata);

                // The whole document is read into memory as one string before parsing.
                XMLMetadataString = blobMetadata.DownloadText();
                List<string> tableNames = new List<string>();

                XDocument metadataXDoc = XDocument.Parse(XMLMetadataString, LoadOptions.None);
                // Matches elements named exactly RenveRex at any depth, with no namespace.
                IEnumerable<XElement> bi4MetadataElement = metadataXDoc.Descendants("RenveRex");

                // Every child element of each "RenveRex" element is one table. Guid.Parse and the
                // int cast throw if an attribute is missing or malformed, and those errors are
                // wrapped as ERROR_272.
                foreach (XElement el in bi4MetadataElement.Elements())
                {
                    TableGUID = Guid.Parse(el.Attribute("NAVAppID").Value);
                    IDNavApp = Guid.Parse(el.Attribute("SourceAppId").Value);
                    NavAppObjMDObjectName = (string)el.Attribute("Name");
                    NavAppTableName = (string)el.Attribute("BcAppName");
                    TableId = (int)el.Attribute("ID");
                    // Each cloud table is its own parent, so the duplicate key is (ID, ID). A
                    // runtime-deltas element passes the positive-parent check whenever its ID is
                    // positive.
                    int parentTableID = TableId;
                    addMetadataTableToCollection(el.ToString(), TableId, metaTables, TableGUID, NavAppObjMDObjectName, IDNavApp, NavAppTableName, parentTableID, instancePath);
                }
            }
            catch (ArgumentException ex)
            {
                string errorMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.ArgumentException");
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.InvalidOperationException");
            }
            catch (InvalidCastException ex)
            {
                string errorMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.InvalidCastException");
            }
            catch (IOException ex)
            {
                string errorMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.IOException");
            }
            catch (BI4Exception be)
            {
                throw be;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("{1}{0}TableID:'{2}'{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);

                if (ex.InnerException != null && ex.InnerException.Message == "There is an error in XML document (1, 1).")
                {
                    throw new BI4Exception("ERROR_274", errorMessage, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.Exception");
                }
                else
                {
                    throw new BI4Exception("ERROR_272", errorMessage, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.Exception");
                }
            }
            return metaTables;
        }
        /// <summary>
        /// The included (non-key) columns of the source database's indexes, by table and index. AX names
        /// an index I_ + table ID (three digits at least) + index name; IndexName drops the I_ prefix, the
        /// form DSMetaData.updateMetaDataIndexes matches against table ID + metadata index name.
        /// </summary>
        public List<DSIndexes> GetIndexesIncColOnDS()
        {
            var indexes = new List<DSIndexes>();
            // Rows cover every table in the connected database, one per included column, so an
            // index with three included columns yields three rows sharing IndexID. The brackets in
            // 'I[_]%' make the underscore literal, since a bare _ in LIKE matches any character;
            // SUBSTRING from position 3 then drops the two-character prefix.
            using (SqlCommand command = CreateSqlCommand(
                "SELECT t.[name] AS TableName, CASE WHEN i.[name] LIKE 'I[_]%' THEN SUBSTRING(i.[name], 3, LEN(i.[name])) ELSE i.[name] END AS IndexName, i.[index_id] AS IndexID, ic.[column_id] AS ColumnId, c.[name] AS ColumnName " +
                "FROM sys.indexes i INNER JOIN sys.tables t ON t.[object_id] = i.[object_id] " +
                "INNER JOIN sys.index_columns ic ON ic.[object_id] = i.[object_id] AND ic.[index_id] = i.[index_id] AND ic.[is_included_column] = 1 " +
                "INNER JOIN sys.columns c ON c.[object_id] = ic.[object_id] AND c.[column_id] = ic.[column_id]"))
            using (SqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    indexes.Add(new DSIndexes { TableName = reader.GetString(0), IndexName = reader.GetString(1), IndexID = reader.GetInt32(2), ColumnId = reader.GetInt32(3), ColumnName = reader.GetString(4) });
            return indexes;
        }

        /// <summary>
        /// Reads every enum definition from the source. Each row's column 0 blob must carry the
        /// compressed prefix; rows whose blob is NULL, empty or not prefixed are skipped without
        /// error. Nothing here is wrapped, so failures surface as raised, and inside ReadDSMetaData
        /// they are mapped by its handlers.
        /// </summary>
        public List<EnumList> GetEnums()
        {
            List <EnumList> enums = new List<EnumList>();
            var SQLQueryEnum = DatabaseSqlScripts.queryGetEnum(this.DataSource);
            string MetaData = string.Empty;
            string SQLString = "";
            int TableId = -1;

            using (SqlCommand SQLCommandEnum = CreateSqlCommand(SQLQueryEnum))
            {
                SqlDataReader SQLsdrEnum = SQLCommandEnum.ExecuteReader();

                while (SQLsdrEnum.Read())
                {

                    System.IO.MemoryStream ResultStreamEnum = new System.IO.MemoryStream();
                    SQLString = SQLsdrEnum.GetString(1);
                    TableId = SQLsdrEnum.GetInt32(2);

                    // decompress is true, so only blobs starting with BlobMagic are read.
                    if (GetDecompressedStream(SQLsdrEnum, true, ref ResultStreamEnum) == 1)
                    {
                        // The stream was just written to; it must be rewound or ReadToEnd returns
                        // nothing.
                        ResultStreamEnum.Position = 0;
                        System.IO.StreamReader sr = new System.IO.StreamReader(ResultStreamEnum);
                        MetaData = sr.ReadToEnd();

                        addEnumToCollection(MetaData, enums);
                    }
                }
                SQLsdrEnum.Close();
            }
            return enums;
        }

        /// <summary>
        /// Builds one EnumList from enum XML. The root supplies ID and Name, and each grandchild
        /// element is one value. A value's Name attribute joins OptionString, and its text holds
        /// key=value pairs separated by ';'. Captions are grouped per key across all values.
        /// Example: values A with text "X=Alpha;Y=Alfa" and B with "X=Beta" give OptionString "A,B"
        /// and OptionCaptionML "X=Alpha,Beta;Y=Alfa".
        /// </summary>
        public void addEnumToCollection(string xmlEnum , List<EnumList> enums)
        {
          
            int enumID;
            string OptionCaptionlML = string.Empty;
            string OptionString = string.Empty;
            string eltotlemento = string.Empty;

            
            XElement edit = XElement.Parse(xmlEnum);
             enumID = int.Parse(edit.Attribute("ID").Value);
            OptionCaptionlML = edit.Attribute("Name").Value;

            // Elements().Nodes() yields the children of each child element. The foreach casts them
            // to XElement, so a text or comment node at that level throws InvalidCastException.
            IEnumerable<XNode> nodes = edit.Elements().Nodes().Select(el => el);
            System.Collections.Generic.Dictionary<string, List< string>> DictOptionCaption = new Dictionary<string, List< string>>();

            foreach (XElement xmNode in nodes)
            {
                string[] pairValue = xmNode.Value.Split(';');
                string eltotlelemento = xmNode.Attribute("Name").Value ;

                foreach (string pairValueString in pairValue)
                {
                    string[] pair = pairValueString.Split('=');
                    // Pieces without '=' are dropped. Only the text between the first and second
                    // '=' is kept, so "X=a=b" records "a".
                    if (pair.Count() > 1)
                    {
                        string key = pair[0];
                        string value = pair[1];
                        if (!DictOptionCaption.ContainsKey(key))
                        {
                            DictOptionCaption.Add(key, new List<string>());
                        }

                        // A key missing from some values gets a shorter list, so caption positions
                        // then no longer line up with the names in OptionString.
                        DictOptionCaption[key].Add(value);
                    }
                }

                // Prepending and then trimming the comma avoids a leading separator: after A and B
                // the text is "A,B".
                eltotlemento = eltotlemento + "," + eltotlelemento;
                eltotlemento = eltotlemento.TrimStart(',');
            }


            // Keys come out in the dictionary's enumeration order, each as key=captions, joined by
            // ';' with the leading separator trimmed.
            foreach (var _DictOptionCaption in DictOptionCaption)
            {
                string key = _DictOptionCaption.Key;
                string value = string.Join(",", _DictOptionCaption.Value.ToArray());
                string test = key + "=" + value;
                OptionString = OptionString + ";" + test;
                OptionString = OptionString.TrimStart(';');
            }

            // Added without checking for an existing ID; ReadDSMetaData's lookup takes the first
            // match.
            enums.Add(new EnumList() { ID = enumID, Name = OptionCaptionlML, OptionCaptionML = OptionString, OptionString = eltotlemento });

        }
        /// <summary>
        /// SQL path of the metadata read, unless the data source is a cloud source. Queries run in
        /// list order, and each row's blob is read twice, first compressed and then raw. The
        /// resulting text is added through addMetadataTableToCollection, and extension tables are
        /// renamed after all queries have run.
        /// </summary>
        public List<MetaTable> ReadDSMetaData(bool isExtension, List<int> ExcludeTblId, List<string> ExcludeTblExt,  string instancePath, ILoggerService logger)
        {
            int TableId = -1;
            List<MetaTable> metaTables = new List<MetaTable>();
            List<EnumList> enums = new List<EnumList>();
            Guid TableGUID = new Guid();
            string MetaData = String.Empty;
            string SQLString = "";
            try
            {
                if (DataSource.IsCloudSource)
                {
                    metaTables = ReadDSMetaDataBC(isExtension, ExcludeTblId, ExcludeTblExt, DataSource, instancePath, logger);
                }
                else
                {
                    var queryList = new List<string>();
                    // The version must equal one of these values exactly: 15 or 25 count as
                    // isBCVersion, while 14, 26 or 15.5 do not and get the standard-table query.
                    bool isBCVersion = new List<double> { 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25 }.Contains(DataSource.DataSorceVersionDouble);

                    if (!isBCVersion)
                    {
                        queryList.Add(getSQLQueryStandardTables(ExcludeTblId));
                    }
                    // The extension query is appended after the standard one, so parent tables are
                    // already in metaTables when their extensions are mapped. Enums are loaded
                    // only from version 16, matching the caption copy below.
                    if (isExtension)
                    {
                        // TableMetadataTypeExtended
                        int type = 15;
                        if (DataSource.DataSorceVersionDouble >= 16)
                        {
                            enums = GetEnums();
                        }
                        queryList.Add(getSQLQueryExtensionTables(ExcludeTblExt, type));
                    }

                    foreach (var sQuery in queryList)
                    {
                        SQLString = sQuery;
                        string NavAppObjMDObjectName = String.Empty;
                        Guid IDNavApp = new Guid();
                        string NavAppTableName = String.Empty;
                        int parentTableID = -1;

                        using (SqlCommand SQLCommand = CreateSqlCommand(SQLString))
                        {
                            SqlDataReader SQLsdr = SQLCommand.ExecuteReader();
                            while (SQLsdr.Read())
                            {
                                MemoryStream ResultStream = new MemoryStream();
                                // Only the first query of a run that is not isBCVersion is the
                                // standard one, with the table ID in column 1. Every other query
                                // returns GUID, object name, app ID, app name, table type and
                                // table ID in columns 1 to 6.
                                if (!isBCVersion && queryList.IndexOf(sQuery) == 0)
                                {
                                    TableId = SQLsdr.GetInt32(1);
                                }
                                else
                                {
                                    TableGUID = SQLsdr.GetGuid(1);
                                    NavAppObjMDObjectName = SQLsdr.GetString(2);
                                    IDNavApp = SQLsdr.GetGuid(3);
                                    NavAppTableName = SQLsdr.GetString(4);
                                    string tableType = SQLsdr.GetString(5);
                                    // A "normal" type makes the table its own parent. Any other
                                    // type text is read as the parent table number, e.g. "18"
                                    // gives parentTableID 18 for table 50000. Text that is not a
                                    // number throws FormatException, reported as ERROR_272.
                                    if (!string.IsNullOrEmpty(tableType) && tableType.ToLower() == "normal")
                                    {
                                        parentTableID = SQLsdr.GetInt32(6);
                                    }
                                    else
                                    {
                                        parentTableID = Convert.ToInt32(tableType);
                                    }
                                    TableId = SQLsdr.GetInt32(6);
                                }

                                // Pass 0 asks for decompression and succeeds only for prefixed
                                // blobs; pass 1 copies the raw bytes. A compressed blob is added
                                // from pass 0, and its raw text in pass 1 is dropped by
                                // addMetadataTableToCollection if it does not start with '<'. An
                                // uncompressed XML blob fails pass 0 and is added from pass 1. A
                                // NULL or empty blob returns 0 both times and ends as a MetaTable
                                // with only its ID.
                                for (int pass = 0; pass < 2; pass++)
                                {
                                    if (pass == 1)
                                    {
                                        // A fresh stream keeps pass 1 from appending its bytes
                                        // after the text of pass 0.
                                        ResultStream = new MemoryStream();
                                        MetaData = String.Empty;
                                    }

                                    if (GetDecompressedStream(SQLsdr, pass == 0, ref ResultStream) == 1)
                                    {
                                        ResultStream.Position = 0;
                                        StreamReader sr = new StreamReader(ResultStream);
                                        MetaData = sr.ReadToEnd();
                                        // These control characters are not legal in XML 1.0 and
                                        // are blanked before deserialization.
                                        MetaData = MetaData.Replace('\u0002', ' ');
                                        MetaData = MetaData.Replace('\u0014', ' ');
                                        MetaData = MetaData.Replace('\u000F', ' ');

                                        addMetadataTableToCollection(MetaData, TableId, metaTables, TableGUID, NavAppObjMDObjectName, IDNavApp, NavAppTableName, parentTableID, instancePath);

                                        if (DataSource.DataSorceVersionDouble >= 16)
                                        {
                                            // Find returns the first entry with this ID. Fields
                                            // with EnumTypeId 0 are skipped, and enum fields
                                            // without a matching EnumList keep their captions.
                                            var metaTable = metaTables.Find(x => x.ID == TableId);
                                            if (metaTable != null)
                                            {
                                                foreach (var enumField in metaTable.Fields.FindAll(x => x.EnumTypeId != 0))
                                                {
                                                    var enumItem = enums.Find(m => m.ID == enumField.EnumTypeId);
                                                    if (enumItem != null)
                                                    {
                                                        enumField.OptionCaptionML = enumItem.OptionCaptionML;
                                                        enumField.OptionString = enumItem.OptionString;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (pass > 0)
                                    {
                                        metaTables.Add(new MetaTable() { ID = TableId });
                                    }
                                }
                            }
                            SQLsdr.Close();
                        }
                    }
                }
                // Runs for cloud and SQL reads alike. Below version 23 an extension takes its
                // parent's name plus its NameStage, e.g. parent "Customer" and NameStage "Ext"
                // give "Customer_Ext". The parent must be in the list; otherwise the lookup
                // returns null and the read fails with ERROR_272.
                foreach (var _extensionTables in metaTables.FindAll(x => x.IsExtensionTable == true))
                { 
                    if (DataSource.DataSorceVersionDouble < 23) {
                        _extensionTables.Name = metaTables.Where(x => x.ID == _extensionTables.ParentTableID).FirstOrDefault().Name + "_" + _extensionTables.NameStage;
                        _extensionTables.SetNameStage(metaTables.Where(x => x.ID == _extensionTables.ParentTableID).FirstOrDefault().Name + "_" + _extensionTables.NameStage);
                    }
                    else
                    {
                       
                        // From version 23 the extension takes the parent's name unchanged and each
                        // field gets '$' plus its SourceAppId appended. An extension whose parent
                        // is missing keeps its name and fields as they were.
                        var metaDataForEHT = metaTables.Where(x => x.ID == _extensionTables.ParentTableID).FirstOrDefault();

                        if (metaDataForEHT != null)
                        {
                            _extensionTables.Name = metaTables.Where(x => x.ID == _extensionTables.ParentTableID).FirstOrDefault().Name;
                            _extensionTables.SetNameStage(metaTables.Where(x => x.ID == _extensionTables.ParentTableID).FirstOrDefault().Name);
                            foreach (var _fields in _extensionTables.Fields)
                            {
                                _fields.Name = _fields.Name + "$" + _fields.SourceAppId;
                            }
                        }
                  }
                }
            }
    
            catch (ArgumentException ex)
            {
                string errorMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.ArgumentException");
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.InvalidOperationException");
            }
            catch (InvalidCastException ex)
            {
                string errorMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.InvalidCastException");
            }
            catch (SqlException ex)
            {
                string errorMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.SqlException");
            }
            catch (IOException ex)
            {
                string errorMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);
                throw new BI4Exception("ERROR_272", ex.Message, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.IOException");
            }
            catch (BI4Exception be)
            {
                throw be;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("{1}{0}TableID:'{2}'{0}{3}", Environment.NewLine, SQLString, TableId.ToString(), ex.Message);

                if (ex.InnerException != null && ex.InnerException.Message == "There is an error in XML document (1, 1).")
                {
                    throw new BI4Exception("ERROR_274", errorMessage, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.Exception");
                }
                else
                {
                    throw new BI4Exception("ERROR_272", errorMessage, ex.InnerException, "DynamicsDatabaseConnector.ReadDSMetaData.Exception");

                }
            }
            // Checked outside the try, so an empty read for version 6 reaches the caller as a
            // plain Exception rather than a BI4Exception; other versions may return an empty list.
            if (!metaTables.Any() && DataSource.DataSorceVersionDouble == 6)
            {
                throw new Exception("Metadata is empty");
            }
            return metaTables;
        }
        /// <summary>
        /// Replaces every character matched by the negated class with one space, so the length of
        /// the text does not change. If the regex throws, the input is returned unchanged.
        /// </summary>
        private string RemoveInvalidCharatersFromString(string content)
        {
            var returnvalue = content;
            try
            {
                string invalidChar = @"[^\x00 -\x7F]";
                returnvalue = (string)Regex.Replace(content, invalidChar, " ", RegexOptions.Compiled);
            }
            catch (Exception e)
            {
            }
            finally
            {
            }
            return returnvalue;
        }
        /// <summary>
        /// Builds the standard-table query. An empty exclusion list gives the metadata query for
        /// DatabaseNameApp, or DatabaseName when that is empty. Otherwise the IDs are joined with
        /// commas, e.g. 18 and 27 give "18,27", and passed to queryGetStandardTables without a
        /// database name. A null list ends as ERROR_305.
        /// </summary>
        private string getSQLQueryStandardTables(List<int> ExcludeTblId)
        {
            string excludedTables = string.Empty;
            try
            {
                if (ExcludeTblId == null)
                {
                    throw new ArgumentNullException(string.Format("Some errors occured while Method received a null argument {0}!", "ExcludeTblId"), MethodBase.GetCurrentMethod().Name);
                }
                if (ExcludeTblId.Count == 0)
                    return DatabaseSqlScripts.queryGetStandardTablesMetaData(string.IsNullOrEmpty(DataSource.DatabaseNameApp) ? DataSource.DatabaseName : DataSource.DatabaseNameApp, DataSource.DataSorceVersionDouble);

                StringBuilder sb = new StringBuilder();
                int i = 1;
                int count = ExcludeTblId.Count;
                foreach (int tableId in ExcludeTblId)
                {
                    sb.Append(tableId.ToString());
                    if (i < count)
                    {
                        sb.Append(",");
                    }
                    i++;
                    // Updated inside the loop so the error message below can show the IDs joined
                    // so far.
                    excludedTables = sb.ToString();
                }
                return DatabaseSqlScripts.queryGetStandardTables(sb.ToString(), DataSource.DataSorceVersionDouble);
            }
            catch (Exception ex)
            {
                string message = string.Format("{0}{2}{1}", ex.Message, excludedTables, Environment.NewLine);
                throw new BI4Exception("ERROR_305", message, ex.InnerException, "DynamicsDatabaseConnector.getSQLQueryStandardTables");
            }
        }
        /// <summary>
        /// Builds the extension-table query. type reaches the script only when the exclusion list
        /// is empty. Otherwise each extension is quoted and escaped, e.g. "A" and "O'B" give
        /// 'A','O''B', and queryGetExtTablesWithExcluded is used instead.
        /// </summary>
        private string getSQLQueryExtensionTables(List<string> ExcludeTblExt, int type = 15)
        {
            string excludedTables = string.Empty;
            try
            {
                if (ExcludeTblExt == null)
                {
                    throw new ArgumentNullException(string.Format("Some errors occured while Method received a null argument {0}!", "ExcludeTblExt"), MethodBase.GetCurrentMethod().Name);
                }
                if (ExcludeTblExt.Count == 0)
                    return DatabaseSqlScripts.queryGetExtTables(string.IsNullOrEmpty(DataSource.DatabaseNameApp) ? DataSource.DatabaseName : DataSource.DatabaseNameApp, DataSource.DataSorceVersionDouble, type);

                StringBuilder sb = new StringBuilder();
                int i = 1;
                int count = ExcludeTblExt.Count;
                foreach (string extension in ExcludeTblExt)
                {
                    sb.Append(string.Format("'{0}'", EscapeSqlLiteral(extension)));
                    if (i < count)
                    {
                        sb.Append(",");
                    }
                    i++;
                }
                return DatabaseSqlScripts.queryGetExtTablesWithExcluded(string.IsNullOrEmpty(DataSource.DatabaseNameApp) ? DataSource.DatabaseName : DataSource.DatabaseNameApp, sb.ToString());
            }
            catch (Exception ex)
            {
                string message = string.Format("{0}{2}{1}", ex.Message, excludedTables, Environment.NewLine);
                throw new BI4Exception("ERROR_305", message, ex.InnerException, "DynamicsDatabaseConnector.getSQLQueryExtensionTables");
            }
        }
        /// <summary>
        /// Doubles each single quote for use inside a T-SQL string literal, e.g. "O'B" becomes
        /// "O''B"; null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        private MetaTable DeserializeMetaData(string xmlNAVResult)
        {
            MetaTable metaTable = null;
            try
            {
                metaTable = new MetaTable();
                XmlSerializer SerializerObj = new XmlSerializer(metaTable.GetType());
                System.IO.StringReader rdr = new System.IO.StringReader(xmlNAVResult);
                XmlSerializer serializer = new XmlSerializer(typeof(MetaTable));
                return StringXmlSerializer.DeserializeFromString<MetaTable>(xmlNAVResult, null, false);
            }
            catch (Exception e)
            {
                if (e.Message == "Can not deserialize object type RenveRex.Model.Nav.MetaTable!" && e.InnerException != null && e.InnerException.Message == "There is an error in XML document (1, 1).")
                {
                    
                    string message = string.Format("{1}{0}MetaData compression. Change DS table name 'Object Metadata' Compressed to No. {0}MetaData as XML:{0}{2}", Environment.NewLine, e.Message, xmlNAVResult);
                    throw new BI4Exception("ERROR_274", message, e.InnerException, "DynamicsDatabaseConnector.DeserializeMetaData");
                }
                else
                {
                    string message = string.Format("{1}{0}{2}", Environment.NewLine, xmlNAVResult, e.Message);
                    throw new BI4Exception("ERROR_274_1", message, e.InnerException, "DynamicsDatabaseConnector.DeserializeMetaData");
                }
            }
        }
        /// <summary>
        /// Same pattern for runtime-deltas documents: ERROR_274_0 when the helper's message matches
        /// the given text exactly, otherwise ERROR_274_1 with the XML and the error text.
        /// </summary>
        private MetadataRuntimeDeltas DeserializeMetaDataExt(string xmlNAVResult)
        {
            MetadataRuntimeDeltas _metaTable = null;
            try
            {
                _metaTable = new MetadataRuntimeDeltas();
                XmlSerializer SerializerObj = new XmlSerializer(_metaTable.GetType());
                System.IO.StringReader rdr = new System.IO.StringReader(xmlNAVResult);
                XmlSerializer serializer = new XmlSerializer(typeof(MetadataRuntimeDeltas));
                return StringXmlSerializer.DeserializeFromString<MetadataRuntimeDeltas>(xmlNAVResult, null, false);
            }
            catch (Exception e)
            {
                if (e.Message == "Can not deserialize object type RenveRex.Model.Nav.MetaTable!")
                {
                    string message = string.Format("{1}{0}MetaData compression. Change DS table name 'NAV App Object Metadata' Compressed to No. {0}MetaData as XML:{0}{2}", Environment.NewLine, e.Message, xmlNAVResult);
                    throw new BI4Exception("ERROR_274_0", message, e.InnerException, "DynamicsDatabaseConnector.DeserializeMetaDataExt");
                }
                else
                {
                    string message = string.Format("{1}{0}{2}", Environment.NewLine, xmlNAVResult, e.Message);
                    throw new BI4Exception("ERROR_274_1", message, e.InnerException, "DynamicsDatabaseConnector.DeserializeMetaDataExt");
                }
            }
        }
        /// <summary>
        /// First company of a HasValue run. Results carried over from an earlier run, if any,
        /// become INSERT statements that seed #TempHasValue before the first-part script scans this
        /// company's tables. UpdateHasValue then replaces the list with the script's output.
        /// </summary>
        public bool BI4MetaDataUpdateHasValue_FirstCompany(List<BI4MetaData> bi4MetaData, List<RenveRex.Model.Nav.MetaTable> DSMetaData, string maxRecords, string _DSDbName, string _compName, string _PCName, bool isLastCompany, List<DSMetaDataHasValueResult> lNAVColumnHasValue)
        {
            try
            {
                var _excludedTablCol = (lNAVColumnHasValue.Count > 0) ? SQLStringFillExcludeTmpTablesCol(lNAVColumnHasValue) : "";
                string NAVSQLQuery = SQLStringGetHasValue_1Part(maxRecords, _DSDbName, _compName, _PCName, _excludedTablCol);
                return UpdateHasValue(bi4MetaData, NAVSQLQuery, isLastCompany, _compName, lNAVColumnHasValue);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_273", ex.Message4BI(), ex, "DataSourceDatabaseConnector.BI4MetaDataUpdateHasValue_FirstCompany");
            }
        }
        private string SQLStringFillExcludeTmpTablesCol(List<DSMetaDataHasValueResult> lNAVColumnHasValue)
        {
           var sb = new StringBuilder();
           foreach (var item in lNAVColumnHasValue)
            {
                sb.Append("INSERT INTO #TempHasValue SELECT ");
                sb.Append( "''");
                sb.Append( EscapeSqlLiteral(EscapeSqlLiteral(item.TableSchema)));
                sb.Append( "'',");
                sb.Append( "''");
                sb.Append( EscapeSqlLiteral(EscapeSqlLiteral(item.TableName)));
                sb.Append( "'',");
                sb.Append( "''");
                sb.Append(  EscapeSqlLiteral(EscapeSqlLiteral(item.ColumnName.Replace(".","_"))));
                sb.Append( "'',");
                sb.Append( "");
                // NotNullCnt is a number and goes in unquoted.
                sb.Append(  item.NotNullCnt);
                sb.Append( ",''");
                sb.Append(EscapeSqlLiteral(EscapeSqlLiteral(item.DataType)));
                sb.Append("'' ");
            }
            return sb.ToString();
        }
       
        /// <summary>
        /// Later companies: the carried results seed #TempHasValue, and the next-part script
        /// re-checks only the columns still marked empty. A column therefore stays listed until
        /// some checked company shows values in it; tables that are empty or over the row limit are
        /// not re-checked and keep their rows.
        /// </summary>
        public bool BI4MetaDataUpdateHasValue_NextCompany(List<BI4MetaData> bi4MetaData, List<RenveRex.Model.Nav.MetaTable> DSMetaData, string maxRecords, string _DSDbName, string _compName, string _PCName, bool isLastCompany, List<DSMetaDataHasValueResult> lNAVColumnHasValue)
        {
           

            try
            {
                var _excludedTablCol = (lNAVColumnHasValue.Count > 0) ? SQLStringFillExcludeTmpTablesCol(lNAVColumnHasValue) : string.Empty;
                string NAVSQLQuery = SQLStringGetHasValue_NextPart(maxRecords, _DSDbName, _compName, _PCName, _excludedTablCol);
                return UpdateHasValue(bi4MetaData, NAVSQLQuery, isLastCompany, _compName, lNAVColumnHasValue);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_273", ex.Message4BI(), ex, "DataSourceDatabaseConnector.BI4MetaDataUpdateHasValue_NextCompany");
            }
        }
        /// <summary>
        /// The reader rows replace the contents of the shared list passed in by the caller. That list is how
        /// results are carried from one company to the next.
        /// </summary>
        private bool UpdateHasValue(List<BI4MetaData> bi4MetaData, string NAVSQLQuery, bool isLastCompany, string CompanyName, List<DSMetaDataHasValueResult> lNAVColumnHasValue)
        {
            try
            {
                SqlDataReader sdr;
                using (SqlCommand SQLCommand = CreateSqlCommand(NAVSQLQuery))
                {
                    try
                    {
                        sdr = SQLCommand.ExecuteReader();
                        // Cleared only after the query has started, so a failing query leaves the
                        // previous company's results in place.
                        lNAVColumnHasValue.Clear();
                        while (sdr.Read())
                        {
                                // Underscores are mapped back: in table names to '/', in column
                                // names to '.', e.g. "No_" becomes "No.".
                                lNAVColumnHasValue.Add(new DSMetaDataHasValueResult()
                                {
                                    CompanyID = CompanyName,
                                    TableSchema = sdr.GetString(0),
                                    TableName = sdr.GetString(1).Replace("_", "/"),
                                    ColumnName = sdr.GetString(2).Replace("_", "."),
                                    NotNullCnt = sdr.GetInt64(3),
                                    DataType = sdr.GetString(4)
                                });
                        }
                        sdr.Close();
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                // Flags change only on the last company, and only for profile 1 rows: a field
                // matched by table and column with NotNullCnt 0 gets HasValue 0. The
                // BOOLEAN/OPTION check runs inside the same loop, so those fields end with
                // HasValue 1 whenever the list has any row, even after matching with a count of 0.
                // With an empty list no flag changes.
                if (isLastCompany)
                {
                    foreach (var li in bi4MetaData.Where(l => l.Profile == 1))
                    {
                        foreach (var cItem in lNAVColumnHasValue)
                        {
                            if (li.TableName == cItem.TableName)
                            {
                                if (li.FieldName == cItem.ColumnName)
                                {
                                    if (cItem.NotNullCnt == 0)
                                    {
                                        li.HasValue = 0;
                                    }
                                }
                            }
                            if (li.FieldType != null)
                            {
                                if (li.FieldType.ToUpper() == "BOOLEAN" || li.FieldType.ToUpper() == "OPTION")
                                {
                                    li.HasValue = 1;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_273", ex.Message4BI(), ex, "DataSourceDatabaseConnector.UpdateHasValue");
            }
            return true;
        }
        /// <summary>
        /// Builds the first-company script. {0} is the row limit, {1} the escaped company name, {2}
        /// the database name used inside brackets, and {4} the seed statements. Company tables with
        /// no rows, or more rows than the limit, are skipped. Columns of the other tables with at
        /// most one '$' are measured by distinct count, and numeric or text columns with fewer than
        /// two distinct values are then tested on their first value. Table names are cut to the
        /// part after the company prefix, e.g. "C1$Customer" becomes "Customer".
        /// </summary>
        private static string SQLStringGetHasValue_1Part(string _maxRecords, string _dsDBName, string _companyName, string _PcName, string _excludedTablCol)
        {
            StringBuilder sSQLBUilder = new StringBuilder();
            string sql = String.Format(@"USE [{2}] 
DECLARE @EmptyTable TABLE (TableSchema nvarchar(256), TableName nvarchar(256));
DECLARE @sql nvarchar(max);
DECLARE @tableSchema nvarchar(256);
DECLARE @tableName nvarchar(256);
DECLARE @columnName sysname;
DECLARE @cntChar nvarchar(256);
DECLARE @cnt bigint;
DECLARE @DataType varchar (255);
DECLARE @RecordHasValue0Exist bit=0;
DECLARE @tmpTableName varchar (256);
DECLARE @CharPosition int;
DECLARE @companyName varchar(255)='{1}';
DECLARE @TABLE_CATALOG varchar(255)='{2}';

IF OBJECT_ID('tempdb..#TempHasValue') IS NOT NULL 
BEGIN
DROP TABLE #TempHasValue
END

CREATE TABLE #TempHasValue (TableSchema nvarchar(256),TableName nvarchar(256),ColumnName nvarchar(256),NotNullCnt bigint, DataType varchar(255));

SET @sql= '{4}'
IF @sql<>''
EXEC sp_executesql @sql

DECLARE EmptyTablesCursor CURSOR FOR 

SELECT TABLE_SCHEMA, TABLE_NAME
FROM [{2}].[INFORMATION_SCHEMA].[TABLES]
WHERE (TABLE_NAME like @companyName+'$%' ) and (TABLE_NAME <>'NAV metadata BI4') and TABLE_CATALOG=@TABLE_CATALOG AND [TABLE_TYPE]='BASE TABLE'

OPEN EmptyTablesCursor;
FETCH NEXT FROM EmptyTablesCursor INTO @tableSchema, @tableName;
WHILE @@FETCH_STATUS = 0

BEGIN
	SET @sql= 'SELECT @cnt=COUNT(*) FROM [{2}].['+@tableSchema+'].['+@tableName+']'

	EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
	IF	@cnt=0 OR @cnt>{0}
		INSERT INTO @EmptyTable SELECT  @tableSchema, @tableName;
	FETCH NEXT FROM EmptyTablesCursor INTO @tableSchema, @tableName;
END
CLOSE EmptyTablesCursor;
DEALLOCATE EmptyTablesCursor;

DECLARE columnCursor CURSOR FOR
SELECT TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, DATA_TYPE
FROM [{2}].[INFORMATION_SCHEMA].[COLUMNS]
WHERE
(TABLE_NAME LIKE @companyName+'$%' OR TABLE_NAME NOT LIKE '%$%') 
AND (TABLE_NAME <>'NAV metadata BI4')
AND TABLE_CATALOG=@TABLE_CATALOG
AND TABLE_NAME NOT IN (SELECT TableName COLLATE DATABASE_DEFAULT FROM @EmptyTable )
AND TABLE_NAME IN (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES t WHERE t.[TABLE_TYPE]='BASE TABLE' )

OPEN columnCursor;
FETCH NEXT FROM columnCursor INTO @tableSchema, @tableName, @columnName,@DataType;
WHILE @@FETCH_STATUS = 0
BEGIN
SET @CharPosition=(select LEN(@tableName) - LEN(REPLACE(@tableName,'$','')))
IF @CharPosition<=1
BEGIN
IF @DataType=N'decimal' OR @DataType=N'numeric' OR @DataType=N'money' OR @DataType=N'smallmoney' OR @DataType=N'int' OR @DataType=N'bigint' OR @DataType=N'tinyint' OR @DataType=N'float' OR @DataType=N'real' 
BEGIN 
	SET @sql = 'select @cnt = COUNT(DISTINCT ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +']';
	EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
	IF @cnt<2
	BEGIN 
		SET @sql= 'SELECT @cnt= (select TOP 1 ( ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +'])';
		EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
		IF @cnt=0
		BEGIN 
			SET @cnt=0
		END
		if @cnt<>0
		BEGIN 
			SET @cnt=1
		END
	END
END
ELSE IF (@DataType=N'nvarchar' OR @DataType=N'nchar' OR @DataType=N'varchar' OR @DataType=N'char')
BEGIN
	SET @sql = 'select @cnt = COUNT(DISTINCT ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +']';
	EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
	IF @cnt<2
	BEGIN 
		SET @sql= 'SELECT @cntChar= (select TOP 1 ( ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +'])';
		EXEC sp_executesql @sql, N'@cntChar nvarchar(256) output', @cntChar = @cntChar output;
		IF @cntChar=''
		BEGIN 
			SET @cnt=0
		END
		if @cntChar<>''
		BEGIN 
			SET @cnt=1
		END
	END
END
ELSE IF (@DataType=N'datetime' OR @DataType=N'date' OR @DataType=N'datetime2' OR @DataType=N'smalldatetime' OR @DataType=N'datetimeoffset' OR @DataType=N'timestamp')
BEGIN
	SET @sql = 'select @cnt = COUNT(DISTINCT ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +']';
	EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
END
print @sql
SET @tableName=(CASE WHEN CHARINDEX('$', SUBSTRING(@tableName,CHARINDEX('$', @tableName)+1,LEN(@tableName)))>0 THEN SUBSTRING(SUBSTRING(@tableName,CHARINDEX('$', @tableName)+1,LEN(@tableName)),0,CHARINDEX('$', SUBSTRING(@tableName,CHARINDEX('$', @tableName)+1,LEN(@tableName))))
ELSE SUBSTRING(@tableName,CHARINDEX('$', @tableName)+1,LEN(@tableName)) END)

--REZULT @cnt=1 pomeni da nima value, @cnt>1 ima value

IF ( @cnt=0)--NIMA VREDNOSTI
	BEGIN
		IF NOT EXISTS (SELECT * FROM #TempHasValue WHERE TableSchema=@tableSchema AND TableName=@tableName AND ColumnName=@columnName)
			INSERT INTO #TempHasValue SELECT @tableSchema, @tableName, @columnName , 0, @DataType;
	END
ELSE IF @cnt>1 -- IMA VREDNOST
	BEGIN
		IF EXISTS (SELECT * FROM #TempHasValue WHERE TableSchema=@tableSchema AND TableName=@tableName AND ColumnName=@columnName AND NotNullCnt=0)
			UPDATE #TempHasValue
			SET NotNullCnt=1
			WHERE TableSchema=@tableSchema AND TableName=@tableName AND ColumnName=@columnName
	END
END
FETCH NEXT FROM columnCursor INTO @tableSchema, @tableName, @columnName,@DataType;
END
CLOSE columnCursor;
DEALLOCATE columnCursor;

SELECT TableSchema,
TableName,
ColumnName,
NotNullCnt,
DataType
FROM #TempHasValue
WHERE NotNullCnt<=1", _maxRecords, EscapeSqlLiteral(_companyName), _dsDBName, _PcName, _excludedTablCol);
            // The final SELECT returns schema, table, column, count and data type in that order,
            // which UpdateHasValue reads by position.
            return sSQLBUilder.Append(sql).ToString();
        }
        /// <summary>
        /// Builds the script for later companies with the same placeholders. Instead of scanning
        /// all columns, it walks the seeded rows with NotNullCnt 0 and prefixes the company name,
        /// e.g. "Customer" becomes "C1$Customer". It deletes a row once its column shows more than
        /// one distinct value. Rows of tables that are empty or over the row limit for this company
        /// stay as they were.
        /// </summary>
        private static string SQLStringGetHasValue_NextPart(string _maxRecords, string _dsDBName, string _companyName, string _PcName, string _excludedTablCol)
        {
            StringBuilder sSQLBUilder = new StringBuilder();
            string sql = String.Format(@"USE [{2}] 
DECLARE @EmptyTable TABLE (TableSchema nvarchar(256), TableName nvarchar(256));
DECLARE @sql nvarchar(max);
DECLARE @tableSchema nvarchar(256);
DECLARE @tableName nvarchar(256);
DECLARE @columnName sysname;
DECLARE @cntChar nvarchar(256);
DECLARE @cnt bigint;
DECLARE @DataType varchar (255);
DECLARE @RecordHasValue0Exist bit=0;
DECLARE @tmpTableName varchar (256);
DECLARE @CharPosition int;
DECLARE @companyName varchar(255)='{1}';
DECLARE @TABLE_CATALOG varchar(255)='{2}';

IF OBJECT_ID('tempdb..#TempHasValue') IS NOT NULL 
BEGIN
DROP TABLE #TempHasValue
END
CREATE TABLE #TempHasValue (TableSchema nvarchar(256),TableName nvarchar(256),ColumnName nvarchar(256),NotNullCnt bigint, DataType varchar(255));

SET @sql= '{4}'
IF @sql<>''
BEGIN
EXEC sp_executesql @sql
END

DECLARE EmptyTablesCursor CURSOR FOR 

SELECT TABLE_SCHEMA, TABLE_NAME
FROM [{2}].[INFORMATION_SCHEMA].[TABLES]
WHERE (TABLE_NAME like @companyName+'$%' ) and (TABLE_NAME <>'NAV metadata BI4') and TABLE_CATALOG=@TABLE_CATALOG AND [TABLE_TYPE]='BASE TABLE'

OPEN EmptyTablesCursor;
FETCH NEXT FROM EmptyTablesCursor INTO @tableSchema, @tableName;
WHILE @@FETCH_STATUS = 0
BEGIN
	SET @sql= 'SELECT @cnt=COUNT(*) FROM [{2}].['+@tableSchema+'].['+@tableName+']'

	EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
	IF	(@cnt=0 OR @cnt>{0})
		INSERT INTO @EmptyTable SELECT  @tableSchema, @tableName;
	FETCH NEXT FROM EmptyTablesCursor INTO @tableSchema, @tableName;
END
CLOSE EmptyTablesCursor;
DEALLOCATE EmptyTablesCursor;

DECLARE columnCursor CURSOR FOR
SELECT TableSchema, TableName, ColumnName, DataType
FROM #TempHasValue
WHERE NotNullCnt=0 
AND @companyName+'$'+TableName NOT IN (SELECT TableName COLLATE DATABASE_DEFAULT FROM @EmptyTable ) 
AND @companyName+'$'+TableName IN (SELECT TABLE_NAME COLLATE DATABASE_DEFAULT FROM INFORMATION_SCHEMA.TABLES t WHERE t.[TABLE_TYPE]='BASE TABLE')

OPEN columnCursor;
FETCH NEXT FROM columnCursor INTO @tableSchema, @tableName, @columnName,@DataType;
WHILE @@FETCH_STATUS = 0
BEGIN
SET @CharPosition=(select LEN(@tableName) - LEN(REPLACE(@tableName,'$','')))
IF @CharPosition<=1

BEGIN
SET @tableName=@companyName+'$'+@tableName
IF (@DataType=N'decimal' OR @DataType=N'numeric' OR @DataType=N'money' OR @DataType=N'smallmoney' OR @DataType=N'int' OR @DataType=N'bigint' OR @DataType=N'tinyint' OR @DataType=N'float' OR @DataType=N'real')
BEGIN
    SET @sql = 'select @cnt = COUNT(DISTINCT ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +']';
	EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
	IF @cnt<2
	BEGIN 
		SET @sql= 'SELECT @cnt= (select TOP 1 ( ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +'])';
		EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
		IF @cnt=0
		BEGIN 
			SET @cnt=0
		END
		if @cnt<>0
		BEGIN 
			SET @cnt=1
		END
	END
END
IF (@DataType=N'nvarchar' OR @DataType=N'nchar' OR @DataType=N'varchar' OR @DataType=N'char')
BEGIN
	SET @sql = 'select @cnt = COUNT(DISTINCT ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +']';
    EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
	IF @cnt<2
	BEGIN 
		SET @sql= 'SELECT @cntChar= (select TOP 1 ( ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +'])';
		EXEC sp_executesql @sql, N'@cntChar nvarchar(256) output', @cntChar = @cntChar output;
		IF @cntChar=''
		BEGIN 
			SET @cnt=0
		END
		if @cntChar<>''
		BEGIN 
			SET @cnt=1
		END
	END
END
ELSE IF (@DataType=N'datetime' OR @DataType=N'date' OR @DataType=N'datetime2' OR @DataType=N'smalldatetime' OR @DataType=N'datetimeoffset' OR @DataType=N'timestamp')
BEGIN
	SET @sql = 'select @cnt = COUNT(DISTINCT ['+@columnName+']) from [' + @tableSchema + '].[' + @tableName +']';
	EXEC sp_executesql @sql, N'@cnt bigint output', @cnt = @cnt output;
END
SET @tableName=(CASE WHEN CHARINDEX('$', SUBSTRING(@tableName,CHARINDEX('$', @tableName)+1,LEN(@tableName)))>0 THEN SUBSTRING(SUBSTRING(@tableName,CHARINDEX('$', @tableName)+1,LEN(@tableName)),0,CHARINDEX('$', SUBSTRING(@tableName,CHARINDEX('$', @tableName)+1,LEN(@tableName))))
ELSE SUBSTRING(@tableName,CHARINDEX('$', @tableName)+1,LEN(@tableName)) END)

--REZULT @cnt=1 pomeni da nima value, @cnt>1 ima value

IF (@cnt>1)--BRIŠI S SEZNAMA
BEGIN
	DELETE FROM #TempHasValue 
	WHERE TableSchema=@tableSchema AND TableName=@tableName AND ColumnName=@columnName COLLATE DATABASE_DEFAULT
END
END
FETCH NEXT FROM columnCursor INTO @tableSchema, @tableName, @columnName,@DataType;
END
CLOSE columnCursor;
DEALLOCATE columnCursor;

SELECT TableSchema,
TableName,
ColumnName,
NotNullCnt,
DataType
FROM #TempHasValue
WHERE NotNullCnt<=1", _maxRecords, EscapeSqlLiteral(_companyName), _dsDBName, _PcName, _excludedTablCol);
            // Returns rows in the same five-column order as the first-part script.
            return sSQLBUilder.Append(sql).ToString();
        }
        /// <summary>
        /// Returned when decompression is asked for but the blob does not start with BlobMagic.
        /// Callers only test for 1, so any other value means nothing was read.
        /// </summary>
        private const int GenericDecompressionError = 22926086;
        /// <summary>
        /// Copies the column 0 blob of the current row into ResultStream and reports the outcome: 0
        /// for NULL or zero length, 1 once bytes were copied, and GenericDecompressionError when
        /// the prefix check fails. With decompress set, the four prefix bytes are consumed and the
        /// rest is inflated as raw deflate data. The stream is written at its current position and
        /// not rewound; callers reset Position themselves.
        /// </summary>
        public int GetDecompressedStream(SqlDataReader reader, bool decompress, ref MemoryStream ResultStream)
        {
            int column = 0;
            try
            {
                // GetBytes with a null buffer returns the field length without copying data.
                int len = (int)(reader.IsDBNull(column) ? 0 : reader.GetBytes(column, 0, null, 0, 0));
                if (len > 0)
                {
                    using (Stream source = new RenveRex.Model.Nav.BlobReaderStream(reader, column, len))
                    {
                        if (decompress)
                        {
                            byte[] magic = new byte[4];
                            // Read may return fewer than four bytes; a short read counts as a
                            // prefix mismatch.
                            long size = source.Read(magic, 0, 4);
                            if (size < 4 || !BlobMagicOk(magic))
                                return GenericDecompressionError;

                            using (DeflateStream decompressor =
                                   new DeflateStream(source, CompressionMode.Decompress))
                            {
                                decompressor.CopyTo(ResultStream);
                            }
                        }
                        else
                            source.CopyTo(ResultStream);
                        return 1;
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_275", ex.Message4BI(), ex, "DataSourceDatabaseConnector.GetDecompressedStream");
            }
        }
        /// <summary>
        /// Compared byte by byte with the first four bytes of a blob before it is inflated.
        /// </summary>
        public static byte[] BlobMagic = new byte[] { 0x02, 0x45, 0x7D, 0x5B };
        /// <summary>
        /// Checks the first four entries only; an array shorter than four throws
        /// IndexOutOfRangeException.
        /// </summary>
        public bool BlobMagicOk(byte[] checkMagic)
        {
            for (int i = 0; i < 4; i++)
                if (checkMagic[i] != BlobMagic[i])
                    return false;
            return true;
        }
        #endregion
    }
}
