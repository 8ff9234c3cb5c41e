/*
 * Wraps a parsed comparison expression as a SqlObject whose left operand, operator and right
 * operand are themselves SqlObjects, so the condition can be shown as "left op right". Column
 * references become SqlColumn objects that keep their prefix. A literal on the right becomes a
 * plain SqlObject, while one on the left is stored as a SqlColumn. DisplayName joins the three
 * parts with single spaces.
 */
using RenveRex.Model.SqlObjects;
using gudusoft.gsqlparser;

namespace RenveRex.Model.General.SqlObjects
{
    public class SqlCondition : SqlObject
    {
        public SqlCondition(TLzCustomExpression exp)
            : base(exp)
        {
            // Only attribute and constant operands are captured; any other operand leaves its
            // property null.
            if ((exp.rexpr as TLzCustomExpression).lexpr is TLz_Attr)
            {
                operatorRight = new SqlColumn(((exp.rexpr as TLzCustomExpression).lexpr as TLz_Attr).lastname);
                (operatorRight as SqlColumn).Name = operatorRight.Name;
                (operatorRight as SqlColumn).FieldPrefix = ((exp.rexpr as TLzCustomExpression).lexpr as TLz_Attr).firstname;
            }

            if ((exp.rexpr as TLzCustomExpression).lexpr is TLz_Const) operatorRight = new SqlObject((exp.rexpr as TLzCustomExpression).lexpr.AsText);


            if ((exp.lexpr as TLzCustomExpression).lexpr is TLz_Attr)
            {
                operatorLeft = new SqlColumn(((exp.lexpr as TLzCustomExpression).lexpr as TLz_Attr).lastname);
                (operatorLeft as SqlColumn).Name = operatorLeft.Name;
                (operatorLeft as SqlColumn).FieldPrefix = ((exp.lexpr as TLzCustomExpression).lexpr as TLz_Attr).firstname;
            }

            // Because a left-hand literal is stored as a SqlColumn, DisplayName shows it through
            // the column's DisplayName.
            if ((exp.lexpr as TLzCustomExpression).lexpr is TLz_Const) operatorLeft = new SqlColumn((exp.lexpr as TLzCustomExpression).lexpr.AsText);

            oper = new SqlObject(exp.opname.AsText);

            Name = exp.AsText;
        }
        public SqlCondition() : base() { }


        /// <summary>
        /// Rebuilds a parser expression from the stored text and attaches it to the parent's parser
        /// statement, so ParentObject must be set.
        /// </summary>
        protected override TLzComponent CreateActualObject()
        {
            var component = new TLzCustomExpression(ParentObject.ActualStatement);
            component.AsText = name;
            return component;
        }

        public SqlObject operatorLeft { get; set; }
        public SqlObject oper { get; set; }
        public SqlObject operatorRight { get; set; }
        /// <summary>
        /// For a condition on column Id with prefix a compared with 5, this gives the column's
        /// DisplayName, then " = ", then "5".
        /// </summary>
        public string DisplayName
        {
            get
            {
                string leftname = string.Empty;
                string rightname = string.Empty;

                if (operatorLeft is SqlColumn) leftname = (operatorLeft as SqlColumn).DisplayName;
                else leftname = operatorLeft.Name;

                if (operatorRight is SqlColumn) rightname = (operatorRight as SqlColumn).DisplayName;
                else rightname = operatorRight.Name;

                return leftname + " " + oper.Name + " " + rightname;
            }
        }
    }
}
