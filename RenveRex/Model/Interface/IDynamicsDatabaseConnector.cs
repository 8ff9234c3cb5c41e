/*
 * Connector contract for a Dynamics source database, extending IDatabaseConnector with SqlClient
 * command creation, the database size and names, collation reads and license keys. Metadata reads
 * return MetaTable and DSIndexes lists. It also declares helpers that read data from a
 * SqlDataReader into a MemoryStream with optional decompression and check a byte array. Further
 * helpers update has-value flags on BI4MetaData, company by company.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RenveRex.Model.Nav;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Data.Module;
using RenveRex.Utility.LoggerService;
using Microsoft.Data.SqlClient;

namespace RenveRex.Model.Interface
{
    public interface IDynamicsDatabaseConnector : IDatabaseConnector, IDisposable
    {
        SqlCommand CreateSqlCommand(string query);
        string DatabaseName { get;  }
        double GetDatabaseSize();
        void ReadDynamicsStructure(RalreTo instance);
        void GetSQLCollation();
        void GetSQLCollation(string sqlConnection);
        string GetLicenseKey(string key);
        string ServerName { get; }

        /// <summary>
        /// errorDSTableId is passed by ref, so the callee may replace or change the caller's list.
        /// </summary>
        List<MetaTable> GetDSMetaData(ref List<string> errorDSTableId, List<int> excludeMetaDataTblId, List<string> excludeMetaDataTblExt,
            string metaDataExcludeTableIdFileName, bool exstensionTable, string instancePath, ILoggerService logger);
        List<DSIndexes> GetIndexesIncColOnDS();
        List<MetaTable> ReadDSMetaData(bool isExtension, List<int> ExcludeTblId, List<string> ExcludeTblExt, string instancePath, ILoggerService logger);
        /// <summary>
        /// Returns an int while the data goes to ResultStream, which is passed by ref so the callee
        /// may replace the caller's stream.
        /// </summary>
        int GetDecompressedStream(SqlDataReader reader, bool decompress, ref MemoryStream ResultStream);
        bool BlobMagicOk(byte[] checkMagic);
        /// <summary>
        /// Shares its parameter list with the NextCompany variant. Callers pass isLastCompany on
        /// each call.
        /// </summary>
        bool BI4MetaDataUpdateHasValue_FirstCompany(
            List<BI4MetaData> bi4MetaData,
            List<MetaTable> DSMetaData,
            string maxRecords,
            string _DSDbName,
            string _compName,
            string _PCName,
            bool isLastCompany, 
            List<DSMetaDataHasValueResult> lNAVColumnHasValue
            );
        bool BI4MetaDataUpdateHasValue_NextCompany(
            List<BI4MetaData> bi4MetaData,
            List<MetaTable> DSMetaData,
            string maxRecords,
            string _DSDbName,
            string _compName,
            string _PCName,
            bool isLastCompany,
            List<DSMetaDataHasValueResult> lNAVColumnHasValue
            );
    }
}
