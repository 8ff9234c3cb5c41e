using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;

using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Framework;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Model.General.External;
using RenveRex.Model.WizardDataSource;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService.WizardLog;

namespace RenveRex.Model
{
    /// <summary>
    /// What the development wizard works on: the source tables of the instance (merged tables,
    /// framework, datamart and external tables) and the customization database of the target
    /// mode, rebuilt from the deployed analysis database and the wizard's configuration files.
    /// </summary>
    public class DataSource4Customization
    {
        private static readonly JsonSerializerSettings WizardJson = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, PreserveReferencesHandling = PreserveReferencesHandling.Objects };

        public RalreTo Instance { get; private set; }
        public IConnector Connector { get; private set; }
        public IWizardLogService WizardLog { get; private set; }

        public CustomizationAnalysisDatabase AnalysisDatabaseObject { get; private set; }
        public CustomizationTabularDatabase TabularDatabaseObject { get; private set; }

        public List<SourceTable> SourceTables { get; } = new List<SourceTable>();
        public List<SourceFrameworkTable> FrameworkTables { get; } = new List<SourceFrameworkTable>();
        public List<SourcePbiDatamartTable> PbiDatamartTables { get; } = new List<SourcePbiDatamartTable>();
        public List<SourceExternalDataSourceTable> ExternalDataSourceTables { get; } = new List<SourceExternalDataSourceTable>();
        public List<FrameworkTableObject> FrameworkTableObjects { get; } = new List<FrameworkTableObject>();
        public List<TabularCubePartition> TabularCubePartitions { get; } = new List<TabularCubePartition>();

        public List<MergedTable> MergedTables => Instance.MergedTableCollection;

        /// <summary>
        /// The model's base language (1033) and the instance language, as LCIDs.
        /// </summary>
        public List<int> AvailableLanguages => new List<int> { 1033, InstanceDefaultLanguage }.Distinct().ToList();

        public int InstanceDefaultLanguage => int.TryParse(Instance.Language, out int lcid) ? lcid : 1033;

        /// <summary>
        /// The ERP data source whose metadata the wizard reads: the instance's first data source.
        /// </summary>
        public DatabaseDataSource MetadataDataSource => Instance.DataSources.FirstOrDefault();

        /// <summary>
        /// Main version of the metadata data source (e.g. 6 for AX 2012, 7 for Dynamics 365).
        /// </summary>
        public int AxMetadataDsVersion => (int)(MetadataDataSource?.DataSorceVersionDouble ?? 0);

        public DataSource4Customization(RalreTo instance, IConnector connector, IWizardLogService wizardLog)
        {
            WizardLog = wizardLog;
            RefreshConnectorAndInstance(instance, connector);
        }

        public void RefreshConnectorAndInstance(RalreTo instance, IConnector connector)
        {
            Instance = instance;
            Connector = connector;
        }

        /// <summary>
        /// New, empty customization databases; each reload makes them new where it fills them.
        /// </summary>
        public void RefreshAnalysisDatabaseObject()
        {
            AnalysisDatabaseObject?.Dispose();
            TabularDatabaseObject?.Dispose();
            AnalysisDatabaseObject = new CustomizationAnalysisDatabase(this);
            TabularDatabaseObject = new CustomizationTabularDatabase(this);
        }

        /// <summary>
        /// True when the instance has metadata to customize: merged tables read from its sources.
        /// </summary>
        public bool CheckExistingMetaData()
        {
            if (Instance == null || Instance.WarehouseDataSource == null)
                throw new WizardException("ERROR_MD1", "The instance has no warehouse data source.", null, "DataSource4Customization.existsMetaData");
            return MergedTables != null && MergedTables.Count > 0;
        }

        #region reload

