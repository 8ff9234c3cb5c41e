using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Adds one condition to the relation between a fact and a cube dimension: a fact column (or a
    /// typed number or text) against a dimension column (or a typed number or text).
    /// </summary>
    public class AddFactDimConditionViewModel : RenveRex.Utility.ViewModelBase<AddFactDimConditionViewModel>
    {
        public FactObjectCore SelectedFact { get; set; }
        public ICubeDimBase SelectedDimActionItem { get; set; }

        private object _factColumn = null;
        public object FactColumn
        {
            get { return _factColumn; }
            set
            {
                _factColumn = value;
                OnPropertyChanged("FactColumn");
            }
        }

        private object _dimColumn = null;
        public object DimColumn
        {
            get { return _dimColumn; }
            set
            {
                _dimColumn = value;
                OnPropertyChanged("DimColumn");
            }
        }

        private readonly CollectionViewSource _factColumnsCollection = new CollectionViewSource();
        public CollectionViewSource FactColumnsCollection => _factColumnsCollection;

        private readonly CollectionViewSource _dimColumnsCollection = new CollectionViewSource();
        public CollectionViewSource DimColumnsCollection => _dimColumnsCollection;

        public AddFactDimConditionViewModel(FactObjectCore factObject, ICubeDimBase dimActionItem, InstanceTargetMode instanceMode)
        {
            SelectedFact = factObject;
            SelectedDimActionItem = dimActionItem;

            FactColumnsCollection.Source = CollectFactColumns(SelectedFact);

            // The tabular and the multidimensional cube dimensions keep their dimension under
            // different types; the system columns of the dimension table are not offered.
            DwhDimensionObjectBase dwhDimension = (dimActionItem as CubeDimensionBase)?.DimensionObject?.DwhDimensionObject
                                             ?? (dimActionItem as CubeDimensionObjectBase)?.DimensionObject?.DwhDimensionObject;
            var dimColumns = new List<DwhColumnObject>();
            if (dwhDimension != null && dwhDimension.DwhColumns != null)
                dimColumns.AddRange(dwhDimension.DwhColumns.Where(x => x.ColumnName != "CompanyID" && x.ColumnName != "DataSourceID" && !x.IsIdentity));
            DimColumnsCollection.Source = dimColumns;
        }

        /// <summary>
        /// Typed text stands for a fixed value: a number when it parses as one, otherwise text. A
        /// picked column is kept until the text is cleared.
        /// </summary>
        public void FactColumnTextChanged(string inputText)
        {
            if (inputText == string.Empty)
                FactColumn = null;
            else if (!(FactColumn is StageColumnItem))
                FactColumn = ParseFixedValue(inputText);
        }

        public void DimColumnTextChanged(string inputText)
        {
            if (inputText == string.Empty)
                DimColumn = null;
            else if (!(DimColumn is DwhColumnObject))
                DimColumn = ParseFixedValue(inputText);
        }

        private static object ParseFixedValue(string inputText)
        {
            if (double.TryParse(inputText, out double parsedNum))
                return parsedNum;
            return inputText;
        }

        public void AddFactDimConditionToRelation()
        {
            if (FactColumn != null && DimColumn != null)
                SelectedDimActionItem.FactDimensionRelation.AddCondition(FactColumn, DimColumn);
        }

        /// <summary>
        /// filterText must be lowercase; the column names are lowercased before matching.
        /// </summary>
        public void FilterFactColumns(string filterText)
        {
            FilterFactColumns(FactColumnsCollection, filterText);
        }

        /// <summary>
        /// The non-system columns of every stage table of the fact, as the fact-column pickers
        /// offer them.
        /// </summary>
        internal static List<StageColumnItem> CollectFactColumns(FactObjectCore fact)
        {
            var factColumns = new List<StageColumnItem>();
            if (fact != null && fact.Stage != null && fact.Stage.Tables != null)
                foreach (StageTableObject table in fact.Stage.Tables)
                    foreach (StageColumnObject col in table.Columns.Where(c => !c.IsSystem))
                        factColumns.Add(new StageColumnItem(col));
            return factColumns;
        }

        internal static void FilterFactColumns(CollectionViewSource factColumns, string filterText)
        {
            if (factColumns.View != null)
            {
                factColumns.View.Filter = x => ((StageColumnItem)x).ValueMember.Name.ToLowerInvariant().Contains(filterText);
                factColumns.View.Refresh();
            }
        }

        public void FilterDimColumns(string filterText)
        {
            if (DimColumnsCollection.View != null)
            {
                DimColumnsCollection.View.Filter = x => ((DwhColumnObject)x).ColumnName.ToLowerInvariant().Contains(filterText);
                DimColumnsCollection.View.Refresh();
            }
        }
    }
}
