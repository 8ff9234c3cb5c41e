using RenveRex.Model;
using RenveRex.Model.Wizard;
using System;

namespace RenveRex.Common.HelpClasses
{
    public static class UIFilters
    {

        /// <summary>
        /// Items that are not MergedColumn are always filtered out.
        /// </summary>
        private static bool MergedColumnsFilter(string filter, object item, bool filterOnlySelectedColumns)
        {
            MergedColumn mergedColumn = item as MergedColumn;
            if (mergedColumn == null)
                return false;

            if (String.IsNullOrWhiteSpace(filter))
            {
                if (!filterOnlySelectedColumns)
                    return true;

                return mergedColumn.IsSelected == filterOnlySelectedColumns;
            }

            // The filter is expected to be lowercase already; only the column name is lowered
            // here.
            if (!filterOnlySelectedColumns)
                return mergedColumn.ColumnNameStage.ToLowerInvariant().Contains(filter);
            return mergedColumn.ColumnNameStage.ToLowerInvariant().Contains(filter) && mergedColumn.IsSelected == filterOnlySelectedColumns;
        }

        public static Predicate<object> FilterMergedClumns(string filter, bool filterOnlySelectedColumns)
        {
            // Spaces are removed, so "my col" searches for "mycol".
            filter = filter.ToLowerInvariant();
            filter = filter.Replace(" ", "");

            // A null predicate means no filtering, so it is only returned for an empty search
            // when the selected-only option is off.
            if (String.IsNullOrWhiteSpace(filter) && !filterOnlySelectedColumns)
                return null;

            return x => MergedColumnsFilter(filter, x, filterOnlySelectedColumns);
        }

        /// <summary>
        /// Keeps the module list items whose name contains the filter text, case-insensitively; an
        /// empty filter gives null, which shows every module.
        /// </summary>
        public static Predicate<object> FilterModules(string filter)
        {
            if (String.IsNullOrWhiteSpace(filter))
                return null;

            filter = filter.ToLowerInvariant();
            return x => x is ListItem && (x as ListItem).Name != null && (x as ListItem).Name.ToLowerInvariant().Contains(filter);
        }
    }
}
