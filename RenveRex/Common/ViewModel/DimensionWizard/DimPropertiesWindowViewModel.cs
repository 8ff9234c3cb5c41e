/*
 * Lets the user edit a single-table dimension's column-store index flag, distinct flag and custom
 * primary-key column set, then write them back. The constructor copies the dimension's current
 * flags and wraps each eligible stage column in a PrimaryKeyColumn, pre-checking those already in
 * CustomIndexColumns; the view binds to that list through a CollectionViewSource. The view must
 * call OnPrimaryKeyColumnUpdated after a check box changes so CanApplySettings is re-read.
 * ApplyDimProperties copies the edited values into the dimension and then resets its locked
 * columns.
 */
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
	public class DimPropertiesWindowViewModel : ViewModelBase<DimPropertiesWindowViewModel>
	{
		private bool _useColumnStoreIndex;
		private bool _isDistinct;
		private bool _customPrimaryKey;
		private IEnumerable<StageColumnObject> _availablePrimaryKeyColumns;

		public bool UseColumnStoreIndex
		{
			get { return _useColumnStoreIndex; }
			set { _useColumnStoreIndex = value; OnPropertyChanged("UseColumnStoreIndex"); }
		}
		public bool IsDistinct
		{
			get { return _isDistinct; }
			set { _isDistinct = value; OnPropertyChanged("IsDistinct"); }
		}
		public bool CustomPrimaryKey
		{
			get { return _customPrimaryKey; }
			set { _customPrimaryKey = value; OnPropertyChanged("CustomPrimaryKey"); OnPropertyChanged("CanApplySettings"); }
		}
		public bool CanApplySettings
		{
			// With a custom key turned on, at least one column must be checked; with it off,
			// applying is always allowed, whatever the check boxes hold.
			get { return _customPrimaryKey ? _primaryKeyColumns.Any(x => x.IsChecked) : true; }
		}

		private DwhDimensionSingleTableCore _dwhDim = null;

		private List<PrimaryKeyColumn> _primaryKeyColumns;
		private CollectionViewSource _primaryKeyColumnsSource = null;
		public CollectionViewSource PrimaryKeyColumnsSource
		{
			get
			{
				if (_primaryKeyColumnsSource == null) _primaryKeyColumnsSource = new CollectionViewSource();
				return _primaryKeyColumnsSource;
			}
		}

		public DimPropertiesWindowViewModel(DwhDimensionSingleTableCore dimObject) 
		{
			InitDim(dimObject);
		}

		private void InitDim(DwhDimensionSingleTableCore dimObject)
		{
			_dwhDim = dimObject;

			_primaryKeyColumns = new List<PrimaryKeyColumn>();

			if (_dwhDim != null)
			{
				_useColumnStoreIndex = _dwhDim.UseColumnStoreIndex;
				_isDistinct = _dwhDim.IsDistinct;

				// Only StageTableObject tables contribute, and only columns with Use set; from the
				// main table every used column qualifies, from other tables system columns are
				// left out. The query is deferred and runs when the loop below enumerates it.
				if (_dwhDim.Stage != null) _availablePrimaryKeyColumns = _dwhDim.Stage.Tables.SelectMany(tab => (tab as StageTableObject is StageTableObject) ? ((StageTableObject)tab).Columns.Where(x => x.Use && (x.Parent.IsMainTable || (!x.Parent.IsMainTable && !x.IsSystem))) : Enumerable.Empty<StageColumnObject>());

				if (_availablePrimaryKeyColumns != null)
				{
					foreach (StageColumnObject column in _availablePrimaryKeyColumns)
					{
						PrimaryKeyColumn newPrimaryKeyColumn = new PrimaryKeyColumn(column);
						// A column starts checked when the dimension already lists it as a custom
						// index column.
						if (_dwhDim != null && _dwhDim.CustomIndexColumns != null && _dwhDim.CustomIndexColumns.Contains(column)) newPrimaryKeyColumn.IsChecked = true;
						_primaryKeyColumns.Add(newPrimaryKeyColumn);
					}
				}
				
			}			

			PrimaryKeyColumnsSource.Source = _primaryKeyColumns;

			// The custom-key switch starts on only if some column was pre-checked; the setter also
			// refreshes CanApplySettings.
			CustomPrimaryKey = _primaryKeyColumns.Any(x => x.IsChecked);

			OnPropertyChanged("UseColumnStoreIndex");
			OnPropertyChanged("IsDistinct");
			OnPropertyChanged("CustomPrimaryKey");
			OnPropertyChanged("PrimaryKeyColumnsSource");
		}

		public void OnPrimaryKeyColumnUpdated()
		{
			OnPropertyChanged("CanApplySettings");
		}

		public void ApplyDimProperties()
		{
			if (_dwhDim != null)
			{
				_dwhDim.UseColumnStoreIndex = UseColumnStoreIndex;
				_dwhDim.IsDistinct = IsDistinct;
				// The old custom list is cleared first, so with the custom key off the dimension
				// ends with no custom index columns, and with it on it holds exactly the checked
				// columns in list order.
				_dwhDim.CustomIndexColumns.Clear();

				if (CustomPrimaryKey) { foreach (PrimaryKeyColumn pkc in _primaryKeyColumns.Where(x => x.IsChecked)) _dwhDim.CustomIndexColumns.Add(pkc.Column); }
				// Runs only after the new index columns are in place.
				_dwhDim.ResetLockedColumns();
			}
		}
	}

	/// <summary>
	/// Check-box row for one stage column; Name joins the quoted table alias and column name with a
	/// dot, e.g. alias T and column Id give "T.Id" before quoting.
	/// </summary>
	public class PrimaryKeyColumn : ViewModelBase<PrimaryKeyColumn>
	{
		private bool _isChecked = false;

		public string Name
		{
			get { return Column.StageTableAliasQ + "." + Column.StageNameQ(); }
		}
		public StageColumnObject Column { get; private set; }
		public bool IsChecked
		{
			get { return _isChecked; }
			set { _isChecked = value; OnPropertyChanged("IsChecked"); }
		}

		public PrimaryKeyColumn(StageColumnObject stageColumn)
		{
			Column = stageColumn;
			OnPropertyChanged("Name");
		}				
	}
}
