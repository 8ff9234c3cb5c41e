/*
 * Wraps a filter object and names itself after it. A null object throws NullReferenceException in
 * the constructor when obj.Name is read.
 */
using RenveRex.Model.General.SqlObjects;

namespace RenveRex.Model.SqlObjects
{
   public class SqlFilter : SqlObject
    {

        public SqlFilter(SqlObject obj):base(obj.Name)
        {
            cond = obj;
        }

        /// <summary>
        /// Uses the condition's own DisplayName when it is a SqlCondition, otherwise its Name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (cond is SqlCondition)
                    return (cond as SqlCondition).DisplayName;
                return cond.Name;
            }
        }

        public SqlObject cond { get; set; }
    }
}
