/*
 * Stores the join conditions between a fact and a dimension in five typed lists, one per pairing:
 * stage column to warehouse column, fixed number to warehouse column, stage column to fixed
 * number, string expression to warehouse column, and stage column to fixed string. AddCondition
 * and the value-based RemoveConditionFromRelation look at the runtime types of both operands to
 * pick the list, and return the affected condition with its category index 0 to 4, which follows
 * the property order. Each list stays null until its first condition is added and goes back to
 * null when its last one is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    public class FactDimRelation : TableRelationBase
    {
        /// <summary>
        /// True as soon as any one of the five lists is non-null and non-empty; not serialized.
        /// </summary>
        [JsonIgnore]
        public bool HasAnyRelationshipCondition
        {
            get
            {
                if (this.RelatedFieldRelationships != null && this.RelatedFieldRelationships.Count > 0)
                    return true;
                else if (this.RelatedFixedFieldRelationships != null && this.RelatedFixedFieldRelationships.Count > 0)
                    return true;
                else if (this.FixedFieldRelationships != null && this.FixedFieldRelationships.Count > 0)
                    return true;
                else if (this.RelatedStringFieldRelationships != null && this.RelatedStringFieldRelationships.Count > 0)
                    return true;
                else if (this.FixedStringFieldRelationships != null && this.FixedStringFieldRelationships.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Category 0: a stage column on the fact side against a warehouse column. The next four
        /// lists are categories 1 to 4, in the order declared.
        /// </summary>
        public List<RelationCondition<StageColumnItem, DwhColumnObject>> RelatedFieldRelationships { get; set; }
        public List<RelationCondition<double, DwhColumnObject>> RelatedFixedFieldRelationships { get; set; }
        public List<RelationCondition<StageColumnItem, double>> FixedFieldRelationships { get; set; }
        public List<RelationCondition<string, DwhColumnObject>> RelatedStringFieldRelationships { get; set; }
        public List<RelationCondition<StageColumnItem, string>> FixedStringFieldRelationships { get; set; }

        public FactDimRelation() { }

        /// <summary>
        /// Dispatches on exact runtime types, so subclasses of the listed types fall through to
        /// null. A StageColumnObject fact operand is wrapped in a new StageColumnItem before it is
        /// stored, while a StageColumnItem is stored as is. The result is {condition, category};
        /// for example a double 5.0 against a DwhColumnObject returns the new condition with 1.
        /// Unsupported pairs, such as two strings, add nothing and return null. Null operands throw
        /// at GetType.
        /// </summary>
        public object[] AddCondition(object factColumn, object dimColumn, string conditionOperator = "=")
        {
            var factType = factColumn.GetType();
            var dimType = dimColumn.GetType();
            // The fact side is accepted as either a stage column item or a stage column object for
            // categories 0, 2 and 4.
            var isStageColumn = factType == typeof(StageColumnItem) || factType == typeof(StageColumnObject);

            if (isStageColumn && dimType == typeof(DwhColumnObject))
            {
                var stageColumn = factType == typeof(StageColumnItem) ? (StageColumnItem)factColumn : new StageColumnItem(factColumn as StageColumnObject);
                return new object[] { AddRelatedFieldCondition(stageColumn, (DwhColumnObject)dimColumn, conditionOperator), 0 };
            }
            else if (factType == typeof(double) && dimType == typeof(DwhColumnObject))
            {
                return new object[] { AddRelatedFixedFieldCondition((double)factColumn, (DwhColumnObject)dimColumn, conditionOperator), 1 };
            }
            else if (isStageColumn && dimType == typeof(double))
            {
                var stageColumn = factType == typeof(StageColumnItem) ? (StageColumnItem)factColumn : new StageColumnItem(factColumn as StageColumnObject);
                return new object[] { AddFixedFieldCondition(stageColumn, (double)dimColumn, conditionOperator), 2 };
            }
            else if (factType == typeof(string) && dimType == typeof(DwhColumnObject))
            {
                return new object[] { AddRelatedStringFieldCondition((string)factColumn, (DwhColumnObject)dimColumn, conditionOperator), 3 };
            }
            else if (isStageColumn && dimType == typeof(string))
            {
                var stageColumn = factType == typeof(StageColumnItem) ? (StageColumnItem)factColumn : new StageColumnItem(factColumn as StageColumnObject);
                return new object[] { AddFixedStringFieldCondition(stageColumn, (string)dimColumn, conditionOperator), 4 };
            }
            else
                return null;
        }

        /// <summary>
        /// Removes a condition object returned earlier by AddCondition. Its exact runtime type
        /// selects the list, and it is removed only when that list contains it; otherwise nothing
        /// changes.
        /// </summary>
        public void RemoveConditionFromRelation(object condition)
        {
            var conditionType = condition.GetType();

            // Contains<object> goes through Enumerable.Contains with the default comparer, so a
            // match needs the same instance or equality under RelationCondition's own Equals.
            if (conditionType == typeof(RelationCondition<StageColumnItem, DwhColumnObject>) && RelatedFieldRelationships.Contains<object>(condition))
                this.RemoveRelatedFieldCondition((RelationCondition<StageColumnItem, DwhColumnObject>)condition);
            else if (conditionType == typeof(RelationCondition<double, DwhColumnObject>) && RelatedFixedFieldRelationships.Contains<object>(condition))
                this.RemoveRelatedFixedFieldCondition((RelationCondition<double, DwhColumnObject>)condition);
            else if (conditionType == typeof(RelationCondition<StageColumnItem, double>) && FixedFieldRelationships.Contains<object>(condition))
                this.RemoveFixedFieldCondition((RelationCondition<StageColumnItem, double>)condition);
            else if (conditionType == typeof(RelationCondition<string, DwhColumnObject>) && RelatedStringFieldRelationships.Contains<object>(condition))
                this.RemoveRelatedStringFieldCondition((RelationCondition<string, DwhColumnObject>)condition);
            else if (conditionType == typeof(RelationCondition<StageColumnItem, string>) && FixedStringFieldRelationships.Contains<object>(condition))
                this.RemoveFixedStringFieldCondition((RelationCondition<StageColumnItem, string>)condition);
        }

        /// <summary>
        /// Finds a stored condition by value rather than by reference and removes it through the
        /// object overload. Stage columns match on name, warehouse columns on ColumnName, fixed
        /// values and strings on equality, and the operator must match too. Only the first match is
        /// removed. The fact side is recognised here only as a StageColumnObject, not as a
        /// StageColumnItem.
        /// </summary>
        public object[] RemoveConditionFromRelation(object factColumn, object dimColumn, string conditionOperator)
        {
            var factType = factColumn.GetType();
            var dimType = dimColumn.GetType();
            object removeCondition = null;
            // Stays -1 when no category applies or the chosen list is null; it takes the category
            // as soon as the list exists, even if nothing matches. For example a double 5.0
            // against a DwhColumnObject, with a non-empty fixed-number list holding no equal
            // entry, returns {null, 1}.
            var relationshipType = -1;

            if (factType == typeof(StageColumnObject) && dimType == typeof(DwhColumnObject))
            {
                if (this.RelatedFieldRelationships != null)
                {
                    removeCondition = this.RelatedFieldRelationships
                        .FirstOrDefault(x => x.Column.ValueMember.Name == (factColumn as StageColumnObject).Name
                        && x.RelationColumn.ColumnName == (dimColumn as DwhColumnObject).ColumnName
                        && x.ConditionOperator == conditionOperator);
                    relationshipType = 0;
                }
            }
            else if (factType == typeof(double) && dimType == typeof(DwhColumnObject))
            {
                if (this.RelatedFixedFieldRelationships != null)
                {
                    removeCondition = this.RelatedFixedFieldRelationships
                        .FirstOrDefault(x => x.Column == (double)factColumn
                        && x.RelationColumn.ColumnName == (dimColumn as DwhColumnObject).ColumnName
                        && x.ConditionOperator == conditionOperator);
                    relationshipType = 1;
                }
            }
            else if (factType == typeof(StageColumnObject) && dimType == typeof(double))
            {
                if (this.FixedFieldRelationships != null)
                {
                    removeCondition = this.FixedFieldRelationships
                        .FirstOrDefault(x => x.Column.ValueMember.Name == (factColumn as StageColumnObject).Name
                        && x.RelationColumn == (double)dimColumn
                        && x.ConditionOperator == conditionOperator);
                    relationshipType = 2;
                }
            }
            else if (factType == typeof(string) && dimType == typeof(DwhColumnObject))
            {
                if (this.RelatedStringFieldRelationships != null)
                {
                    removeCondition = this.RelatedStringFieldRelationships
                        .FirstOrDefault(x => x.Column == factColumn.ToString()
                        && x.RelationColumn.ColumnName == (dimColumn as DwhColumnObject).ColumnName
                        && x.ConditionOperator == conditionOperator);
                    relationshipType = 3;
                }
            }
            else if (factType == typeof(StageColumnObject) && dimType == typeof(string))
            {
                if (this.FixedStringFieldRelationships != null)
                {
                    removeCondition = this.FixedStringFieldRelationships
                        .FirstOrDefault(x => x.Column.ValueMember.Name == (factColumn as StageColumnObject).Name
                        && x.RelationColumn == dimColumn.ToString()
                        && x.ConditionOperator == conditionOperator);
                    relationshipType = 4;
                }
            }

            // Removal goes through the object overload, which checks again that the list contains
            // the condition.
            if (removeCondition != null)
                this.RemoveConditionFromRelation(removeCondition);

            return new object[] { removeCondition, relationshipType };
        }

        /// <summary>
        /// Sets all five lists to null, so HasAnyRelationshipCondition becomes false.
        /// </summary>
        public void Clear()
        {
            this.RelatedFieldRelationships = null;
            this.RelatedFixedFieldRelationships = null;
            this.FixedFieldRelationships = null;
            this.RelatedStringFieldRelationships = null;
            this.FixedStringFieldRelationships = null;
        }

        /// <summary>
        /// Creates the list on first use, appends a new condition and returns it as object for
        /// AddCondition's result array. The other four adders follow the same pattern.
        /// </summary>
        private object AddRelatedFieldCondition(StageColumnItem factColumn, DwhColumnObject dimColumn, string conditionOperator)
        {
            if (this.RelatedFieldRelationships == null)
                this.RelatedFieldRelationships = new List<RelationCondition<StageColumnItem, DwhColumnObject>>();

            var condition = new RelationCondition<StageColumnItem, DwhColumnObject>(factColumn, dimColumn, false, conditionOperator);
            this.RelatedFieldRelationships.Add(condition);

            return condition;
        }
        /// <summary>
        /// Removes the given condition and nulls the list once it is empty, keeping the rule that
        /// an empty category is null. The other four remove helpers keep the same rule.
        /// </summary>
        private void RemoveRelatedFieldCondition(RelationCondition<StageColumnItem, DwhColumnObject> condition)
        {
            this.RelatedFieldRelationships.Remove(condition);
            if (this.RelatedFieldRelationships.Count == 0)
                this.RelatedFieldRelationships = null;
        }

        private object AddRelatedFixedFieldCondition(double factValue, DwhColumnObject dimColumn, string conditionOperator)
        {
            if (this.RelatedFixedFieldRelationships == null)
                this.RelatedFixedFieldRelationships = new List<RelationCondition<double, DwhColumnObject>>();

            var condition = new RelationCondition<double, DwhColumnObject>(factValue, dimColumn, false, conditionOperator);
            this.RelatedFixedFieldRelationships.Add(condition);

            return condition;
        }
        private void RemoveRelatedFixedFieldCondition(RelationCondition<double, DwhColumnObject> condition)
        {
            this.RelatedFixedFieldRelationships.Remove(condition);
            if (this.RelatedFixedFieldRelationships.Count == 0)
                this.RelatedFixedFieldRelationships = null;
        }

        private object AddFixedFieldCondition(StageColumnItem factColumn, double dimValue, string conditionOperator)
        {
            if (this.FixedFieldRelationships == null)
                this.FixedFieldRelationships = new List<RelationCondition<StageColumnItem, double>>();

            var condition = new RelationCondition<StageColumnItem, double>(factColumn, dimValue, false, conditionOperator);
            this.FixedFieldRelationships.Add(condition);

            return condition;
        }
        private void RemoveFixedFieldCondition(RelationCondition<StageColumnItem, double> condition)
        {
            this.FixedFieldRelationships.Remove(condition);
            if (this.FixedFieldRelationships.Count == 0)
                this.FixedFieldRelationships = null;
        }

        private object AddRelatedStringFieldCondition(string stringExpression, DwhColumnObject dimColumn, string conditionOperator)
        {
            // This adder and the fixed-string one create and append under the syncRoot lock.
            lock (syncRoot)
            {
                if (this.RelatedStringFieldRelationships == null)
                    this.RelatedStringFieldRelationships = new List<RelationCondition<string, DwhColumnObject>>();

                var condition = new RelationCondition<string, DwhColumnObject>(stringExpression, dimColumn, false, conditionOperator);
                this.RelatedStringFieldRelationships.Add(condition);

                return condition;
            }
        }
        private void RemoveRelatedStringFieldCondition(RelationCondition<string, DwhColumnObject> condition)
        {
            this.RelatedStringFieldRelationships.Remove(condition);
            if (this.RelatedStringFieldRelationships.Count == 0)
                this.RelatedStringFieldRelationships = null;
        }

        private object AddFixedStringFieldCondition(StageColumnItem factColumn, string relatedStringExpression, string conditionOperator)
        {
            lock (syncRoot)
            {
                if (this.FixedStringFieldRelationships == null)
                    this.FixedStringFieldRelationships = new List<RelationCondition<StageColumnItem, string>>();

                var condition = new RelationCondition<StageColumnItem, string>(factColumn, relatedStringExpression, false, conditionOperator);
                this.FixedStringFieldRelationships.Add(condition);

                return condition;
            }
        }
        private void RemoveFixedStringFieldCondition(RelationCondition<StageColumnItem, string> condition)
        {
            this.FixedStringFieldRelationships.Remove(condition);
            if (this.FixedStringFieldRelationships.Count == 0)
                this.FixedStringFieldRelationships = null;
        }
    }
}
