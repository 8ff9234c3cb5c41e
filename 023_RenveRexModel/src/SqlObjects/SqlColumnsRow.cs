using System.Collections.ObjectModel;

namespace RenveRex.Model.SqlObjects
{
    /// <summary>
    /// One condition row of a join between two tables: a column of each table, the comparison
    /// between them, and the join the condition belongs to.
    /// </summary>
    public class SqlColumnsRow : ModelBase<SqlColumnsRow>
    {
        private SqlColumn table1SelectedColumn;
        private SqlColumn table2SelectedColumn;
        private bool showLogicalOperatorSelection;

        public ObservableCollection<SqlColumn> Table1Columns { get; set; }
        public ObservableCollection<SqlColumn> Table2Columns { get; set; }

        public SqlColumn Table1SelectedColumn
        {
            get { return table1SelectedColumn; }
            set
            {
                table1SelectedColumn = value;
                OnPropertyChanged(nameof(Table1SelectedColumn));
            }
        }

        public SqlColumn Table2SelectedColumn
        {
            get { return table2SelectedColumn; }
            set
            {
                table2SelectedColumn = value;
                OnPropertyChanged(nameof(Table2SelectedColumn));
            }
        }

        public string SelectedOperator { get; set; } = "=";

        public SqlJoin ParentJoin { get; set; }

        /// <summary>
        /// The row still to be filled in, at the end of the list.
        /// </summary>
        public bool IsLast { get; set; }

        public bool ShowLogicalOperatorSelection
        {
            get { return showLogicalOperatorSelection; }
            set
            {
                showLogicalOperatorSelection = value;
                OnPropertyChanged(nameof(ShowLogicalOperatorSelection));
            }
        }

        /// <summary>
        /// The standard conditions join both tables on their CompanyID or DataSourceID.
        /// </summary>
        public bool IsStandardQual
        {
            get
            {
                return Table1SelectedColumn != null && Table2SelectedColumn != null
                    && Table1SelectedColumn.Name == Table2SelectedColumn.Name
                    && (Table1SelectedColumn.Name == "CompanyID" || Table1SelectedColumn.Name == "DataSourceID");
            }
        }
    }
}
