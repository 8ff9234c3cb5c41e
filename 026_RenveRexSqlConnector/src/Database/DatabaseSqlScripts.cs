using RenveRex.Model;
using static RenveRex.SqlConnector.AXSqlScripts;

namespace RenveRex.Data
{
    /// <summary>
    /// Scripts the data warehouse connector runs on the warehouse's own schemas (setup, metadata)
    /// and on its catalog views.
    /// </summary>
    public class DatabaseSqlScripts
    {
        /// <summary>
        /// Returns one row when the table exists, none otherwise.
        /// </summary>
        public static string CheckTableExistance(string schemaName, string tableName)
        {
            return string.Format("SELECT 1 FROM [INFORMATION_SCHEMA].[TABLES] WHERE [TABLE_SCHEMA] = N'{0}' AND [TABLE_NAME] = N'{1}'",
                Literal(schemaName), Literal(tableName));
        }

        /// <summary>
        /// TABLE_SCHEMA of every schema holding a table of the given type; an empty type takes all.
        /// </summary>
        public static string QueryGetSchemasDWH(string tableType = "")
        {
            return string.Format("SELECT DISTINCT [TABLE_SCHEMA] FROM [INFORMATION_SCHEMA].[TABLES]{0} ORDER BY [TABLE_SCHEMA]",
                string.IsNullOrEmpty(tableType) ? string.Empty : string.Format(" WHERE [TABLE_TYPE] = N'{0}'", Literal(tableType)));
        }

        /// <summary>
        /// TABLE_SCHEMA and TABLE_NAME of every table of the given type; an empty type takes all.
        /// </summary>
        public static string QueryGetSchemaTableDWH(string tableType)
        {
            return string.Format("SELECT [TABLE_SCHEMA], [TABLE_NAME] FROM [INFORMATION_SCHEMA].[TABLES]{0} ORDER BY [TABLE_SCHEMA], [TABLE_NAME]",
                string.IsNullOrEmpty(tableType) ? string.Empty : string.Format(" WHERE [TABLE_TYPE] = N'{0}'", Literal(tableType)));
        }

        /// <summary>
        /// TABLE_SCHEMA and TABLE_NAME of the base tables of one schema.
        /// </summary>
        public static string QueryGetSchemaTableDWHFiltered(string schemaName)
        {
            return string.Format("SELECT [TABLE_SCHEMA], [TABLE_NAME] FROM [INFORMATION_SCHEMA].[TABLES] WHERE [TABLE_TYPE] = N'BASE TABLE' AND [TABLE_SCHEMA] = N'{0}' ORDER BY [TABLE_NAME]",
                Literal(schemaName));
        }

        /// <summary>
        /// Removes a stage table from the setup tables (its columns first) and drops it; empty
        /// when no name is given.
        /// </summary>
        public static string DeleteTableFromSetupTables(string tableNameStage)
        {
            if (string.IsNullOrEmpty(tableNameStage)) return string.Empty;
            return string.Format(
                "DELETE C FROM [setup].[DataSourceColumn] C INNER JOIN [setup].[DataSourceTable] T ON C.[DataSourceTableID] = T.[DataSourceTableID] WHERE T.[TableNameStage] = N'{0}'; " +
                "DELETE FROM [setup].[DataSourceTable] WHERE [TableNameStage] = N'{0}'; " +
                "IF OBJECT_ID(N'[stage].[{1}]', N'U') IS NOT NULL DROP TABLE [stage].[{2}];",
                Literal(tableNameStage), Literal(Identifier(tableNameStage)), Identifier(tableNameStage));
        }

        /// <summary>
        /// DataSourceID of the source database registered in setup.DataSource (the lookup is the
        /// same for Azure servers).
        /// </summary>
        public static string GetDataSourceID(string serverName, string databaseName, bool isAzure)
        {
            return string.Format("SELECT TOP 1 [DataSourceID] FROM [setup].[DataSource] WHERE [ServerName] = N'{0}' AND [DatabaseName] = N'{1}' ORDER BY [DataSourceID]",
                Literal(serverName), Literal(databaseName));
        }

        public static string GetCloudDataSourceID(int cloudDataSourceID)
        {
            return string.Format("SELECT TOP 1 [DataSourceID] FROM [setup].[DataSource] WHERE [CloudDataSourceID] = {0} ORDER BY [DataSourceID]", cloudDataSourceID);
        }

        public static string GetDataSourceTableID(string dataSourceID, string tableName)
        {
            return string.Format("SELECT TOP 1 [DataSourceTableID] FROM [setup].[DataSourceTable] WHERE [DataSourceID] = N'{0}' AND [TableNameSql] = N'{1}' ORDER BY [DataSourceTableID]",
                Literal(dataSourceID), Literal(tableName));
        }