        public bool ReloadDataSources(WizardSourcesLoadInfo loadInfo, string wizardCubesFolder, string wizardDimensionsFolder)
        {
            bool loaded = ReloadSources(loadInfo);
            if (!loadInfo.IsAnalysisLoaded(Instance.InstanceTargetMode))
            {
                RefreshAnalysisDatabaseObject();
                using (var analysisConnector = Connector.GetAnalysisDatabaseConnector(Instance))
                {
                    var database = analysisConnector.ConnectToDatabase() ? analysisConnector.AnalysisDatabaseCore as Microsoft.AnalysisServices.Database : null;
                    AnalysisDatabaseObject.SetMultiDimAnalysisDatabase(database?.Clone() ?? new Microsoft.AnalysisServices.Database(Instance.AnalysisDataSource.DatabaseName));
                }
                // The deployed (standard and overridden) dimensions and cubes, which the wizard files'
                // overridden dimensions and combined cubes join.
                AnalysisDatabaseObject.ReloadDimensionsFromAnalysisDatabase();
                AnalysisDatabaseObject.ReloadCubesFromAnalysisDatabase();
                foreach (var dim in ReadWizardFiles<DimensionObject>(wizardDimensionsFolder, ".bi4dim"))
                    AnalysisDatabaseObject.AddJsonDeserializedDimensionObject(dim);
                foreach (var cube in ReadWizardFiles<CubeObject>(wizardCubesFolder, ".bi4cube"))
                    AnalysisDatabaseObject.AddJsonDeserializedCubeObject(cube);
                // The virtual cubes' linked cubes, one a line, in 0 Setup\Virtual Cubes\<name>.txt.
                string virtualCubesFolder = new Metadata.HelperInstanceFolderFile(Instance.InstancePath).FullFolderSetupVC;
                if (Directory.Exists(virtualCubesFolder))
                    foreach (var file in Directory.GetFiles(virtualCubesFolder, "*.txt"))
                        AnalysisDatabaseObject.AddVirtualCube(new VirtualCubeObject(AnalysisDatabaseObject, Path.GetFileNameWithoutExtension(file), File.ReadAllText(file)));
                SetAnalysisLoaded(loadInfo);
                loaded = true;
            }
            return loaded;
        }

        public bool ReloadDataSourcesTabular(WizardSourcesLoadInfo loadInfo, string wizardCubesFolder, string wizardTablesFolder, List<Table> frameworkTables)
        {
            bool loaded = ReloadSources(loadInfo);
            if (!loadInfo.IsAnalysisLoaded(Instance.InstanceTargetMode))
            {
                RefreshAnalysisDatabaseObject();
                using (var analysisConnector = Connector.GetAnalysisDatabaseConnector(Instance))
                {
                    var database = analysisConnector.ConnectToDatabase() ? analysisConnector.AnalysisDatabaseCore as Database : null;
                    // Before the first deploy no tabular database exists: the wizard works on an empty one named
                    // after the instance's analysis database (the deploy creates it on the server).
                    TabularDatabaseObject.SetTabularAnalysisDatabase(database?.Clone() ?? new Database(Instance.AnalysisDataSource.DatabaseName), Instance.WarehouseDataSource.ServerInstanceName,
                        Instance.WarehouseDataSource.DatabaseName, Instance.InstanceTargetMode);
                }
                foreach (var table in frameworkTables)
                    TabularDatabaseObject.AddOrReplaceManualFrameworkDimensionObject(table);
                foreach (var dim in ReadWizardFiles<TabularDimensionObject>(wizardTablesFolder, ".bi4tabDim"))
                    TabularDatabaseObject.AddJsonDeserializedDimensionObject(dim);
                foreach (var calcGroup in ReadWizardFiles<TabularDimCalcGroupObject>(wizardTablesFolder, ".bi4calcgroup"))
                    TabularDatabaseObject.AddJsonDeserializedDimensionCalularedGroups(calcGroup);
                foreach (var cube in ReadWizardFiles<TabularCubeObject>(wizardCubesFolder, ".bi4tabCube"))
                    TabularDatabaseObject.AddJsonDeserializedCubeObject(cube);
                SetAnalysisLoaded(loadInfo);
                loaded = true;
            }
            if (!loadInfo.AreTabularCubePartitionsLoaded)
            {
                ReloadTabularPartitions(wizardCubesFolder);
                loadInfo.AreTabularCubePartitionsLoaded = true;
            }
            return loaded;
        }

        /// <summary>
        /// Warehouse only: no analysis database; the framework dimensions come as analytical
        /// modules and only the facts of the wizard cubes are loaded.
        /// </summary>
        public void ReloadDataSourcesDwhOnly(WizardSourcesLoadInfo loadInfo, string wizardCubesFolder, List<object> frameworkModules)
        {
            ReloadSources(loadInfo);
            if (!loadInfo.IsAnalysisLoaded(Instance.InstanceTargetMode))
            {
                RefreshAnalysisDatabaseObject();
                AnalysisDatabaseObject.SetDwhOnly();
                foreach (var cube in ReadWizardFiles<CubeObject>(wizardCubesFolder, ".bi4cube"))
                    AnalysisDatabaseObject.AddJsonDeserializedCubeObject(cube);
                SetAnalysisLoaded(loadInfo);
            }
        }

        public void ReloadTabularPartitions(string wizardCubesFolder)
        {
            TabularCubePartitions.Clear();
            TabularCubePartitions.AddRange(ReadWizardFiles<TabularCubePartition>(wizardCubesFolder, ".bi4partitions"));
        }

