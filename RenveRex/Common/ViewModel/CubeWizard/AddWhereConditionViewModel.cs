using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Writes a where condition of a fact's load as free SQL, inserting the fact view's columns at
    /// the caret.
    /// </summary>
    public class AddWhereConditionViewModel : RenveRex.Utility.ViewModelBase<AddWhereConditionViewModel>
    {
        public FactObjectCore FactObject { get; private set; }

        private string _expression = string.Empty;
        public string Expression
        {
            get { return _expression; }
            set
            {
                _expression = value;
                OnPropertyChanged("Expression");
            }
        }

        private StageColumnItem _selectedColumn = null;
        public StageColumnItem SelectedColumn
        {
            get { return _selectedColumn; }
            set
            {
                _selectedColumn = value;
                OnPropertyChanged("SelectedColumn");
            }
        }

        private readonly CollectionViewSource _columnsCollection = new CollectionViewSource();
        public CollectionViewSource ColumnsCollection => _columnsCollection;

        public AddWhereConditionViewModel(object dwhObject)
        {
            FactObject = dwhObject as FactObjectCore;
            ColumnsCollection.Source = AddFactDimConditionViewModel.CollectFactColumns(FactObject);
        }

        public AddWhereConditionViewModel(object dwhObject, string expression) : this(dwhObject)
        {
            Expression = expression;
        }

        /// <summary>
        /// Inserts the selected column as the fact view names it, e.g. "[SalesView].[Amount]", and
        /// returns its length so the view can move the caret past it.
        /// </summary>
        public void AddColumn(int carretIndex, out int insertStringLen)
        {
            insertStringLen = 0;
            if (SelectedColumn == null) return;
            string columnStr = "[" + FactObject.DWHTableName + "View].[" + Utils.GenerateFactViewColumnName(SelectedColumn.ValueMember) + "]";
            insertStringLen = columnStr.Length;
            Expression = Expression.Insert(carretIndex, columnStr);
        }

        public void AddWhereConditionToFact()
        {
            if (!string.IsNullOrEmpty(Expression))
                FactObject.AddWhereCondition(new DwhWhereConditionObject(Expression));
        }

        /// <summary>
        /// filterText must be lowercase; the column names are lowercased before matching.
        /// </summary>
        public void FilterColumns(string filterText)
        {
            AddFactDimConditionViewModel.FilterFactColumns(ColumnsCollection, filterText);
        }
    }
}
