/*
 * Represents a union subquery as an ISqlTable, so it can be held wherever ISqlTable is expected,
 * such as a stage's table list. Its content is the list of SubqueryUnionTableObject members, which
 * AddTable and RemoveTable edit. Its table-name, column and relation members return null or do
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures.DwhStructures
{
    public class SubqueryUnionAsTable : Core.CustomizationObjectBase, ISqlTable
    {
        public bool IsMainTable { get; set; }
        private string _alias = string.Empty;
        /// <summary>
        /// The setter raises the change notification every time, even when the new alias equals the
        /// old one.
        /// </summary>
        public string TableAlias
        {
            get { return _alias; }
            set
            {
                _alias = value;
                OnPropertyChanged("TableAlias");
            }
        }
        /// <summary>
        /// This list starts empty, so AddTable and RemoveTable can be used before a list has been set.
        /// </summary>
        private List<SubqueryUnionTableObject> _subqueryUnionTables = new List<SubqueryUnionTableObject>();
        public List<SubqueryUnionTableObject> SubqueryUnionTables
        {
            get { return _subqueryUnionTables; }
            set
            {
                _subqueryUnionTables = value;
                OnPropertyChanged("SubqueryUnionTables");
            }
        }

        [JsonConstructor]
        public SubqueryUnionAsTable() : base()
        {
        }

        /// <summary>
        /// Wraps the source in a new member on each call, so adding the same source twice gives two
        /// entries. It throws NullReferenceException if the list was set to null.
        /// </summary>
        public void AddTable(SourceObjectBase sourceTable)
        {
            SubqueryUnionTableObject newTable = new SubqueryUnionTableObject(sourceTable);
            SubqueryUnionTables.Add(newTable);
        }

        /// <summary>
        /// Removes only the first equal entry; an absent table leaves the list unchanged.
        /// </summary>
        public void RemoveTable(SubqueryUnionTableObject table)
        {
            if (SubqueryUnionTables.Contains(table))
                SubqueryUnionTables.Remove(table);
        }

        public string FullTableName()
        {
            return null;
        }

        public string TableAliasQ()
        {
            // Wraps the alias in square brackets, e.g. "u1" gives "[u1]" and an empty alias gives
            // "[]".
            return "[" + TableAlias + "]";
        }

        public string TableNameOriginal()
        {
            return null;
        }

        public StageColumnObject GetColumnByName(string columnName, bool lettersOnly = false)
        {
            return null;
        }

        /// <summary>
        /// A union has no source table, columns or relations of its own; its tables hold them.
        /// </summary>
        [JsonIgnore]
        public SourceObjectBase SourceTable { get => null; set { } }

        [JsonIgnore]
        public List<StageColumnObject> Columns => null;

        [JsonIgnore]
        public List<StageTableRelation<ISqlTable, StageColumnObject>> TableRelations => null;

        public string TableName()
        {
            return null;
        }

        /// <summary>
        /// Discards the column, since the union keeps no columns of its own.
        /// </summary>
        public void AddColumn(StageColumnObject stageColumn)
        {
        }
    }
}