        /// <summary>
        /// The column type the stage tables are created with: the metadata's type with its length
        /// (max for -1) for character and binary types, precision and scale for decimals.
        /// </summary>
        private const string MetadataColumnType = "[FieldType] + CASE WHEN [FieldType] IN ('char', 'varchar', 'nchar', 'nvarchar', 'binary', 'varbinary') " +
            "THEN '(' + CASE WHEN [FieldLen] = -1 THEN 'max' ELSE CAST([FieldLen] AS varchar(10)) END + ')' ";

        /// <summary>
        /// The datamart's tables and columns as read into the warehouse metadata.
        /// </summary>
        public void ReloadPbiDatamartMetadataTables(General.PBI.PbiDatamartDataSource pbiDatamartDataSource)
        {
            PbiDatamartTables.RemoveAll(x => x.DatamartId == pbiDatamartDataSource.DatamartId);
            var rows = ReadDwhRows("SELECT [Schema], [TableName], [FieldName], " + MetadataColumnType + "ELSE '' END FROM [metadata].[PowerBIDatamartTables] WHERE [DatamartID] = @id ORDER BY [TableName]",
                pbiDatamartDataSource.DatamartId);
            foreach (var tableRows in rows.GroupBy(x => new { Schema = x[0], Name = x[1] }))
            {
                var table = new SourcePbiDatamartTable(tableRows.Key.Name, tableRows.Key.Schema, pbiDatamartDataSource.DatamartId);
                foreach (var row in tableRows)
                    table.AddSourcePbiDatamartColumn(row[2], row[3]);
                PbiDatamartTables.Add(table);
            }
        }

        /// <summary>
        /// The external data source's tables and columns as read into the warehouse metadata.
        /// </summary>
        public void ReloadExternalDataSourceMetadataTables(ExternalDataSource externalDataSource)
        {
            ExternalDataSourceTables.RemoveAll(x => x.ExternalDataSourceId == externalDataSource.ExternalDataSourceId);
            var rows = ReadDwhRows("SELECT [Schema], [TableSchema], [TableName], [FieldName], " + MetadataColumnType +
                "WHEN [FieldType] IN ('decimal', 'numeric') THEN '(' + CAST([NumericPrecision] AS varchar(10)) + ',' + CAST([NumericScale] AS varchar(10)) + ')' ELSE '' END FROM [metadata].[ExternalDataSourceTables] WHERE [ExternalDataSourceID] = @id ORDER BY [TableName]",
                externalDataSource.ExternalDataSourceId);
            foreach (var tableRows in rows.GroupBy(x => new { Schema = x[0], TableSchema = x[1], Name = x[2] }))
            {
                var table = new SourceExternalDataSourceTable(tableRows.Key.Name, tableRows.Key.Schema, externalDataSource.ExternalDataSourceId,
                    SourceType.Framework_Other, tableRows.Key.TableSchema);
                foreach (var row in tableRows)
                    table.AddSourceExternalDataSourceColumn(row[3], row[4]);
                ExternalDataSourceTables.Add(table);
            }
        }

        /// <summary>
        /// The stage tables of the wizard dimensions whose source was gone when they were loaded,
        /// one line each; null when none is missing.
        /// </summary>
        public string CollectRemovedSourceTablesInfo()
        {
            var dims = AnalysisDatabaseObject.DimensionObjects.Select(x => new { Name = x.BI4Name, Dwh = x.DwhDimensionObject })
                .Concat(TabularDatabaseObject.DimensionObjects.Select(x => new { Name = x.BI4Name, Dwh = x.DwhDimensionObject }));
            var missing = dims.Where(x => x.Dwh?.RemovedSourceTables != null)
                .SelectMany(x => x.Dwh.RemovedSourceTables.Select(t => $"{x.Name}: {t.FullTableName()}")).ToList();
            return missing.Count == 0 ? null : string.Join(Environment.NewLine, missing);
        }

        /// <summary>
        /// Columns of a deployed warehouse table: table name, column name, data type and "True"
        /// for the identity column.
        /// </summary>
        public List<string[]> GetDwhColumnsRecordsForTable(string tableName)
        {
            return ReadDwhRows("SELECT c.TABLE_NAME, c.COLUMN_NAME, c.DATA_TYPE, CAST(COLUMNPROPERTY(OBJECT_ID(c.TABLE_SCHEMA + '.' + c.TABLE_NAME), c.COLUMN_NAME, 'IsIdentity') AS bit) " +
                "FROM INFORMATION_SCHEMA.COLUMNS c WHERE c.TABLE_NAME = @id ORDER BY c.ORDINAL_POSITION", tableName);
        }

