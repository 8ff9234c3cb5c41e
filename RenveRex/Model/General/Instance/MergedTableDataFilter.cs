/*
 * Holds filter settings for one merged table: its ID, its name and a filter per merged column.
 */
using System.Collections.Generic;

namespace RenveRex.Model.General.Instance
{
    public class MergedTableDataFilter
    {
        public MergedTableDataFilter()
        {
            // This always starts with an empty list, because the property is null when the
            // constructor runs.
            MergeColumnsFilters = MergeColumnsFilters == null ? new List<MergeColumnsDataFilter>() : MergeColumnsFilters;
        }
        public string DS_TableID { get; set; }
        public string DS_TableName { get; set; }
        public List<MergeColumnsDataFilter> MergeColumnsFilters { get; set; }
    }
}
