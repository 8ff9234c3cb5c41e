using RenveRex.Model.Modules.TablesColumns;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Model
{
    /// <summary>
    /// A stage table as the instance keeps it: one table merged over all data sources, with the
    /// columns, keys, indexes and the per-source references (the source table, its filters).
    /// Written to the instance file and to the tables-and-columns (.tac) files.
    /// </summary>
    public class MergedTable
    {
        public MergedTable()
        {
        }

        public MergedTable(int tableID)
        {
            TableID = tableID;
        }

        public int TableID { get; set; }
        public string TableNameStage { get; set; } = string.Empty;
        public string TableNameSql { get; set; } = string.Empty;
        public string TableModuleName { get; set; } = string.Empty;
        public int ParentTableID { get; set; }
        public string ParentTableName { get; set; } = string.Empty;
        public bool IsSelected { get; set; }
        public bool IsSSISPackage { get; set; }

        /// <summary>
        /// Create a clustered (columnstore) index and update the statistics after a load.
        /// </summary>
        public bool AutoCreateCI { get; set; } = true;
        public bool AutoUpdateStats { get; set; } = true;

        public List<string> PrimaryKeys { get; set; } = new List<string>();
        public List<TableIndex> StageIndex { get; set; } = new List<TableIndex>();
        public Incremental Incremental { get; set; } = new Incremental();
        public List<MergedColumn> MergedColumns { get; set; } = new List<MergedColumn>();
        public List<DataSourceReference> DataSourceReferences { get; set; } = new List<DataSourceReference>();

        /// <summary>
        /// The merged table of a module's table, with its columns; a module's tables are selected.
        /// </summary>
        public static MergedTable GetMergedTableFromTableStructure(TableStructure table)
        {
            return new MergedTable(table.TableID)
            {
                TableNameStage = table.TableNameStage,
                TableNameSql = table.TableNameSql,
                TableModuleName = table.TableModuleName,
                ParentTableID = table.ParentTableID,
                ParentTableName = table.ParentTableName,
                IsSelected = true,
                PrimaryKeys = new List<string>(table.PrimaryKeys ?? new List<string>()),
                StageIndex = new List<TableIndex>(table.StageIndex ?? new List<TableIndex>()),
                MergedColumns = (table.Columns ?? new List<ColumnStructure>()).Select(MergedColumn.GetMergedColumnFromColumnStructure).ToList()
            };
        }

        /// <summary>
        /// Adds a reference for each data source that has none yet, pointing at this table in the
        /// schema of the source's table of this stage name (its table list as last read); a
        /// reference without a schema takes that schema. A column the
        /// source's table holds gets a reference to that source too (the column is in the source).
        /// </summary>
        public void CreateDataSourceReferencesInTable(IEnumerable<DatabaseDataSource> dataSources)
        {
            foreach (DatabaseDataSource ds in dataSources)
            {
                foreach (MergedColumn column in MergedColumns.Where(c => c.DataSourceReferences.All(r => r.DataSourceID != ds.ID)
                    && ds.TableList.Any(t => t.TableNameStage == TableNameStage && t.Columns.Any(sc => sc.ColumnNameStage == c.ColumnNameStage))))
                    column.DataSourceReferences.Add(new DataSourceReference { DataSourceID = ds.ID, CloudDSID = ds.CloudDataSourceID, TableNameStage = TableNameStage,
                        StageObjectName = column.ColumnNameStage, SqlObjectName = column.ColumnNameSQL, OriginalStageObjectName = column.ColumnNameStage, OriginalSqlObjectName = column.ColumnNameSQL });
                string schema = ds.TableList.Where(t => t.TableNameStage == TableNameStage).Select(t => t.TableSchema).FirstOrDefault() ?? string.Empty;
                DataSourceReference existing = DataSourceReferences.FirstOrDefault(r => r.DataSourceID == ds.ID);
                if (existing != null)
                {
                    if (string.IsNullOrEmpty(existing.OriginalSqlObjectSchema))
                        existing.SqlObjectSchema = existing.OriginalSqlObjectSchema = schema;
                    continue;
                }
                DataSourceReferences.Add(new DataSourceReference
                {
                    DataSourceID = ds.ID,
                    CloudDSID = ds.CloudDataSourceID,
                    TableNameStage = TableNameStage,
                    StageObjectName = TableNameStage,
                    SqlObjectName = TableNameSql,
                    SqlObjectSchema = schema,
                    OriginalSqlObjectName = TableNameSql,
                    OriginalSqlObjectSchema = schema,
                    OriginalStageObjectName = TableNameStage
                });
            }
        }

        /// <summary>
        /// Takes the selection and incremental-key flags of the imported table's columns of the
        /// same stage name; columns the import does not hold keep theirs.
        /// </summary>
        public void SetSelectedColumnsFromImportingTable(MergedTable importingTable)
        {
            foreach (MergedColumn column in MergedColumns)
            {
                MergedColumn imported = importingTable.MergedColumns.FirstOrDefault(c => c.ColumnNameStage == column.ColumnNameStage);
                if (imported == null) continue;
                column.IsSelected = imported.IsSelected;
                column.IsPartOfIncrementalKey = imported.IsPartOfIncrementalKey;
            }
        }

        /// <summary>
        /// Selects the columns an incremental load needs: the incremental-key columns and the
        /// incremental date column.
        /// </summary>
        public void SetIncrementalRequiredColumnValues()
        {
            foreach (MergedColumn column in MergedColumns.Where(c => c.IsPartOfIncrementalKey
                || (!string.IsNullOrEmpty(Incremental?.DateColumn) && c.ColumnNameStage == Incremental.DateColumn)))
                column.IsSelected = true;
        }

        public override string ToString()
        {
            return TableNameStage;
        }
    }

    /// <summary>
    /// A column of a merged stage table.
    /// </summary>
    public class MergedColumn
    {
        public string ColumnID { get; set; }
        public string ColumnNameStage { get; set; } = string.Empty;
        public string ColumnNameSQL { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public bool IsSelected { get; set; }

        /// <summary>
        /// "1" when the column is part of the source primary key.
        /// </summary>
        public string IsPartOfPrimaryKey { get; set; } = "0";
        public bool IsPartOfCustomPrimaryKey { get; set; }
        public bool IsPartOfIncrementalKey { get; set; }
        public List<DataSourceReference> DataSourceReferences { get; set; } = new List<DataSourceReference>();

        public static MergedColumn GetMergedColumnFromColumnStructure(ColumnStructure column)
        {
            return new MergedColumn
            {
                ColumnID = column.ColumnID,
                ColumnNameStage = column.ColumnNameStage,
                ColumnNameSQL = column.ColumnNameSql,
                Type = column.Type,
                IsSelected = true,
                IsPartOfPrimaryKey = column.IsPartOfPrimaryKey,
                IsPartOfIncrementalKey = column.IsPartOfIncrementalKey
            };
        }

        public MergedColumn Clone()
        {
            MergedColumn clone = (MergedColumn)MemberwiseClone();
            clone.DataSourceReferences = DataSourceReferences?.Select(r => r.Clone()).ToList();
            return clone;
        }

        public override string ToString()
        {
            return ColumnNameStage;
        }
    }

    /// <summary>
    /// Where a merged table or column comes from in one data source, with the filters applied
    /// when the stage is loaded from it.
    /// </summary>
    public class DataSourceReference
    {
        public string DataSourceID { get; set; } = string.Empty;
        public int CloudDSID { get; set; }
        public string TableNameStage { get; set; } = string.Empty;
        public string StageObjectName { get; set; } = string.Empty;
        public string OriginalStageObjectName { get; set; } = string.Empty;
        public string SqlObjectName { get; set; } = string.Empty;
        public string SqlObjectSchema { get; set; } = string.Empty;
        public string OriginalSqlObjectName { get; set; } = string.Empty;
        public string OriginalSqlObjectSchema { get; set; } = string.Empty;

        public bool IsFilterAdded { get; set; }
        public string ColumnFilterData { get; set; } = string.Empty;
        public string DeleteStageFixedFilter { get; set; } = string.Empty;
        public string DeleteStageRelativeDateFilter { get; set; } = string.Empty;
        public int CheckForDeletedRecords { get; set; }
        public int SkipVirtualCompany { get; set; }

        public DataSourceReference Clone()
        {
            return (DataSourceReference)MemberwiseClone();
        }
    }
}
