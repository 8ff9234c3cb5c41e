using System;
using System.Collections.Generic;
using System.Linq;

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;

using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Base of every object read from a source: a table, a column, an enumeration or an enum value.
    /// </summary>
    public class SourceObjectBase : CustomizationObjectBase
    {
        [JsonIgnore]
        protected readonly object syncRoot = new object();

        public int ID { get; set; }

        public string Name { get; set; }

        public SourceType SourceType { get; set; }

        /// <summary>
        /// ID of the parent table of a child (extension) table; 0 for a table of its own.
        /// </summary>
        public int ParentID { get; set; }

        public string ParentTableNameExt { get; set; }

        /// <summary>
        /// Captions of the object by language code, as the source metadata gives them.
        /// </summary>
        [JsonIgnore]
        public Dictionary<int, string> Translations { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// Name of the extension module the object comes from; empty for objects of the base
        /// application and for framework tables.
        /// </summary>
        [JsonIgnore]
        public virtual string SourceExtModuleName => null;

        [JsonConstructor]
        public SourceObjectBase() { }

        public SourceObjectBase(string name, SourceType type)
        {
            this.Name = name;
            this.SourceType = type;
        }

        public SourceObjectBase(int id, string name, SourceType type) : this(name, type)
        {
            this.ID = id;
        }

        /// <summary>
        /// Returns the existing index of a table for keyNo, or creates one: key number 1 is the
        /// primary Key, any other number a plain Index.
        /// </summary>
        protected Index<T> AddIndex<T>(List<Index<T>> indexes, int keyNo)
        {
            lock (syncRoot)
            {
                var result = indexes.Find(x => x.KeyNo == keyNo);
                if (result == null)
                {
                    result = keyNo == 1 ? new Key<T>(keyNo, false) : new Index<T>(keyNo, false);
                    indexes.Add(result);
                }
                return result;
            }
        }
    }

    /// <summary>
    /// A table of the source database (Nav metadata), with its columns, indexes and relations.
    /// </summary>
    public class SourceTable : SourceObjectBase
    {
        [JsonIgnore]
        public List<SourceColumn> Columns { get; set; } = new List<SourceColumn>();

        [JsonIgnore]
        public List<Index<SourceColumn>> Indexes { get; set; } = new List<Index<SourceColumn>>();

        /// <summary>
        /// The first index that is a primary Key, or null.
        /// </summary>
        [JsonIgnore]
        public Key<SourceColumn> PrimaryKey => this.Indexes.FirstOrDefault(x => x is Key<SourceColumn> && (x as Key<SourceColumn>).IsPrimary) as Key<SourceColumn>;

        [JsonIgnore]
        public MergedTable MergedTable { get; set; }

        [JsonIgnore]
        public List<SourceTableRelation> TableRelations { get; set; } = new List<SourceTableRelation>();

        [JsonConstructor]
        public SourceTable() { SourceType = SourceType.Nav; }

        public SourceTable(int id, string name, SourceType type = SourceType.Nav) : base(id, name, type) { }

        /// <summary>
        /// Returns null when a column with that ID already exists. The new column points back to
        /// the table.
        /// </summary>
        public SourceColumn AddSourceColumn(int id, string name, string fieldType, int fieldLen)
        {
            lock (syncRoot)
            {
                if (this.Columns.Any(x => x.ID == id)) return null;
                var newColumn = new SourceColumn(id, name, this.SourceType) { FieldType = fieldType, FieldLen = fieldLen, Parent = this };
                this.Columns.Add(newColumn);
                return newColumn;
            }
        }

        public bool IsTableRelatedTo(int relatedTableId)
        {
            return TableRelations != null && TableRelations.Any(x => x.RelatedTableID == relatedTableId);
        }

        public bool IsTableInTableRelations(SourceTable table)
        {
            return table != null && IsTableRelatedTo(table.ID);
        }

        [JsonIgnore]
        public override string SourceExtModuleName => MergedTable?.TableModuleName;

        /// <summary>
        /// True when one of this table's relations points at the given table and joins on every
        /// column of its primary key.
        /// </summary>
        public bool IsTableInTableRelationAndHasMatchingKeys(SourceTable table)
        {
            if (table == null || table.PrimaryKey == null || table.PrimaryKey.KeyColumns.Count == 0 || TableRelations == null) return false;
            return TableRelations.Any(x => x.RelatedTableID == table.ID && x.TableRelation?.RelatedFieldRelationships != null
                                           && table.PrimaryKey.KeyColumns.All(k => x.TableRelation.RelatedFieldRelationships.Any(c => c.RelationColumn == k)));
        }

        /// <summary>
        /// True when this table relates to the source table of the given stage table on that
        /// table's whole primary key.
        /// </summary>
        public bool IsTableRelatedAndHasMatchingKeys(StageTableObject stageTable)
        {
            return IsTableInTableRelationAndHasMatchingKeys(stageTable?.SourceTable as SourceTable);
        }

        public SourceColumn GetColumnByName(string name)
        {
            return this.Columns.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Returns the existing index for keyNo, or creates one; key number 1 is the primary key.
        /// </summary>
        public Index<SourceColumn> AddIndex(int keyNo)
        {
            return AddIndex(this.Indexes, keyNo);
        }
    }

    /// <summary>
    /// A field of a source table.
    /// </summary>
    public class SourceColumn : SourceObjectBase
    {
        [JsonIgnore]
        public SourceTable Parent { get; set; }

        [JsonIgnore]
        public string FieldType { get; set; }

        [JsonIgnore]
        public int FieldLen { get; set; }

        [JsonIgnore]
        public bool IsDescription { get; set; }

        [JsonIgnore]
        public bool IsPrimary { get; set; }

        [JsonIgnore]
        public bool HasValue { get; set; }

        [JsonIgnore]
        public MergedColumn MergedColumn { get; set; }

        /// <summary>
        /// Null for a field that is no option field.
        /// </summary>
        [JsonIgnore]
        public List<OptionFieldValue> OptionFieldValues { get; set; }

        /// <summary>
        /// Ax metadata: the table that declares the field, the element of an array field (1 for
        /// the field itself), its enumeration and its extended data type.
        /// </summary>
        [JsonIgnore]
        public int ParentTableId { get; set; }

        [JsonIgnore]
        public int ArrayNo { get; set; } = 1;

        [JsonIgnore]
        public SourceEnum Enum { get; set; }

        [JsonIgnore]
        public string DataTypeName { get; set; }

        /// <summary>
        /// The tables the field relates to, when its value selects a related table.
        /// </summary>
        [JsonIgnore]
        public SourceColumnRelation SourceRelation { get; set; }

        [JsonConstructor]
        public SourceColumn() { SourceType = SourceType.Nav; }

        public SourceColumn(int id, string name, SourceType type = SourceType.Nav) : base(id, name, type) { }
    }

    /// <summary>
    /// One value of an option field: its number (ID) and its caption.
    /// </summary>
    public class OptionFieldValue : SourceObjectBase
    {
        [JsonConstructor]
        public OptionFieldValue() { }
    }

    /// <summary>
    /// Kind of relation of a field: to one table, or to one of several tables chosen by the value
    /// of another field (the dimension is then a union of those tables).
    /// </summary>
    public enum EnumSourceRelationType
    {
        OneToOne = 1,
        OneToMany = 2
    }

    /// <summary>
    /// The relations of a field to its related tables.
    /// </summary>
    public class SourceColumnRelation
    {
        public EnumSourceRelationType RelationType { get; set; }

        public List<TableRelation<SourceTable, SourceColumn>> RelationTables { get; set; } = new List<TableRelation<SourceTable, SourceColumn>>();
    }

    /// <summary>
    /// A relation of a source table to another source table, as the source metadata lists it.
    /// </summary>
    public class SourceTableRelation
    {
        public int RecId { get; set; }

        public int RelationType { get; set; }

        public TableRelation<SourceTable, SourceColumn> TableRelation { get; set; }

        public int RelatedTableID => TableRelation?.RelatedTableID ?? -1;

        public SourceTableRelation() { }

        public SourceTableRelation(int recId, int relationType, TableRelation<SourceTable, SourceColumn> tableRelation)
        {
            this.RecId = recId;
            this.RelationType = relationType;
            this.TableRelation = tableRelation;
        }
    }

    /// <summary>
    /// A table of the warehouse framework (help, setup, dim, fact, metadata or another schema).
    /// </summary>
    public class SourceFrameworkTable : SourceObjectBase
    {
        [JsonIgnore]
        public List<SourceFrameworkColumn> Columns { get; set; } = new List<SourceFrameworkColumn>();

        [JsonIgnore]
        public List<Index<SourceFrameworkColumn>> Indexes { get; set; } = new List<Index<SourceFrameworkColumn>>();

        public string SourceSchema { get; set; }

        [JsonIgnore]
        public Key<SourceFrameworkColumn> PrimaryKey => this.Indexes.FirstOrDefault(x => x is Key<SourceFrameworkColumn> && (x as Key<SourceFrameworkColumn>).IsPrimary) as Key<SourceFrameworkColumn>;

        /// <summary>
        /// Schema and name, e.g. "help.Calendar".
        /// </summary>
        [JsonIgnore]
        public string FullTableName => this.SourceSchema + "." + this.Name;

        [JsonIgnore]
        public string FullTableNameQ => "[" + this.SourceSchema + "].[" + this.Name + "]";

        [JsonConstructor]
        public SourceFrameworkTable() { }

        /// <summary>
        /// The schema is the description of the source type (help, setup, dim...).
        /// </summary>
        public SourceFrameworkTable(string name, SourceType type) : base(name, type)
        {
            this.SourceSchema = type.GetEnumDescription();
        }

        public SourceFrameworkTable(string name, string schema, SourceType type = SourceType.Framework_Other) : base(name, type)
        {
            this.SourceSchema = schema;
        }

        /// <summary>
        /// Returns null if a column with that name already exists.
        /// </summary>
        public SourceFrameworkColumn AddFrameworkSourceColumn(string columnName, string dataType, bool isNull)
        {
            lock (syncRoot)
            {
                if (this.Columns.Any(x => x.Name == columnName)) return null;
                var newColumn = new SourceFrameworkColumn(columnName, dataType, isNull, this.SourceType) { Parent = this };
                this.Columns.Add(newColumn);
                return newColumn;
            }
        }

        public void RemoveFrameworkSourceColumn(string columnName)
        {
            lock (syncRoot)
                this.Columns.RemoveAll(x => x.Name == columnName);
        }

        public Index<SourceFrameworkColumn> AddIndex(int keyNo)
        {
            return AddIndex(this.Indexes, keyNo);
        }
    }

    /// <summary>
    /// A table of a Power BI datamart source.
    /// </summary>
    public class SourcePbiDatamartTable : SourceObjectBase
    {
        [JsonIgnore]
        public List<SourcePbiDatamartColumn> Columns { get; set; } = new List<SourcePbiDatamartColumn>();

        [JsonIgnore]
        public List<Index<SourcePbiDatamartColumn>> Indexes { get; set; } = new List<Index<SourcePbiDatamartColumn>>();

        public int DatamartId { get; set; }

        public string SourceSchema { get; set; }

        [JsonIgnore]
        public Key<SourcePbiDatamartColumn> PrimaryKey => this.Indexes.FirstOrDefault(x => x is Key<SourcePbiDatamartColumn> && (x as Key<SourcePbiDatamartColumn>).IsPrimary) as Key<SourcePbiDatamartColumn>;

        [JsonIgnore]
        public string FullTableName => this.SourceSchema + "." + this.Name;

        [JsonIgnore]
        public string FullTableNameQ => "[" + this.SourceSchema + "].[" + this.Name + "]";

        [JsonConstructor]
        public SourcePbiDatamartTable() { }

        public SourcePbiDatamartTable(string name, string schema, int datamartId) : base(name, SourceType.PbiDatamart)
        {
            this.SourceSchema = schema;
            this.DatamartId = datamartId;
        }

        public SourcePbiDatamartColumn AddSourcePbiDatamartColumn(string columnName, string dataType)
        {
            lock (syncRoot)
            {
                if (this.Columns.Any(x => x.Name == columnName)) return null;
                var newColumn = new SourcePbiDatamartColumn(columnName, dataType) { Parent = this };
                this.Columns.Add(newColumn);
                return newColumn;
            }
        }

        public Index<SourcePbiDatamartColumn> AddIndex(int keyNo)
        {
            return AddIndex(this.Indexes, keyNo);
        }
    }

    /// <summary>
    /// A column of a Power BI datamart table.
    /// </summary>
    public class SourcePbiDatamartColumn : SourceObjectBase, ISourceColumn
    {
        public string DataTypeName { get; set; }

        [JsonIgnore]
        public string DataType => DataTypeName;

        [JsonIgnore]
        public SourcePbiDatamartTable Parent { get; set; }

        [JsonConstructor]
        public SourcePbiDatamartColumn() { }

        public SourcePbiDatamartColumn(string name, string dataType) : base(name, SourceType.PbiDatamart)
        {
            this.DataTypeName = dataType;
        }
    }

    /// <summary>
    /// An index of a table: key columns in order, and included columns. KeyNo 1 is the primary key.
    /// </summary>
    public class Index<T>
    {
        public int KeyNo { get; set; }

        public string IndexName { get; set; }

        public string Name { get => IndexName; set => IndexName = value; }

        public bool IsClustered { get; set; }

        public bool IsUnique { get; set; }

        public List<T> KeyColumns { get; set; } = new List<T>();

        public List<T> IncludedColumns { get; set; } = new List<T>();

        [JsonIgnore]
        public List<T> Columns => KeyColumns;

        public Index() { }

        public Index(bool isClustered)
        {
            this.IsClustered = isClustered;
        }

        public Index(int keyNo, bool isClustered = false)
        {
            this.KeyNo = keyNo;
            this.IsClustered = isClustered;
        }

        public Index(string indexName, bool isClustered = false)
        {
            this.IndexName = indexName;
            this.IsClustered = isClustered;
        }

        public void AddKeyColumn(T column)
        {
            if (!KeyColumns.Contains(column)) KeyColumns.Add(column);
        }

        public void RemoveKeyColumn(T column)
        {
            KeyColumns.Remove(column);
        }

        public void AddIncludedColumn(T column)
        {
            if (!IncludedColumns.Contains(column)) IncludedColumns.Add(column);
        }

        public void ClearIndex()
        {
            KeyColumns.Clear();
            IncludedColumns.Clear();
        }
    }

    /// <summary>
    /// A key: an index that can be the table's primary key.
    /// </summary>
    public class Key<T> : Index<T>
    {
        public bool IsPrimary { get; set; } = true;

        public Key() { }

        public Key(int keyNo, bool isClustered) : base(keyNo, isClustered) { }

        public Key(string indexName, bool isClustered = false) : base(indexName, isClustered) { }
    }
}

namespace RenveRex.Model.CustomizationModuleRepository
{
    public static class StageIndexExtensions
    {
        /// <summary>
        /// The index as the merged table's stage index: its name, clustering, key and included
        /// columns by stage column name.
        /// </summary>
        public static RenveRex.Model.Modules.TablesColumns.TableIndex TransformToTableIndex(this Index<StageColumnObject> index)
        {
            var tableIndex = new RenveRex.Model.Modules.TablesColumns.TableIndex { IndexName = index.IndexName, ClusteredIndex = index.IsClustered };
            foreach (var column in index.KeyColumns)
                tableIndex.AddIndexIncludeColumn(column.StageNameQ().Trim('[', ']'), isIndex: true);
            foreach (var column in index.IncludedColumns)
                tableIndex.AddIndexIncludeColumn(column.StageNameQ().Trim('[', ']'), isInclude: true);
            return tableIndex;
        }
    }
}

namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    /// <summary>
    /// A kind of source table offered for selection: its source type and schema name.
    /// </summary>
    public class SourceTableType
    {
        public SourceType Type { get; set; }

        public string SchemaName { get; set; }
    }
}
