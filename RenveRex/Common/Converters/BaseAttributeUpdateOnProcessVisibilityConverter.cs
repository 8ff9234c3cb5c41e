/*
 * Decides whether a dimension attribute shows as Visible or Collapsed. Convert finds the
 * attribute's warehouse column and its dimension, then asks GetIndexColumns for the source columns
 * that key that dimension. The attribute is shown only when its own source column is not one of
 * them. GetIndexColumns takes the first key definition that is present: custom index columns, then
 * the dimension index's key columns, then the primary key of the stage main table's source table.
 */
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    public class BaseAttributeUpdateOnProcessVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not an IDimAtt, including null, falls through to Collapsed.
            if (value is IDimAtt)
            {
                var indexCols = new List<SourceObjectBase>();
                DwhColumnObject dwhColVal = null;

                if (value is DimensionAttributeObject)
                {
                    var dimensionObject = (value as DimensionAttributeObject).Parent;

                    dwhColVal = (value as DimensionAttributeObject).DwhColumn;

                    indexCols = GetIndexColumns(dimensionObject.DwhDimensionObject as DwhDimensionSingleTableCore);
                }
                else if (value is BaseAttributeObject)
                {
                    var tabularDimensionObject = (value as AttributeObject).Parent;

                    dwhColVal = ((AttributeObject)value).DwhColumn;

                    indexCols = GetIndexColumns(tabularDimensionObject.DwhDimensionObject as DwhDimensionSingleTableCore);
                }

                // System stage columns, and attributes with no warehouse column or no stage
                // column, stay Collapsed.
                if (dwhColVal != null && dwhColVal.StageColumn != null && !dwhColVal.StageColumn.IsSystem)
                {
                    // E.g. with key columns CustomerId and Region, an attribute sourced from
                    // CustomerId is Collapsed and one sourced from Name is Visible.
                    if (dwhColVal.StageColumn.SourceColumn != null && !indexCols.Contains(dwhColVal.StageColumn.SourceColumn))
                    {
                        return System.Windows.Visibility.Visible;
                    }
                }
            }

            return System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; converting back throws.
            throw new NotImplementedException();
        }

        private List<SourceObjectBase> GetIndexColumns(DwhDimensionSingleTableCore dwhDim)
        {
            var indexCols = new List<SourceObjectBase>();

            // The branches are exclusive. If custom index columns are declared but all of them are
            // system columns, the list stays empty and the dimension index and primary key are not
            // consulted.
            if (dwhDim.HasCustomIndexColumns)
            {
                foreach (var col in dwhDim.CustomIndexColumns.Where(x => x.SourceColumn != null && !x.IsSystem))
                {
                    indexCols.Add(col.SourceColumn);
                }
            }
            else if (dwhDim.DimensionIndex != null && dwhDim.DimensionIndex.KeyColumns != null && dwhDim.DimensionIndex.KeyColumns.Any())
            {
                // Key columns are mapped through their stage column to its source column. Columns
                // lacking either, or with a system stage column, are skipped.
                foreach (var col in dwhDim.DimensionIndex.KeyColumns.Where(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && !x.StageColumn.IsSystem))
                {
                    indexCols.Add(col.StageColumn.SourceColumn);
                }
            }
            else if ((dwhDim.Stage?.MainTable) is StageTableObject mainTable && mainTable.SourceTable != null)
            {
                // This is an exact type comparison, so a subclass of SourceTable or
                // SourceFrameworkTable matches neither branch and adds no columns.
                if (mainTable.SourceTable.GetType() == typeof(SourceTable))
                {
                    var sourceTable = (mainTable.SourceTable as SourceTable);

                    if (sourceTable.PrimaryKey != null && sourceTable.PrimaryKey.KeyColumns != null)
                    {
                        foreach (var col in sourceTable.PrimaryKey.KeyColumns)
                            indexCols.Add(col);
                    }
                }
                else if (mainTable.SourceTable.GetType() == typeof(SourceFrameworkTable))
                {
                    var sourceTable = (mainTable.SourceTable as SourceFrameworkTable);

                    if (sourceTable.PrimaryKey != null && sourceTable.PrimaryKey.KeyColumns != null)
                    {
                        foreach (var col in sourceTable.PrimaryKey.KeyColumns)
                            indexCols.Add(col);
                    }
                }
            }

            return indexCols;
        }
    }
}
