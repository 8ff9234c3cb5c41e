/*
 * Pairs one table name with a list of its column names.
 */
using System.Collections.Generic;

namespace RenveRex.Azure.DataEntity
{
    public class DSTableColumn
    {
        public string TableName { get; set; }

        public List<string> Columns { get; set; }
    }
}
