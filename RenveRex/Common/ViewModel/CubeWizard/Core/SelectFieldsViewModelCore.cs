/*
 * Backs a cube wizard step where the user picks stage columns, sets custom SQL expressions per
 * column, and manages where conditions and extra columns for a fact. The data sources
 * (StageTables, StageColumns, WhereConditions, OtherColumnObjects) are virtual and return null
 * here, so counts and view sources stay empty unless a derived class overrides them. OnSelected
 * loads the three CollectionViewSources from those sources and raises change notifications, and
 * FilterFields then narrows the columns view by text and by the selected-only switch. Dialog
 * helpers open modal windows owned by Parent.App.MainWindow and write back only when the dialog
 * returns true.
 */
namespace RenveRex.Common.ViewModel.CubeWizard.Core {
    using System.Linq;
    using System.Windows;
    using System.ComponentModel;
    using System.Windows.Controls;
    using System.Windows.Data;

    using RenveRex.Utility;
    using RenveRex.Common.View.CubeWizard;
    using System.Collections.Generic;
    using RenveRex.Model.CustomizationModuleRepository;
    using RenveRex.Model.Enums;
    using RenveRex.Model.CustomizationModuleRepository.Core;
    using RenveRex.Model.Interface.Wizard;
    using RenveRex.Model.UI;

    public class SelectFieldsViewModelCore : CubeWizardStepViewModelBase, ICubeWizardViewModelCore, IWizardViewModel, IViewModel {
        #region Private fields

        /// <summary>
        /// Returns null in this class; TotalNumberOfTables treats null as zero tables.
        /// </summary>
        public virtual IEnumerable<ISqlTable> StageTables {
            get { return null; }
        }

        public int TotalNumberOfTables {
            get { return StageTables == null ? 0 : StageTables.Count(); }
        }

