/*
 * Describes a join to the table with the given related id and adds an IsLocked flag to
 * TableRelation<int, int>. Each AddLocked helper forwards its arguments in the same order to the
 * matching base method and always passes false as the last argument, so every condition added
 * through them carries that same flag. The join type is left outer unless another is given.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.StdLockedStructures
{
    public class WizardLockedRelation : TableRelation<int, int>
    {
        bool _isLocked = false;

        public bool IsLocked { get { return _isLocked; } set { _isLocked = value; } }

        /// <summary>
        /// Creates instance of locked table relation
        /// </summary>
        /// <param name="relatedTableId">the id of table, where primary column is related to</param>
        /// <param name="joinType">The way by which definition will be used to create join with adjacent nodes</param>
        public WizardLockedRelation(int relatedTableId, JoinType joinType = JoinType.LeftOuter) : base(relatedTableId, joinType)
        {
        }

        public void SetLocked()
        {
            this.IsLocked = true;
        }

        public void SetUnlocked()
        {
            this.IsLocked = false;
        }

        /// <summary>
        /// Both arguments are column ids passed through unchanged; the variants below differ only
        /// in which side holds a fixed number or string instead of a column.
        /// </summary>
        public void AddLockedRelatedFieldCondition(int col, int relatedCol)
        {
            base.AddRelatedFieldCondition(col, relatedCol, false);
        }

        public void AddLockedRelatedFixedFieldCondtition(double value, int relatedColumn)
        {
            base.AddRelatedFixedFieldCondition(value, relatedColumn, false);
        }

        public void AddLockedFixedFieldCondition(int column, double relatedValue)
        {
            base.AddFixedFieldCondition(column, relatedValue, false);
        }

        public void AddLockedRelatedStringFieldCondition(string stringExpression, int column)
        {
            base.AddRelatedStringFieldCondition(stringExpression, column, false);
        }

        public void AddLockedFixedStringFieldCondition(int column, string relatedStringExpression)
        {
            base.AddFixedStringFieldCondition(column, relatedStringExpression, false);
        }
    }
}
