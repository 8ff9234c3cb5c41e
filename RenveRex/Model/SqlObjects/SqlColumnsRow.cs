using System.Collections.ObjectModel;

using RenveRex.Utility;

namespace RenveRex.Model.SqlObjects
{
    /// <summary>
    /// One condition row of a join between two tables: a column of each table and the operator
    /// between them. The last row of a list is the empty one that a new condition is typed into.
    /// </summary>
    public class SqlColumnsRow : ViewModelBase<SqlColumnsRow>
    {
        private SqlColumn _table1SelectedColumn;
        private SqlColumn _table2SelectedColumn;
        private string _selectedOperator;
        private bool _showLogicalOperatorSelection;

        public ObservableCollection<SqlColumn> Table1Columns { get; set; }
        public ObservableCollection<SqlColumn> Table2Columns { get; set; }

        public SqlColumn Table1SelectedColumn
        {
            get { return _table1SelectedColumn; }
            set { _table1SelectedColumn = value; OnPropertyChanged(nameof(Table1SelectedColumn)); }
        }

        public SqlColumn Table2SelectedColumn
        {
            get { return _table2SelectedColumn; }
            set { _table2SelectedColumn = value; OnPropertyChanged(nameof(Table2SelectedColumn)); }
        }

        public string SelectedOperator
        {
            get { return _selectedOperator; }
            set { _selectedOperator = value; OnPropertyChanged(nameof(SelectedOperator)); }
        }

        public bool IsLast { get; set; }

        public bool ShowLogicalOperatorSelection
        {
            get { return _showLogicalOperatorSelection; }
            set { _showLogicalOperatorSelection = value; OnPropertyChanged(nameof(ShowLogicalOperatorSelection)); }
        }

        /// <summary>
        /// The join the condition belongs to; null while the join is new.
        /// </summary>
        public SqlJoin ParentJoin { get; set; }

        /// <summary>
        /// A standard condition joins CompanyID to CompanyID or DataSourceID to DataSourceID.
        /// </summary>
        public bool IsStandardQual => Table1SelectedColumn != null && Table2SelectedColumn != null
            && (Table1SelectedColumn.Name == "CompanyID" || Table1SelectedColumn.Name == "DataSourceID")
            && Table1SelectedColumn.Name == Table2SelectedColumn.Name;
    }
}
