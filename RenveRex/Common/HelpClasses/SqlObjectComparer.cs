/*
 * Treats SQL objects as equal when their names match under ordinal, case-sensitive comparison.
 * Hash sets and Distinct therefore keep one object per name.
 */
using RenveRex.Model.SqlObjects;
using System.Collections.Generic;

namespace RenveRex.Common.HelpClasses
{
    internal class SqlObjectComparer : EqualityComparer<SqlObject>
    {
        public override bool Equals(SqlObject x, SqlObject y)
        {
            return x.Name == y.Name;
        }

        public override int GetHashCode(SqlObject obj)
        {
            if (obj == null)
            {
                return 0;
            }

            return obj.Name.GetHashCode();
        }
    }
}
