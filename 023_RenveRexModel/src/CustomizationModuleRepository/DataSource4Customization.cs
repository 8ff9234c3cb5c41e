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
using RenveRex.Model.Dynamics.AX;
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
        private static readonly JsonSerializerSettings WizardJson = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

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
        /// The instance language and every language of its data sources, as LCIDs.
        /// </summary>
        public List<int> AvailableLanguages
        {
            get
            {
                var languages = new List<int> { InstanceDefaultLanguage };
                foreach (var ds in Instance.DataSources.OfType<AXDatabaseDataSource>())
                    foreach (var lang in ds.AXDataSourceLanguages)
                        if (int.TryParse(lang.LanguageId, out int lcid) && !languages.Contains(lcid)) languages.Add(lcid);
                return languages;
            }
        }

        public int InstanceDefaultLanguage => int.TryParse(Instance.Language, out int lcid) ? lcid : 1033;

        /// <summary>
        /// Main version of the newest AX data source (e.g. 6 for AX 2012, 7 for Dynamics 365), 0
        /// when there is none.
        /// </summary>
        public int AxMetadataDsVersion => (int)Instance.DataSources.OfType<AXDatabaseDataSource>().Select(x => x.DataSorceVersionDouble).DefaultIfEmpty(0).Max();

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
        /// New, empty customization databases; the reload methods fill them.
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
                using (var analysisConnector = Connector.GetAnalysisDatabaseConnector(Instance))
                {
                    var database = analysisConnector.ConnectToDatabase() ? analysisConnector.AnalysisDatabaseCore as Microsoft.AnalysisServices.Database : null;
                    AnalysisDatabaseObject.SetMultiDimAnalysisDatabase(database?.Clone());
                }
                foreach (var dim in ReadWizardFiles<DimensionObject>(wizardDimensionsFolder, ".bi4dim"))
                    AnalysisDatabaseObject.AddJsonDeserializedDimensionObject(dim);
                foreach (var cube in ReadWizardFiles<CubeObject>(wizardCubesFolder, ".bi4cube"))
                    AnalysisDatabaseObject.AddJsonDeserializedCubeObject(cube);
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
                using (var analysisConnector = Connector.GetAnalysisDatabaseConnector(Instance))
                {
                    var database = analysisConnector.ConnectToDatabase() ? analysisConnector.AnalysisDatabaseCore as Database : null;
                    TabularDatabaseObject.SetTabularAnalysisDatabase(database, Instance.WarehouseDataSource.ServerInstanceName,
                        Instance.WarehouseDataSource.DatabaseName, Instance.InstanceTargetMode);
                }
                foreach (var table in frameworkTables)
                    TabularDatabaseObject.AddOrReplaceManualFrameworkDimensionObject(table);
                foreach (var dim in ReadWizardFiles<TabularDimensionObject>(wizardTablesFolder, ".bi4dim"))
                    TabularDatabaseObject.AddJsonDeserializedDimensionObject(dim);
                foreach (var calcGroup in ReadWizardFiles<TabularDimCalcGroupObject>(wizardTablesFolder, ".bi4calcgroup"))
                    TabularDatabaseObject.AddJsonDeserializedDimensionCalularedGroups(calcGroup);
                foreach (var cube in ReadWizardFiles<TabularCubeObject>(wizardCubesFolder, ".bi4cube"))
                    TabularDatabaseObject.AddJsonDeserializedCubeObject(cube);
                SetAnalysisLoaded(loadInfo);
                loaded = true;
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

        public void ReloadPbiDatamartMetadataTables(General.PBI.PbiDatamartDataSource pbiDatamartDataSource)
        {
            PbiDatamartTables.RemoveAll(x => x.DatamartId == pbiDatamartDataSource.DatamartId);
            foreach (var metaTable in pbiDatamartDataSource.PbiDatamartTables)
            {
                var table = new SourcePbiDatamartTable(metaTable.TableName, pbiDatamartDataSource.MetadataSchema, pbiDatamartDataSource.DatamartId);
                foreach (var column in metaTable.Columns)
                    table.AddSourcePbiDatamartColumn(column.ColumnName, column.DataType, column.IsNullable);
                PbiDatamartTables.Add(table);
            }
        }

        public void ReloadExternalDataSourceMetadataTables(ExternalDataSource externalDataSource)
        {
            ExternalDataSourceTables.RemoveAll(x => x.ExternalDataSourceId == externalDataSource.ExternalDataSourceId);
            foreach (var metaTable in externalDataSource.Tables)
            {
                var table = new SourceExternalDataSourceTable(metaTable.TableName, externalDataSource.Schema, externalDataSource.ExternalDataSourceId,
                    SourceType.External, metaTable.TableSchema);
                foreach (var column in metaTable.Columns)
                    table.AddSourceExternalDataSourceColumn(column.ColumnName, column.DataType, column.IsNullable);
                ExternalDataSourceTables.Add(table);
            }
        }

        /// <summary>
        /// Source tables used by a wizard dimension or cube that are no longer in the sources, one
        /// line each; null when none is missing.
        /// </summary>
        public string CollectRemovedSourceTablesInfo()
        {
            var missing = new List<string>();
            IEnumerable<IDimensionObject> dims = Instance.InstanceTargetMode == InstanceTargetMode.Analysis_MultiDim || Instance.InstanceTargetMode == InstanceTargetMode.Dwh
                ? AnalysisDatabaseObject.GetManageableDimensions()
                : TabularDatabaseObject.GetAllWizardDimensionObjects();
            foreach (var dim in dims ?? Enumerable.Empty<IDimensionObject>())
                foreach (var stageTable in dim.GetStageTables())
                    if (stageTable.SourceTable is SourceTable && !SourceTables.Any(x => x.ID == stageTable.SourceTable.ID))
                        missing.Add($"{dim.BI4Name}: {stageTable.SourceTable.Name}");
            return missing.Count == 0 ? null : string.Join(Environment.NewLine, missing.Distinct());
        }

        /// <summary>
        /// Columns of a deployed warehouse table: table name, column name, data type and "True"
        /// for the identity column.
        /// </summary>
        public List<string[]> GetDwhColumnsRecordsForTable(string tableName)
        {
            var rows = new List<string[]>();
            using (var dwh = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
            using (var cmd = dwh.GetCommand("SELECT c.TABLE_NAME, c.COLUMN_NAME, c.DATA_TYPE, CAST(COLUMNPROPERTY(OBJECT_ID(c.TABLE_SCHEMA + '.' + c.TABLE_NAME), c.COLUMN_NAME, 'IsIdentity') AS bit) " +
                "FROM INFORMATION_SCHEMA.COLUMNS c WHERE c.TABLE_NAME = @tableName ORDER BY c.ORDINAL_POSITION"))
            {
                cmd.Parameters.AddWithValue("@tableName", tableName);
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                        rows.Add(new[] { reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetBoolean(3).ToString() });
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
                string wizardFolder = Path.Combine(Instance.InstancePath, "Wizard");
                foreach (var fwTable in ReadWizardFiles<FrameworkTableObject>(wizardFolder, ".bi4fw"))
                    if (fwTable.SetObjectAfterDeserialization(this))
                        FrameworkTableObjects.Add(fwTable);
                loadInfo.AreFrameworkTablesLoaded = true;
                loaded = true;
            }
            return loaded;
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
