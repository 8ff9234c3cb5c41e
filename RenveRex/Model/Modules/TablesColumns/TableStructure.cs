/*
 * Models the tables-and-columns XML: TablesColumns lists tables, and each TableStructure carries
 * its columns, stage indexes and primary keys. Table and column names come from the shared
 * Structure base, where a stage name falls back to the SQL name when none is set. Several
 * properties are marked XmlIgnore and keep their defaults after loading.
 */
using RenveRex.Model.Modules.Base;
using RenveRex.Utility;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Model.Modules.TablesColumns
{
    public class ColumnStructure : Structure
    {
        [XmlIgnore]
        public bool IsSelected { get; set; }

        [XmlElement("columnID")]
        public string ColumnID { get; set; }

        [XmlElement("columnName")]
        public string ColumnNameSql { get { return NameSql; } set { NameSql = value; } }

        /// <summary>
        /// Kept as text with a default of "0"; it is not serialized, so a loaded column reads "0"
        /// until set.
        /// </summary>
        private string _isPartOfPrimaryKey = "0";
        [XmlIgnore]
        public string IsPartOfPrimaryKey
        {
            get { return _isPartOfPrimaryKey; }
            set { _isPartOfPrimaryKey = value; }
        }

        /// <summary>
        /// Not serialized; read through the Structure fallback, which derives it from the SQL name.
        /// </summary>
        [XmlIgnore]
        public string ColumnNameStage { get { return NameStageColumn; } set { NameStageColumn = value; } }

        [XmlElement("columnDataType")]
        public string Type { get; set; }

        [XmlIgnore]
        public bool IsPartOfIncrementalKey { get; set; }
    }

    public class Structure
    {
        private string nameStage;
        private string nameStageColumn;
        private string nameSql;

        [XmlIgnore]
        public string NameStage
        {
            // An empty or null stage name is filled from NameSql and stored, so later changes to
            // NameSql are not followed. Setting it to empty makes the next read copy NameSql
            // again.
            get { if (nameStage == null || nameStage == string.Empty) nameStage = NameSql; return nameStage; }
            set { nameStage = value; }
        }

        [XmlIgnore]
        public string NameStageColumn
        {
            // Same caching, but the value is NameSql passed through LettersOnly with the arguments
            // shown; once stored it stays fixed.
            get { if (nameStageColumn == null || nameStageColumn == string.Empty) nameStageColumn = NameSql.LettersOnly(false, true, true); return nameStageColumn; }
            set { nameStageColumn = value; }
        }

        [XmlIgnore]
        public string NameSql { get { return nameSql; } set { nameSql = value; } }
    }

    public class TablesColumns : ObjectXml
    {
        public TablesColumns()
        {
            // Created here so that Tables is not null after construction.
            Tables = new List<TableStructure>();
        }

        [XmlArrayItem("table")]
        [XmlArray("tables")]
        public List<TableStructure> Tables { get; set; }
    }

    public class TableStructure : Structure
    {
        [XmlIgnore]
        private byte _checkForDeletedRecords = 1;

        public TableStructure()
        {
            // All three lists start empty rather than null.
            Columns = new List<ColumnStructure>();
            StageIndex = new List<TableIndex>();
            PrimaryKeys = new List<string>();
        }

        [XmlElement("tableID")]
        public int TableID { get; set; }

        [XmlElement("tableName")]
        public string TableNameSql
        {
            get { return NameSql; }
            set { NameSql = value; }
        }

        [XmlArray("stageIndexes")]
        [XmlArrayItem("stageIndex")]
        public List<TableIndex> StageIndex { get; set; }

        [XmlArray("columns")]
        [XmlArrayItem("column")]
        public List<ColumnStructure> Columns { get; set; }

        [XmlElement("tableNameStage")]
        public string TableNameStage { get { return NameStage; } set { NameStage = value; } }

        [XmlElement("tableSchema")]
        public string TableSchema { get; set; }

        [XmlArray("primaryKeys")]
        [XmlArrayItem("primaryKeyStage")]
        public List<string> PrimaryKeys { get; set; }

        [XmlElement("commonTable")]
        public string CommonTable { get; set; }

        [XmlIgnore]
        public byte CheckForDeletedRecords { get { return _checkForDeletedRecords; } set { _checkForDeletedRecords = value; } }

        [XmlElement("parentTableID")]
        public int ParentTableID { get; set; }

        [XmlElement("parentTableName")]
        public string ParentTableName { get; set; }

        [XmlElement("tableGUIDExt")]
        public string TableGUIDExt { get; set; }

        [XmlElement("tableNameExt")]
        public string TableNameExt { get; set; }

        [XmlElement("tableModuleName")]
        public string TableModuleName { get; set; }

        [XmlElement("extensionDetails")]
        public string ExtensionDetails { get; set; }

        [XmlElement("fromTac")]
        public bool FromTac { get; set; }
    }
}
