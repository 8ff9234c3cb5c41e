/*
 * Holds filter settings for one merged column: its ID, its name and a filter per data source.
 */
using System.Collections.Generic;

namespace RenveRex.Model.General.Instance
{
    public class MergeColumnsDataFilter
    {
        public MergeColumnsDataFilter()
        {
            // An auto-property is still null when the constructor runs, so this always creates a
            // new empty list.
            DataSourcesDataFilter = DataSourcesDataFilter == null ? new List<DataSourceReferenceDataFilter>() : DataSourcesDataFilter;
        }

        public string DS_ColumnID { get; set; }
        public string DS_ColumnName { get; set; }
        public List<DataSourceReferenceDataFilter> DataSourcesDataFilter { get; set; }
    }
}
