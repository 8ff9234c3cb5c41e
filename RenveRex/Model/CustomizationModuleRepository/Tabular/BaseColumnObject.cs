/*
 * Wraps a Tabular Column and holds its visibility, sort-by column and data category in its own
 * fields. Each setter writes the field, copies the value onto the wrapped Column when one exists,
 * then raises a change notification. The Column is whatever AnalyticalMetadataObject holds. On
 * removal from its parent collection, the wrapper keeps a clone of that Column.
 */
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using RenveRex.Utility;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class BaseColumnObject : CustomizationNamedMetadataObject
    {
        private bool _isVisible = true;
        private BaseColumnObject _sortByColumn;
        private string _dataCategory;

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                // Runs after the field is set, because SetAnalyticalVisibility reads IsVisible to
                // compute IsHidden.
                SetAnalyticalVisibility();
                OnPropertyChanged(nameof(IsVisible));
            }
        }
        public BaseColumnObject SortByColumn
        {
            get => _sortByColumn;
            set
            {
                _sortByColumn = value;
                // The Column is given the other wrapper's Column, so a null wrapper clears the
                // sort-by setting.
                if (Column != null) Column.SortByColumn = value?.Column;
                OnPropertyChanged(nameof(SortByColumn));
            }
        }
        public string DataCategory
        {
            get => _dataCategory;
            set
            {
                _dataCategory = value;
                if (Column != null) Column.DataCategory = value;
                OnPropertyChanged(nameof(DataCategory));
            }
        }

        [JsonIgnore]//because it has circular dependency
        public Column Column { get => AnalyticalMetadataObject as Column; }

        [JsonConstructor]
        public BaseColumnObject() { }

        public BaseColumnObject(CustObjType customizationType, bool isVisible) : base(customizationType)
        {
            // Column is read without a null check here, so this relies on the base constructor
            // having created a Column.
            if (customizationType == CustObjType.BI4KeyAttribute) Column.IsKey = true;
            // Uses the property rather than the field, so IsHidden on the Column is set as well.
            IsVisible = isVisible;
        }

        public BaseColumnObject(Column column) : base(column)
        {
            // Writes the field directly, taking visibility from the existing column instead of
            // pushing a value back to it.
            _isVisible = !column.IsHidden;
        }

        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            // Swaps in a clone so the wrapper still holds a Column after the original leaves its
            // collection.
            if (Column != null) AnalyticalMetadataObject = Column.Clone();
            base.OnAnalyticalComponentRemovedFromParentCollection();
        }

        private void SetAnalyticalVisibility()
        {
            if (Column != null)
                Column.IsHidden = !IsVisible;
        }
    }
}
