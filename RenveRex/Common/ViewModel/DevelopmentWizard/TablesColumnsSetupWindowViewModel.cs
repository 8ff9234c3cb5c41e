/*
 * Edits the join between two tables. table1 is the joined-in table and table2 is the table that
 * owns the join, and the edit covers the join type and a list of column-to-column conditions, each
 * shown as a SqlColumnsRow. The constructor looks for an existing join on table2 that points at
 * table1 and turns each of its SqlCondition quals into a row. For each loaded row it keeps the
 * parsed condition and a text snapshot so that later edits can be detected, then appends a
 * trailing empty input row. While the dialog is open, rows are added, removed or prefilled with
 * standard conditions, and removed rows are only collected in a list. OKCommand then applies
 * everything to the SQL model in order: it creates the join if needed, removes the conditions of
 * removed rows, replaces loaded conditions whose text changed, adds conditions for new rows and
 * sets the join type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RenveRex.Model;
using RenveRex.Model.General.DevelopmentWizard;

using RenveRex.Model.General.SqlObjects;
using RenveRex.Mef;
using RenveRex.Model.SqlObjects;
using RenveRex.Utility;
using gudusoft.gsqlparser;

namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
    public class TablesColumnsSetupWindowViewModel : ViewModelBase<TablesColumnsSetupWindowViewModel>
    {
        /// <summary>
        /// Joined-in table; AddNewCondition writes it as the join's JoinItemTable and puts its
        /// alias on the left of every condition.
        /// </summary>
        private SqlTable table1;
        /// <summary>
        /// Owning table; AddNewCondition sets it as the join's ParentObject and puts its alias on
        /// the right of every condition.
        /// </summary>
        private SqlTable table2;
        /// <summary>
        /// Join that the rows belong to: the last matching join found by the constructor in edit
        /// mode, or the join OKCommand creates; it stays null while a new join has not been created
        /// yet.
        /// </summary>
        private SqlJoin parentJoin;
        /// <summary>
        /// Source of the main view's subquery used by AddNewJoin and of the script rebuilt at the
        /// end of OKCommand.
        /// </summary>
        private CustomDimension customDimension;

        public TablesColumnsSetupWindowViewModel(SqlTable table1, SqlTable table2, CustomDimension customdDimension)
        {
            MefLibrary.ReComposePart(this);
            this.customDimension = customdDimension;
            this.table1 = table1;
            this.table2 = table2;
            ColumnRows = new ObservableCollection<SqlColumnsRow>();
            // Must run before the loop, because SelectedTableJoin is looked up in TableJoins.
            FillTableJoins();
            //desides if we are in edit mode
            foreach (SqlJoin join in table2.JoinItems)
            {
                // Both full name and alias must match, so the same table joined twice under
                // different aliases is kept apart.
                if (join.JoinItemTable.TableFullname.Equals(table1.TableFullname) && join.JoinItemTable.TableAlias.Equals(table1.TableAlias))
                {
                    // If the join type is not one of the three TableJoins keys, FirstOrDefault
                    // returns a default pair whose display text is null.
                    SelectedTableJoin = TableJoins.FirstOrDefault(x => x.Key == join.JoinType);
                    foreach (var tableQual in join.JoinQual)
                    {
                        // Quals that are not SqlCondition produce no row.
                        if (tableQual is SqlCondition)
                        {
                            SqlColumnsRow columnsRow = new SqlColumnsRow();
                            columnsRow.IsLast = false;
                            // Each row gets its own SqlColumn instances built from the column
                            // names, so selections are resolved against this row's lists rather
                            // than the parsed operands.
                            columnsRow.Table1Columns = new ObservableCollection<SqlColumn>(GenerateRows(table1.ChildItems));
                            columnsRow.Table2Columns = new ObservableCollection<SqlColumn>(GenerateRows(table2.ChildItems));
                            SqlCondition tableCond = tableQual as SqlCondition;
                            columnsRow.SelectedOperator = tableCond.oper.Name;
                            SqlColumn operatorLeft = null;
                            SqlColumn operatorRight = null;
                            // An operand that is not a SqlColumn leaves its side of the row
                            // unselected.
                            if (tableCond.operatorLeft is SqlColumn)
                                operatorLeft = tableCond.operatorLeft as SqlColumn;
                            if (tableCond.operatorRight is SqlColumn)
                                operatorRight = tableCond.operatorRight as SqlColumn;
                            if (operatorLeft != null)
                            {
                                // SetOperator places each operand by its alias prefix, so "b.x =
                                // a.y" fills the same row as "a.y = b.x".
                                SetOperator(table1, table2, columnsRow, operatorLeft);
                            }
                            if (operatorRight != null)
                            {
                                SetOperator(table1, table2, columnsRow, operatorRight);
                            }
                            columnsRow.ParentJoin = join;
                            parentJoin = join;
                            ColumnRows.Add(columnsRow);
                            // The parsed condition is kept so OKCommand can remove exactly this
                            // object, and the text snapshot lets it tell whether the user changed
                            // the row.
                            originalConditions.Add(columnsRow, tableCond);
                            originalTexts.Add(columnsRow, GetRowText(columnsRow));
                        }
                    }

                }
            }

            // Trailing input row; as the last row it hides the logical-operator selector.
            SqlColumnsRow emptyrow = new SqlColumnsRow();
            emptyrow.IsLast = true;
            emptyrow.Table1Columns = new ObservableCollection<SqlColumn>(GenerateRows(table1.ChildItems));
            emptyrow.Table2Columns = new ObservableCollection<SqlColumn>(GenerateRows(table2.ChildItems));
            emptyrow.ShowLogicalOperatorSelection = false;
            //desides if we are adding new table
            if (ColumnRows.Count > 0)
            {
                // Any loaded condition means edit mode, which stops OKCommand from creating a
                // second join.
                isCreatingNewJoin = false;

                emptyrow.ParentJoin = parentJoin;
            }
            else
            {
                // A new join defaults to the first entry that TableJoins enumerates.
                SelectedTableJoin = TableJoins.First();
            }
            foreach (var columnRow in ColumnRows)
            {
                // The snapshot is taken before the empty row is added, so the empty row counts as
                // new and OKCommand writes it once it is filled.
                originalRows.Add(columnRow);
            }
            ColumnRows.Add(emptyrow);
            // These operator strings are written verbatim into condition names and texts.
            Operators = new ObservableCollection<string>() { "=", "<", ">", "!=", "<=", ">=" };
            OperatorsLogical = new ObservableCollection<string>() { "AND" };
        }

        /// <summary>
        /// Picks the selected column for whichever table's alias prefixes FieldFullname. For
        /// "a.CompanyID" the split gives two parts, so "CompanyID" is looked up. A name with more
        /// dot parts falls back to the operand's Name. Both checks run, so if both tables share an
        /// alias both sides are set. An exact name with no match leaves the side null.
        /// </summary>
        private static void SetOperator(SqlTable table1, SqlTable table2, SqlColumnsRow row, SqlColumn operatorRL)
        {
            if (operatorRL.FieldFullname.StartsWith(table1.TableAlias + "."))
            {
                if (operatorRL.FieldFullname.Split(new char[] { '.' }).Count() == 2)
                {
                    row.Table1SelectedColumn = row.Table1Columns.FirstOrDefault(x => x.Name.Equals(operatorRL.FieldFullname.Split(new char[] { '.' })[1]));
                }
                else if (!string.IsNullOrWhiteSpace(operatorRL.Name))
                {
                    row.Table1SelectedColumn = row.Table1Columns.FirstOrDefault(x => x.Name.Equals(operatorRL.Name));
                }
            }
            if (operatorRL.FieldFullname.StartsWith(table2.TableAlias + "."))
            {
                if (operatorRL.FieldFullname.Split(new char[] { '.' }).Count() == 2)
                {
                    row.Table2SelectedColumn = row.Table2Columns.FirstOrDefault(x => x.Name.Equals(operatorRL.FieldFullname.Split(new char[] { '.' })[1]));
                }
                else if (!string.IsNullOrWhiteSpace(operatorRL.Name))
                {
                    row.Table2SelectedColumn = row.Table2Columns.FirstOrDefault(x => x.Name.Equals(operatorRL.Name));
                }
            }
        }

        /// <summary>
        /// Join type to display text; filled once by FillTableJoins.
        /// </summary>
        public Dictionary<SqlJoinType, string> TableJoins { get; set; }

        public ObservableCollection<SqlColumnsRow> ColumnRows { get; set; }

        public ObservableCollection<string> Operators { get; set; }

        public ObservableCollection<string> OperatorsLogical { get; set; }
        private KeyValuePair<SqlJoinType, string> selectedTableJoin;
        /// <summary>
        /// The key is copied into the join by AddNewCondition and again at the end of OKCommand.
        /// </summary>
        public KeyValuePair<SqlJoinType, string> SelectedTableJoin
        {
            get { return selectedTableJoin; }
            set
            {
                selectedTableJoin = value;
                OnPropertyChanged("SelectedTableJoin");
            }
        }


        /// <summary>
        /// Setting Table1 or Table2 does not rebuild the rows' column lists or raise change
        /// notification.
        /// </summary>
        public SqlTable Table1
        {
            get
            {
                return table1;
            }
            set
            {
                table1 = value;
            }
        }

        public SqlTable Table2
        {
            get
            {
                return table2;
            }
            set
            {
                table2 = value;
            }
        }
        private DelegateCommand<SqlColumnsRow> _removeRowCommand = null;
        /// <summary>
        /// Command to remove the selected condition row
        /// </summary>
        public DelegateCommand<SqlColumnsRow> RemoveRowCommand
        {
            get
            {
                if (_removeRowCommand == null)
                    _removeRowCommand = new DelegateCommand<SqlColumnsRow>(
                        OnRemoveRowCommand);
                return _removeRowCommand;
            }
        }
        List<SqlColumnsRow> removedRows = new List<SqlColumnsRow>();
        /// <summary>
        /// Removal is only recorded here; the model changes in OKCommand. If the rows that have
        /// both columns selected are as many as the standard rows, every remaining row is also
        /// marked removed and the list resets to one empty row. Example: two complete standard rows
        /// plus the empty row gives 2 == 2, so all are cleared. An empty list gives 0 == 0 and also
        /// resets.
        /// </summary>
        private void OnRemoveRowCommand(SqlColumnsRow table)
        {
            removedRows.Add(table);
            ColumnRows.Remove(table);
            if (ColumnRows.Count(x=>x.Table2SelectedColumn!=null&&x.Table1SelectedColumn!=null)==ColumnRows.Count(x=>x.IsStandardQual))
            {
                foreach (var columnRow in ColumnRows)
                {
                    removedRows.Add(columnRow);
                }
                ColumnRows.Clear();
                AddEmptyRow();
            }
        }

        /// <summary>
        /// The new row carries parentJoin, which is still null while a new join has not been
        /// created.
        /// </summary>
        private void AddEmptyRow()
        {
            SqlColumnsRow emptyrow = new SqlColumnsRow();
            emptyrow.IsLast = true;
            emptyrow.Table1Columns = new ObservableCollection<SqlColumn>(GenerateRows(table1.ChildItems));
            emptyrow.Table2Columns = new ObservableCollection<SqlColumn>(GenerateRows(table2.ChildItems));
            emptyrow.ShowLogicalOperatorSelection = false;
            emptyrow.ParentJoin = parentJoin;
            ColumnRows.Add(emptyrow);
        }

        /// <summary>
        /// A row is appended only when the last row has both columns chosen, so incomplete rows
        /// cannot pile up.
        /// </summary>
        public void AddColumnsRow()
        {
            if (ColumnRows.Count > 0)
                if (ColumnRows.Last().Table1SelectedColumn != null && ColumnRows.Last().Table2SelectedColumn != null)
                {
                    // All rows leave the last position and show the AND selector, then the row
                    // that was last hides it again, as does the new row.
                    foreach (var columnRow in ColumnRows)
                    {
                        columnRow.IsLast = false;
                        columnRow.ShowLogicalOperatorSelection = true;
                    }

                    SqlColumnsRow emptyrow = new SqlColumnsRow();
                    emptyrow.IsLast = true;
                    emptyrow.Table1Columns = new ObservableCollection<SqlColumn>(GenerateRows(table1.ChildItems));
                    emptyrow.Table2Columns = new ObservableCollection<SqlColumn>(GenerateRows(table2.ChildItems));

                    emptyrow.ParentJoin = parentJoin;
                    if (ColumnRows.Count > 0)
                        ColumnRows.Last().ShowLogicalOperatorSelection = false;
                    emptyrow.ShowLogicalOperatorSelection = false;
                    ColumnRows.Add(emptyrow);
                }
        }
        /// <summary>
        /// Returns early when exactly two standard rows exist. Otherwise the CompanyID and
        /// DataSourceID rows are appended after the trailing empty row.
        /// </summary>
        public void AddStandardConditions()
        {
            if (ColumnRows.Count(x=>x.IsStandardQual)==2)
            {
                return;
            }
            SqlColumnsRow emptyrow = GetStdConditionRow("CompanyID");
            ColumnRows.Add(emptyrow);
            emptyrow = GetStdConditionRow("DataSourceID");
            ColumnRows.Add(emptyrow);
        }

        /// <summary>
        /// The column is preselected by exact name on each side; if a table lacks the column that
        /// side stays null, and OKCommand skips the row.
        /// </summary>
        private SqlColumnsRow GetStdConditionRow(string standardColumnString)
        {
            SqlColumnsRow emptyrow;
            emptyrow = new SqlColumnsRow();
            emptyrow.IsLast = true;
            emptyrow.Table1Columns =
                new ObservableCollection<SqlColumn>(GenerateRows(table1.ChildItems));
            emptyrow.Table2Columns =
                new ObservableCollection<SqlColumn>(GenerateRows(table2.ChildItems));
            emptyrow.ParentJoin = parentJoin;
            emptyrow.Table1SelectedColumn =
                emptyrow.Table1Columns.FirstOrDefault(x => x.Name.Equals(standardColumnString));
            emptyrow.Table2SelectedColumn =
                emptyrow.Table2Columns.FirstOrDefault(x => x.Name.Equals(standardColumnString));
            return emptyrow;
        }

        /// <summary>
        /// Copies only each child's Name into new SqlColumn objects, so every call yields fresh
        /// instances and rows never share column objects.
        /// </summary>
        private IEnumerable<SqlColumn> GenerateRows(IEnumerable<SqlObject> columns)
        {
            List<SqlColumn> result = new List<SqlColumn>();
            foreach (var tableColumn in columns)
            {
                SqlColumn newcol = new SqlColumn()
                {
                    Name = tableColumn.Name
                };
                result.Add(newcol);
            }
            return result;
        }

        private void FillTableJoins()
        {
            TableJoins = new Dictionary<SqlJoinType, string>();
            TableJoins.Add(SqlJoinType.LeftOuter, "Left outer join");
            TableJoins.Add(SqlJoinType.RightOuter, "Right outer join");
            TableJoins.Add(SqlJoinType.Inner, "Inner Join");
            OnPropertyChanged("TableJoins");
        }
        /// <summary>
        /// When the parser table has no OwnerJoin, it is attached to the first JoinTables entry of
        /// the main view's subquery, marked as a table join; the result is always true.
        /// </summary>
        private bool AddNewJoin(SqlTable mtable)
        {
            if ((mtable.ActualStatement as TLzTable).OwnerJoin == null)
            {
                var firstJoin = (customDimension.MainView.SubQuery.ActualStatement as TSelectSqlStatement).JoinTables[0];
                firstJoin.JoinTableType = TJoinTableType.jttTABLE;
                (mtable.ActualStatement as TLzTable).OwnerJoin = firstJoin;
            }

            return true;
        }

        /// <summary>
        /// Builds a condition named "alias1.col op alias2.col", for example "a.CompanyID =
        /// b.CompanyID", with matching column operands, and adds it to the join. It also resets the
        /// join's type, item table and parent each time. A null join adds nothing. Callers must
        /// pass a row with both columns chosen.
        /// </summary>
        private bool AddNewCondition(SqlJoin join, SqlColumnsRow cr)
        {
            if (join!=null)
            {

                join.JoinType = SelectedTableJoin.Key;
                SqlCondition newCond = new SqlCondition();
                newCond.Name = table1.TableAlias + "." + cr.Table1SelectedColumn.Name + " " + cr.SelectedOperator + " " + table2.TableAlias + "." + cr.Table2SelectedColumn.Name;
                newCond.operatorLeft = new SqlColumn(table1.TableAlias + "." + cr.Table1SelectedColumn.Name, table1, table1.TableAlias, cr.Table1SelectedColumn.Name);
                newCond.operatorRight = new SqlColumn(table2.TableAlias + "." + cr.Table2SelectedColumn.Name, table2, table2.TableAlias, cr.Table2SelectedColumn.Name);
                join.JoinItemTable = table1;
                join.ParentObject = table2;
                newCond.oper = new SqlObject(cr.SelectedOperator);
                join.AddJoinQual(newCond);
            }
            return true;
        }

        /// <summary>
        /// Searches for the condition by name in either operand order, so "b.x = a.y" also matches
        /// a row reading a.y = b.x; only the first match is removed.
        /// </summary>
        private bool RemoveCondition(SqlJoin join, SqlColumnsRow cr)
        {
            if (join != null && cr.Table1SelectedColumn != null && cr.Table2SelectedColumn != null)
            {
                var conditionToRemove = join.JoinQual.FirstOrDefault(x => x.Name == table1.TableAlias + "." + cr.Table1SelectedColumn.Name + " " + cr.SelectedOperator + " " + table2.TableAlias + "." + cr.Table2SelectedColumn.Name||
                    x.Name == table2.TableAlias + "." + cr.Table2SelectedColumn.Name + " " + cr.SelectedOperator + " " + table1.TableAlias + "." + cr.Table1SelectedColumn.Name);
                if (conditionToRemove!=null)
                    join.RemoveJoinQual(conditionToRemove);

            }
            return true;
        }
        /// <summary>
        /// Applies all collected edits to the model; the dialog's rows are not changed here.
        /// </summary>
        internal void OKCommand()
        {

            // The first table of table2's select statement receives the new join.
            var parent = (table2.ParentObject as SqlSelectStatement).Tables[0];

            // A first table with no join items gets a parser-level OwnerJoin first.
            if (parent.JoinItems.Count == 0)
            {
                AddNewJoin(parent);
            }

            // A join is created only when the first row is complete. Otherwise parentJoin stays
            // null, and the conditions written below for a new join are dropped.
            if (isCreatingNewJoin && ColumnRows.Count > 0 && ColumnRows[0].Table1SelectedColumn != null && ColumnRows[0].Table2SelectedColumn != null)
            {
                TLzJoinItem newjoin = new TLzJoinItem(null);
                newjoin.JoinItemTableType = TJoinTableType.jttTABLE;
                // A key outside these three leaves the parser join type unset.
                if (SelectedTableJoin.Key == SqlJoinType.Inner)
                {
                    newjoin.JoinType = TSelectJoinType.jtInner;
                }
                else if (SelectedTableJoin.Key == SqlJoinType.LeftOuter)
                {
                    newjoin.JoinType = TSelectJoinType.jtLeftOuter;
                }
                else if (SelectedTableJoin.Key == SqlJoinType.RightOuter)
                {
                    newjoin.JoinType = TSelectJoinType.jtRightOuter;
                }

                newjoin.JoinItemTable = (Table1.ActualStatement as TLzTable);
                // The join starts with no qual; conditions are added later through AddJoinQual.
                newjoin.JoinQual = null;
                newjoin.JoinQualType = TSelectJoinQual.jqUnknown;
                SqlJoin newJoin = new SqlJoin(newjoin, null);

                // Table1's children are re-parented to Table1 and copied into the new join's
                // children.
                foreach (var child in Table1.ChildItems)
                {
                    child.ParentObject = Table1;
                    newJoin.ChildItems.Add(child);
                }
                    parentJoin = newJoin;

                if (Table1.ParentObject==null)
                    Table1.ParentObject=parent.ParentObject;
                // The join is registered on the first table and also on Table2 when that is a
                // different table.
                parent.AddJoinItem(newJoin);
                if (Table2 != parent)
                {
                    Table2.AddJoinItem(newJoin);

                }

            }
            // Removals run before additions, so a condition that was removed and then re-added
            // with the same name is not deleted again by the name search in RemoveCondition.
            foreach (var removedRow in removedRows)
            {
                // When creating, the removed rows belong to the join created above, if any; in
                // edit mode each row carries its own ParentJoin, and a loaded row removes the
                // condition it was read from.
                if (isCreatingNewJoin)
                    RemoveCondition(parentJoin, removedRow);
                else if (originalConditions.ContainsKey(removedRow))
                    removedRow.ParentJoin.RemoveJoinQual(originalConditions[removedRow]);
                else
                    RemoveCondition(removedRow.ParentJoin, removedRow);
            }
            // Loaded rows still present are rewritten only when complete and changed. For example,
            // snapshot "ID = ID" and operator changed to "<" gives "ID < ID", so the original
            // condition is replaced.
            foreach (var columnsRow in ColumnRows.Intersect(originalRows))
            {
                if (columnsRow.Table1SelectedColumn == null || columnsRow.Table2SelectedColumn == null || GetRowText(columnsRow) == originalTexts[columnsRow])
                    continue;
                columnsRow.ParentJoin.RemoveJoinQual(originalConditions[columnsRow]);
                AddNewCondition(columnsRow.ParentJoin, columnsRow);
            }
            // Rows loaded from the existing join are skipped so their conditions are not added a
            // second time; only rows created on this screen are written here.
            foreach (var columnsRow in ColumnRows.Except(originalRows))
            {
                if (columnsRow.Table1SelectedColumn == null || columnsRow.Table2SelectedColumn == null)
                {
                    continue;
                }
                if (isCreatingNewJoin)
                    AddNewCondition(parentJoin, columnsRow);
                else
                    AddNewCondition(columnsRow.ParentJoin, columnsRow);
            }
            // Runs after the conditions so the join type is set even when no condition was added,
            // such as an edit that only changes the type.
            if (parentJoin != null)
                parentJoin.JoinType = SelectedTableJoin.Key;
            // Requests the main view's rebuilt script once all changes are in the model.
            var script = customDimension.GetViewRebuiltScript(customDimension.mainView);

        }
        /// <summary>
        /// Stays true unless the constructor loads at least one condition.
        /// </summary>
        bool isCreatingNewJoin = true;
        /// <summary>
        /// The three collections below are keyed by the row objects loaded in the constructor.
        /// </summary>
        List<SqlColumnsRow> originalRows = new List<SqlColumnsRow>();
        Dictionary<SqlColumnsRow, SqlCondition> originalConditions = new Dictionary<SqlColumnsRow, SqlCondition>();
        Dictionary<SqlColumnsRow, string> originalTexts = new Dictionary<SqlColumnsRow, string>();

        /// <summary>
        /// Bare column names with the operator, for example "CompanyID = CompanyID"; a missing
        /// column contributes an empty string, giving " = CompanyID". Aliases are left out, so the
        /// text is only compared against the same row's snapshot.
        /// </summary>
        private static string GetRowText(SqlColumnsRow row)
        {
            return (row.Table1SelectedColumn == null ? "" : row.Table1SelectedColumn.Name) + " " + row.SelectedOperator + " " + (row.Table2SelectedColumn == null ? "" : row.Table2SelectedColumn.Name);
        }

    }
}
