/*
 * Lists the tables of every CRM data source of the current instance and the fields of the chosen
 * table, each narrowed by its own case-insensitive filter text. Setting a filter or the selected
 * table raises a change notice for the list derived from it. That list's getter rebuilds it from
 * scratch on each read.
 */
using RenveRex.Data;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// The tables of the instance's CRM data sources and the columns of the selected one; the
    /// ticked ones are those deployed and processed.
    /// </summary>
    [ViewExport(typeof(CRMTableColumnsViewViewModel))]
    public class CRMTableColumnsViewViewModel : WorkspaceViewModel
    {
        private CRMTables selectedTable;
        private string tablesFilterText = string.Empty;
        private string columnsFilterText = string.Empty;

        [Import("AppInstance")]
        private AppInstance App { get; set; }

        public CRMTableColumnsViewViewModel()
        {
            TabCaption = "CRM Tables and Columns";
        }

        public IEnumerable<CRMTables> Tables
        {
            get
            {
                // Returns null while no app or instance is present; otherwise all data sources'
                // tables as one flat list.
                return App?.Instance?.CRMDataSources.SelectMany(x => x.Tables).Where(x => Matches(x.TableName, TablesFilterText)).ToList();
            }
        }

        public CRMTables SelectedTable
        {
            get { return selectedTable; }
            set
            {
                selectedTable = value;
                OnPropertyChanged(nameof(SelectedTable));
                // Columns is computed from the selected table, so its notice is raised here too.
                OnPropertyChanged(nameof(Columns));
            }
        }

        public IEnumerable<CRMFields> Columns
        {
            get { return SelectedTable?.Fields?.Where(x => Matches(x.FieldName, ColumnsFilterText)).ToList(); }
        }

        public string TablesFilterText
        {
            get { return tablesFilterText; }
            set
            {
                tablesFilterText = value;
                OnPropertyChanged(nameof(Tables));
            }
        }

        public string ColumnsFilterText
        {
            get { return columnsFilterText; }
            set
            {
                columnsFilterText = value;
                OnPropertyChanged(nameof(Columns));
            }
        }

        private static bool Matches(string value, string filter)
        {
            // An empty filter keeps everything, and a null name counts as empty; for example,
            // filter "cust" matches "CustTable" but not "Ledger".
            return string.IsNullOrEmpty(filter) || (value ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
