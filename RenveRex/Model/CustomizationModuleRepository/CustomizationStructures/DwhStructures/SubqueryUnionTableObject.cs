/*
 * Describes one member of a union subquery: a source table, its chosen columns, an IsDistinct flag
 * and WHERE conditions. SubqueryUnionAsTable.AddTable creates it through the source-table
 * constructor. The list and flag setters raise change notifications when replaced, but adding to
 * or removing from a list raises none. SourceTable is a plain auto-property and raises nothing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures.DwhStructures
{
    public class SubqueryUnionTableObject : Core.CustomizationObjectBase
    {
        public SourceObjectBase SourceTable { get; set; }

        /// <summary>
        /// Entries are untyped, so any object can be stored and each reader must cast.
        /// </summary>
        private List<object> _columns = new List<object>();
        public List<object> Columns
        {
            get { return _columns; }
            set
            {
                _columns = value;
                OnPropertyChanged("Columns");
            }
        }
        private bool _isDistinct = false;
        public bool IsDistinct
        {
            get { return _isDistinct; }
            set
            {
                _isDistinct = value;
                OnPropertyChanged("IsDistinct");
            }
        }
        private List<DwhWhereConditionObject> _whereConditions = new List<DwhWhereConditionObject>();
        public List<DwhWhereConditionObject> WhereConditions
        {
            get { return _whereConditions; }
            set
            {
                _whereConditions = value;
                OnPropertyChanged("WhereConditions");
            }
        }

        [JsonConstructor]
        public SubqueryUnionTableObject() : base()
        {
        }

        /// <summary>
        /// C# runs the base parameterless constructor implicitly before this body stores the source
        /// table.
        /// </summary>
        public SubqueryUnionTableObject(SourceObjectBase sourceTable)
        {
            this.SourceTable = sourceTable;
        }
    }
}
