/*
 * Describes one index: its name, table number and name, and column names keyed by integer.
 */
using System.Collections.Generic;

namespace RenveRex.Azure.DataEntity
{ 
    public class DSIndex
    {
        public string IndexName { get; set; }

        public int Table { get; set; }

        public string TableName { get; set; }

        public Dictionary<int, string> Columns { get; set; }
    } 
}