        private CollectionViewSource _columnsViewSource = null;
        /// <summary>
        /// Built lazily with sorts on StageTableName, then Name, both ascending. After Reset clears
        /// the field, the next read builds a new instance, and bindings pick it up only once
        /// OnSelected raises the ColumnsViewSource change.
        /// </summary>
        public CollectionViewSource ColumnsViewSource {
            get {
                if(_columnsViewSource == null) {
                    _columnsViewSource = new CollectionViewSource();
                    _columnsViewSource.SortDescriptions.Add(new SortDescription("StageTableName", ListSortDirection.Ascending));
                    _columnsViewSource.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
                return _columnsViewSource;
            }
        }

        private IEnumerable<StageColumnObjectType> _fieldObjectTypesCollection = null;
        /// <summary>
        /// The query object is cached, but it is deferred, so each enumeration reads every
        /// StageColumnObjectType value again.
        /// </summary>
        public IEnumerable<StageColumnObjectType> FieldObjectTypesCollection {
            get {
                if(_fieldObjectTypesCollection == null)
                    _fieldObjectTypesCollection = from StageColumnObjectType t in System.Enum.GetValues(typeof(StageColumnObjectType)) select t;
                return _fieldObjectTypesCollection;
            }
        }

        /// <summary>
        /// Null in this class, so every count below returns 0 and the columns view gets a null
        /// source.
        /// </summary>
        protected virtual IEnumerable<StageColumnObject> StageColumns {
            get { return null; }
        }

        private StageColumnObject _selectedStageColumnObject;
        public StageColumnObject SelectedStageColumnObject {
            get { return _selectedStageColumnObject; }
            set {
                _selectedStageColumnObject = value;
                OnPropertyChanged("SelectedStageColumnObject");
            }
        }

        /// <summary>
        /// Counts are recomputed on each read; the UI sees new values only when a change
        /// notification is raised for them.
        /// </summary>
        public int TotalNumberOfColumns {
            get { return StageColumns == null ? 0 : StageColumns.Count(); }
        }

        /// <summary>
        /// A used column whose ObjectType is neither Measure nor Dimension counts here but in
        /// neither of the two totals below.
        /// </summary>
        public int TotalSelectedFields {
            get { return StageColumns != null ? StageColumns.Where(x => x.Use).Count() : 0; }
        }

        public int TotalSelectedMeasures {
            get { return StageColumns != null ? StageColumns.Where(x => x.Use && x.ObjectType == StageColumnObjectType.Measure).Count() : 0; }
        }

        public int TotalSelectedDimensions {
            get { return StageColumns != null ? StageColumns.Where(x => x.Use && x.ObjectType == StageColumnObjectType.Dimension).Count() : 0; }
        }

        private string _fieldsFilterText = string.Empty;
        private bool _showOnlySelectedFields = false;
        /// <summary>
        /// The setter only raises the change; the filter on the columns view stays as it was until
        /// FilterFields runs.
        /// </summary>
        public bool ShowOnlySelectedFields {
            get { return _showOnlySelectedFields; }
            set {
                _showOnlySelectedFields = value;
                OnPropertyChanged("ShowOnlySelectedFields");
            }
        }
        
        /// <summary>
        /// Like ShowOnlySelectedFields, setting this does not re-filter by itself; FilterFields
        /// must follow.
        /// </summary>
        public string FieldsFilterText {
            get { return _fieldsFilterText; }
            set {
                _fieldsFilterText = value;
                OnPropertyChanged("FieldsFilterText");
            }
        }

        private CollectionViewSource _whereConditionsViewSource = null;

        public CollectionViewSource WhereConditionsViewSource {
            get {
                if(_whereConditionsViewSource == null)
                    _whereConditionsViewSource = new CollectionViewSource();
                return _whereConditionsViewSource;
            }
        }

        protected virtual IEnumerable<DwhWhereConditionObject> WhereConditions {
            get { return null; }
        }

        private DwhWhereConditionObject _selectedWhereCondition;

        /// <summary>
        /// Also raises IsWhereConditionSelected, because that value is derived from this one.
        /// </summary>
        public DwhWhereConditionObject SelectedWhereCondition {
            get { return _selectedWhereCondition; }
            set {
                _selectedWhereCondition = value;
                OnPropertyChanged("SelectedWhereCondition");
                OnPropertyChanged("IsWhereConditionSelected");
            }
        }

        public bool IsWhereConditionSelected {
            get { return SelectedWhereCondition != null; }
        }

        private CollectionViewSource _otherColumnsViewSource = null;

        public CollectionViewSource OtherColumnsViewSource {
            get {
                if(_otherColumnsViewSource == null)
                    _otherColumnsViewSource = new CollectionViewSource();
                return _otherColumnsViewSource;
            }
        }

        protected virtual IEnumerable<StageColumnObject> OtherColumnObjects {
            get { return null; }
        }

        private StageColumnObject _selectedOtherColumnObject;
        public StageColumnObject SelectedOtherColumnObject {
            get { return _selectedOtherColumnObject; }
            set {
                _selectedOtherColumnObject = value;
                OnPropertyChanged("SelectedOtherColumnObject");
                OnPropertyChanged("IsOtherColumnObjectSelected");
            }
        }

        public bool IsOtherColumnObjectSelected {
            get { return SelectedOtherColumnObject != null; }
        }

        /// <summary>
        /// If the list is null or emptied by a caller, the next read replaces it with the five
        /// default types.
        /// </summary>
        private List<string> _customSqlDataTypes;
        public List<string> CustomSqlDataTypesList {
            get {
                if(_customSqlDataTypes == null || !_customSqlDataTypes.Any())
                    _customSqlDataTypes = new List<string> { "bigint", "date", "datetime", "int", "nvarchar(255)" };
                return _customSqlDataTypes;
            }
        }
        #endregion Private fields

        #region Commands

        private DelegateCommand<Grid> _collapseOtherFieldsView = null;
        /// <summary>
        /// Takes the Grid to toggle as its command parameter; see OnCollapseDetailsView for what
        /// that Grid and its parent must look like.
        /// </summary>
        public DelegateCommand<Grid> CollapseOtherFieldsView {
            get {
                if(_collapseOtherFieldsView == null)
                    _collapseOtherFieldsView = new DelegateCommand<Grid>(OnCollapseDetailsView);
                return _collapseOtherFieldsView;
            }
        }
        

        private DelegateCommand<FactObjectCore> _addWhereConditionCommand = null;
        public DelegateCommand<FactObjectCore> AddWhereConditionCommand {
            get {
                if(_addWhereConditionCommand == null)
                    _addWhereConditionCommand = new DelegateCommand<FactObjectCore>(OnAddWhereCondition);
                return _addWhereConditionCommand;
            }
        }

        private DelegateCommand<FactObjectCore> _editWhereConditionCommand = null;
        public DelegateCommand<FactObjectCore> EditWhereConditionCommand {
            get {
                if(_editWhereConditionCommand == null)
                    _editWhereConditionCommand = new DelegateCommand<FactObjectCore>(OnEditWhereCondition);
                return _editWhereConditionCommand;
            }
        }
        
        private DelegateCommand<FactObjectCore> _deleteWhereConditionCommand = null;
        public DelegateCommand<FactObjectCore> DeleteWhereConditionCommand {
            get {
                if(_deleteWhereConditionCommand == null)
                    _deleteWhereConditionCommand = new DelegateCommand<FactObjectCore>(OnDeleteWhereCondition);
                return _deleteWhereConditionCommand;
            }
        }
        #endregion Commands

        public SelectFieldsViewModelCore() {
            TabCaption = "Select Fields";
        }

        #region Methods

        /// <summary>
        /// Keeps only columns whose Parent is enabled in the filter view, sorted by table and then
        /// by name, and copies them into a list. Assigning a new Source gives the
        /// CollectionViewSource a new View without the old Filter, so FilterFields runs afterwards
        /// to reapply it.
        /// </summary>
        internal void RefreshColumnsViewSourceCollection() {
            ColumnsViewSource.Source = StageColumns != null ? 
                    StageColumns.Where(c => c.Parent.IsEnabledInFilterView)
                                .OrderBy(x => x.StageTableName)
                                .ThenBy(x => x.Name).ToList() : null;
            FilterFields();
        }

        /// <summary>
        /// Clearing Use also drops the column's custom expression, so a field that is used again
        /// starts without one. The selection counts are then re-announced.
        /// </summary>
        internal void OnFieldEdited() {
            if(SelectedStageColumnObject != null && !SelectedStageColumnObject.Use)
                SelectedStageColumnObject.CustomSqlViewExpression = null;
            RefreshSelectedFieldsInfo();
        }

        /// <summary>
        /// An empty result from the dialog is stored as null, so clearing the text removes the
        /// expression. Cancelling leaves the column unchanged.
        /// </summary>
        internal void ShowFieldCustomSqlExpression() {
            if(SelectedStageColumnObject != null) {
                ColumnSqlExpressionWindow w = new ColumnSqlExpressionWindow(SelectedStageColumnObject.CustomSqlViewExpression, Parent.App.MainWindow);
                var result = w.ShowDialog();
                if(result == true) {
                    if(w.ViewModel.CustomSqlExpression == string.Empty) {
                        SelectedStageColumnObject.CustomSqlViewExpression = null;
                    } else {
                        SelectedStageColumnObject.CustomSqlViewExpression = w.ViewModel.CustomSqlExpression;
                    }
                }
            }
        }

        /// <summary>
        /// Opens a modal preview built from the parent's measure group managing object, the current
        /// target mode and the metadata data source.
        /// </summary>
        internal void OnPreviewSourceScript() {
            FactSourcePreviewWindow fspw = new FactSourcePreviewWindow(Parent.MeasureGroupObjectManaging, CurrentInstanceTargetMode, Parent.DataSource.MetadataDataSource, Parent.App.MainWindow);
            fspw.ShowDialog();
        }

        /// <summary>
        /// Does nothing while View is null, that is, before any Source is set. Matching is
        /// case-insensitive through ToLowerInvariant, and empty filter text matches every column
        /// because Contains("") is true. For example, "id" matches a column named "CustomerID".
        /// </summary>
        internal void FilterFields() {
            if(ColumnsViewSource.View != null) {
                // Without the selected-only switch, a column matches on Name, ColumnNameGUI or
                // SourceColumn.Name; SourceColumn is null-checked before its Name is read.
                if(!ShowOnlySelectedFields)
                    ColumnsViewSource.View.Filter = x => ((StageColumnObject)x).Name.ToLowerInvariant().Contains(FieldsFilterText.ToLowerInvariant())
                                                        || ((StageColumnObject)x).ColumnNameGUI.ToLowerInvariant().Contains(FieldsFilterText.ToLowerInvariant())
                                                        || ((StageColumnObject)x).SourceColumn != null && ((StageColumnObject)x).SourceColumn.Name.ToLowerInvariant().Contains(FieldsFilterText.ToLowerInvariant());
                else
                    ColumnsViewSource.View.Filter = x => ((StageColumnObject)x).Use && (((StageColumnObject)x).Name.ToLowerInvariant().Contains(FieldsFilterText.ToLowerInvariant())
                                                        || ((StageColumnObject)x).SourceColumn != null && ((StageColumnObject)x).SourceColumn.Name.ToLowerInvariant().Contains(FieldsFilterText.ToLowerInvariant()));
                // The filter lambdas read FieldsFilterText each time they run, so Refresh
                // re-evaluates every row against the current text.
                ColumnsViewSource.View.Refresh();
            }
        }

        /// <summary>
        /// A null fact does nothing. On OK, the dialog's view model adds the condition to the fact,
        /// and the view source is rebound so the new row appears.
        /// </summary>
        private void OnAddWhereCondition(FactObjectCore factObject) {
            if(factObject != null) {
                AddWhereConditionWindow w = new AddWhereConditionWindow(factObject, Parent.App.MainWindow);
                var result = w.ShowDialog();
                if(result == true) {
                    w.ViewModel.AddWhereConditionToFact();
                    RefreshWhereConditionsSource();
                }
            }
        }

        /// <summary>
        /// Opens the dialog pre-filled with the selected condition's expression and writes the
        /// edited expression back only on OK. The view source is not rebound.
        /// </summary>
        private void OnEditWhereCondition(FactObjectCore factObject) {
            if(factObject != null) {
                AddWhereConditionWindow w = new AddWhereConditionWindow(factObject, SelectedWhereCondition.Expression, Parent.App.MainWindow);
                var result = w.ShowDialog();
                if(result == true) {
                    SelectedWhereCondition.Expression = w.ViewModel.Expression;
                }
            }
        }

        /// <summary>
        /// Removes the selected condition and rebinds. Selection then moves to the last remaining
        /// condition, or to null when none are left, which also updates IsWhereConditionSelected.
        /// </summary>
        private void OnDeleteWhereCondition(FactObjectCore factObject) {
            if(factObject != null) {
                factObject.RemoveWhereCondition(SelectedWhereCondition);
                RefreshWhereConditionsSource();
                SelectedWhereCondition = WhereConditions != null ? WhereConditions.LastOrDefault() : null;
            }
        }

        /// <summary>
        /// View is refreshed only when a Source was set, because View stays null without one.
        /// </summary>
        protected void RefreshWhereConditionsSource() {
            WhereConditionsViewSource.Source = WhereConditions;
            if(WhereConditionsViewSource.Source != null)
                WhereConditionsViewSource.View.Refresh();
        }

        /// <summary>
        /// Has no effect in this class; the add and remove of other columns come from overrides.
        /// </summary>
        internal virtual void AddNewOtherColumn() {
        }

        internal virtual void RemoveOtherColumn() {
        }

        /// <summary>
        /// Same dialog flow as ShowFieldCustomSqlExpression, applied to the selected other column:
        /// an empty result is stored as null and cancel changes nothing.
        /// </summary>
        public void ShowOtherColumnSqlExpression() {
            if(SelectedOtherColumnObject != null) {
                ColumnSqlExpressionWindow w = new ColumnSqlExpressionWindow(SelectedOtherColumnObject.CustomSqlViewExpression, Parent.App.MainWindow);
                var result = w.ShowDialog();
                if(result == true) {
                    if(w.ViewModel.CustomSqlExpression == string.Empty) {
                        SelectedOtherColumnObject.CustomSqlViewExpression = null;
                    } else {
                        SelectedOtherColumnObject.CustomSqlViewExpression = w.ViewModel.CustomSqlExpression;
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the other-columns view with the same null guard as RefreshWhereConditionsSource.
        /// </summary>
        protected void RefreshOtherColumnsSource() {
            OtherColumnsViewSource.Source = OtherColumnObjects;
            if(OtherColumnsViewSource.Source != null)
                OtherColumnsViewSource.View.Refresh();
        }

        /// <summary>
        /// The grid's parent must be a Grid with at least three column definitions. Expanding gives
        /// the grid auto width (NaN) and splits columns 1 and 2 at 2* each. Collapsing sets width
        /// 0, gives column 1 4* and column 2 a zero width, so column 1 takes that space. A grid in
        /// the Hidden state is left unchanged.
        /// </summary>
        private void OnCollapseDetailsView(Grid grid) {
            if(grid.Visibility == Visibility.Collapsed) {
                grid.Visibility = Visibility.Visible;
                grid.Width = double.NaN;
                Grid parent = grid.Parent as Grid;
                parent.ColumnDefinitions[1].Width = new GridLength(2, GridUnitType.Star);
                parent.ColumnDefinitions[2].Width = new GridLength(2, GridUnitType.Star);
            } else if(grid.Visibility == Visibility.Visible) {
                grid.Visibility = Visibility.Collapsed;
                grid.Width = 0;
                Grid parent = grid.Parent as Grid;
                parent.ColumnDefinitions[1].Width = new GridLength(4, GridUnitType.Star);
                parent.ColumnDefinitions[2].Width = new GridLength(0);
            }
        }

        /// <summary>
        /// Raises the changes for the three selection counts so bound totals re-read them after a
        /// Use or ObjectType edit.
        /// </summary>
        private void RefreshSelectedFieldsInfo() {
            OnPropertyChanged("TotalSelectedFields");
            OnPropertyChanged("TotalSelectedMeasures");
            OnPropertyChanged("TotalSelectedDimensions");
        }
        #endregion Methods

        #region Public methods

        /// <summary>
        /// Does nothing here, whatever property name is passed.
        /// </summary>
        public override void Refresh(string propertyName = "") {

        }

        /// <summary>
        /// Drops only the columns and where-condition view sources; the other-columns view source
        /// and its selection are kept.
        /// </summary>
        public virtual void Reset() {
            _columnsViewSource = null;
            _whereConditionsViewSource = null;
        }

        /// <summary>
        /// Clears the text filter and the selected-only switch before binding. The unsorted,
        /// filtered sequence is assigned directly, so ordering comes from the sort descriptions on
        /// ColumnsViewSource. The notifications that follow let bindings pick up any view source
        /// rebuilt after Reset and re-read the counts.
        /// </summary>
        public virtual void OnSelected() {
            FieldsFilterText = string.Empty;
            ShowOnlySelectedFields = false;
            ColumnsViewSource.Source = StageColumns != null ? StageColumns.Where(c => c.Parent.IsEnabledInFilterView) : null;
            RefreshOtherColumnsSource();
            RefreshWhereConditionsSource();
            RefreshSelectedFieldsInfo();

            OnPropertyChanged("StageTables");
            OnPropertyChanged("ColumnsViewSource");
            OnPropertyChanged("TotalNumberOfColumns");
            OnPropertyChanged("TotalNumberOfTables");
            OnPropertyChanged("WhereConditionsViewSource");
            OnPropertyChanged("SelectedMeasureGroup");
            OnPropertyChanged("CurrentInstanceTargetMode");
        }

        /// <summary>
        /// Always reports success here; a derived class can override it to block leaving the step.
        /// </summary>
        public virtual System.Nullable<bool> Execute() {
            return true; 
        }

        public string ViewName {
            get { return "Select Fields"; }
        }

        /// <summary>
        /// Fixed at 3 for this step.
        /// </summary>
        public int ViewSquenceNumber {
            get { return 3; }
        }

        #endregion Public methods
    }
}
