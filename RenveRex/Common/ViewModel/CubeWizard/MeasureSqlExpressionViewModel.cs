/*
 * Backs an expression editor for a measure, and for DAX adds a helper that builds a column or
 * measure reference and inserts it into the text. The string-and-type constructor only stores the
 * expression and its type; the table constructor fixes the type to Dax, sorts the model tables and
 * fills the aggregate functions. Picking a table reloads the column or measure list and preselects
 * its first entry. The Columns and Measures commands switch which list is shown, and
 * InsertDaxExpression splices the generated text into Expression at the caret.
 */
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class MeasureSqlExpressionViewModel : ViewModelBase<MeasureSqlExpressionViewModel>
    {
        private string _expression;
        /// <summary>
        /// Columns is the default source, so the column list and aggregate picker are active until
        /// the Measures command runs.
        /// </summary>
        private DaxColMeasSource _colMeasSource = DaxColMeasSource.Columns;

        public string HeaderTitle { get { return string.Format("{0} Expression", Type.GetEnumDescription()); } }
        public MeasureExpressionType Type { get; private set; }
        public bool ShowDaxHelperGeneratorGrid { get { return Type == MeasureExpressionType.Dax; } }
        public string Expression { get { return _expression; } set { _expression = value; OnPropertyChanged("Expression"); } }


        private IEnumerable<TabularMeasureAgregateFunction> _availableDaxAgregateFunctions = null;
        public IEnumerable<TabularMeasureAgregateFunction> AvailableDaxAgregateFunctions { get { return _availableDaxAgregateFunctions; } }
        private TabularMeasureAgregateFunction _selectedDaxAgregateFunction;
        public TabularMeasureAgregateFunction SelectedDaxAgregateFunction { get { return _selectedDaxAgregateFunction; } set { _selectedDaxAgregateFunction = value; OnPropertyChanged("SelectedDaxAgregateFunction"); } }

        private IEnumerable<Table> _availableModelTables = null;
        public IEnumerable<Table> AvailableModelTables { get { return _availableModelTables; } }
        private Table _selectedModelTable;
        /// <summary>
        /// The change events are raised before RefreshColumnsMeasuresSource, which then sets
        /// SelectedColumn and raises CanInsertDax again for the new column.
        /// </summary>
        public Table SelectedModelTable { get { return _selectedModelTable; } set { _selectedModelTable = value; OnPropertyChanged("SelectedModelTable"); OnPropertyChanged("CanInsertDax"); RefreshColumnsMeasuresSource(); } }

        private CollectionViewSource _availableTableColumns = null;
        /// <summary>
        /// Created on first read with an ascending sort on Name, so whichever collection becomes
        /// its Source is listed alphabetically.
        /// </summary>
        public CollectionViewSource AvailableTableColumns { get { if (_availableTableColumns == null) { _availableTableColumns = new CollectionViewSource(); _availableTableColumns.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending)); } return _availableTableColumns; } }
        /// <summary>
        /// Typed as NamedMetadataObject so it can hold either a Column or a Measure, depending on
        /// the current source.
        /// </summary>
        private NamedMetadataObject _selectedColumn;
        public NamedMetadataObject SelectedColumn { get { return _selectedColumn; } set { _selectedColumn = value; OnPropertyChanged("SelectedColumn"); OnPropertyChanged("CanInsertDax"); } }

        /// <summary>
        /// The aggregate picker is shown only for columns, because the measure branch of
        /// GenerateDaxExpression does not use the function.
        /// </summary>
        public bool DaxOperationCbVisible { get { return _colMeasSource == DaxColMeasSource.Columns; } }

        public bool CanInsertDax { get { return SelectedModelTable != null && SelectedColumn != null; } }

        public MeasureSqlExpressionViewModel(string expression, MeasureExpressionType type)
        {
            this.Type = type;
            this.Expression = expression;
        }
        /// <summary>
        /// DAX expression constructor
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="modelTables"></param>
        public MeasureSqlExpressionViewModel(string expression, IEnumerable<Table> modelTables)
        {
            this.Type = MeasureExpressionType.Dax;
            this.Expression = expression;

            // OrderBy needs a non-null modelTables; the sorted tables feed the table picker.
            _availableModelTables = modelTables.OrderBy(x => x.Name);

            InitAvailableDaxAgregateFunctions();

            this.OnPropertyChanged("AvailableTableColumns");
            this.OnPropertyChanged("DaxOperationCbVisible");
        }

        #region DelegateCommand
        private DelegateCommand _columnsContentCheckedCommand = null;
        public DelegateCommand ColumnsContentCheckedCommand
        {
            get
            {
                if (_columnsContentCheckedCommand == null)
                    _columnsContentCheckedCommand = new DelegateCommand(OnColumnsChecked);

                return _columnsContentCheckedCommand;
            }
        }

        /// <summary>
        /// Switching source updates the picker visibility and reloads the list from the same table,
        /// so the selection moves to the first entry of the new list.
        /// </summary>
        private void OnColumnsChecked()
        {
            this._colMeasSource = DaxColMeasSource.Columns;
            this.OnPropertyChanged("DaxOperationCbVisible");
            this.RefreshColumnsMeasuresSource();
        }

        private DelegateCommand _measuresContentCheckedCommand = null;
        public DelegateCommand MeasuresContentCheckedCommand
        {
            get
            {
                if (_measuresContentCheckedCommand == null)
                    _measuresContentCheckedCommand = new DelegateCommand(OnMeasuresChecked);

                return _measuresContentCheckedCommand;
            }
        }

        private void OnMeasuresChecked()
        {
            this._colMeasSource = DaxColMeasSource.Measures;
            this.OnPropertyChanged("DaxOperationCbVisible");
            this.RefreshColumnsMeasuresSource();
        } 
        #endregion

        /// <summary>
        /// Returns the inserted length so the caller can move the caret past it; Expression must be
        /// non-null and carretIndex between 0 and its length, as string.Insert requires. For
        /// example, inserting a 12-character reference at index 5 of a 20-character expression
        /// gives 32 characters.
        /// </summary>
        internal void InsertDaxExpression(int carretIndex, out int insertStringLen)
        {
            var stringToInsert = GenerateDaxExpression();

            insertStringLen = stringToInsert.Length;
            this.Expression = this.Expression.Insert(carretIndex, stringToInsert);
        }

        #region Private methods
        private string GenerateDaxExpression()
        {
            if (_colMeasSource == DaxColMeasSource.Columns)
            {
                // For table Sales and column Amount this builds 'Sales'[Amount], which is then
                // wrapped as the selected function's description followed by the reference in
                // parentheses; a missing table or column just drops that part.
                var colString = (SelectedModelTable != null) ? "'" + SelectedModelTable.Name + "'" : "";
                colString += (SelectedColumn != null) ? "[" + SelectedColumn.Name + "]" : "";
                return string.Format(SelectedDaxAgregateFunction.GetEnumDescription() + "({0})", colString);
            }
            else
            {
                // A measure is referenced by name alone, for example [Total Sales], with no table
                // prefix or function; SelectedColumn must be set here.
                return string.Format("[{0}]", SelectedColumn.Name);
            }
        }

        private void InitAvailableDaxAgregateFunctions()
        {
            // Keeps five of the enum's members, in the order Enum.GetValues returns them; the
            // Where is deferred, so the filter runs again on each enumeration.
            _availableDaxAgregateFunctions = Enum.GetValues(typeof(TabularMeasureAgregateFunction))
                .Cast<TabularMeasureAgregateFunction>()
                .Where(op =>    op == TabularMeasureAgregateFunction.Sum ||
                                op == TabularMeasureAgregateFunction.Min ||
                                op == TabularMeasureAgregateFunction.Max ||
                                op == TabularMeasureAgregateFunction.Average ||
                                op == TabularMeasureAgregateFunction.Count
            );

            SelectedDaxAgregateFunction = AvailableDaxAgregateFunctions.FirstOrDefault();
        }

        /// <summary>
        /// Called when we change tables. When new table is selected, we need to update available Columns or Measures (depending on source checkbox)
        /// </summary>
        private void RefreshColumnsMeasuresSource()
        {
            // With no table the view source is discarded and recreated on its next read, and
            // clearing SelectedColumn makes CanInsertDax false.
            if (SelectedModelTable != null)
            {
                if (_colMeasSource == DaxColMeasSource.Columns)
                {
                    var cols = SelectedModelTable.Columns;
                    AvailableTableColumns.Source = cols;
                    SelectedColumn = cols.FirstOrDefault();
                }
                else if (_colMeasSource == DaxColMeasSource.Measures)
                {
                    var measures = SelectedModelTable.Measures;
                    AvailableTableColumns.Source = measures;
                    SelectedColumn = measures.FirstOrDefault();
                }

                if (AvailableTableColumns.Source != null) AvailableTableColumns.View.Refresh();
            }
            else
            {
                _availableTableColumns = null;
                SelectedColumn = null;
            }
        }
        #endregion



    }
}
