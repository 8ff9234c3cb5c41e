/*
 * Backs the wizard step that lays the query's tables out as a grid, with each top-level select
 * table as a column and each of its joined tables as a row, and shows for each row and column pair
 * whether a join links them. On selection, LoadData reads the main view's select statement into
 * the tables list of grid items, fills TablesRows and TablesColumns from the item positions, gives
 * aliases to tables that lack one, and builds the cell relations that Relations exposes. The add
 * and remove commands change the grid items and the row and column lists, and for rows also the
 * parsed select statement and the custom dimension's used tables, then rebuild Relations and both
 * menus. Clicking a cell opens a modal setup window for its two tables, and closing that window
 * rebuilds the grid. Refresh("Init") must create the row and column lists before OnSelected runs,
 * and Reset sets them back to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Data;
using RenveRex.Model;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Model.SqlObjects;
using RenveRex.Utility;
using RenveRex.Model.General.SqlObjects;
using RenveRex.Common.HelpClasses;
using RenveRex.Common.View.DevelopmentWizard;

namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
    /// <summary>
    /// Defines the <see cref="RelationsStepViewModel" />
    /// </summary>
    [ViewExport(typeof(RelationsStepViewModel))]
    public class RelationsStepViewModel : DevelopmentWizardViewModelBase, IDevelopmentWizardViewModel, IWizardViewModel, IViewModel
    {
        #region Private Members

        /// <summary>
        /// Defines the relations
        /// </summary>
        private CollectionViewSource relations = new CollectionViewSource();

        /// <summary>
        /// Defines the tables
        /// </summary>
        private ObservableCollection<SqlTableGriditem> tables;

        /// <summary>
        /// Defines the tablesRows
        /// </summary>
        private ObservableCollection<SqlTable> tablesRows;

        /// <summary>
        /// Defines the tablesColumns
        /// </summary>
        private ObservableCollection<SqlTable> tablesColumns;

        /// <summary>
        /// Defines the columnNodes
        /// </summary>
        private ObservableCollection<SqlTable> columnNodes = null;

        /// <summary>
        /// Defines the rowNodes
        /// </summary>
        private ObservableCollection<SqlTable> rowNodes = null;

        /// <summary>
        /// Defines the _openColumnSetupCommand
        /// </summary>
        private DelegateCommand<SqlRelation> _openColumnSetupCommand = null;

        /// <summary>
        /// Defines the _addRowCommand
        /// </summary>
        private DelegateCommand<SqlTable> _addRowCommand = null;

        /// <summary>
        /// Defines the _removeRowCommand
        /// </summary>
        private DelegateCommand<SqlTable> _removeRowCommand = null;

        /// <summary>
        /// Defines the _addColumnCommand
        /// </summary>
        private DelegateCommand<SqlTable> _addColumnCommand = null;

        /// <summary>
        /// Defines the _removeColumnCommand
        /// </summary>
        private DelegateCommand<SqlTable> _removeColumnCommand = null;

        /// <summary>
        /// Defines the _tableRelationClickedCommand
        /// </summary>
        private DelegateCommand<SqlRelation> _tableRelationClickedCommand = null;

        /// <summary>
        /// Defines the _relationClickedCommand
        /// </summary>
        private DelegateCommand<SqlRelation> _relationClickedCommand = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Relations
        /// </summary>
        public CollectionViewSource Relations
        {
            // Holds the cells in row-major order, one SqlRelation per name pair of TablesRows and
            // TablesColumns, built by BuildMetricsView. Source is replaced, not edited, on every
            // change.
            get { return relations; }
        }

        /// <summary>
        /// Gets the TablesRows
        /// </summary>
        public ObservableCollection<SqlTable> TablesRows
        {
            get { return tablesRows; }
        }

        /// <summary>
        /// Gets the TablesColumns
        /// </summary>
        public ObservableCollection<SqlTable> TablesColumns
        {
            get { return tablesColumns; }
        }

        /// <summary>
        /// Gets the TablesAddColumns
        /// </summary>
        public ObservableCollection<SqlTable> TablesAddColumns
        {
            // Builds a new collection on each read, holding every grid table not already in
            // TablesColumns. It is null until LoadData has filled tables, and because a fresh
            // instance comes back each time, views only see updates after a change notification is
            // raised.
            get { return tables != null ? new ObservableCollection<SqlTable>(tables.Select(x => x.Table).Except(tablesColumns)) : null; }
        }

        /// <summary>
        /// Gets the TablesAddRows
        /// </summary>
        public ObservableCollection<SqlTable> TablesAddRows
        {
            // Returns every grid table, whatever its position, as a new collection on each read;
            // null before the first LoadData.
            get { return tables != null ? new ObservableCollection<SqlTable>(tables.Select(x => x.Table)) : null; }
        }

        /// <summary>
        /// Gets the ColumnNodes
        /// </summary>
        public ObservableCollection<SqlTable> ColumnNodes
        {
            // Null until BuildColumnComboBoxMenu first runs with at least one row, and after
            // Reset.
            get { return columnNodes; }
        }

        /// <summary>
        /// Gets the RowNodes
        /// </summary>
        public ObservableCollection<SqlTable> RowNodes
        {
            // Replaced, never edited, by BuildRowComboBoxMenu; null before the first build and
            // after Reset.
            get { return rowNodes; }
        }

        /// <summary>
        /// Gets the OpenColumnSetupCommand
        /// </summary>
        public DelegateCommand<SqlRelation> OpenColumnSetupCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding gets the same
                // command instance; the other command properties follow the same pattern.
                if (_openColumnSetupCommand == null)
                    _openColumnSetupCommand = new DelegateCommand<SqlRelation>(OnOpenColumnSetupCommand);
                return _openColumnSetupCommand;
            }
        }

        /// <summary>
        /// Gets the AddRowCommand
        /// </summary>
        public DelegateCommand<SqlTable> AddRowCommand
        {
            get
            {
                if (_addRowCommand == null)
                    _addRowCommand = new DelegateCommand<SqlTable>(OnAddRowCommand);
                return _addRowCommand;
            }
        }

        /// <summary>
        /// Gets the RemoveRowCommand
        /// </summary>
        public DelegateCommand<SqlTable> RemoveRowCommand
        {
            get
            {
                if (_removeRowCommand == null)
                    _removeRowCommand = new DelegateCommand<SqlTable>(OnRemoveRowCommand);
                return _removeRowCommand;
            }
        }

        /// <summary>
        /// Gets the AddColumnCommand
        /// </summary>
        public DelegateCommand<SqlTable> AddColumnCommand
        {
            get
            {
                if (_addColumnCommand == null)
                    _addColumnCommand = new DelegateCommand<SqlTable>(OnAddColumnCommand);
                return _addColumnCommand;
            }
        }

        /// <summary>
        /// Gets the RemoveColumnCommand
        /// </summary>
        public DelegateCommand<SqlTable> RemoveColumnCommand
        {
            get
            {
                if (_removeColumnCommand == null)
                    _removeColumnCommand = new DelegateCommand<SqlTable>(OnRemoveColumnCommand);
                return _removeColumnCommand;
            }
        }

        /// <summary>
        /// Gets the TableRelationClickedCommand
        /// </summary>
        public DelegateCommand<SqlRelation> TableRelationClickedCommand
        {
            get
            {
                if (_tableRelationClickedCommand == null)
                    _tableRelationClickedCommand = new DelegateCommand<SqlRelation>(OnTableRelationClickedCommand);
                return _tableRelationClickedCommand;
            }
        }

        /// <summary>
        /// Gets the RelationClickedCommand
        /// </summary>
        public DelegateCommand<SqlRelation> RelationClickedCommand
        {
            get
            {
                if (_relationClickedCommand == null)
                    _relationClickedCommand = new DelegateCommand<SqlRelation>(OnRelationClickedCommand);
                return _relationClickedCommand;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The OnOpenColumnSetupCommand
        /// </summary>
        /// <param name="relation">The relation <see cref="SqlRelation"/></param>
        private void OnOpenColumnSetupCommand(SqlRelation relation)
        {
            // Table1 is the row table and Table2 the column table of the cell, as BuildMetricsView
            // builds them. Both are looked up among the grid items by name, prefix and alias
            // together, so two uses of one table under different aliases stay apart.
            var t1 = tables.FirstOrDefault(x => x.Table.Name.Equals(relation.Table1.Name) && x.Table.TablePrefix == relation.Table1.TablePrefix && x.Table.TableAlias == relation.Table1.TableAlias);
            var t2 = tables.FirstOrDefault(x => x.Table.Name.Equals(relation.Table2.Name) && x.Table.TablePrefix == relation.Table2.TablePrefix && x.Table.TableAlias == relation.Table2.TableAlias);

            var hasRelation = false;

            // The setup window opens only when the column table belongs to a select statement that
            // has tables, and is either that statement's first table or a join item of it; any
            // other table gets the error message instead.
            if (t2.Table.ParentObject != null && t2.Table.ParentObject is SqlSelectStatement && (t2.Table.ParentObject as SqlSelectStatement).Tables.Count > 0)
            {
                var tjoins = (t2.Table.ParentObject as SqlSelectStatement).Tables[0];

                if (tjoins == t2.Table)
                    hasRelation = true;
                else
                {
                    foreach (var join in tjoins.JoinItems)
                        if (join.JoinItemTable == t2.Table)
                        {
                            hasRelation = true;
                            break;
                        }
                }
            }

            if (hasRelation)
            {
                var setupWindow = new TablesColumnsSetupWindow(t1.Table, t2.Table, DevelopmentModule.CustomDimension);
                // Closed is hooked before ShowDialog, which blocks until the window closes, so
                // window_Closed rebuilds the grid as soon as the user is done.
                setupWindow.Closed += window_Closed;
                setupWindow.ShowDialog();
            }
            else
                WindowMessage.ShowError(t2.Table.Name + " has no relation to main table or main table does not exists! First connect it with main table!", false, System.Windows.MessageBoxButton.OK);
        }
        /// <summary>
        /// The window_Closed
        /// </summary>
        /// <param name="sender">The sender <see cref="object"/></param>
        /// <param name="e">The e <see cref="EventArgs"/></param>
        void window_Closed(object sender, EventArgs e)
        {
            // The setup window may have changed joins, so the cells are rebuilt from scratch
            // rather than just refreshed. The add lists are new collections on each read and need
            // their own notifications.
            Relations.Source = BuildMetricsView();
            Relations.View.Refresh();

            OnPropertyChanged("TablesRows");
            OnPropertyChanged("TablesColumns");
            OnPropertyChanged("TablesAddRows");
            OnPropertyChanged("TablesAddColumns");
        }
        /// <summary>
        /// The OnAddRowCommand
        /// </summary>
        /// <param name="v">The v <see cref="SqlTable"/></param>
        private void OnAddRowCommand(SqlTable v)
        {
            // Works on a clone of the menu's table; the clone, not v, is what enters the grid
            // items, the query and TablesRows.
            var newTable = v.Clone();

            // search if contains alias if not create new alias

            if (String.IsNullOrEmpty(newTable.TableAlias))
            {
                // Only an empty or null alias is replaced; an existing alias is kept as it is.
                GenerateAlias(newTable);
            }

            // Runs after the alias step so the refresh sees the final alias.
            newTable.RefreshFieldPrefixes();

            tables.Add(new SqlTableGriditem(newTable, SqlTableGridPosition.Row));
            // The clone is registered with the custom dimension through UseTable, and its parsed
            // table is appended to the main view's select statement. The row menu, rebuilt below,
            // lists only tables outside UsedTables.
            DevelopmentModule.CustomDimension.UseTable(DevelopmentModule.CustomDimension.SqlTable(newTable));

            (DevelopmentModule.CustomDimension.MainView.SubQuery.ActualStatement as gudusoft.gsqlparser.TSelectSqlStatement).Tables.Add(newTable.ActualStatement as gudusoft.gsqlparser.TLzTable);

            TablesRows.Add(newTable);
            // Rebuilt after the row list changes, because TranslateToRelationsView walks
            // TablesRows to lay out the cells.
            Relations.Source = BuildMetricsView();
            Relations.View.Refresh();

            OnPropertyChanged("TablesRows");
            OnPropertyChanged("TablesAddRows");

            // Both menus depend on rows: the row menu on the used tables, the column menu on
            // TablesRows.
            BuildRowComboBoxMenu();
            BuildColumnComboBoxMenu();
        }
        /// <summary>
        /// The OnRemoveRowCommand
        /// </summary>
        /// <param name="v">The v <see cref="SqlTable"/></param>
        private void OnRemoveRowCommand(SqlTable v)
        {
            // A table that is only a row also leaves the grid items, and a statement table that
            // OnAddRowCommand created leaves the query and its used-table registration, so the row
            // menu offers it again. A table that is also a column keeps them.
            var item = tables.FirstOrDefault(x => x.Table == v);
            // Reference equality with v picks the grid item, and its position decides whether the
            // table leaves the query or only the row list.
            if (item.GridPosition == SqlTableGridPosition.Row)
            {
                tables.Remove(item);
                var statementTables = (DevelopmentModule.CustomDimension.MainView.SubQuery.ActualStatement as gudusoft.gsqlparser.TSelectSqlStatement).Tables;
                // Walks the statement's tables backwards so that removing index i leaves the
                // indices still to be visited unchanged; every entry that is the same parsed table
                // is removed.
                for (var i = statementTables.Count() - 1; i >= 0; i--)
                    if (statementTables[i] == v.ActualStatement)
                    {
                        statementTables.Remove(i);
                        DevelopmentModule.CustomDimension.SqlTable(v).Used = false;
                    }
            }
            // Runs in both cases, so a ColumnRow table drops out of the rows but keeps its grid
            // item and stays a column.
            TablesRows.Remove(v);
            Relations.Source = BuildMetricsView();
            Relations.View.Refresh();

            OnPropertyChanged("TablesRows");
            OnPropertyChanged("TablesAddRows");

            BuildRowComboBoxMenu();
            BuildColumnComboBoxMenu();
        }
        /// <summary>
        /// The OnAddColumnCommand
        /// </summary>
        /// <param name="v">The v <see cref="SqlTable"/></param>
        private void OnAddColumnCommand(SqlTable v)
        {
            // Column menu entries come from TablesRows, so the table is already a row. Marking it
            // ColumnRow makes it count on both axes in BuildMetricsView.
            tables.FirstOrDefault(x => x.Table == v).GridPosition = SqlTableGridPosition.ColumnRow;

            TablesColumns.Add(v);
            Relations.Source = BuildMetricsView();
            Relations.View.Refresh();

            OnPropertyChanged("TablesColumns");
            OnPropertyChanged("TablesAddColumns");

            // Only the column menu depends on TablesColumns, so the row menu is left as it is.
            BuildColumnComboBoxMenu();
        }
        /// <summary>
        /// The OnRemoveColumnCommand
        /// </summary>
        /// <param name="v">The v <see cref="SqlTable"/></param>
        private void OnRemoveColumnCommand(SqlTable v)
        {
            // Only TablesColumns changes. The grid item stays ColumnRow, so BuildMetricsView still
            // makes relations for it, but TranslateToRelationsView iterates TablesColumns and
            // leaves those cells out of the grid.
            TablesColumns.Remove(v);
            Relations.Source = BuildMetricsView();
            Relations.View.Refresh();

            OnPropertyChanged("TablesColumns");
            OnPropertyChanged("TablesAddColumns");

            BuildColumnComboBoxMenu();
        }
        /// <summary>
        /// The OnRelationClickedCommand
        /// </summary>
        /// <param name="v">The v <see cref="SqlRelation"/></param>
        private void OnRelationClickedCommand(SqlRelation v)
        {
            var src = Relations.Source;

            // Unchecks the clicked cell and makes sure it has at least one child relation, adding
            // a new one for the same two tables when it has none. It then opens the setup window
            // for the first child rather than for the cell itself.
            v.IsChecked = false;

            if (v.ChildItems.Count == 0)
            {
                var r = new SqlRelation(v.Table1, v.Table2);
                v.ChildItems.Add(r);
            }

            v = v.ChildItems.FirstOrDefault();

            OnOpenColumnSetupCommand(v);
        }
        /// <summary>
        /// The OnTableRelationClickedCommand
        /// </summary>
        /// <param name="v">The v <see cref="SqlRelation"/></param>
        private void OnTableRelationClickedCommand(SqlRelation v)
        {
            // Opens the setup window for the given relation directly, with no child handling.
            OnOpenColumnSetupCommand(v);
        }

        private void GenerateAlias(SqlTable t)
        {
            var gen = new SqlAliasGenerator();

            // Passes the aliases of every other grid table, leaving t itself out, so t's own alias
            // is not counted among the existing ones.
            t.TableAlias = gen.GetAlias(tables.Select(y => y.Table).Where(x => x != t).Select(z => z.TableAlias));
        }

        private void BuildMetricsObjects()
        {
            // Replaces the list rather than clearing it, so each LoadData starts from the
            // statement as it stands now.
            tables = new ObservableCollection<SqlTableGriditem>();

            CreateTableGridItems(DevelopmentModule.CustomDimension.MainView.SubQuery);
        }

        private bool CheckCondition(SqlObject obj, SqlTable t1)
        {
            // Returns true only for a column whose non-blank field prefix equals t1's alias. For a
            // condition c.Id = r.CId with t1 aliased c, the left operand matches; any other
            // operand kind, a blank prefix or a different alias gives false.
            if (obj is SqlColumn)
            {
                var col = obj as SqlColumn;

                if (!String.IsNullOrWhiteSpace(col.FieldPrefix))
                {
                    if (t1.TableAlias == col.FieldPrefix)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool AddCondition(SqlObject obj, string objName, SqlTable table, SqlTable jsqlTable, SqlJoin join, IEnumerable<SqlTableGriditem> tmptables, bool add = true)
        {
            // Looks for a grid item that is already a Row or ColumnRow, is neither the main table
            // nor the join table by alias, and whose alias equals the column's field prefix. Such
            // a table is promoted to ColumnRow, and the condition is registered with the custom
            // dimension against it and the join table.
            if (obj is SqlColumn)
            {
                var col = obj as SqlColumn;

                if (!String.IsNullOrWhiteSpace(col.FieldPrefix))
                {
                    // Example: FROM m JOIN a ON m.X = a.X JOIN b ON a.Id = b.AId. While b is
                    // processed, a.Id has prefix a, and a is a row that is neither m nor b, so a
                    // becomes ColumnRow and the condition is registered for a and b.
                    if (tmptables.Where(x => x.Table.TableAlias != table.TableAlias).Where(y => y.Table.TableAlias != jsqlTable.TableAlias).Any(x => x.Table.TableAlias.Equals(col.FieldPrefix) && (x.GridPosition == SqlTableGridPosition.Row || x.GridPosition == SqlTableGridPosition.ColumnRow)))
                    {
                        var it = tmptables.FirstOrDefault(x => x.Table.TableAlias.Equals(col.FieldPrefix) && (x.GridPosition == SqlTableGridPosition.Row || x.GridPosition == SqlTableGridPosition.ColumnRow));

                        it.GridPosition = SqlTableGridPosition.ColumnRow;
                        DevelopmentModule.CustomDimension.AddCondition(objName, it.Table, jsqlTable, join);

                        return true;
                    }
                }
            }

            return false;
        }

        private void CreateTableGridItems(SqlStatement statment)
        {
            // Only select statements are read; any other statement leaves tables empty.
            if (statment is SqlSelectStatement)
            {
                var select = statment as SqlSelectStatement;


                var tList = new List<SqlTable>();

                tList.AddRange(select.Tables);
                // tmptables holds only this statement's items added so far, so AddCondition can
                // promote only a table that comes earlier in the join order.
                var tmptables = new ObservableCollection<SqlTableGriditem>();

                foreach (var t in tList)
                {
                    // Tables built from a subquery are skipped, and so are joined tables built
                    // from one. Each remaining top-level table becomes a Column item, and each of
                    // its joined tables a Row item.
                    if (t.SubQuery == null)
                    {
                        var griditem = new SqlTableGriditem(t, SqlTableGridPosition.Column);
                        tables.Add(griditem);
                        tmptables.Add(griditem);

                        foreach (var j in t.JoinItems)
                        {
                            var jsqlTable = j.JoinItemTable;

                            if (jsqlTable.SubQuery == null)
                            {
                                var griditemJoin = new SqlTableGriditem(jsqlTable, SqlTableGridPosition.Row);
                                tables.Add(griditemJoin);
                                tmptables.Add(griditemJoin);

                                foreach (var jj in j.JoinQual)
                                {
                                    if (jj is SqlCondition)
                                    {
                                        var condition = jj as SqlCondition;

                                        // The right operand is tried only when the left one did
                                        // not match, so one condition promotes at most one table.
                                        // Both continue branches just move on to the next
                                        // qualifier.
                                        if (AddCondition(condition.operatorLeft, condition.Name, t, jsqlTable, j, tmptables))
                                            continue;
                                        else
                                            if (AddCondition(condition.operatorRight, condition.Name, t, jsqlTable, j, tmptables))
                                            continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<SqlRelation> TranslateToRelationsView(List<SqlRelation> src)
        {
            var cellRelations = new List<SqlRelation>();

            // Cells come out row-major, following the order of TablesRows and TablesColumns, and
            // match on table name only. Grid items with the same name under different aliases
            // therefore fall into one cell. Example: rows A and B with column C give cells A-C,
            // then B-C.
            for (var y = 0; y < TablesRows.Count; y++)
            {
                for (var i = 0; i < TablesColumns.Count; i++)
                {
                    var data = src.Where(x => x.Table1.Name == TablesRows[y].Name && x.Table2.Name == TablesColumns[i].Name);

                    if (data != null)
                    {
                        // The first match becomes the cell. Every match with a join type,
                        // including the first if it has one, is attached as a child;
                        // OnRelationClickedCommand later opens the first child.
                        var sqlRelation = data.FirstOrDefault();

                        sqlRelation.ChildItems.AddRange(data.Where(x => x.JoinType != SqlJoinType.None));
                        cellRelations.Add(sqlRelation);
                    }
                }
            }

            return cellRelations;
        }

        private IEnumerable<SqlRelation> BuildMetricsView()
        {
            var result = new List<SqlRelation>();

            // Both are deferred queries over tables, re-run by each Count and ElementAt call, so
            // tables must not change while the loops run. A ColumnRow table appears on both axes,
            // so it also gets a cell against itself.
            var rowTables = tables.Where(x => x.GridPosition == SqlTableGridPosition.Row || x.GridPosition == SqlTableGridPosition.ColumnRow).Select(y => y.Table);
            var columnTables = tables.Where(x => x.GridPosition == SqlTableGridPosition.Column || x.GridPosition == SqlTableGridPosition.ColumnRow).Select(y => y.Table);

            for (var columnIndex = 0; columnIndex < columnTables.Count(); columnIndex++)
            {
                for (var y = 0; y < rowTables.Count(); y++)
                {
                    var rel = new SqlRelation(rowTables.ElementAt(y), columnTables.ElementAt(columnIndex));
                    // Only joins owned by the column table are examined: the row table must be one
                    // of its join items, found with Equals.
                    var join = columnTables.ElementAt(columnIndex).JoinItems.FirstOrDefault(x => x.JoinItemTable.Equals(rowTables.ElementAt(y)));

                    if (join != null)
                    {
                        foreach (var jj in join.JoinQual)
                        {
                            var condition = jj as SqlCondition;

                            if (condition == null)
                                continue;

                            // A qualifier counts only when one of its operands is a column
                            // prefixed with the column table's alias. The first such qualifier
                            // sets the cell's join type; without one, the relation keeps the
                            // JoinType its constructor gave it.
                            if (CheckCondition(condition.operatorLeft, columnTables.ElementAt(columnIndex)))
                            {
                                rel.JoinType = join.JoinType;
                                break;
                            }
                            else
                                if (CheckCondition(condition.operatorRight, columnTables.ElementAt(columnIndex)))
                            {
                                rel.JoinType = join.JoinType;
                                break;
                            }
                        }
                    }

                    result.Add(rel);
                }
            }

            // The column-major list is regrouped row-major by TranslateToRelationsView.
            return TranslateToRelationsView(result);
        }

        private void LoadDataRows()
        {
            foreach (var rt in tables.Where(x => x.GridPosition == SqlTableGridPosition.Row || x.GridPosition == SqlTableGridPosition.ColumnRow))
            {
                // Deduplicates by name only, so of several grid items sharing a table name, only
                // the first becomes a row.
                if (!TablesRows.Any(x => x.Name == rt.Table.Name))
                    TablesRows.Add(rt.Table);
            }
        }

        private void LoadDataColumns()
        {
            foreach (var ct in tables.Where(x => x.GridPosition == SqlTableGridPosition.Column || x.GridPosition == SqlTableGridPosition.ColumnRow))
            {
                // Uses the same name-only deduplication as the rows.
                if (!TablesColumns.Any(x => x.Name == ct.Table.Name))
                    TablesColumns.Add(ct.Table);
                    
            }
        }

        /// <summary>
        /// The BuildColumnComboBoxMenu
        /// </summary>
        public void BuildColumnComboBoxMenu()
        {
            // The local tables hides the field of the same name. Candidates are the rows other
            // than the last one in TablesRows that are not already columns. With no rows at all,
            // columnNodes keeps its previous value, though the change is still announced.
            IEnumerable<SqlTable> tables = null;

            if (TablesRows.Count > 0)
                tables = TablesRows.Where(x => x != TablesRows.Last() && !TablesColumns.Any(y => y == x));

            if (tables != null)
                columnNodes = new ObservableCollection<SqlTable>(tables);

            OnPropertyChanged("ColumnNodes");
        }

        /// <summary>
        /// The BuildRowComboBoxMenu
        /// </summary>
        public void BuildRowComboBoxMenu()
        {
            var items = new List<SqlTable>();

            // Offers each custom-dimension table that is not in UsedTables, keeping only the first
            // of any that share a prefix and a name.
            foreach (var table in DevelopmentModule.CustomDimension.SqlTables.Except(DevelopmentModule.CustomDimension.UsedTables))
            {
                if (!items.Any(x => x.TablePrefix == table.TablePrefix && table.Name == x.Name))
                {
                    items.Add(table);
                }
            }

            rowNodes = new ObservableCollection<SqlTable>(items);

            OnPropertyChanged("RowNodes");
        }

        private void LoadData()
        {
            // Order matters: grid items come first, then the rows and columns read from their
            // positions, then the menus that depend on those lists.
            BuildMetricsObjects();
            LoadDataRows();
            LoadDataColumns();

            BuildRowComboBoxMenu();
            BuildColumnComboBoxMenu();

            // Only an alias equal to the empty string is replaced, not a null one. Each new alias
            // is requested with the current aliases, including those assigned earlier in this
            // loop, and the table's statement is regenerated to carry it.
            var tablesWithoutAlias = tables.Where(t => t.Table.TableAlias == string.Empty);
            var gen = new SqlAliasGenerator();

            foreach (var t in tablesWithoutAlias)
            {
                t.Table.TableAlias = gen.GetAlias(tables.Select(x => x.Table.TableAlias));
                t.Table.RegenerateStatement();
            }

            // Built last so that the cells see the final aliases and lists.
            Relations.Source = BuildMetricsView();
            Relations.View.Refresh();

            OnPropertyChanged("TablesRows");
            OnPropertyChanged("Tables");
            OnPropertyChanged("TablesColumns");
            OnPropertyChanged("TablesAddRows");
            OnPropertyChanged("TablesAddColumns");
            OnPropertyChanged("Relations");
        }

        #endregion

        #region Public Methods

        #region IDevelopmentWizardView Members

        public string ViewName
        {
            get { return "Step 3: Connect tables"; }
        }

        public int ViewSquenceNumber
        {
            get { return 3; }
        }

        public bool? Execute()
        {
            // Finishing the step passes null to the custom dimension's UpdateDimension and always
            // reports success.
            DevelopmentModule.CustomDimension.UpdateDimension(null);

            return true;
        }

        public void OnSelected()
        {
            // Both lists must already exist, which Refresh("Init") ensures; after Reset they stay
            // null until Init runs again. They are cleared here because LoadDataRows and
            // LoadDataColumns only append.
            tablesRows.Clear();
            tablesColumns.Clear();

            LoadData();
        }

        #endregion

        /// <summary>
        /// The Refresh
        /// </summary>
        /// <param name="propertyName">The propertyName <see cref="string"/></param>
        public override void Refresh(string propertyName = "")
        {
            // Only "Init" does anything: it gives the step new, empty row and column lists. Any
            // other name is ignored.
            if (propertyName == "Init")
            {
                tablesRows = new ObservableCollection<SqlTable>();
                tablesColumns = new ObservableCollection<SqlTable>();
            }
        }

        /// <summary>
        /// The Reset
        /// </summary>
        public void Reset()
        {
            // Drops the cells, the lists and the menus. Refresh("Init") has to run before
            // OnSelected can load again.
            Relations.Source = null;

            tablesRows = null;
            tablesColumns = null;

            rowNodes = null;
            columnNodes = null;
        }


        #endregion


        #region IViewModel Members

        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            // The explicit interface event forwards add and remove to the base class event, so
            // handlers attached through IViewModel are stored there.
            add { base.ChangeSaveStateEvent += value; }
            remove { base.ChangeSaveStateEvent -= value; }
        }

        #endregion
    }
}
