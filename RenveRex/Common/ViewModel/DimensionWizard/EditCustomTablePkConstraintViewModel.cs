/*
 * Lets the user pick primary-key columns for a source framework table. Loading happens only when
 * the constructor gets an object whose exact runtime type is SourceFrameworkTable. Each
 * non-nullable column except CompanyID and DataSourceID becomes a SourceColumnPk row, pre-checked
 * when it is in the table's current primary key. Rows go through a CollectionViewSource whose view
 * can be filtered to checked rows; the view must call OnShowOnlySelectedSourceUpdated after
 * toggling the filter and ColumnUnchecked after a check change. GetCheckedColumnsString renders
 * the choice as a bracketed, comma-separated list.
 */
using RenveRex.Common.View.DimensionWizard;
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;

namespace RenveRex.Common.ViewModel.DimensionWizard
{    
    public class EditCustomTablePkColumnsViewModel : ViewModelBase<EditCustomTablePkColumnsViewModel>
    {
        private SourceFrameworkTable _selectedSourceTable = null;
        public SourceFrameworkTable SelectedSourceTable
        {
            get { return _selectedSourceTable; }
        }

        private List<SourceColumnPk> _selectedTableColumns = null;
        public List<SourceColumnPk> SelectedTableColumns
        {
            get { return _selectedTableColumns; }
        }

        private CollectionViewSource _selectedTableColumnsSource = null;
        public CollectionViewSource SelectedTableColumnsSource
        {
            get
            {
                if (_selectedTableColumnsSource == null) _selectedTableColumnsSource = new CollectionViewSource();
                return _selectedTableColumnsSource;
            }
        }

        private bool _showOnlySelectedColumns = false;
        public bool ShowOnlySelectedColumns
        {
            get { return _showOnlySelectedColumns; }
            set { _showOnlySelectedColumns = value; OnPropertyChanged("ShowOnlySelectedColumns"); }
        }        

        public EditCustomTablePkColumnsViewModel(object sourceTable)
        {
            InitSourceTable(sourceTable);
        }

        public void OnShowOnlySelectedSourceUpdated()
        {
            if (SelectedTableColumnsSource.View != null)
            {
                if (ShowOnlySelectedColumns)
                {
                    // Keeps only rows whose IsPartOfPk is set; the Refresh below re-runs the
                    // filter over all rows.
                    SelectedTableColumnsSource.View.Filter = new Predicate<object>(x => ((SourceColumnPk)x).IsPartOfPk);
                }
                else
                {
                    SelectedTableColumnsSource.View.Filter = null;
                }
                SelectedTableColumnsSource.View.Refresh();
            }
        }

        public void ColumnUnchecked()
        {
            // With the filter on, an unchecked row should drop out of the view, which needs a
            // refresh; without the filter nothing changes visibly.
            if (SelectedTableColumnsSource.View != null && ShowOnlySelectedColumns) SelectedTableColumnsSource.View.Refresh();
        }

        public string GetCheckedColumnsString()
        {            
            string result = string.Empty;
            if (_selectedTableColumns == null) return result;
            // With A and B checked the loop builds "[A],[B]," and the trim gives "[A],[B]"; with
            // nothing checked the result is an empty string.
            foreach (SourceColumnPk column in _selectedTableColumns.Where(x => x.IsPartOfPk)) { result = result+ "[" + column.Name + "],"; }

            return result.TrimEnd(',');
        }

        private void InitSourceTable(object sourceTable)
        {
            // An exact type match is required, so a subclass instance is not loaded and the table
            // and column list stay null.
            if (sourceTable.GetType() == typeof(SourceFrameworkTable))
            {
                _selectedSourceTable = sourceTable as SourceFrameworkTable;
                ReloadTableColumns(_selectedSourceTable);
            }
        }

       
        private void ReloadTableColumns(SourceFrameworkTable table)
        {
           _selectedTableColumns = new List<SourceColumnPk>();

            // Nullable columns and the CompanyID and DataSourceID columns are never offered.
            foreach (SourceFrameworkColumn column in table.Columns.Where(x => !x.Null && x.Name != "CompanyID" && x.Name != "DataSourceID"))
            {
                // Membership in the existing key decides the starting check state; a table without
                // a primary key starts with every row unchecked.
                if (table.PrimaryKey != null && table.PrimaryKey.KeyColumns.Contains(column)) _selectedTableColumns.Add(new SourceColumnPk(column.Name, true));
                else _selectedTableColumns.Add(new SourceColumnPk(column.Name, false));
            }

            // The list is replaced, not updated in place, so the notification below makes bindings
            // pick up the new source.
            SelectedTableColumnsSource.Source = _selectedTableColumns;
            OnPropertyChanged("SelectedTableColumnsSource");
        }
    }

    public class SourceColumnPk : ViewModelBase<SourceColumnPk>
    {
        private string _name = string.Empty;
        public string Name
        {
            get { return _name; }
        }

        private bool _isPartOfPk = false;
        public bool IsPartOfPk
        {
            get { return _isPartOfPk; }
            set { _isPartOfPk = value; OnPropertyChanged("IsPartOfPk"); }
        }

        /// <summary>
        /// Name is set only here and cannot change afterwards.
        /// </summary>
        internal SourceColumnPk(string name, bool isPk = false)
        {
            _name = name;
            _isPartOfPk = isPk;
        }
    }    
}
