/*
 * Models a join between a table and a related table as a set of typed condition lists, where each
 * condition pairs a left-hand item with a right-hand item and an operator.
 * RelationshipsTableRelation keeps six lists, one for each pairing of the column type COL with a
 * double or string constant. It routes generic object arguments to the matching list by comparing
 * runtime types, and returns the new or removed condition together with an integer ConditionTypes
 * code. Lists are created lazily on the first add and reset to null when their last condition is
 * removed. TableRelation adds two change-notifying flags, RelationCondition holds one condition
 * and resolves display names for its two sides, and RelationFilter is a plain holder.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    /// <summary>
    /// Generic over TAB, the related table's representation, and COL, the column representation.
    /// The Add methods lock on the base syncRoot while creating and appending to a list; the Remove
    /// methods take no lock.
    /// </summary>
    public class RelationshipsTableRelation<TAB, COL> : TableRelationBase
    {
        /// <summary>
        /// Relation-level flag, separate from the IsLocked that each condition carries; no method
        /// of this class reads it.
        /// </summary>
        public bool IsLocked { get; set; }
        //Related Table
        public TAB RelatedTable { get; set; }
        //Column Data
        public List<RelationCondition<COL, COL>> RelatedFieldRelationships { get; set; }
        /// <summary>
        /// In every list the first type argument is the condition's Column (left side) and the
        /// second is its RelationColumn (right side). So this list holds a constant on the left and
        /// a column on the right, while FixedFieldRelationships holds the reverse.
        /// </summary>
        public List<RelationCondition<double, COL>> RelatedFixedFieldRelationships { get; set; }
        public List<RelationCondition<COL, double>> FixedFieldRelationships { get; set; }
        public List<RelationCondition<string, COL>> RelatedStringFieldRelationships { get; set; }
        public List<RelationCondition<COL, string>> FixedStringFieldRelationships { get; set; }
        public List<RelationCondition<string, string>> StringStringRelationships { get; set; }
        //End Column Data
        [JsonIgnore]
        public int RelatedTableID
        {
            // The type tests use exact runtime type equality, so a subclass of SourceTable or
            // StageTableObject falls through to -1. When TAB is int the boxed value is converted,
            // e.g. RelatedTable = 7 yields 7. A null table or any other type also yields -1.
            get
            {
                if (RelatedTable != null)
                {
                    if (RelatedTable.GetType() == typeof(SourceTable))
                        return (RelatedTable as SourceTable).ID;
                    else if (RelatedTable.GetType() == typeof(StageTableObject))
                        return (RelatedTable as StageTableObject).ID;
                    else if (RelatedTable.GetType() == typeof(int))
                        return Convert.ToInt32(RelatedTable);
                }
                return -1;
            }
        }
        [JsonIgnore]
        public string RelatedTableName
        {
            // Only the two table types have a name; an int or any other RelatedTable gives null,
            // as does a null table. A StageTableObject contributes its TableAlias rather than a
            // Name.
            get
            {
                if (RelatedTable != null)
                {
                    if (RelatedTable.GetType() == typeof(SourceTable))
                        return (RelatedTable as SourceTable).Name;
                    else if (RelatedTable.GetType() == typeof(StageTableObject))
                        return (RelatedTable as StageTableObject).TableAlias;
                }
                return null;
            }
        }

        //End Related Table

        [JsonConstructor]
        public RelationshipsTableRelation() : base() { }
        /// <summary>
        /// Only this constructor pre-creates lists, through InitializeRelationLists; the other two
        /// leave every list null until the first add.
        /// </summary>
        public RelationshipsTableRelation(TAB relTable, int relationKeyId, int conditionType)
            : base(relationKeyId, conditionType)
        {
            RelatedTable = relTable;
            
            InitializeRelationLists(conditionType);
        }
        public RelationshipsTableRelation(TAB relTable, int conditionType)
            : base(conditionType)
        {
            RelatedTable = relTable;
        }

        public RelationshipsTableRelation(TAB relTable, JoinType joinType) : base(joinType)
        {
            RelatedTable = relTable;
        }
        /// <summary>
        /// Dispatches on the exact runtime types of both arguments, tested in a fixed order, and
        /// returns the created condition paired with its ConditionTypes code, or null when no
        /// pairing matches. A null col or relatedCol throws at GetType. When COL is itself double
        /// or string, the COL-COL branch is tested first and wins: with COL = string, ("A","B")
        /// goes to RelatedFieldRelationships, not StringStringRelationships. Each call appends a
        /// new condition, so repeating identical arguments stores duplicates.
        /// </summary>
        public object[] AddCondition(object col, object relatedCol, bool isLocked = false, string conditionOperator = "=")
        {
            Type oCol = col.GetType();
            Type oRelatedCol = relatedCol.GetType();

            if (oCol == typeof(COL) && oRelatedCol == typeof(COL))
                return new object[] { AddRelatedFieldCondition((COL)col, (COL)relatedCol, isLocked, conditionOperator), (int)ConditionTypes.Related };
            else if (oCol == typeof(double) && oRelatedCol == typeof(COL))
                return new object[] { AddRelatedFixedFieldCondition((double)col, (COL)relatedCol, isLocked, conditionOperator), (int)ConditionTypes.FRelated };
            else if (oCol == typeof(COL) && oRelatedCol == typeof(double))
                return new object[] { AddFixedFieldCondition((COL)col, (double)relatedCol, isLocked, conditionOperator), (int)ConditionTypes.FromF };
            else if (oCol == typeof(string) && oRelatedCol == typeof(COL))
                return new object[] { AddRelatedStringFieldCondition((string)col, (COL)relatedCol, isLocked, conditionOperator), (int)ConditionTypes.SRelated };
            else if (oCol == typeof(COL) && oRelatedCol == typeof(string))
                return new object[] { AddFixedStringFieldCondition((COL)col, (string)relatedCol, isLocked, conditionOperator), (int)ConditionTypes.FromS };
            else if (oCol == typeof(string) && oRelatedCol == typeof(string))
                return new object[] { AddStringStringCondition((string)col, (string)relatedCol, isLocked, conditionOperator), (int)ConditionTypes.SFromS };
            // Reached for unsupported pairings, such as an int with a COL; nothing is added.
            return null;
        }
        public void RemoveConditionFromTableRelation(object condition)
        {
            Type oRelCon = condition.GetType();

            // The type must match exactly, and the list must already contain the condition under
            // its own equality. Otherwise nothing happens. A null list is skipped, so nothing
            // happens for it either.
            if (oRelCon == typeof(RelationCondition<COL, COL>) && RelatedFieldRelationships != null && RelatedFieldRelationships.Contains(condition))
                RemoveRelatedFieldCondition((RelationCondition<COL, COL>)condition);
            else if (oRelCon == typeof(RelationCondition<double, COL>) && RelatedFixedFieldRelationships != null && RelatedFixedFieldRelationships.Contains(condition))
                RemoveRelatedFixedFieldCondition((RelationCondition<double, COL>)condition);
            else if (oRelCon == typeof(RelationCondition<COL, double>) && FixedFieldRelationships != null && FixedFieldRelationships.Contains(condition))
                RemoveFixedFieldCondition((RelationCondition<COL, double>)condition);
            else if (oRelCon == typeof(RelationCondition<string, COL>) && RelatedStringFieldRelationships != null && RelatedStringFieldRelationships.Contains(condition))
                RemoveRelatedStringFieldCondition((RelationCondition<string, COL>)condition);
            else if (oRelCon == typeof(RelationCondition<COL, string>) && FixedStringFieldRelationships != null && FixedStringFieldRelationships.Contains(condition))
                RemoveFixedStringFieldCondition((RelationCondition<COL, string>)condition);
            else if (oRelCon == typeof(RelationCondition<string, string>) && StringStringRelationships != null && StringStringRelationships.Contains(condition))
                RemoveStringStringCondition((RelationCondition<string, string>)condition);
        }
        /// <summary>
        /// Finds the first condition whose two sides and operator match, in the list chosen by the
        /// argument types, then deletes it through the single-argument overload. Column sides
        /// compare the ColumnName or RelationColumnName string against the argument's ToString().
        /// Doubles compare with exact ==, so 0.1+0.2 will not match a stored 0.3. Returns
        /// {condition, code}.
        /// </summary>
        public object[] RemoveConditionFromTableRelation(object col, object relatedCol, string conditionOperator)
        {
            Type oCol = col.GetType();
            Type oRelatedCol = relatedCol.GetType();

            object condition = null;
            // Stays -1 when no type pairing matches or when the chosen list is null. When the list
            // exists but holds no match, the code is set while the condition stays null.
            int conditionType = -1;

            if (oCol == typeof(COL) && oRelatedCol == typeof(COL))
            {
                if (RelatedFieldRelationships != null)
                {
                    // Only the first match is removed, so duplicate conditions need one call each.
                    condition = RelatedFieldRelationships.FirstOrDefault(x => x.ColumnName == col.ToString() && x.RelationColumnName == relatedCol.ToString() && x.ConditionOperator == conditionOperator);
                    conditionType = (int)ConditionTypes.Related;
                }
            }
            else if (oCol == typeof(double) && oRelatedCol == typeof(COL))
            {
                if (RelatedFixedFieldRelationships != null)
                {
                    condition = RelatedFixedFieldRelationships.FirstOrDefault(x => x.Column == (double)col && x.RelationColumnName == relatedCol.ToString() && x.ConditionOperator == conditionOperator);
                    conditionType = (int)ConditionTypes.FRelated;
                }
            }
            else if (oCol == typeof(COL) && oRelatedCol == typeof(double))
            {
                if (FixedFieldRelationships != null)
                {
                    condition = FixedFieldRelationships.FirstOrDefault(x => x.ColumnName == col.ToString() && x.RelationColumn == (double)relatedCol && x.ConditionOperator == conditionOperator);
                    conditionType = (int)ConditionTypes.FromF;
                }
            }
            else if (oCol == typeof(string) && oRelatedCol == typeof(COL))
            {
                if (RelatedStringFieldRelationships != null)
                {
                    condition = RelatedStringFieldRelationships.FirstOrDefault(x => x.Column == col.ToString() && x.RelationColumnName == relatedCol.ToString() && x.ConditionOperator == conditionOperator);
                    conditionType = (int)ConditionTypes.SRelated;
                }
            }
            else if (oCol == typeof(COL) && oRelatedCol == typeof(string))
            {
                if (FixedStringFieldRelationships != null)
                {
                    condition = FixedStringFieldRelationships.FirstOrDefault(x => x.ColumnName == col.ToString() && x.RelationColumn == relatedCol.ToString() && x.ConditionOperator == conditionOperator);
                    conditionType = (int)ConditionTypes.FromS;
                }
            }
            else if (oCol == typeof(string) && oRelatedCol == typeof(string))
            {
                if (StringStringRelationships != null)
                {
                    condition = StringStringRelationships.FirstOrDefault(x => x.ColumnName == col.ToString() && x.RelationColumn == relatedCol.ToString() && x.ConditionOperator == conditionOperator);
                    conditionType = (int)ConditionTypes.SFromS;
                }
            }

            // The overload repeats the type and membership checks before deleting; the result
            // array reports the condition found here either way.
            if (condition != null)
                RemoveConditionFromTableRelation(condition);
            return new object[] { condition, conditionType };
        }
        /// <summary>
        /// Creates the list on first use inside the lock, so two concurrent first adds cannot each
        /// create a list and lose one. The sibling Add methods follow the same pattern for their
        /// own lists.
        /// </summary>
        internal RelationCondition<COL, COL> AddRelatedFieldCondition(COL column, COL relatedColumn, bool isLocked = false, string conditionOperator = "=")
        {
            lock (base.syncRoot)
            {
                if (RelatedFieldRelationships == null)
                    RelatedFieldRelationships = new List<RelationCondition<COL, COL>>();
                RelationCondition<COL, COL> c = new RelationCondition<COL, COL>(column, relatedColumn, isLocked, conditionOperator);
                RelatedFieldRelationships.Add(c);
                return c;
            }
        }
        /// <summary>
        /// The caller must ensure the list is non-null; RemoveConditionFromTableRelation checks
        /// this first. Resetting an emptied list to null returns it to its never-used state, so the
        /// next add recreates it.
        /// </summary>
        void RemoveRelatedFieldCondition(RelationCondition<COL, COL> condition)
        {
            RelatedFieldRelationships.Remove(condition);
            if (RelatedFieldRelationships.Count == 0)
                RelatedFieldRelationships = null;
        }

        /// <summary>
        /// The constant is stored as the condition's Column, i.e. the left side, with the column on
        /// the right.
        /// </summary>
        internal RelationCondition<double, COL> AddRelatedFixedFieldCondition(double value, COL relatedColumn, bool isLocked = false, string conditionOperator = "=")
        {
            lock (base.syncRoot)
            {
                if (RelatedFixedFieldRelationships == null)
                    RelatedFixedFieldRelationships = new List<RelationCondition<double, COL>>();
                RelationCondition<double, COL> c = new RelationCondition<double, COL>(value, relatedColumn, isLocked, conditionOperator);
                RelatedFixedFieldRelationships.Add(c);
                return c;
            }
        }
        /// <summary>
        /// Same remove-then-null pattern as RemoveRelatedFieldCondition, applied to
        /// constant-to-column conditions.
        /// </summary>
        void RemoveRelatedFixedFieldCondition(RelationCondition<double, COL> condition)
        {
            RelatedFixedFieldRelationships.Remove(condition);
            if (RelatedFixedFieldRelationships.Count == 0)
                RelatedFixedFieldRelationships = null;
        }

        /// <summary>
        /// Here the column is on the left and the double constant is stored as RelationColumn.
        /// </summary>
        internal RelationCondition<COL, double> AddFixedFieldCondition(COL column, double relatedValue, bool isLocked = false, string conditionOperator = "=")
        {
            lock (base.syncRoot)
            {
                if (FixedFieldRelationships == null)
                    FixedFieldRelationships = new List<RelationCondition<COL, double>>();
                RelationCondition<COL, double> c = new RelationCondition<COL, double>(column, relatedValue, isLocked, conditionOperator);
                FixedFieldRelationships.Add(c);
                return c;
            }
        }
        /// <summary>
        /// Emptying the list sets it back to null, so later lookups take the null branch.
        /// </summary>
        void RemoveFixedFieldCondition(RelationCondition<COL, double> condition)
        {
            FixedFieldRelationships.Remove(condition);
            if (FixedFieldRelationships.Count == 0)
                FixedFieldRelationships = null;
        }

        /// <summary>
        /// The string expression is stored as the left side, with the column on the right.
        /// </summary>
        internal RelationCondition<string, COL> AddRelatedStringFieldCondition(string stringExpression, COL relatedColumn, bool isLocked = false, string conditionOperator = "=")
        {
            lock (base.syncRoot)
            {
                if (RelatedStringFieldRelationships == null)
                    RelatedStringFieldRelationships = new List<RelationCondition<string, COL>>();
                RelationCondition<string, COL> c = new RelationCondition<string, COL>(stringExpression, relatedColumn, isLocked, conditionOperator);
                RelatedStringFieldRelationships.Add(c);
                return c;
            }
        }
        /// <summary>
        /// Same remove-then-null pattern, for string-to-column conditions.
        /// </summary>
        void RemoveRelatedStringFieldCondition(RelationCondition<string, COL> condition)
        {
            RelatedStringFieldRelationships.Remove(condition);
            if (RelatedStringFieldRelationships.Count == 0)
                RelatedStringFieldRelationships = null;
        }
        /// <summary>
        /// The column is on the left and the string expression is stored as RelationColumn.
        /// </summary>
        internal RelationCondition<COL, string> AddFixedStringFieldCondition(COL column, string relatedStringExpression, bool isLocked = false, string conditionOperator = "=")
        {
            lock (base.syncRoot)
            {
                if (FixedStringFieldRelationships == null)
                    FixedStringFieldRelationships = new List<RelationCondition<COL, string>>();
                RelationCondition<COL, string> c = new RelationCondition<COL, string>(column, relatedStringExpression, isLocked, conditionOperator);
                FixedStringFieldRelationships.Add(c);
                return c;
            }
        }
        /// <summary>
        /// Same remove-then-null pattern, for column-to-string conditions.
        /// </summary>
        void RemoveFixedStringFieldCondition(RelationCondition<COL, string> condition)
        {
            FixedStringFieldRelationships.Remove(condition);
            if (FixedStringFieldRelationships.Count == 0)
                FixedStringFieldRelationships = null;
        }



        /// <summary>
        /// Both sides are plain strings, so neither side is resolved through a column name;
        /// ColumnName falls back to the string itself.
        /// </summary>
        internal RelationCondition<string, string> AddStringStringCondition(string column, string relatedStringExpression, bool isLocked = false, string conditionOperator = "=")
        {
            lock (base.syncRoot)
            {
                if (StringStringRelationships == null)
                    StringStringRelationships = new List<RelationCondition<string, string>>();
                RelationCondition<string, string> c = new RelationCondition<string, string>(column, relatedStringExpression, isLocked, conditionOperator);
                StringStringRelationships.Add(c);
                return c;
            }
        }
        /// <summary>
        /// Same remove-then-null pattern, for string-to-string conditions.
        /// </summary>
        void RemoveStringStringCondition(RelationCondition<string, string> condition)
        {
            StringStringRelationships.Remove(condition);
            if (StringStringRelationships.Count == 0)
                StringStringRelationships = null;
        }
        /// <summary>
        /// Always replaces RelatedFieldRelationships with a new empty list. The other two lists are
        /// made only for the listed codes: SRelated creates both RelatedFixedFieldRelationships and
        /// FixedFieldRelationships, FromF only the former, and FromS only the latter. The string
        /// lists are never created here and wait for their first add.
        /// </summary>
        void InitializeRelationLists(int conditionType)
        {
            RelatedFieldRelationships = new List<RelationCondition<COL, COL>>();
            if (conditionType == (int)ConditionTypes.FromF || conditionType == (int)ConditionTypes.SRelated)
                 RelatedFixedFieldRelationships = new List<RelationCondition<double, COL>>();
            if (conditionType == (int)ConditionTypes.SRelated || conditionType == (int)ConditionTypes.FromS)
                 FixedFieldRelationships = new List<RelationCondition<COL, double>>();
        }
    }

    public class TableRelation<TAB, COL> : RelationshipsTableRelation<TAB, COL>
    {
        /// <summary>
        /// Both flags default to true, so a relation built by any constructor, or deserialized
        /// without these values, keeps them on.
        /// </summary>
        private bool _useCompany = true;
        private bool _useDataSource = true;
        /// <summary>
        /// The setter raises OnPropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool UseCompany
        {
            get { return _useCompany; }
            set
            {
                _useCompany = value;
                OnPropertyChanged("UseCompany");
            }
        }
        public bool UseDataSource
        {
            get { return _useDataSource; }
            set
            {
                _useDataSource = value;
                OnPropertyChanged("UseDataSource");
            }
        }
        /// <summary>
        /// Parameterless constructor marked for Json.NET, which fills properties after
        /// construction; no lists are pre-created.
        /// </summary>
        [JsonConstructor]
        public TableRelation() : base() { }
        public TableRelation(TAB relTable, int relationKeyId, int conditionType)
            : base(relTable, relationKeyId, conditionType)
        { }
        public TableRelation(TAB relTable, int conditionType)
            : base(relTable, conditionType)
        {
        }
        public TableRelation(TAB relTable, JoinType joinType) : base(relTable, joinType)
        {

        }

        
    }
    /// <summary>
    /// Common base for all conditions; IsLocked is normally set through the RelationCondition
    /// constructor.
    /// </summary>
    public class RelationConditionBase : CustomizationObjectBase
    {
        public bool IsLocked { get; set; }

    }
    public class RelationCondition<COL, RELCOL> : RelationConditionBase
    {
        public COL Column { get; set; }

        public RELCOL RelationColumn { get; set; }

        /// <summary>
        /// Defaults to "=", the same default as the Add methods, so a condition deserialized
        /// without an operator holds "=".
        /// </summary>
        private string _conditionOperator = "=";
        public string ConditionOperator
        {
            get { return _conditionOperator; }
            set
            {
                _conditionOperator = value;
                OnPropertyChanged("ConditionOperator");
            }
        }

        [JsonConstructor]
        public RelationCondition() : base()
        {
            
        }
        /// <summary>
        /// Assigns through the ConditionOperator setter, so construction raises a property-changed
        /// notification for it.
        /// </summary>
        public RelationCondition(COL column, RELCOL relationColumn, bool isLocked = false, string conditionOperator = "=")
        {
            Column = column;
            RelationColumn = relationColumn;
            IsLocked = isLocked;
            ConditionOperator = conditionOperator;
        }

        /// <summary>
        /// Uses exact-type checks, as RelatedTableID does; other types fall back to ToString, which
        /// for a double uses the current culture, so 2.5 may render "2,5". A null Column gives an
        /// empty string, and a value-type Column is never null. The three-argument
        /// RemoveConditionFromTableRelation matches on this string.
        /// </summary>
        [JsonIgnore]
        public string ColumnName
        {
            get
            {
                if (Column != null)
                {
                    Type type = Column.GetType();
                    if (type == typeof(SourceColumn))
                        return ((SourceColumn)(object)Column).Name;
                    else if (type == typeof(StageColumnObject))
                        return ((StageColumnObject)(object)Column).Name;
                    else
                        return Column.ToString();
                }
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Mirror of ColumnName for the right side, with the same exact-type checks and fallbacks.
        /// </summary>
        [JsonIgnore]
        public string RelationColumnName
        {
            get
            {
                if (RelationColumn != null)
                {
                    Type type = RelationColumn.GetType();
                    if (type == typeof(SourceColumn))
                        return ((SourceColumn)(object)RelationColumn).Name;
                    else if (type == typeof(StageColumnObject))
                        return ((StageColumnObject)(object)RelationColumn).Name;
                    else
                        return RelationColumn.ToString();
                }
                else
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Plain holder in which both sides share type T. Value and IsValue are stored exactly as
    /// given, and the class itself applies no logic to them.
    /// </summary>
    public class RelationFilter<T>
    {
        public T Column { get; set; }
        public T RelatedColumn { get; set; }
        public string Value { get; set; }
        public bool IsValue { get; set; }

        public RelationFilter(T souCol, T relCol, string val, bool isVal)
        {
            Column = souCol;
            RelatedColumn = relCol;
            Value = val;
            IsValue = isVal;
        }
    }



}
