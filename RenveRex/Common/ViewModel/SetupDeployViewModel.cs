/*
 * Keeps the data warehouse's schemas and tables in the deploy configuration's DWH lists, where one
 * IsSelected flag per entry splits each list into those dropped and those kept. The refresh
 * command reads both lists again through a warehouse connector and carries the kept flags over by
 * schema and name. The add, remove and reset commands only flip flags, then call ChangeSaveState
 * and Refresh. The four list properties are rebuilt from the flags on every read, and the two
 * filter texts narrow only the table lists.
 */
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.General.Instance;
using RenveRex.Model.General.SetupDeploy;
using RenveRex.Model.Interface;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// Which schemas and tables of the data warehouse a redeployment keeps: the ones read from the
    /// warehouse are moved between the lists of those dropped and those kept.
    /// </summary>
    [ViewExport(typeof(SetupDeployViewModel))]
    public class SetupDeployViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Table type passed to both warehouse reads in the refresh.
        /// </summary>
        private const string BaseTable = "BASE TABLE";
        /// <summary>
        /// Both filters start empty, so Matches lets every table through until text is typed.
        /// </summary>
        private string tableFilter = string.Empty;
        private string tableFilterKeep = string.Empty;

        [Import("AppInstance")]
        private AppInstance App { get; set; }

        [Import]
        private IConnector Connector { get; set; }

        public SetupDeployViewModel()
        {
            TabCaption = "Manage Data Warehouse";
        }

        /// <summary>
        /// Read through App.Instance each time, so lists replaced by a refresh are seen at once.
        /// </summary>
        private DWHConfig DWH => App.Instance.DeployConfiguration.DWH;

        #region Properties
        /// <summary>
        /// Each getter builds a new list; moving an entry between a pair of lists is only a change
        /// of its IsSelected flag.
        /// </summary>
        public IEnumerable<DBDWHSchemaTables> Schemas => DWH.DBSchemas.Where(x => !x.IsSelected).ToList();
        public IEnumerable<DBDWHSchemaTables> KeepSchemas => DWH.DBSchemas.Where(x => x.IsSelected).ToList();
        public IEnumerable<DBDWHSchemaTables> Tables => DWH.DBTables.Where(x => !x.IsSelected && Matches(x, TableFilter)).ToList();
        public IEnumerable<DBDWHSchemaTables> KeepTables => DWH.DBTables.Where(x => x.IsSelected && Matches(x, TableFilterKeep)).ToList();

        public DBDWHSchemaTables SelectedSchema { get; set; }
        public DBDWHSchemaTables SelectedKeepSchema { get; set; }
        public DBDWHSchemaTables SelectedTable { get; set; }
        public DBDWHSchemaTables SelectedKeepTable { get; set; }

        public string TableFilter
        {
            get => tableFilter;
            set
            {
                tableFilter = value;
                // Only the list it narrows is announced, since that list is recomputed on read.
                OnPropertyChanged(nameof(Tables));
            }
        }

        public string TableFilterKeep
        {
            get => tableFilterKeep;
            set
            {
                tableFilterKeep = value;
                OnPropertyChanged(nameof(KeepTables));
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is built on its first read and reused after that.
        /// </summary>
        DelegateCommand _addSchemaCommand = null;
        public DelegateCommand AddSchemaCommand
        {
            get
            {
                if (_addSchemaCommand == null)
                    _addSchemaCommand = new DelegateCommand(() => SetKeep(SelectedSchema, true));
                return _addSchemaCommand;
            }
        }

        DelegateCommand _removeSchemaCommand = null;
        public DelegateCommand RemoveSchemaCommand
        {
            get
            {
                if (_removeSchemaCommand == null)
                    _removeSchemaCommand = new DelegateCommand(() => SetKeep(SelectedKeepSchema, false));
                return _removeSchemaCommand;
            }
        }

        DelegateCommand _addTableCommand = null;
        public DelegateCommand AddTableCommand
        {
            get
            {
                if (_addTableCommand == null)
                    _addTableCommand = new DelegateCommand(() => SetKeep(SelectedTable, true));
                return _addTableCommand;
            }
        }

        DelegateCommand _removeTableCommand = null;
        public DelegateCommand RemoveTableCommand
        {
            get
            {
                if (_removeTableCommand == null)
                    _removeTableCommand = new DelegateCommand(() => SetKeep(SelectedKeepTable, false));
                return _removeTableCommand;
            }
        }

        DelegateCommand _refreshSchemaTablesCommand = null;
        public DelegateCommand RefreshSchemaTablesCommand
        {
            get
            {
                if (_refreshSchemaTablesCommand == null)
                    _refreshSchemaTablesCommand = new DelegateCommand(OnRefreshSchemaTablesCommand);
                return _refreshSchemaTablesCommand;
            }
        }

        DelegateCommand _resetSchemaTablesCommand = null;
        public DelegateCommand ResetSchemaTablesCommand
        {
            get
            {
                if (_resetSchemaTablesCommand == null)
                    _resetSchemaTablesCommand = new DelegateCommand(OnResetSchemaTablesCommand);
                return _resetSchemaTablesCommand;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads the schemas and tables of the data warehouse; those kept before stay kept, and
        /// those no longer in the warehouse are dropped from the lists.
        /// </summary>
        public void OnRefreshSchemaTablesCommand()
        {
            // The connector is disposed once both lists are read, before Refresh runs.
            using (IDataWarehouseConnector dwc = Connector.GetDataWarehouseConnector(App.Instance.WarehouseDataSource))
            {
                dwc.OpenConnection(true, false);
                // ToList builds the list before the assignment, so IsKept still sees the previous
                // list. A schema entry uses its name as both schema and name, so "Sales" kept
                // before and read back as "SALES" stays kept.
                DWH.DBSchemas = dwc.GetSchemasDWH(BaseTable)
                    .Select(x => new DBDWHSchemaTables(x, x, IsKept(DWH.DBSchemas, x, x))).ToList();
                // Each table row reads "schema;table": the first part is the schema, the second
                // the table name.
                DWH.DBTables = dwc.GetSchemaTableDWH(string.Empty, BaseTable)
                    .Select(x => x.Split(';'))
                    .Select(x => new DBDWHSchemaTables(x[0], x[1], IsKept(DWH.DBTables, x[0], x[1]))).ToList();
            }
            Refresh();
        }

        /// <summary>
        /// Nothing is kept; the deployment adds back the tables it always keeps.
        /// </summary>
        private void OnResetSchemaTablesCommand()
        {
            // Every schema and table is dropped in one pass over both lists.
            foreach (DBDWHSchemaTables item in DWH.DBSchemas.Concat(DWH.DBTables))
                item.IsSelected = false;
            ChangeSaveState();
            Refresh();
        }

        private void SetKeep(DBDWHSchemaTables item, bool keep)
        {
            // With nothing selected in the list, the command does nothing.
            if (item == null)
                return;

            item.IsSelected = keep;
            ChangeSaveState();
            Refresh();
        }

        private static bool IsKept(List<DBDWHSchemaTables> list, string schema, string name)
        {
            // Only kept entries count, so an old entry that was dropped gives no kept flag.
            return list.Any(x => x.IsSelected && IsSame(x, schema, name));
        }

        private static bool IsSame(DBDWHSchemaTables item, string schema, string name)
        {
            // Both parts must match, ignoring case.
            return string.Equals(item.Schema, schema, StringComparison.OrdinalIgnoreCase) && string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase);
        }

        private static bool Matches(DBDWHSchemaTables item, string filter)
        {
            // An empty or null filter shows every table. Otherwise the filter may be any part of
            // "schema.name", ignoring case: "dbo.fa" matches dbo.FactSales.
            return string.IsNullOrEmpty(filter) || (item.Schema + "." + item.Name).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
        #endregion
    }
}