        /// <summary>
        /// Rows of a warehouse query with one parameter @id, each value as text ("True"/"False"
        /// for a bit).
        /// </summary>
        private List<string[]> ReadDwhRows(string query, object id)
        {
            var rows = new List<string[]>();
            using (var dwh = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
            {
                dwh.OpenConnection(true, false);
                using (var cmd = dwh.GetCommand(query))
                {
                    cmd.Parameters.AddWithValue("@id", id);
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read())
                        {
                            var row = new string[reader.FieldCount];
                            for (int i = 0; i < row.Length; i++) row[i] = Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                            rows.Add(row);
                        }
                }
            }
            return rows;
        }

        /// <summary>
        /// Primary key columns (comma separated) of a framework table, as the wizard user sets them.
        /// </summary>
        public void SetTablePrimaryKey(string schema, string tableName, string columns)
        {
            var table = FrameworkTables.FirstOrDefault(x => x.SourceSchema == schema && x.Name == tableName);
            if (table == null) return;
            table.Indexes.RemoveAll(x => x.KeyNo == 1);
            var key = table.AddIndex(1);
            foreach (var name in columns.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()))
            {
                var column = table.Columns.FirstOrDefault(x => x.Name == name);
                if (column != null) key.Columns.Add(column);
            }
        }

        /// <summary>
        /// Source tables from the merged tables of the instance; framework tables from the
        /// framework table configuration files.
        /// </summary>
        private bool ReloadSources(WizardSourcesLoadInfo loadInfo)
        {
            bool loaded = false;
            if (!loadInfo.IsMergedTablesCollectionLoaded || !loadInfo.IsMetadataLoaded)
            {
                SourceTables.Clear();
                foreach (var mt in MergedTables)
                {
                    var table = new SourceTable(mt.TableID, mt.TableNameSql) { MergedTable = mt, ParentID = mt.ParentTableID, ParentTableNameExt = mt.ParentTableName };
                    int id = 0;
                    foreach (var mc in mt.MergedColumns)
                    {
                        int.TryParse(mc.ColumnID, NumberStyles.Integer, CultureInfo.InvariantCulture, out int columnId);
                        table.AddSourceColumn(columnId == 0 ? ++id : columnId, mc.ColumnNameSQL, mc.Type, 0);
                    }
                    var key = table.AddIndex(1);
                    foreach (var pk in mt.PrimaryKeys)
                    {
                        var column = table.GetColumnByName(pk);
                        if (column != null) key.Columns.Add(column);
                    }
                    SourceTables.Add(table);
                }
                loadInfo.IsMergedTablesCollectionLoaded = true;
                loadInfo.IsMetadataLoaded = true;
                loaded = true;
            }
            if (!loadInfo.AreFrameworkTablesLoaded)
            {
                FrameworkTableObjects.Clear();
                string wizardFolder = new Metadata.HelperInstanceFolderFile(Instance.InstancePath).FullFolderWizard;
                foreach (var fwTable in ReadWizardFiles<FrameworkTableObject>(wizardFolder, ".bi4fw"))
                    if (fwTable.SetObjectAfterDeserialization(this))
                        FrameworkTableObjects.Add(fwTable);
                loadInfo.AreFrameworkTablesLoaded = true;
                loaded = true;
            }
            return loaded;
        }

        /// <summary>
        /// A deleted framework table leaves the list read from the wizard folder.
        /// </summary>
        public void RemoveFrameworkTableObject(FrameworkTableObject fwTable)
        {
            FrameworkTableObjects.Remove(fwTable);
        }

        private void SetAnalysisLoaded(WizardSourcesLoadInfo loadInfo)
        {
            loadInfo.LastLoadedMode = Instance.InstanceTargetMode;
            loadInfo.IsAnalysisDbLoaded = true;
            loadInfo.IsTabularDbLoaded = true;
        }

        private IEnumerable<T> ReadWizardFiles<T>(string folder, string extension)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) yield break;
            foreach (var file in Directory.GetFiles(folder, "*" + extension))
            {
                T item;
                try
                {
                    item = JsonConvert.DeserializeObject<T>(File.ReadAllText(file), WizardJson);
                }
                catch (JsonException ex)
                {
                    WizardLog?.LogError($"Wizard file {Path.GetFileName(file)} could not be read: {ex.Message}");
                    continue;
                }
                if (item != null) yield return item;
            }
        }

        #endregion
    }
}