        /// <summary>
        /// (Re)creates metadata.StandardDSTablesColumns, the columns BI4MetaDataProfile1InsertToTargetDBLargeData
        /// bulk-copies in that order (TableID, TableNameStage, ColumnID, ColumnNameStage, Type).
        /// </summary>
        public static string queryCreateStandardDSTablesColumns()
        {
            return "IF SCHEMA_ID(N'metadata') IS NULL EXEC(N'CREATE SCHEMA [metadata]'); " +
                   "IF OBJECT_ID(N'[metadata].[StandardDSTablesColumns]', N'U') IS NOT NULL DROP TABLE [metadata].[StandardDSTablesColumns]; " +
                   "CREATE TABLE [metadata].[StandardDSTablesColumns] ([TableID] int NULL, [TableNameStage] nvarchar(128) NULL, " +
                   "[ColumnID] nvarchar(50) NULL, [ColumnNameStage] nvarchar(128) NULL, [Type] nvarchar(128) NULL);";
        }

        /// <summary>
        /// Sets the field length of the source metadata (metadata.NAV) to the length of the
        /// stage column the field is loaded into, where that column is a character column.
        /// </summary>
        public static string queryUpdateMetaDataTablesColumnsFieldSize()
        {
            return "UPDATE M SET M.[FieldLen] = C.[CHARACTER_MAXIMUM_LENGTH] FROM [metadata].[NAV] M " +
                   "INNER JOIN [INFORMATION_SCHEMA].[COLUMNS] C ON C.[TABLE_SCHEMA] = N'stage' AND C.[TABLE_NAME] = M.[TableNameStage] AND C.[COLUMN_NAME] = M.[FieldName] " +
                   "WHERE C.[CHARACTER_MAXIMUM_LENGTH] > 0";
        }

        /// <summary>
        /// The column's value, or defaultValue where it is empty or NULL, e.g.
        /// ISNULL(NULLIF(b.Code, ''), N'N/A').
        /// </summary>
        public static string GetTemplatedColumnString(string column, string defaultValue)
        {
            return string.Format("ISNULL(NULLIF({0}, ''), N'{1}')", column, Literal(defaultValue));
        }

        /// <summary>
        /// The second part of a templated column: " - " and the column's value, or defaultValue
        /// where it is empty or NULL.
        /// </summary>
        public static string GetTemplatedSecondColumnString(string column, string defaultValue)
        {
            return string.Format("ISNULL(N' - ' + NULLIF({0}, ''), N'{1}')", column, Literal(defaultValue));
        }

        /// <summary>
        /// Removes a company of a data source from setup.Company, its setup.Dimension rows first.
        /// </summary>
        public static string DeleteCompany(string dataSourceID, string companyName)
        {
            return string.Format("DELETE D FROM [setup].[Dimension] D INNER JOIN [setup].[Company] C ON D.[CompanyID] = C.[CompanyID] WHERE C.[DataSourceID] = N'{0}' AND C.[CompanyName] = N'{1}'; " +
                                 "DELETE FROM [setup].[Company] WHERE [DataSourceID] = N'{0}' AND [CompanyName] = N'{1}';",
                Literal(dataSourceID), Literal(companyName));
        }

        /// <summary>
        /// Sets the incremental timestamps of every table in setup.DataSourceTable; "NULL" clears
        /// them, so the next process loads the tables in full.
        /// </summary>
        public static string ResetDataSourceTable(string databaseName, string lastTimeStamp)
        {
            var value = lastTimeStamp == null || lastTimeStamp == "NULL" ? "NULL" : "N'" + Literal(lastTimeStamp) + "'";
            return string.Format("UPDATE [{0}].[setup].[DataSourceTable] SET [LastTimeStamp] = {1}, [MaxSystemModifiedAt] = {1}", Identifier(databaseName), value);
        }

        /// <summary>
        /// CompanyID (int) of the company of a data source in setup.Company; no row when it is
        /// not deployed.
        /// </summary>
        public static string GetCompanyID(int dataSourceID, Company company)
        {
            return string.Format("SELECT TOP 1 [CompanyID] FROM [setup].[Company] WHERE [DataSourceID] = {0} AND [CompanyName] = N'{1}' ORDER BY [CompanyID]",
                dataSourceID, Literal(company.Name));
        }

        /// <summary>
        /// Removes every company dimension from setup.Dimension.
        /// </summary>
        public static string ResetDimensions()
        {
            return "DELETE FROM [setup].[Dimension]";
        }

        /// <summary>
        /// Adds a company dimension to setup.Dimension: its global dimension index, its code in
        /// the company, its type and the code of the global dimension it is mapped to.
        /// </summary>
        public static string InsertDimension(string databaseName, string companyID, string dimensionIndex, string dimensionCode, string dimensionType, string mappedObjectCode)
        {
            return string.Format("INSERT INTO [{0}].[setup].[Dimension] ([CompanyID], [DimensionID], [DimensionCode], [DimensionType], [GlobalDimensionCode]) VALUES (N'{1}', N'{2}', N'{3}', N'{4}', N'{5}')",
                Identifier(databaseName), Literal(companyID), Literal(dimensionIndex), Literal(dimensionCode), Literal(dimensionType), Literal(mappedObjectCode));
        }
    }
}
