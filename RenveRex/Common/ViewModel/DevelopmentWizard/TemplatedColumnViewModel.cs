/*
 * Holds the state behind a form that joins two columns, each picked from a table, into one
 * templated SQL expression and adds it as a build attribute of a custom dimension. Init must run
 * first: it stores the CustomDimension and fills Tables from its UsedTables. Picking a table
 * rebuilds that side's column list. OKCommand takes the two chosen columns and the alias, resolves
 * each column against the tables of the dimension's main view, builds SQL and calls
 * AddBuildAttribute. Its result can then be passed to FireAddedEvent, and Clear empties the
 * selections for reuse.
 */
using RenveRex.Model;
using RenveRex.Data;
using RenveRex.Model.General.DevelopmentWizard;
using RenveRex.Model.SqlObjects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RenveRex.Utility;
using RenveRex.Mef;

namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
    public class TemplatedColumnViewModel : ViewModelBase<TemplatedColumnViewModel>
    {
        #region Variables

        private bool add = false;
        private string fAlias;
        private string sQL;
        private SqlTable selectedTable1;
        private SqlTable selectedTable2;
        private SqlColumn selectedColumn1;
        private SqlColumn selectedColumn2;
        private CustomDimension _CustomDimension;
        /// <summary>
        /// OKCommand sets this to a new list once it reaches AddBuildAttribute; the list holds the
        /// single attribute created, or stays empty when creation returned null.
        /// </summary>
        private List<SqlColumn> _AddedAttributes;
        private ObservableCollection<SqlColumn> _Columns1;
        private ObservableCollection<SqlColumn> _Columns2;
        private ObservableCollection<SqlTable> _Tables;
        private ObservableCollection<SqlColumn> _SelColumns;
        #endregion

        #region Events

        public event AttributeBuildEventArgs AttributeAddedEvent;

        #endregion

        #region ctors

        public TemplatedColumnViewModel()
            : base()
        {
            MefLibrary.ReComposePart(this, true);
            Tables = new ObservableCollection<SqlTable>();
            SelColumns = new ObservableCollection<SqlColumn>();
        }

        #endregion

        #region Properties

        public CustomDimension CustomDimension { get { return _CustomDimension; } set { _CustomDimension = value; } }
        public List<SqlColumn> AddedAttributes { get { return _AddedAttributes; } set { _AddedAttributes = value; } }
        public ObservableCollection<SqlColumn> Columns1 { get { return _Columns1; } set { _Columns1 = value; } }
        public ObservableCollection<SqlColumn> Columns2 { get { return _Columns2; } set { _Columns2 = value; } }
        public ObservableCollection<SqlTable> Tables { get { return _Tables; } set { _Tables = value; } }
        public ObservableCollection<SqlColumn> SelColumns { get { return _SelColumns; } set { _SelColumns = value; } }

        /// <summary>
        /// Each new table builds a fresh Columns1 list from the table's ChildItems, each cast to
        /// SqlColumn, or an empty list for null. It then raises a Columns1 notice so the column
        /// picker rebinds. SelectedColumn1 is left unchanged.
        /// </summary>
        public SqlTable SelectedTable1
        {
            get { return selectedTable1; }
            set
            {
                selectedTable1 = value;
                Columns1 = new ObservableCollection<SqlColumn>();
                if (selectedTable1 != null)
                {
                    foreach (var item in selectedTable1.ChildItems)
                        Columns1.Add((SqlColumn)item);
                }
                OnPropertyChanged("Columns1");
            }
        }

        /// <summary>
        /// Works like SelectedTable1, for the second column's table and Columns2.
        /// </summary>
        public SqlTable SelectedTable2
        {
            get { return selectedTable2; }
            set
            {
                selectedTable2 = value;
                Columns2 = new ObservableCollection<SqlColumn>();
                if (selectedTable2 != null)
                {
                    foreach (var item in selectedTable2.ChildItems)
                        Columns2.Add((SqlColumn)item);
                }
                OnPropertyChanged("Columns2");
            }
        }

        /// <summary>
        /// Setting the alias raises a notice for SQL only; Init raises the FAlias notice itself.
        /// </summary>
        public string FAlias { get { return fAlias; } set { fAlias = value; OnPropertyChanged("SQL"); } }
        public string SQL { get { return sQL; } set { sQL = value; } }
        public SqlColumn SelectedColumn1
        {
            get { return selectedColumn1; }
            set
            {
                selectedColumn1 = value;
                OnPropertyChanged("SQL");
            }
        }
        public SqlColumn SelectedColumn2
        {
            get { return selectedColumn2; }
            set
            {
                selectedColumn2 = value;
                OnPropertyChanged("SQL");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Returns true only when all of these hold: both columns and a non-empty alias are set,
        /// both columns are found among the main view's tables, and AddBuildAttribute returns an
        /// attribute. It needs CustomDimension from Init and a main view whose SubQuery is a
        /// SqlSelectStatement.
        /// </summary>
        public bool OKCommand()
        {
            if (selectedColumn1 != null && selectedColumn2 != null && !string.IsNullOrEmpty(FAlias))
            {
                string column1SQL = string.Empty, column2SQL = string.Empty;
                // Collects the main view's tables together with the table of every join each one
                // owns, so that a column from a joined table can also be resolved.
                List<SqlTable> tables = new List<SqlTable>();
                foreach (var st in (CustomDimension.MainView.SubQuery as SqlSelectStatement).Tables)
                {
                    tables.Add(st);
                    foreach (SqlJoin join in st.JoinItems)
                        tables.Add(join.JoinItemTable);
                }
                foreach (var st in tables)
                {
                    // Only plain tables count; a table backed by a sub-query is skipped. A match
                    // needs both Name and TablePrefix to equal those of the column's owner, so
                    // Orders under dbo does not match Orders under another prefix.
                    if (st.SubQuery == null)
                    {
                        if ((selectedColumn1.OwnerTable).Name == (st).Name && selectedColumn1.OwnerTable.TablePrefix == st.TablePrefix)
                        {
                            foreach (var item1 in st.ChildItems)
                            {
                                SqlColumn c = (SqlColumn)item1;
                                if (c.Name == selectedColumn1.Name)
                                {
                                    // The column is rebuilt with the table's alias as its prefix,
                                    // so the expression refers to the table as the view aliases
                                    // it; if several tables match, the last match wins.
                                    SqlColumn column = new SqlColumn() { FieldPrefix = st.TableAlias, Name = c.Name };
                                    column1SQL = column.FieldFullname;
                                    column.Dispose();
                                }
                            }

                        }
                        if ((selectedColumn2.OwnerTable).Name == (st).Name && selectedColumn2.OwnerTable.TablePrefix == st.TablePrefix)
                        {
                            foreach (var item1 in st.ChildItems)
                            {
                                SqlColumn c = (SqlColumn)item1;
                                if (c.Name == selectedColumn2.Name)
                                {
                                    SqlColumn column = new SqlColumn() { FieldPrefix = st.TableAlias, Name = c.Name };
                                    column2SQL = column.FieldFullname;
                                    column.Dispose();
                                }
                            }
                        }
                    }
                }
                // Both parts are required. The first goes through GetTemplatedColumnString with
                // "N/A", the second through GetTemplatedSecondColumnString, and the two are joined
                // with " + ".
                if (!string.IsNullOrEmpty(column1SQL) && !string.IsNullOrEmpty(column2SQL))
                {
                    SQL = DatabaseSqlScripts.GetTemplatedColumnString(column1SQL, "N/A") + " + " + DatabaseSqlScripts.GetTemplatedSecondColumnString(column2SQL, "");
                    add = true;
                }
                else
                {
                    // Each missing column gets its own warning, so when neither is found the user
                    // sees two boxes.
                    if (string.IsNullOrEmpty(column1SQL))
                        System.Windows.Forms.MessageBox.Show(string.Format("Can not find field {0} !", selectedColumn1.Name), "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    if (string.IsNullOrEmpty(column2SQL))
                        System.Windows.Forms.MessageBox.Show(string.Format("Can not find field {0} !", selectedColumn2.Name), "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    add = false;
                }
            }
            else
                add = false;
            if (add)
            {
                AddedAttributes = new List<SqlColumn>();
                // The alias is passed through DBAnalysisValidName and stripped of spaces, and the
                // cleaned value is written back to FAlias before it names the attribute.
                FAlias = FAlias.DBAnalysisValidName().ReplaceCharacters(" ", "");
                SqlColumn attribute = CustomDimension.AddBuildAttribute(FAlias, SQL);
                // When AddBuildAttribute returns null the result turns false and AddedAttributes
                // stays empty.
                if (attribute != null)
                    AddedAttributes.Add(attribute);
                else
                    add = false;
            }
            return add;
        }

        #endregion

        /// <summary>
        /// Passes the result to AttributeAddedEvent, which is invoked directly, so a handler has to
        /// be attached before this call.
        /// </summary>
        public void FireAddedEvent(bool isAdd)
        {
            AttributeAddedEvent(isAdd);
        }

        /// <summary>
        /// Clears the result and alias, then copies the dimension's UsedTables into a new
        /// collection. The Tables and FAlias notices are raised here because the Tables setter
        /// raises none and the FAlias setter raises only SQL.
        /// </summary>
        public void Init(CustomDimension custDim)
        {
            add = false;
            CustomDimension = custDim;
            Tables = new ObservableCollection<SqlTable>(CustomDimension.UsedTables);
            FAlias = "";
            OnPropertyChanged("Tables");
            OnPropertyChanged("FAlias");
        }

        /// <summary>
        /// Tables ends up null, so Init must run again before the table pickers show anything.
        /// Nulling both tables also rebuilds Columns1 and Columns2 as empty lists. SQL is cleared
        /// through its field, so no notice is raised.
        /// </summary>
        public void Clear()
        {
            Tables = null;
            SelColumns.Clear();
            this.SelectedTable1 = null;
            this.SelectedTable2 = null;
            this.SelectedColumn1 = null;
            this.SelectedColumn2 = null;
            OnPropertyChanged("SelectedTable1");
            OnPropertyChanged("SelectedTable2");
            OnPropertyChanged("SelectedColumn1");
            OnPropertyChanged("SelectedColumn2");
            sQL = "";
        }
    }
}
