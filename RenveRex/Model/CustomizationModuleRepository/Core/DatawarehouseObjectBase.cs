using System.Collections.Generic;

using RenveRex.Model.Enums;

using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    /// <summary>
    /// A warehouse table built by the wizard (fact, dimension or help table): its stage, its
    /// columns, the columns of its view and of the select that loads it, and its where conditions.
    /// </summary>
    public class DatawarehouseObjectBase : CustomizationObjectBase
    {
        public DwhObjectType DwhObjectType { get; set; }

        public string DWHTableName { get; set; }

        public Stage Stage { get; set; } = new Stage();

        public List<DwhColumnObject> DwhColumns { get; set; } = new List<DwhColumnObject>();

        /// <summary>
        /// Stage columns the user added to the table without a measure or dimension.
        /// </summary>
        public List<StageColumnObject> OtherColumnObjects { get; set; } = new List<StageColumnObject>();

        public List<DwhWhereConditionObject> WhereConditions { get; set; } = new List<DwhWhereConditionObject>();

        [JsonIgnore]
        public List<ViewColumn> DwhViewColumns { get; set; } = new List<ViewColumn>();

        [JsonIgnore]
        public List<ViewColumn> DwhInsertSelectColumns { get; set; } = new List<ViewColumn>();

        /// <summary>
        /// The schema is the object type's description: fact, dim or help.
        /// </summary>
        [JsonIgnore]
        public string Schema => DwhObjectType.GetEnumDescription();

        /// <summary>
        /// The view (or temp view) the table is loaded from, e.g. "SalesView".
        /// </summary>
        [JsonIgnore]
        public string DwhViewName => DWHTableName + "View";

        [JsonIgnore]
        public string DwhViewNameQ => "[" + DwhViewName + "]";

        [JsonIgnore]
        public string TableAliasQ => "[" + DWHTableName + "]";

        [JsonConstructor]
        public DatawarehouseObjectBase() { }

        public DatawarehouseObjectBase(DwhObjectType objectType)
        {
            DwhObjectType = objectType;
        }

        public void SetDwhTableName(string tableName)
        {
            DWHTableName = tableName;
            OnPropertyChanged(nameof(DWHTableName));
        }

        /// <summary>
        /// Schema and bracketed name, e.g. "fact.[Sales]".
        /// </summary>
        public string GetTableFullNameQ()
        {
            return Schema + ".[" + DWHTableName + "]";
        }

        public virtual void ClearAllDwhColumns()
        {
            DwhColumns.Clear();
            ClearViewColumns();
            ClearInsertSelectColumns();
        }

        protected void ClearViewColumns()
        {
            DwhViewColumns.Clear();
        }

        protected void ClearInsertSelectColumns()
        {
            DwhInsertSelectColumns.Clear();
        }

        public virtual void AddOtherDwhColumn(StageColumnObject otherDwhColumnObject)
        {
            if (!OtherColumnObjects.Contains(otherDwhColumnObject)) OtherColumnObjects.Add(otherDwhColumnObject);
        }

        public virtual void RemoveOtherDwhColumn(StageColumnObject otherDwhColumnObject)
        {
            OtherColumnObjects.Remove(otherDwhColumnObject);
        }

        public void AddWhereCondition(DwhWhereConditionObject whereCondition)
        {
            WhereConditions.Add(whereCondition);
        }

        public void RemoveWhereCondition(DwhWhereConditionObject whereCondition)
        {
            WhereConditions.Remove(whereCondition);
        }

        protected virtual void BuildColumns(string decimalPrecision) { }
    }
}
