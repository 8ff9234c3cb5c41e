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
            return WithParameters(null, "SELECT 1 FROM [INFORMATION_SCHEMA].[TABLES] WHERE [TABLE_SCHEMA] = @SchemaName AND [TABLE_NAME] = @TableName",
                new[] { "@SchemaName", "nvarchar(128)", schemaName }, new[] { "@TableName", "nvarchar(128)", tableName });
        }

        /// <summary>
        /// TABLE_SCHEMA of every schema holding a table of the given type; an empty type takes all.
        /// </summary>
        public static string QueryGetSchemasDWH(string tableType = "")
        {
            return WithParameters(null, string.Format("SELECT DISTINCT [TABLE_SCHEMA] FROM [INFORMATION_SCHEMA].[TABLES]{0} ORDER BY [TABLE_SCHEMA]",
                string.IsNullOrEmpty(tableType) ? string.Empty : " WHERE [TABLE_TYPE] = @TableType"), new[] { "@TableType", "nvarchar(128)", tableType });
        }

        /// <summary>
        /// TABLE_SCHEMA and TABLE_NAME of every table of the given type; an empty type takes all.
        /// </summary>
        public static string QueryGetSchemaTableDWH(string tableType)
        {
            return WithParameters(null, string.Format("SELECT [TABLE_SCHEMA], [TABLE_NAME] FROM [INFORMATION_SCHEMA].[TABLES]{0} ORDER BY [TABLE_SCHEMA], [TABLE_NAME]",
                string.IsNullOrEmpty(tableType) ? string.Empty : " WHERE [TABLE_TYPE] = @TableType"), new[] { "@TableType", "nvarchar(128)", tableType });
        }

        /// <summary>
        /// TABLE_SCHEMA and TABLE_NAME of the base tables of one schema.
        /// </summary>
        public static string QueryGetSchemaTableDWHFiltered(string schemaName)
        {
            return WithParameters(null, "SELECT [TABLE_SCHEMA], [TABLE_NAME] FROM [INFORMATION_SCHEMA].[TABLES] WHERE [TABLE_TYPE] = N'BASE TABLE' AND [TABLE_SCHEMA] = @SchemaName ORDER BY [TABLE_NAME]",
                new[] { "@SchemaName", "nvarchar(128)", schemaName });
        }

        /// <summary>
        /// Removes a stage table from the setup tables (its columns first) and drops it; empty
        /// when no name is given.
        /// </summary>
        public static string DeleteTableFromSetupTables(string tableNameStage)
        {
            if (string.IsNullOrEmpty(tableNameStage)) return string.Empty;
            return WithParameters(null, string.Format(
                "DELETE C FROM [setup].[DataSourceColumn] C INNER JOIN [setup].[DataSourceTable] T ON C.[DataSourceTableID] = T.[DataSourceTableID] WHERE T.[TableNameStage] = @TableNameStage; " +
                "DELETE FROM [setup].[DataSourceTable] WHERE [TableNameStage] = @TableNameStage; " +
                "IF OBJECT_ID(N'[stage].[{0}]', N'U') IS NOT NULL DROP TABLE [stage].[{1}];",
                Literal(Identifier(tableNameStage)), Identifier(tableNameStage)), new[] { "@TableNameStage", "nvarchar(256)", tableNameStage });
        }

        /// <summary>
        /// DataSourceID of the source database registered in setup.DataSource (the lookup is the
        /// same for Azure servers).
        /// </summary>
        public static string GetDataSourceID(string serverName, string databaseName, bool isAzure)
        {
            return WithParameters(null, "SELECT TOP 1 [DataSourceID] FROM [setup].[DataSource] WHERE [ServerName] = @ServerName AND [DatabaseName] = @DatabaseName ORDER BY [DataSourceID]",
                new[] { "@ServerName", "nvarchar(256)", serverName }, new[] { "@DatabaseName", "nvarchar(256)", databaseName });
        }

        public static string GetCloudDataSourceID(int cloudDataSourceID)
        {
            return WithParameters(null, "SELECT TOP 1 [DataSourceID] FROM [setup].[DataSource] WHERE [CloudDataSourceID] = @CloudDataSourceID ORDER BY [DataSourceID]",
                new[] { "@CloudDataSourceID", "int", cloudDataSourceID.ToString() });
        }

        public static string GetDataSourceTableID(string dataSourceID, string tableName)
        {
            return WithParameters(null, "SELECT TOP 1 [DataSourceTableID] FROM [setup].[DataSourceTable] WHERE [DataSourceID] = @DataSourceID AND [TableNameSql] = @TableNameSql ORDER BY [DataSourceTableID]",
                new[] { "@DataSourceID", "nvarchar(50)", dataSourceID }, new[] { "@TableNameSql", "nvarchar(256)", tableName });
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
        /// Sets the field length of the AX source metadata (metadata.AXTables, which the AX
        /// metadata read writes) to the length of the stage column of the same table and field
        /// name, where that column is a character column.
        /// </summary>
        public static string queryUpdateMetaDataTablesColumnsFieldSize()
        {
            return "UPDATE M SET M.[FieldLen] = C.[CHARACTER_MAXIMUM_LENGTH] FROM [metadata].[AXTables] M " +
                   "INNER JOIN [INFORMATION_SCHEMA].[COLUMNS] C ON C.[TABLE_SCHEMA] = N'stage' AND C.[TABLE_NAME] = M.[TableName] AND C.[COLUMN_NAME] = M.[FieldName] " +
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
        /// Registers a source database in setup.DataSource and returns its new DataSourceID; a
        /// cloud source also keeps its cloud data source ID.
        /// </summary>
        public static string InsertSetupDataSource(string dwhName, string serverName, string databaseName, string version, bool isCloudSource = false, int cloudDataSourceID = 0)
        {
            return WithParameters(dwhName,
                "INSERT INTO [setup].[DataSource] ([ServerName], [DatabaseName], [Version], [CloudDataSourceID]) " +
                "VALUES (@ServerName, @DatabaseName, @Version, CASE WHEN @IsCloudSource = 1 THEN @CloudDataSourceID END); SELECT CAST(SCOPE_IDENTITY() AS int);",
                new[] { "@ServerName", "nvarchar(256)", serverName }, new[] { "@DatabaseName", "nvarchar(256)", databaseName }, new[] { "@Version", "nvarchar(50)", version },
                new[] { "@IsCloudSource", "bit", isCloudSource ? "1" : "0" }, new[] { "@CloudDataSourceID", "int", cloudDataSourceID.ToString() });
        }

        /// <summary>
        /// Registers a NAV/Business Central source database in setup.DataSource with the SQL
        /// server's own name, code page, collation and Azure flag, and returns its new DataSourceID.
        /// </summary>
        public static string InsertSetupDataSource(string dwhName, string serverName, string sqlServerName, string databaseName, string version, int codePage, string collation, bool isDataSourceAzure)
        {
            return WithParameters(dwhName,
                "INSERT INTO [setup].[DataSource] ([ServerName], [SQLServerName], [DatabaseName], [Version], [CodePage], [Collation], [IsDataSourceAzure]) " +
                "VALUES (@ServerName, @SQLServerName, @DatabaseName, @Version, @CodePage, @Collation, @IsDataSourceAzure); SELECT CAST(SCOPE_IDENTITY() AS int);",
                new[] { "@ServerName", "nvarchar(256)", serverName }, new[] { "@SQLServerName", "nvarchar(256)", sqlServerName }, new[] { "@DatabaseName", "nvarchar(256)", databaseName },
                new[] { "@Version", "nvarchar(50)", version }, new[] { "@CodePage", "int", codePage.ToString() }, new[] { "@Collation", "nvarchar(128)", collation },
                new[] { "@IsDataSourceAzure", "bit", isDataSourceAzure ? "1" : "0" });
        }

        /// <summary>
        /// As the NAV InsertSetupDataSource for a Business Central cloud source, which also keeps its
        /// cloud data source ID and environment name.
        /// </summary>
        public static string InsertSetupDataSourceCloud(string dwhName, string serverName, string sqlServerName, string databaseName, string version, int codePage, string collation, bool isDataSourceAzure,
            int cloudDataSourceID, string environmentName)
        {
            return WithParameters(dwhName,
                "INSERT INTO [setup].[DataSource] ([ServerName], [SQLServerName], [DatabaseName], [Version], [CodePage], [Collation], [IsDataSourceAzure], [CloudDataSourceID], [EnvironmentName]) " +
                "VALUES (@ServerName, @SQLServerName, @DatabaseName, @Version, @CodePage, @Collation, @IsDataSourceAzure, @CloudDataSourceID, @EnvironmentName); SELECT CAST(SCOPE_IDENTITY() AS int);",
                new[] { "@ServerName", "nvarchar(256)", serverName }, new[] { "@SQLServerName", "nvarchar(256)", sqlServerName }, new[] { "@DatabaseName", "nvarchar(256)", databaseName },
                new[] { "@Version", "nvarchar(50)", version }, new[] { "@CodePage", "int", codePage.ToString() }, new[] { "@Collation", "nvarchar(128)", collation },
                new[] { "@IsDataSourceAzure", "bit", isDataSourceAzure ? "1" : "0" }, new[] { "@CloudDataSourceID", "int", cloudDataSourceID.ToString() },
                new[] { "@EnvironmentName", "nvarchar(256)", environmentName });
        }

        /// <summary>
        /// Registers a column of an extension table of a data source in setup.DataSourceTableExt.
        /// </summary>
        public static string InsertDataSourceTableExt(string dwhName, string tableID, string dataSourceID, string tableNameSql, string tableNameStage, string columnNameSql, string columnNameStage)
        {
            return WithParameters(dwhName,
                "INSERT INTO [setup].[DataSourceTableExt] ([TableID], [DataSourceID], [TableNameSql], [TableNameStage], [ColumnNameSql], [ColumnNameStage]) " +
                "VALUES (@TableID, @DataSourceID, @TableNameSql, @TableNameStage, @ColumnNameSql, @ColumnNameStage);",
                new[] { "@TableID", "nvarchar(50)", tableID }, new[] { "@DataSourceID", "nvarchar(50)", dataSourceID }, new[] { "@TableNameSql", "nvarchar(256)", tableNameSql },
                new[] { "@TableNameStage", "nvarchar(256)", tableNameStage }, new[] { "@ColumnNameSql", "nvarchar(256)", columnNameSql }, new[] { "@ColumnNameStage", "nvarchar(256)", columnNameStage });
        }

        /// <summary>
        /// Registers a source table of a data source in setup.DataSourceTable and returns its new
        /// DataSourceTableID.
        /// </summary>
        public static string InsertDataSourceTable(string dwhName, string tableID, string dataSourceID, string tableNameSql, string schemaName, string tableNameStage,
            string commonTable, string checkForDeletedRecords, string skipVirtualCompany, string isIncremental, string isCrossCompany, string dateColumn, string incrementalDays, string version)
        {
            return WithParameters(dwhName,
                "INSERT INTO [setup].[DataSourceTable] ([TableID], [DataSourceID], [TableNameSql], [SchemaName], [TableNameStage], [CommonTable], [CheckForDeletedRecords], " +
                "[SkipVirtualCompany], [IsIncremental], [IsCrossCompany], [DateColumn], [IncrementalDays], [Version]) VALUES (@TableID, @DataSourceID, @TableNameSql, @SchemaName, " +
                "@TableNameStage, @CommonTable, @CheckForDeletedRecords, @SkipVirtualCompany, @IsIncremental, @IsCrossCompany, @DateColumn, @IncrementalDays, @Version); " +
                "SELECT CAST(SCOPE_IDENTITY() AS int);",
                new[] { "@TableID", "nvarchar(50)", tableID }, new[] { "@DataSourceID", "nvarchar(50)", dataSourceID }, new[] { "@TableNameSql", "nvarchar(256)", tableNameSql },
                new[] { "@SchemaName", "nvarchar(256)", schemaName }, new[] { "@TableNameStage", "nvarchar(256)", tableNameStage }, new[] { "@CommonTable", "nvarchar(50)", commonTable },
                new[] { "@CheckForDeletedRecords", "nvarchar(50)", checkForDeletedRecords }, new[] { "@SkipVirtualCompany", "nvarchar(50)", skipVirtualCompany },
                new[] { "@IsIncremental", "nvarchar(50)", isIncremental }, new[] { "@IsCrossCompany", "nvarchar(50)", isCrossCompany }, new[] { "@DateColumn", "nvarchar(256)", dateColumn },
                new[] { "@IncrementalDays", "nvarchar(50)", incrementalDays }, new[] { "@Version", "nvarchar(50)", version });
        }

        /// <summary>
        /// Registers a column of a registered source table in setup.DataSourceColumn.
        /// </summary>
        public static string InsertDataSourceColumn(string dwhName, string dataSourceTableID, string columnID, string columnNameSql, string columnNameStage, string type,
            string isPartOfPrimaryKey, string existsInDataSource, string columnFilterData, string deleteStageFixedFilter, string deleteStageRelativeDateFilter)
        {
            return WithParameters(dwhName,
                "INSERT INTO [setup].[DataSourceColumn] ([DataSourceTableID], [ColumnID], [ColumnNameSql], [ColumnNameStage], [Type], [IsPartOfPrimaryKey], [ExistsInDataSource], " +
                "[ColumnFilterData], [DeleteStageFixedFilter], [DeleteStageRelativeDateFilter]) VALUES (@DataSourceTableID, @ColumnID, @ColumnNameSql, @ColumnNameStage, @Type, " +
                "@IsPartOfPrimaryKey, @ExistsInDataSource, @ColumnFilterData, @DeleteStageFixedFilter, @DeleteStageRelativeDateFilter);",
                new[] { "@DataSourceTableID", "nvarchar(50)", dataSourceTableID }, new[] { "@ColumnID", "nvarchar(50)", columnID }, new[] { "@ColumnNameSql", "nvarchar(256)", columnNameSql },
                new[] { "@ColumnNameStage", "nvarchar(256)", columnNameStage }, new[] { "@Type", "nvarchar(256)", type }, new[] { "@IsPartOfPrimaryKey", "nvarchar(50)", isPartOfPrimaryKey },
                new[] { "@ExistsInDataSource", "nvarchar(50)", existsInDataSource }, new[] { "@ColumnFilterData", "nvarchar(max)", columnFilterData },
                new[] { "@DeleteStageFixedFilter", "nvarchar(max)", deleteStageFixedFilter }, new[] { "@DeleteStageRelativeDateFilter", "nvarchar(max)", deleteStageRelativeDateFilter });
        }

        /// <summary>
        /// Registers an index of a stage table in setup.DataSourceIndex.
        /// </summary>
        public static string InsertDataSourceIndex(string dwhName, string isCustom, string tableNameStage, string indexName, string indexColumn, string includeColumn, string clusteredIndex)
        {
            return WithParameters(dwhName,
                "INSERT INTO [setup].[DataSourceIndex] ([IsCustom], [TableNameStage], [IndexName], [IndexColumn], [IncludeColumn], [ClusteredIndex]) " +
                "VALUES (@IsCustom, @TableNameStage, @IndexName, @IndexColumn, @IncludeColumn, @ClusteredIndex);",
                new[] { "@IsCustom", "nvarchar(50)", isCustom }, new[] { "@TableNameStage", "nvarchar(256)", tableNameStage }, new[] { "@IndexName", "nvarchar(256)", indexName },
                new[] { "@IndexColumn", "nvarchar(max)", indexColumn }, new[] { "@IncludeColumn", "nvarchar(max)", includeColumn }, new[] { "@ClusteredIndex", "nvarchar(50)", clusteredIndex });
        }

        /// <summary>
        /// Adds a table to setup.DataSourceTable for a data source and returns its new
        /// DataSourceTableID; a null TableNameExt is stored as NULL.
        /// </summary>
        public static string InsertDataSourceTable(string databaseName, string tableID, string dataSourceID, string tableNameSql, string tableNameStage, string commonTable,
            string checkForDeletedRecords, string autoCreateCI, string autoUpdateStats, string tableNameExt, string existsInDataSource)
        {
            return WithParameters(databaseName, string.Format("INSERT INTO [setup].[DataSourceTable] ([DataSourceID], [TableID], [TableNameSql], [TableNameStage], [CommonTable], [CheckForDeletedRecords], " +
                                 "[AutoCreateCI], [AutoUpdateStats], [TableNameExt], [ExistsInDataSource]) VALUES (@DataSourceID, @TableID, @TableNameSql, @TableNameStage, @CommonTable, " +
                                 "@CheckForDeletedRecords, @AutoCreateCI, @AutoUpdateStats, {0}, @ExistsInDataSource); SELECT CAST(SCOPE_IDENTITY() AS int)", tableNameExt == null ? "NULL" : "@TableNameExt"),
                new[] { "@DataSourceID", "nvarchar(50)", dataSourceID }, new[] { "@TableID", "nvarchar(50)", tableID }, new[] { "@TableNameSql", "nvarchar(256)", tableNameSql },
                new[] { "@TableNameStage", "nvarchar(256)", tableNameStage }, new[] { "@CommonTable", "nvarchar(50)", commonTable }, new[] { "@CheckForDeletedRecords", "nvarchar(50)", checkForDeletedRecords },
                new[] { "@AutoCreateCI", "nvarchar(50)", autoCreateCI }, new[] { "@AutoUpdateStats", "nvarchar(50)", autoUpdateStats }, new[] { "@TableNameExt", "nvarchar(256)", tableNameExt },
                new[] { "@ExistsInDataSource", "nvarchar(50)", existsInDataSource });
        }

        /// <summary>
        /// Adds a column of a setup.DataSourceTable row to setup.DataSourceColumn.
        /// </summary>
        public static string InsertDataSourceColumn(string databaseName, string dataSourceTableID, string columnID, string columnNameSql, string columnNameStage, string type,
            string isPartOfPrimaryKey, string existsInDataSource, string columnFilterData)
        {
            return WithParameters(databaseName, "INSERT INTO [setup].[DataSourceColumn] ([DataSourceTableID], [ColumnID], [ColumnNameSql], [ColumnNameStage], [Type], [IsPartOfPrimaryKey], " +
                                 "[ExistsInDataSource], [ColumnFilterData]) VALUES (@DataSourceTableID, @ColumnID, @ColumnNameSql, @ColumnNameStage, @Type, @IsPartOfPrimaryKey, @ExistsInDataSource, @ColumnFilterData)",
                new[] { "@DataSourceTableID", "nvarchar(50)", dataSourceTableID }, new[] { "@ColumnID", "nvarchar(50)", columnID }, new[] { "@ColumnNameSql", "nvarchar(256)", columnNameSql },
                new[] { "@ColumnNameStage", "nvarchar(256)", columnNameStage }, new[] { "@Type", "nvarchar(256)", type }, new[] { "@IsPartOfPrimaryKey", "nvarchar(50)", isPartOfPrimaryKey },
                new[] { "@ExistsInDataSource", "nvarchar(50)", existsInDataSource }, new[] { "@ColumnFilterData", "nvarchar(max)", columnFilterData });
        }

        /// <summary>
        /// [Metadata] and [Object ID] of every table in the NAV object metadata (up to version 14)
        /// or in the app object metadata (later versions).
        /// </summary>
        public static string queryGetStandardTablesMetaData(string databaseName, double dataSourceVersion)
        {
            return NavStandardTables(databaseName, dataSourceVersion, string.Empty);
        }

        /// <summary>
        /// As queryGetStandardTablesMetaData on the connection's database, without the tables
        /// whose IDs are listed ("3,17,36").
        /// </summary>
        public static string queryGetStandardTables(string excludedTableIDs, double dataSourceVersion)
        {
            return NavStandardTables(null, dataSourceVersion, string.Format(" AND aom.[Object ID] NOT IN ({0})", excludedTableIDs));
        }

        /// <summary>
        /// The app objects of one type (15: table extensions): [Metadata], the app's [Package ID],
        /// [Object Name], the app's [ID] and [Name], [Object Subtype] ('Normal' or the extended
        /// table's ID) and [Object ID].
        /// </summary>
        public static string queryGetExtTables(string databaseName, double dataSourceVersion, int objectType)
        {
            return WithParameters(null, NavAppObjects(databaseName, dataSourceVersion, "@ObjectType", string.Empty), new[] { "@ObjectType", "int", objectType.ToString() });
        }

        /// <summary>
        /// The table extensions as queryGetExtTables, without those named in the list
        /// ("'A','B'"); the app metadata tables are the ones the database holds.
        /// </summary>
        public static string queryGetExtTablesWithExcluded(string databaseName, string excludedExtensions)
        {
            var filter = string.Format(" AND aom.[Object Name] NOT IN ({0})", excludedExtensions);
            return string.Format("IF OBJECT_ID(N'{0}', N'U') IS NOT NULL {1} ELSE {2}", Literal(NavTable(databaseName, "Application Object Metadata")),
                NavAppObjects(databaseName, 16, "15", filter), NavAppObjects(databaseName, 15, "15", filter));
        }

        /// <summary>
        /// [Metadata], [Object Name] and [Object ID] of the enums (object type 16) of the source.
        /// </summary>
        public static string queryGetEnum(RenveRex.Model.DatabaseDataSource dataSource)
        {
            return string.Format("SELECT aom.[Metadata], aom.[Object Name], aom.[Object ID] FROM {0} WHERE aom.[Object Type] = 16 ORDER BY aom.[Object ID]",
                NavAppMetadata(string.IsNullOrEmpty(dataSource.DatabaseNameApp) ? dataSource.DatabaseName : dataSource.DatabaseNameApp, dataSource.DataSorceVersionDouble));
        }

        /// <summary>
        /// The name (between company and app ID) of the physical extension tables of an app that
        /// hold any of the listed columns; columns is a string literal of quoted names, as
        /// '''A'',''B'''.
        /// </summary>
        public static string queryGetExtTableName(string databaseName, string schemaName, string sourceAppId, string columns)
        {
            return WithParameters(null, string.Format("DECLARE @Columns nvarchar(max) = {1}; " +
                                 "SELECT DISTINCT SUBSTRING(c.[TABLE_NAME], CHARINDEX(N'$', c.[TABLE_NAME]) + 1, LEN(c.[TABLE_NAME]) - CHARINDEX(N'$', c.[TABLE_NAME]) - LEN(N'$' + @AppId)) " +
                                 "FROM [{0}].[INFORMATION_SCHEMA].[COLUMNS] c WHERE c.[TABLE_SCHEMA] = @SchemaName AND c.[TABLE_NAME] LIKE N'%$' + @AppId " +
                                 "AND CHARINDEX(N'''' + c.[COLUMN_NAME] + N'''', @Columns) > 0",
                Identifier(databaseName), columns), new[] { "@SchemaName", "nvarchar(128)", schemaName }, new[] { "@AppId", "nvarchar(128)", sourceAppId });
        }

        /// <summary>
        /// The primary key columns ("No_,Line No_") of the tables whose name matches the LIKE
        /// pattern, one row per distinct key.
        /// </summary>
        public static string queryMetaDataDSTableKeys(string schemaName, string tableNamePattern)
        {
            return WithParameters(null, "SELECT DISTINCT i.[type_desc], STUFF((SELECT N',' + col.[name] FROM sys.index_columns ic " +
                                 "INNER JOIN sys.columns col ON col.[object_id] = ic.[object_id] AND col.[column_id] = ic.[column_id] " +
                                 "WHERE ic.[object_id] = i.[object_id] AND ic.[index_id] = i.[index_id] AND ic.[is_included_column] = 0 ORDER BY ic.[key_ordinal] " +
                                 "FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), 1, 1, N'') " +
                                 "FROM sys.indexes i INNER JOIN sys.tables t ON t.[object_id] = i.[object_id] " +
                                 "WHERE SCHEMA_NAME(t.[schema_id]) = @SchemaName AND t.[name] LIKE @TableNamePattern AND i.[is_primary_key] = 1",
                new[] { "@SchemaName", "nvarchar(128)", schemaName }, new[] { "@TableNamePattern", "nvarchar(256)", tableNamePattern });
        }

        private static string NavTable(string databaseName, string tableName)
        {
            return string.IsNullOrEmpty(databaseName) ? string.Format("[dbo].[{0}]", tableName) : string.Format("[{0}].[dbo].[{1}]", Identifier(databaseName), tableName);
        }

        /// <summary>
        /// The app object metadata (aom) joined to its app (a): [NAV App Object Metadata] and
        /// [NAV App] up to version 15, [Application Object Metadata] and [Published Application]
        /// from 16 on.
        /// </summary>
        private static string NavAppMetadata(string databaseName, double dataSourceVersion)
        {
            return dataSourceVersion >= 16
                ? string.Format("{0} aom INNER JOIN {1} a ON a.[Package ID] = aom.[Package ID]", NavTable(databaseName, "Application Object Metadata"), NavTable(databaseName, "Published Application"))
                : string.Format("{0} aom INNER JOIN {1} a ON a.[Package ID] = aom.[App Package ID]", NavTable(databaseName, "NAV App Object Metadata"), NavTable(databaseName, "NAV App"));
        }

        private static string NavStandardTables(string databaseName, double dataSourceVersion, string filter)
        {
            return string.Format("SELECT aom.[Metadata], aom.[Object ID] FROM {0} WHERE aom.[Object Type] = 1{1} ORDER BY aom.[Object ID]",
                dataSourceVersion < 15 ? NavTable(databaseName, "Object Metadata") + " aom" : NavAppMetadata(databaseName, dataSourceVersion), filter);
        }

        private static string NavAppObjects(string databaseName, double dataSourceVersion, string objectType, string filter)
        {
            return string.Format("SELECT aom.[Metadata], a.[Package ID], aom.[Object Name], a.[ID], a.[Name], aom.[Object Subtype], aom.[Object ID] " +
                                 "FROM {0} WHERE aom.[Object Type] = {1}{2} ORDER BY aom.[Object ID]",
                NavAppMetadata(databaseName, dataSourceVersion), objectType, filter);
        }

        /// <summary>
        /// A script that runs sql with its values bound to the named parameters (name, SQL type,
        /// value) through sp_executesql, in the given database or, when null, in the current one.
        /// </summary>
        internal static string WithParameters(string databaseName, string sql, params string[][] parameters)
        {
            return string.Format("EXEC {0}sys.sp_executesql N'{1}', N'{2}'{3};", databaseName == null ? "" : "[" + Identifier(databaseName) + "].", Literal(sql),
                string.Join(", ", System.Linq.Enumerable.Select(parameters, p => p[0] + " " + p[1])),
                string.Concat(System.Linq.Enumerable.Select(parameters, p => string.Format(", {0} = N'{1}'", p[0], Literal(p[2])))));
        }

        /// <summary>
        /// Clears the load markers (MaxTimestamp, LastLoad) of every source table of the
        /// warehouse's DW tables, so the next load reads the sources from the start.
        /// </summary>
        public static string UpdateDWTableSourceTableMaxTimeStamp(string databaseName)
        {
            return string.Format("UPDATE [{0}].[setup].[DWTableSourceTable] SET [MaxTimestamp] = NULL, [LastLoad] = NULL;", Identifier(databaseName));
        }

        /// <summary>
        /// Resets the incremental-load properties of setup.Property: the last timestamp to
        /// timestampValue and the last load date to loadDate.
        /// </summary>
        public static string ResetPropertyTable(string databaseName, string timestampValue = "0", string loadDate = "1753-01-01")
        {
            return SetProperty(databaseName, "LastTimestamp", timestampValue) + " " + SetProperty(databaseName, "LastLoadDate", loadDate);
        }

        /// <summary>
        /// Sets the warehouse's incremental processing property ("1" incremental, "0" full).
        /// </summary>
        public static string UpdateIncrementalProperty(string isIncremental)
        {
            return SetProperty(null, "IsIncremental", isIncremental);
        }

        private static string SetProperty(string databaseName, string propertyName, string propertyValue)
        {
            string sql = "UPDATE [setup].[Property] SET [PropertyValue] = @Value WHERE [PropertyName] = @Name; " +
                         "IF @@ROWCOUNT = 0 INSERT INTO [setup].[Property] ([PropertyName], [PropertyValue]) VALUES (@Name, @Value);";
            string[][] parameters = { new[] { "@Name", "nvarchar(128)", propertyName }, new[] { "@Value", "nvarchar(255)", propertyValue } };
            return WithParameters(databaseName, sql, parameters);
        }

        /// <summary>
        /// Sets the load markers of the source tables of one fact table to the given SQL
        /// expressions (e.g. NULL), so the fact is loaded again from the start.
        /// </summary>
        public static string ResetFactTableSourceTable(string databaseName, string factTableName, string maxTimestamp, string lastLoad)
        {
            return WithParameters(databaseName, string.Format(
                "UPDATE dwst SET [MaxTimestamp] = {0}, [LastLoad] = {1} FROM [setup].[DWTableSourceTable] dwst " +
                "INNER JOIN [setup].[DWTable] dwt ON dwst.[DWTableID] = dwt.[DWTableID] WHERE dwt.[TableName] = @TableName;", maxTimestamp, lastLoad),
                new[] { "@TableName", "nvarchar(128)", factTableName });
        }

        /// <summary>
        /// Chooses how the financial dimensions of a company are loaded: through the AX services
        /// and/or from the database ("1" or "0").
        /// </summary>
        public static string UpdateSetupCompanyServiceProperties(string companyID, string useServices, string useDatabase)
        {
            return WithParameters(null, "UPDATE [setup].[Company] SET [UseServices] = @UseServices, [UseDatabase] = @UseDatabase WHERE [CompanyID] = @CompanyID;",
                new[] { "@CompanyID", "int", companyID }, new[] { "@UseServices", "bit", useServices }, new[] { "@UseDatabase", "bit", useDatabase });
        }

        /// <summary>
        /// Creates an index of a warehouse table where it does not exist yet; the columns are
        /// comma-separated names.
        /// </summary>
        public static string GetSQLInsertIndex(string tableSchema, string tableName, string indexName, string indexColumns, string includeColumns, bool isClustered)
        {
            System.Func<string, string> columns = list => string.Join(", ", System.Linq.Enumerable.Select(
                list.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries), c => "[" + Identifier(c.Trim().Trim('[', ']')) + "]"));
            string sql = string.Format("IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE [name] = @IndexName AND [object_id] = OBJECT_ID(@TableName)) " +
                "CREATE {0}CLUSTERED INDEX [{1}] ON [{2}].[{3}] ({4}){5};", isClustered ? "" : "NON", Identifier(indexName), Identifier(tableSchema), Identifier(tableName),
                columns(indexColumns ?? ""), string.IsNullOrWhiteSpace(includeColumns) ? "" : " INCLUDE (" + columns(includeColumns) + ")");
            return WithParameters(null, sql, new[] { "@IndexName", "nvarchar(128)", indexName },
                new[] { "@TableName", "nvarchar(256)", "[" + Identifier(tableSchema) + "].[" + Identifier(tableName) + "]" });
        }

        /// <summary>
        /// Adds (or updates) an extended property on a database object, e.g. on a procedure of a
        /// schema: level0 is the schema, level1 the object.
        /// </summary>
        public static string GetAddExtendedPropertyScript(string propertyName, string propertyValue, string level0Type, string level0Name, string level1Type, string level1Name)
        {
            return WithParameters(null,
                "IF EXISTS (SELECT 1 FROM sys.fn_listextendedproperty(@Name, @Level0Type, @Level0Name, @Level1Type, @Level1Name, NULL, NULL)) " +
                "EXEC sys.sp_updateextendedproperty @name = @Name, @value = @Value, @level0type = @Level0Type, @level0name = @Level0Name, @level1type = @Level1Type, @level1name = @Level1Name " +
                "ELSE EXEC sys.sp_addextendedproperty @name = @Name, @value = @Value, @level0type = @Level0Type, @level0name = @Level0Name, @level1type = @Level1Type, @level1name = @Level1Name;",
                new[] { "@Name", "sysname", propertyName }, new[] { "@Value", "nvarchar(4000)", propertyValue ?? "" },
                new[] { "@Level0Type", "varchar(128)", level0Type }, new[] { "@Level0Name", "sysname", level0Name },
                new[] { "@Level1Type", "varchar(128)", level1Type }, new[] { "@Level1Name", "sysname", level1Name });
        }

        /// <summary>
        /// Removes a company of a data source from setup.Company, its setup.Dimension rows first.
        /// </summary>
        public static string DeleteCompany(string dataSourceID, string companyName)
        {
            return WithParameters(null, "DELETE D FROM [setup].[Dimension] D INNER JOIN [setup].[Company] C ON D.[CompanyID] = C.[CompanyID] WHERE C.[DataSourceID] = @DataSourceID AND C.[CompanyName] = @CompanyName; " +
                                 "DELETE FROM [setup].[Company] WHERE [DataSourceID] = @DataSourceID AND [CompanyName] = @CompanyName;",
                new[] { "@DataSourceID", "nvarchar(50)", dataSourceID }, new[] { "@CompanyName", "nvarchar(256)", companyName });
        }

        /// <summary>
        /// Sets the incremental timestamps of every table in setup.DataSourceTable; "NULL" clears
        /// them, so the next process loads the tables in full.
        /// </summary>
        public static string ResetDataSourceTable(string databaseName, string lastTimeStamp)
        {
            var value = lastTimeStamp == null || lastTimeStamp == "NULL" ? "NULL" : "@LastTimeStamp";
            return WithParameters(databaseName, string.Format("UPDATE [setup].[DataSourceTable] SET [LastTimeStamp] = {0}, [MaxSystemModifiedAt] = {0}", value),
                new[] { "@LastTimeStamp", "nvarchar(50)", lastTimeStamp });
        }

        /// <summary>
        /// CompanyID (int) of the company of a data source in setup.Company; no row when it is
        /// not deployed.
        /// </summary>
        public static string GetCompanyID(int dataSourceID, Company company)
        {
            return WithParameters(null, "SELECT TOP 1 [CompanyID] FROM [setup].[Company] WHERE [DataSourceID] = @DataSourceID AND [CompanyName] = @CompanyName ORDER BY [CompanyID]",
                new[] { "@DataSourceID", "int", dataSourceID.ToString() }, new[] { "@CompanyName", "nvarchar(256)", company.Name });
        }

        /// <summary>
        /// Removes every company dimension from setup.Dimension; the global dimensions (rows of no
        /// company, which only the framework deploy writes) stay.
        /// </summary>
        public static string ResetDimensions()
        {
            return "DELETE FROM [setup].[Dimension] WHERE [CompanyID] IS NOT NULL";
        }

        /// <summary>
        /// Adds a company dimension to setup.Dimension: its global dimension index, its code in
        /// the company, its type and the code of the global dimension it is mapped to.
        /// </summary>
        public static string InsertDimension(string databaseName, string companyID, string dimensionIndex, string dimensionCode, string dimensionType, string mappedObjectCode)
        {
            return WithParameters(databaseName, "INSERT INTO [setup].[Dimension] ([CompanyID], [DimensionID], [DimensionCode], [DimensionType], [GlobalDimensionCode]) " +
                "VALUES (@CompanyID, @DimensionID, @DimensionCode, @DimensionType, @GlobalDimensionCode)",
                new[] { "@CompanyID", "nvarchar(50)", companyID }, new[] { "@DimensionID", "nvarchar(50)", dimensionIndex }, new[] { "@DimensionCode", "nvarchar(256)", dimensionCode },
                new[] { "@DimensionType", "nvarchar(256)", dimensionType }, new[] { "@GlobalDimensionCode", "nvarchar(256)", mappedObjectCode });
        }

        /// <summary>
        /// Adds a global dimension to setup.Dimension: a row of no company, with its index, code
        /// and type.
        /// </summary>
        public static string InsertDimension(string dimensionCode, string dimensionType, string dimensionIndex)
        {
            return WithParameters(null, "INSERT INTO [setup].[Dimension] ([DimensionID], [DimensionCode], [DimensionType]) VALUES (@DimensionID, @DimensionCode, @DimensionType)",
                new[] { "@DimensionID", "nvarchar(50)", dimensionIndex }, new[] { "@DimensionCode", "nvarchar(256)", dimensionCode }, new[] { "@DimensionType", "nvarchar(256)", dimensionType });
        }

        /// <summary>
        /// Adds a company of a data source to setup.Company and returns its new CompanyID. The
        /// financial dimensions of the company are loaded through the AX services (useServices 1)
        /// or, for a company in compatibility mode, from the database (useDatabase 1).
        /// </summary>
        public static string InsertCompany(string databaseName, string dataSourceID, string companyName, string countryCode, string countryName, string localCurrency,
            string additionalCurrency, string companyCode, string partitionName, string partitionCode, long partitionRecId, int useServices, int useDatabase, string languageId)
        {
            return WithParameters(databaseName,
                "INSERT INTO [setup].[Company] ([DataSourceID], [CompanyCode], [CompanyName], [CountryCode], [CountryName], [LocalCurrency], [AdditionalCurrency], [PartitionName], " +
                "[PartitionCode], [PartitionRecId], [UseServices], [UseDatabase], [LanguageId]) VALUES (@DataSourceID, @CompanyCode, @CompanyName, @CountryCode, @CountryName, " +
                "@LocalCurrency, @AdditionalCurrency, @PartitionName, @PartitionCode, @PartitionRecId, @UseServices, @UseDatabase, @LanguageId); SELECT CAST(SCOPE_IDENTITY() AS int);",
                new[] { "@DataSourceID", "nvarchar(50)", dataSourceID }, new[] { "@CompanyCode", "nvarchar(256)", companyCode }, new[] { "@CompanyName", "nvarchar(256)", companyName },
                new[] { "@CountryCode", "nvarchar(50)", countryCode }, new[] { "@CountryName", "nvarchar(256)", countryName }, new[] { "@LocalCurrency", "nvarchar(50)", localCurrency },
                new[] { "@AdditionalCurrency", "nvarchar(50)", additionalCurrency }, new[] { "@PartitionName", "nvarchar(256)", partitionName },
                new[] { "@PartitionCode", "nvarchar(256)", partitionCode }, new[] { "@PartitionRecId", "bigint", partitionRecId.ToString() },
                new[] { "@UseServices", "bit", useServices.ToString() }, new[] { "@UseDatabase", "bit", useDatabase.ToString() }, new[] { "@LanguageId", "nvarchar(100)", languageId });
        }

        /// <summary>
        /// Registers the instance in setup.Instance: its name, its language (LCID) and the code of
        /// that language in the source (LanguageCode, e.g. en-us), which the AX dimensions filter
        /// their translations by. Returns the number of rows inserted.
        /// </summary>
        public static string InsertInstance(string instanceName, string language, string languageCode)
        {
            return WithParameters(null, "INSERT INTO [setup].[Instance] ([InstanceName], [Language], [LanguageCode]) VALUES (@InstanceName, @Language, @LanguageCode); SELECT @@ROWCOUNT;",
                new[] { "@InstanceName", "nvarchar(256)", instanceName }, new[] { "@Language", "nvarchar(50)", language }, new[] { "@LanguageCode", "nvarchar(50)", languageCode });
        }

        /// <summary>
        /// Adds the translation of one option (enum value) of a source table column to
        /// setup.Translation for a data source; TranslationID is given by the table.
        /// </summary>
        public static string InsertTableTranslation(string dataSourceID, string databaseName, string tableID, string columnID, string tableName, string columnName, string version,
            string description, string descriptionDefault, string optionID)
        {
            return WithParameters(databaseName,
                "INSERT INTO [setup].[Translation] ([DataSourceID], [TableID], [ColumnID], [OptionID], [TableName], [ColumnName], [Version], [Description], [DescriptionDefault]) " +
                "VALUES (@DataSourceID, @TableID, @ColumnID, @OptionID, @TableName, @ColumnName, @Version, @Description, @DescriptionDefault);",
                new[] { "@DataSourceID", "nvarchar(50)", dataSourceID }, new[] { "@TableID", "nvarchar(50)", tableID }, new[] { "@ColumnID", "nvarchar(50)", columnID },
                new[] { "@OptionID", "nvarchar(50)", optionID }, new[] { "@TableName", "nvarchar(256)", tableName }, new[] { "@ColumnName", "nvarchar(256)", columnName },
                new[] { "@Version", "nvarchar(50)", version }, new[] { "@Description", "nvarchar(max)", description }, new[] { "@DescriptionDefault", "nvarchar(max)", descriptionDefault });
        }

        /// <summary>
        /// Adds a column to a table; the column and table are given as SQL names
        /// ("[LanguageId]", "setup.Company"), defaultValue (a SQL expression) only when not null.
        /// </summary>
        public static string AddNewColumnToTable(string databaseName, string columnName, string columnType, string defaultValue, string tableName)
        {
            return string.Format("ALTER TABLE [{0}].{1} ADD {2} {3}{4};", Identifier(databaseName), tableName, columnName, columnType,
                defaultValue == null ? "" : " DEFAULT " + defaultValue);
        }

        /// <summary>
        /// A query whose one value is the script that drops the foreign keys of a table (one
        /// ALTER TABLE ... DROP CONSTRAINT per key), or an empty string when it has none.
        /// </summary>
        public static string GetSqlForDropConstraintsOnTable(string databaseName, string schemaName, string tableName)
        {
            return WithParameters(databaseName, "SELECT ISNULL((SELECT N'ALTER TABLE ' + QUOTENAME(OBJECT_SCHEMA_NAME(fk.[parent_object_id])) + N'.' + QUOTENAME(OBJECT_NAME(fk.[parent_object_id])) + " +
                                 "N' DROP CONSTRAINT ' + QUOTENAME(fk.[name]) + N';' + CHAR(13) + CHAR(10) FROM sys.foreign_keys fk " +
                                 "WHERE fk.[parent_object_id] = OBJECT_ID(QUOTENAME(@SchemaName) + N'.' + QUOTENAME(@TableName)) FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), N'')",
                new[] { "@SchemaName", "nvarchar(128)", schemaName }, new[] { "@TableName", "nvarchar(128)", tableName });
        }

        /// <summary>
        /// Empties a table of the warehouse.
        /// </summary>
        public static string TruncateSetupTable(string databaseName, string schemaName, string tableName)
        {
            return string.Format("TRUNCATE TABLE [{0}].[{1}].[{2}];", Identifier(databaseName), Identifier(schemaName), Identifier(tableName));
        }

        /// <summary>
        /// Adds a foreign key to a table: its column refers to the referenced table and column,
        /// given as SQL ("setup.DataSource(DataSourceID)").
        /// </summary>
        public static string CreateConstraint(string schemaName, string tableName, string constraintName, string columnName, string references)
        {
            return string.Format("ALTER TABLE [{0}].[{1}] ADD CONSTRAINT [{2}] FOREIGN KEY ([{3}]) REFERENCES {4};", Identifier(schemaName), Identifier(tableName),
                Identifier(constraintName), Identifier(columnName), references);
        }
    }
}
