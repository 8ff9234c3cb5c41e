/*
 * Drives a wizard step and an edit screen where the user checks companies per data source in a
 * tree and edits each checked company's financial and item dimensions, along with a shared list of
 * global financial dimensions held on App.Instance. Picking a tree node sets SelectedCompany and
 * SelectedDataSource, and most dimension commands act on that company. Checking or unchecking a
 * company enforces a per-data-source limit. When not in the new-instance wizard, it also deploys
 * or deletes the company in the data warehouse and saves the instance. Saving dimensions first
 * validates names and mapped codes, then deletes the warehouse dimension setup and reinserts rows
 * for deployed, checked companies. Execute validates and cleans dimension rows before the wizard
 * moves on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RenveRex.Azure;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Model.UI.TreeView;
using RenveRex.RoboticTests;
using RenveRex.Utility;
using RenveRex.Common.Controls.TreeListView.Tree;
using Action = System.Action;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// The [Import] members below are filled by MEF composition after construction, so they cannot
    /// be used from the constructor.
    /// </summary>
    [ViewExport(typeof(CompaniesStepViewModel))]
    public class CompaniesStepViewModel : CompaniesViewViewModel, IInstanceWizardViewModel
    {
        #region Variables
        [Import]
        private IRalreToService instanceService;
        /// <summary>
        /// Supplies the data-warehouse connectors used by the company delete, timestamp reset,
        /// company ID lookup and dimension save methods.
        /// </summary>
        [Import]
        IConnector Connector { get; set; }
        /// <summary>
        /// Backing field for Nodes; LoadCompanies replaces it on every Refresh.
        /// </summary>
        private TreeListViewNodeCollection dataSourcesTree;
        /// <summary>
        /// The company node last picked in the tree; it is null when a data-source node or nothing
        /// is picked, and the dimension commands read it.
        /// </summary>
        private Company _SelectedCompany;
        private DatabaseDataSource selectedDataSource;
        private bool isCompanySelected = false;

        /// <summary>
        /// Command fields are created lazily by their property getters on first binding and then
        /// reused.
        /// </summary>
        private DelegateCommand<object> companyCheckedCommand;
        private DelegateCommand<CompanyObject> removeItemDimensionCommand = null;
        private DelegateCommand<CompanyObject> removeFinancialDimensionCommand = null;
        private DelegateCommand<object> _itemSelectedCommand = null;
        private DelegateCommand saveFinancialDimensionsCommand;
        private DelegateCommand duplicateAllCompaniesCommand;
        private DelegateCommand addNewFinancialDimensionCommand;
        private DelegateCommand _addNewCustomGlobalFinancialDimensionCommand;
        private DelegateCommand<CompanyObject> removeDimensionCommand;
        private DelegateCommand _addGlobalFinDimsFromSelectedCompanyCommand;
        private DelegateCommand<CompanyObject> financialDimChangedCommand;
        private DelegateCommand addNewItemDimensionCommand;
        private bool canGoBack = true;
        private IProgressView wizardprogress;
        private bool _showInfoColumn = false;
        private bool _canGoNext = true;
        private Visibility _wizardButtonsVisible = Visibility.Visible;

        /// <summary>
        /// Resolved only on first use in RedeployCompany, when a company is checked outside the
        /// new-instance wizard.
        /// </summary>
        [Import(typeof(IDeploymentService))]
        private Lazy<IDeploymentService> deploymentService { get; set; }
        #endregion Variables

        #region Events
        public event TaskExecutedEventHandler TaskExecuted;
        public event TaskStartedEventHandler TaskStarted;
        public event InfoEventHandler ShowInfo;
        public event InfoEventHandler ShowWarning;
        public event InfoEventHandler ShowSuccess;
        public event AddContentToInfoGrid AddInfoContent;

        /// <summary>
        /// Explicit interface event that forwards add and remove to the base class event, so
        /// subscribers reached through IViewModel attach to the same event the base class raises.
        /// </summary>
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add { base.ChangeSaveStateEvent += value; }
            remove { base.ChangeSaveStateEvent -= value; }
        }

        #endregion Events

        #region Constructor
        public CompaniesStepViewModel()
        { 

        }
        #endregion Constructor

        #region Properties

        #region Public
        /// <summary>
        /// True whenever any company is picked; it does not look at whether that company is
        /// checked. SelectedDataSource raises its change notification.
        /// </summary>
        public bool ShowTextBox
        {
            get
            {
                if (SelectedCompany != null)
                    return true;
                else
                    return false;
            }
        }


        /// <summary>
        /// Same rule as ShowTextBox: true for any picked company, checked or not.
        /// </summary>
        public bool ShowComboBox
        {
            get
            {
                if (SelectedCompany != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Same rule as ShowTextBox: true for any picked company.
        /// </summary>
        public bool ShowLabelOnIsLegacyDataSource
        {
            get
            {
                if (SelectedCompany != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Unlike the flags above, this also requires the picked company to be checked.
        /// SelectedCompany's setter raises its change notification because of that dependency.
        /// </summary>
        public bool IsGridVisible
        {
            get
            {
                if (SelectedCompany != null && SelectedCompany.IsSelected)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        public string ViewName
        {
            get { return "Select Companies"; }
        }

        public bool ViewIsActive { get; set; }

        public int ViewSquenceNumber
        {
            get { return 4; }
        }

        public bool CanBeSkipped
        {
            get { return false; }
        }

        /// <summary>
        /// The setter raises a change notification so the bound tree rebinds when LoadCompanies
        /// replaces the collection.
        /// </summary>
        public TreeListViewNodeCollection Nodes
        {
            get
            {
                return dataSourcesTree;
            }
            set
            {
                dataSourcesTree = value;
                this.OnPropertyChanged("Nodes");
            }
        }

        /// <summary>
        /// Reads and writes App.Instance.GlobalDimensions directly, so the list is shared
        /// application-wide rather than owned by this view model.
        /// </summary>
        public ObservableCollection<CompanyObject> GlobalFinancialDimensions
        {
            get { return App.Instance.GlobalDimensions; }
            set { App.Instance.GlobalDimensions = value; }
        }

        /// <summary>
        /// Like GlobalFinancialDimensions, this property forwards to App.Instance, here to
        /// GlobalItemDimensions.
        /// </summary>
        public ObservableCollection<CompanyObject> GlobalItemDimensions
        {
            get { return App.Instance.GlobalItemDimensions; }
            set { App.Instance.GlobalItemDimensions = value; }
        }

        /// <summary>
        /// Raises IsGridVisible as well as its own name, because IsGridVisible is computed from
        /// this value.
        /// </summary>
        public Company SelectedCompany
        {
            get
            {
                return _SelectedCompany;
            }
            set
            {
                _SelectedCompany = value;
                this.OnPropertyChanged("IsGridVisible");
                this.OnPropertyChanged("SelectedCompany");
            }
        }

        /// <summary>
        /// Also raises ShowTextBox so that binding re-reads its value when the data source changes.
        /// </summary>
        public DatabaseDataSource SelectedDataSource
        {
            get { return selectedDataSource; }
            set
            {
                selectedDataSource = value;
                this.OnPropertyChanged("SelectedDataSource");
                this.OnPropertyChanged("ShowTextBox");
            }
        }

        public bool IsCompanySelected
        {
            get
            {
                return isCompanySelected;
            }
            set
            {
                isCompanySelected = value;
                OnPropertyChanged("IsCompanySelected");
            }
        }

        //This is used to show/hide Company/DimensionSetup settings for external tools
        public bool IsAppInWizard
        {
            get { return App.IsInWizard; }
        }

        #region Commands
        public DelegateCommand<CompanyObject> RemoveItemDimensionCommand
        {
            get
            {
                if (removeItemDimensionCommand == null)
                    removeItemDimensionCommand = new DelegateCommand<CompanyObject>(RemoveItemDimension);

                return removeItemDimensionCommand;
            }
        }
        public DelegateCommand<CompanyObject> RemoveFinancialDimensionCommand
        {
            get
            {
                if (removeFinancialDimensionCommand == null)
                    removeFinancialDimensionCommand = new DelegateCommand<CompanyObject>(RemoveFinancialDimension);

                return removeFinancialDimensionCommand;
            }
        }
        public DelegateCommand<object> ItemSelectedCommand
        {
            get
            {
                if (_itemSelectedCommand == null)
                    _itemSelectedCommand = new DelegateCommand<object>(OnItemSelectedCommand);

                return _itemSelectedCommand;
            }
        }
        public DelegateCommand<object> CompanyCheckedCommand
        {
            get
            {
                if (companyCheckedCommand == null)
                    companyCheckedCommand = new DelegateCommand<object>(CompanyChecked);

                return companyCheckedCommand;
            }
        }
        /// <summary>
        /// Passes true so a button click shows a success message and reports errors instead of
        /// throwing them.
        /// </summary>
        public DelegateCommand SaveFinancialDimensionsCommand
        {
            get
            {
                if (saveFinancialDimensionsCommand == null)
                    saveFinancialDimensionsCommand = new DelegateCommand(() => SaveFinancialDimensions(true));

                return saveFinancialDimensionsCommand;
            }
        }
        public DelegateCommand DuplicateAllCompaniesCommand
        {
            get
            {
                if (duplicateAllCompaniesCommand == null)
                    duplicateAllCompaniesCommand = new DelegateCommand(DuplicateAllCompanies);

                return duplicateAllCompaniesCommand;
            }
        }
        public DelegateCommand AddNewFinancialDimensionCommand
        {
            get
            {
                if (addNewFinancialDimensionCommand == null)
                    addNewFinancialDimensionCommand = new DelegateCommand(AddNewFinancialDimension);

                return addNewFinancialDimensionCommand;
            }
        }
        public DelegateCommand AddNewCustomGlobalFinancialDimensionCommand
        {
            get
            {
                if (_addNewCustomGlobalFinancialDimensionCommand == null)
                    _addNewCustomGlobalFinancialDimensionCommand = new DelegateCommand(OnAddNewCustomGlobalFinancialDimensionCommand);

                return _addNewCustomGlobalFinancialDimensionCommand;
            }
        }
        
        public DelegateCommand<CompanyObject> RemoveDimensionCommand
        {
            get
            {
                if (removeDimensionCommand == null)
                    removeDimensionCommand = new DelegateCommand<CompanyObject>(RemoveDimension);

                return removeDimensionCommand;
            }
        }
        public DelegateCommand AddGlobalFinDimsFromSelectedCompanyCommand
        {
            get
            {
                if (_addGlobalFinDimsFromSelectedCompanyCommand == null)
                    _addGlobalFinDimsFromSelectedCompanyCommand = new DelegateCommand(OnaddGlobalFinDimsFromSelectedCompanyCommand);

                return _addGlobalFinDimsFromSelectedCompanyCommand;
            }
        }
        public DelegateCommand<CompanyObject> FinancialDimChangedCommand
        {
            get
            {
                if (financialDimChangedCommand == null)
                    financialDimChangedCommand = new DelegateCommand<CompanyObject>(FinancialDimChanged);

                return financialDimChangedCommand;
            }
        }
        public DelegateCommand AddNewItemDimensionCommand
        {
            get
            {
                if (addNewItemDimensionCommand == null)
                    addNewItemDimensionCommand = new DelegateCommand(AddNewItemDimension);

                return addNewItemDimensionCommand;
            }
        } 
        #endregion

        #endregion Public

        #endregion Properties

        #region Interface Implementation

        #region Range
        public bool CanGoBack
        {
            get
            {
                return canGoBack;
            }
            set
            {
                canGoBack = value;
                OnPropertyChanged("CanGoBack");
            }
        }

        public bool ShowInfoColumn
        {
            get
            {
                return _showInfoColumn;
            }
            set
            {
                _showInfoColumn = value;
                OnPropertyChanged("ShowInfoColumn");
            }
        }

        /// <summary>
        /// The getter is computed from Instance.DataSources and ignores the stored field. It is
        /// true when at least one company in any data source is checked; two data sources with
        /// nothing checked give false. CompanyChecked raises its notification after every toggle.
        /// </summary>
        public bool CanGoNext
        {
            get { return Instance.DataSources.Any(x => x.Companies.Any(y => y.IsSelected)); }
            set { _canGoNext = value; }
        }

        public Visibility WizardButtonsVisible
        {

            get { return _wizardButtonsVisible; }
            set
            {
                _wizardButtonsVisible = value;
                OnPropertyChanged("WizardButtonsVisible");
            }
        }

        /// <summary>
        /// Plain storage with no change notification; nothing in this class reads it.
        /// </summary>
        public IProgressView WizardProgress
        {
            get
            {
                return wizardprogress;
            }
            set
            {
                wizardprogress = value;
            }
        }

        /// <summary>
        /// Returns false at the first checked company whose financial or item dimensions fail
        /// CheckDimensions, which has already shown the error. Otherwise it cleans blank rows and
        /// returns true. An exception is reported and also yields false.
        /// </summary>
        public bool? Execute()
        {
            try
            {
                foreach (var selComp in Companies.Where(x => x.IsSelected)) //Preventively check for duplicated dim. names or mapped codes
                {
                    if (!CheckDimensions(selComp.SelectedDimensions) || !CheckDimensions(selComp.SelectedItemDimensions))
                    {
                        return false;
                    }
                }

                // Cleaning runs only after every company has passed validation, so dimension rows
                // are not altered when the step is refused.
                CleanDimensionEntries();
            }
            catch (Exception ex)
            {
                ReportError(ex);

                return false;
            }

            return true;
        }

        #endregion Range

        #region Methods
        /// <summary>
        /// Entering the step rebuilds the tree and marks the session as the new-instance wizard,
        /// which stops CompanyChecked from deploying, deleting or auto-saving. It then clears the
        /// selection snapshot, hides the detail panel and the info column, and saves the instance.
        /// </summary>
        public void OnSelected()
        {
            Refresh();

            _isNewInstanceWizard = true;
            _selectedCompaniesSnapshot = null;

            IsCompanySelected = false;
            ShowInfoColumn = false;

            SaveInstance();
        }

        /// <summary>
        /// Rebuilds the tree before raising notifications, so bindings that react read the new
        /// Nodes collection.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            LoadCompanies();
            OnPropertyChanged(propertyName);
            base.Refresh(propertyName);
        }
        #endregion Methods

        #endregion Interface Implementation

        #region Handlers

        /// <summary>
        /// Public entry point for the tree's selection binding; all the work is in
        /// SelectionChanged.
        /// </summary>
        public void OnItemSelectedCommand(object parameter)
        {
            SelectionChanged(parameter);
        }

        /// <summary>
        /// Runs after the checkbox has already toggled, so IsSelected holds the new state and the
        /// count below includes this company. With a limit of 2 and two companies already checked,
        /// checking a third gives selectedCount 3, which is over 2, so the company is unchecked
        /// again and WARNING_15 is shown.
        /// </summary>
        private void CompanyChecked(object companyObj)
        {

            if (!(companyObj is Company))
                return;

            var company = companyObj as Company;

            bool isCheckedState = company.IsSelected; //Get the new(current) value of the checkbox

            int maxCountAllowed = Instance.DataSources.FirstOrDefault(ds => ds.ID == company.DataSourceID).MaxSelectedCompanyCount;
            int selectedCount = Companies.Where(c => c.IsSelected && c.DataSourceID == company.DataSourceID).Count();

            if (maxCountAllowed != -1) //If it's -1, it's an indefinite number of companies allowed to be selected
            {
                if (selectedCount > maxCountAllowed) //Only allow the user to exceed this number when explicitly setting to -1
                {
                    company.IsSelected = false; //uncheck it again
                    LoggerService.ShowWarning("WARNING_15", maxCountAllowed.ToString(), company.DataSourceID);
                }
            }

            // The instance is saved only if IsSelected still equals the value read at the start,
            // meaning neither the limit check nor a declined removal prompt reverted it.
            if (!_isNewInstanceWizard) //Saving selection changes only inside an edit
            {
                RedeployCompany(company);

                if (company.IsSelected == isCheckedState)
                {
                    Instance.IsDirty = true; //This will signal for a save operation
                    this.SaveInstance();
                }
            }
            // Raised after every toggle, including reverted ones, because CanGoNext is recomputed
            // from the current checks.
            this.OnPropertyChanged("CanGoNext");
        }

        /// <summary>
        /// Checking a company deploys it from the UI data, shows one redeploy notice and resets
        /// incremental timestamps. Unchecking asks for confirmation; if declined, the checkbox is
        /// restored and nothing is deleted. Any exception is shown in a message box and swallowed,
        /// so CompanyChecked continues afterwards.
        /// </summary>
        private void RedeployCompany(Company company)
        {
            try
            {
                if (company.IsSelected) //If it checks the box
                {
                    var wasCompanyDeployed = deploymentService.Value.DeployCompany(company); //Deploy the current data(from UI)
                    // The first-company notice takes precedence; the cloud notice appears only for
                    // later companies of a cloud source.
                    if (IsFirstSelectedCompanyOfDatasource(company))//You don't need to delete the company, just add it and notify
                    {
                        NotifyAboutFirstCompany(company);
                    }
                    else if (Instance.DataSources.FirstOrDefault(x => x.ID == company.DataSourceID).IsCloudSource)
                    {
                        NotifyAboutCloudRedeploy(company);
                    }
                    // Runs for every newly checked company, after its deployment.
                    ResetIncrementalTimestamps(); //Set all date-times in incremental helpers to NULL
                }
                else
                {
                    if (!NotifyAboutDeletedCompany(company))//unchecking box(es)
                    {
                        // Restoring the check makes IsSelected differ from the state
                        // CompanyChecked captured, so that method skips its save.
                        company.IsSelected = true;
                        return;
                    }

                    DeleteCompany(company);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An unexpected error occured:\n" + ex.Message, "RedeployCompany Error");
            }
        }

        /// <summary>
        /// True only when the saved snapshot has no checked company for this data source and memory
        /// has exactly one, the one just checked. Snapshot 0 and memory 1 gives true; snapshot 1
        /// and memory 1 gives false. This expects _selectedCompaniesSnapshot to be populated, which
        /// holds only outside the new-instance wizard.
        /// </summary>
        private bool IsFirstSelectedCompanyOfDatasource(Company company)
        {
            int selectedFromDSsnapshot = _selectedCompaniesSnapshot.Where(x => x.DataSourceID == company.DataSourceID && x.IsSelected).Count();
            int selectedFromDSinMemory = Companies.Where(x => x.DataSourceID == company.DataSourceID && x.IsSelected).Count();

            return selectedFromDSsnapshot == 0 && selectedFromDSinMemory == 1;
        }

        /// <summary>
        /// Maps the company's string data source ID to that source's IntegerID for the delete
        /// script. If no data source matches, nothing is deleted.
        /// </summary>
        private void DeleteCompany(Company company)
        {
            var datawarehouseConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);
            if (!datawarehouseConnector.IsConnectionOpen())
                datawarehouseConnector.OpenConnection();

            var ds = Instance.DataSources.FirstOrDefault(x => x.ID == company.DataSourceID); //search in the (snapshot) datasources for this id
            if (ds == null)
                return;

            int dsIntID = ds.IntegerID;

            var script = DatabaseSqlScripts.DeleteCompany(dsIntID.ToString(), company.Name);
            datawarehouseConnector.ExecuteScalar(script);
        }

        /// <summary>
        /// The script is built only from the warehouse database name and the literal NULL, so the
        /// reset is not limited to the checked company's data source.
        /// </summary>
        private void ResetIncrementalTimestamps()
        {
            var datawarehouseConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);

            if (!datawarehouseConnector.IsConnectionOpen())
                datawarehouseConnector.OpenConnection();

            var script = DatabaseSqlScripts.ResetDataSourceTable(Instance.WarehouseDataSource.DatabaseName, "NULL");
            datawarehouseConnector.ExecuteScalar(script);
        }

        /// <summary>
        /// Asks only when the company was checked in the saved snapshot and is now unchecked; the
        /// default button is No. Unchecking a company that was checked during this session returns
        /// true without asking.
        /// </summary>
        private bool NotifyAboutDeletedCompany(Company changedCompany)
        {
            if (_selectedCompaniesSnapshot.Contains(changedCompany) && !changedCompany.IsSelected)
            {
                string question = "Are you sure you want to remove this company?\n\n" +
                                  "When removing a selected company the solution needs to be redeployed for the changes to take effect.\n\n" +
                                  "NOTE: Changes are saved automatically, therefore even if you reselect the company, the solution will still need to be redeployed for the foreign keys to match with the new company ID.";

                MessageBoxResult result = MessageBox.Show(question, "Please confirm",
                MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No); 
                    
                return result == MessageBoxResult.Yes;
            }

            return true;
        }

        /// <summary>
        /// Purely informational; nothing is redeployed here.
        /// </summary>
        private void NotifyAboutFirstCompany(Company company)
        {

            string message = $"Data source '{company.DataSourceID}' just had its first company selected.\nIn order for its data to be included, the solution must be redeployed.";

            MessageBox.Show(message, "Please note", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        /// <summary>
        /// Looks up the data source again and shows the notice only for cloud sources; a missing
        /// data source shows nothing.
        /// </summary>
        private void NotifyAboutCloudRedeploy(Company company)
        {
            var ds = Instance.DataSources.FirstOrDefault(dss => dss.ID == company.DataSourceID);

            if (ds == null)
                return;

            if(ds.IsCloudSource)
            {
                string message = $"\r\nSelecting new companies on cloud data sources requires at least a Data lake redeploy.\r\n\r\nThis can be done in the 'Deploy' tab -> 'Redeploy to Data Lake'.";

                MessageBox.Show(message, "Please note", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        /// <summary>
        /// Walks every checked company of every data source. It checks first for repeated local
        /// names, then for repeated non-blank mapped codes, and stops with a message at the first
        /// company that fails. For example, names Dept, Dept and Area give {Dept: 2}, and the
        /// message uses the singular "record". Exceptions are reported and return false.
        /// </summary>
        private bool CheckForDuplicatedDimensions()
        {
            try
            {
                foreach (var ds in DataSources) //check dims for all companies
                {
                    foreach (var comp in ds.Companies.Where(x => x.IsSelected))
                    {
                        // GroupBy uses the default case-sensitive string comparison here, so Dept
                        // and dept are not treated as duplicates by this check.
                        var duplicatedDimsOnMappedObj = comp.SelectedDimensions.GroupBy(x => x.Name)
                            .Where(g => g.Count() > 1)
                            .ToDictionary(x => x.Key, y => y.Count());

                        if (duplicatedDimsOnMappedObj.Count > 0)
                        {
                            string msg = "";
                            foreach (var item in duplicatedDimsOnMappedObj)
                            {
                                msg = msg + item.Key + Environment.NewLine;
                            }

                            string errroMsg = $"Local dimension names must be unique!\r\nPlease fix the duplicated record{(duplicatedDimsOnMappedObj.Count > 1 ? "s" : "")}:" +
                                                      $"\r\n\r\nDB: {ds.ServerInstanceName}\\{ds.DatabaseName}" +
                                                      $"\r\nCompany: {comp.Name}" +
                                                      $"\r\n\r\nDimension{(duplicatedDimsOnMappedObj.Count > 1 ? "s" : "")}:\r\n{msg}";
                            MessageBox.Show(errroMsg, "Dim duplicates check", MessageBoxButton.OK, MessageBoxImage.Hand);

                            return false;
                        }

                        //check for duplicated mapped global dimensions
                        var duplicatedDimsOnName = comp.SelectedDimensions.Where(x => !string.IsNullOrWhiteSpace(x.MappedObjectCode)).GroupBy(x => x.MappedObjectCode)
                            .Where(g => g.Count() > 1)
                            .ToDictionary(x => x.Key, y => y.Count());

                        if (duplicatedDimsOnName.Count > 0)
                        {
                            string msg = "";
                            foreach (var item in duplicatedDimsOnName)
                            {
                                msg = msg + item.Key + Environment.NewLine;
                            }

                            string errroMsg = $"Global dimensions can be mapped only once!\r\nPlease fix the duplicated record{(duplicatedDimsOnName.Count > 1 ? "s" : "")}:" +
                                                      $"\r\n\r\nDB: {ds.ServerInstanceName}\\{ds.DatabaseName}" +
                                                      $"\r\nCompany: {comp.Name}" +
                                                      $"\r\n\r\nGlobal Dimension{(duplicatedDimsOnName.Count > 1 ? "s" : "")}:\r\n{msg}";
                            MessageBox.Show(errroMsg, "Global Dim duplicates check", MessageBoxButton.OK, MessageBoxImage.Hand);

                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ReportError(ex);

                return false;
            }
        }

        /// <summary>
        /// With notifyUser true (the button), a success message is shown and errors are reported.
        /// With false (DuplicateAllCompanies), nothing is shown and exceptions are rethrown to the
        /// caller. Returns false when the duplicate check fails, and in that case nothing is
        /// deleted or written.
        /// </summary>
        private bool SaveFinancialDimensions(bool notifyUser) //isCalledFromButton
        {
            try
            {
                if (CheckForDuplicatedDimensions())
                {
                    // All existing company dimension rows are deleted before any are inserted. An insert
                    // failure partway through therefore leaves the setup only partly saved.
                    DeleteDimensionsFromDb();
                    SaveDimensionsToDb();

                    if (notifyUser)
                        MessageBox.Show("Saved successfully.", "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Rethrowing lets DuplicateAllCompanies' own catch report the error, so "Saving
                // failed!" appears only for a failed duplicate check.
                if (!notifyUser)
                    throw ex;

                ReportError(ex);

                return false;
            }
        }

        /// <summary>
        /// Copies a source row only if it has a name and its mapped code names an existing global
        /// dimension. Target rows are matched by Code: a match gets the mapped code, otherwise a
        /// new type "1" row is added with the source's index, code and name. Requires
        /// SelectedCompany to be set.
        /// </summary>
        private void DuplicateAllCompanies() //This will copy the selected company's dimensions to all other selected companies
        {
            try
            {
                // Global indexes are renumbered first so FinancialDimChanged copies current 1..n
                // values onto the target rows.
                RefreshIndexes();

                foreach (var ds in DataSources) //all data sources
                {
                    foreach (Company comp in ds.Companies.Where(x => x.IsSelected && x != SelectedCompany))//all companies
                    {
                        foreach (var dim in SelectedCompany.SelectedDimensions)
                        {
                            if (string.IsNullOrWhiteSpace(dim.Name) || string.IsNullOrEmpty(dim.MappedObjectCode) || 
                                !GlobalFinancialDimensions.ToList().Exists(l => l.Name == dim.MappedObjectCode)) 
                            {
                                continue;
                            }

                            // Matching is by Code, so a target row with the same name but a
                            // different code gets a new row rather than an update.
                            Func<CompanyObject, bool> compSourceCond = y => y.Code == dim.Code;     //take cond from currently selected company

                            var dimen = comp.SelectedDimensions.FirstOrDefault(compSourceCond);
                            if (dimen != null)
                            {
                                dimen.MappedObjectCode = dim.MappedObjectCode;
                            }
                            else
                            {
                                dimen = new CompanyDimensionObject(dim.Index, dim.Code, dim.Name, "1", comp);
                                dimen.MappedObjectCode = dim.MappedObjectCode;
                                comp.SelectedDimensions.Add(dimen);
                            }

                            // Passes the target company explicitly because the one-argument
                            // overload would act on SelectedCompany.
                            FinancialDimChanged(dimen, comp);
                        }
                    }
                }

                string successMsg = "";
                // In the wizard nothing is written to the database, and the message reports only
                // the copy.
                if (!App.IsInWizard)
                    successMsg = SaveFinancialDimensions(false) ? "Saved successfully." : "Saving failed!";
                    
                    
                    
                MessageBox.Show("Dimensions copied successfully.\n" + successMsg, "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }

        }

        /// <summary>
        /// The new row's index is the company's row count plus one. With 2 rows and 5 entries in
        /// AllDimensions, the index is 3 and the row takes AllDimensions[2]'s name and code. A name
        /// missing from the globals is also added as a global while fewer than 20 exist. When
        /// AllDimensions is used up, a custom "Dimension N" row is made instead.
        /// </summary>
        private void AddNewFinancialDimension()
        {
            try
            {
                if (SelectedCompany == null || !SelectedCompany.IsSelected)
                {
                    return;
                }

                CompanyObject financialDim = new CompanyDimensionObject();
                int financialDimIndex = SelectedCompany.SelectedDimensions.Count + 1;
                financialDim.Index = financialDimIndex.ToString();

                if (financialDimIndex <= SelectedCompany.AllDimensions.Count) //use g dim name
                {
                    string globalFinDimName = SelectedCompany.AllDimensions[SelectedCompany.SelectedDimensions.Count].Name;
                    string globalFinDimCode = SelectedCompany.AllDimensions[SelectedCompany.SelectedDimensions.Count].Code;

                    financialDim.Name = globalFinDimName;
                    financialDim.Code = globalFinDimCode;
                    financialDim.Type = "1";
                    financialDim.Company = SelectedCompany;

                    // Case-insensitive name match that skips globals with a blank name.
                    if (!GlobalFinancialDimensions.ToList().Exists(l => !string.IsNullOrWhiteSpace(l.Name) && l.Name.ToLowerInvariant() == financialDim.Name.ToLowerInvariant()))
                    {
                        if (GlobalFinancialDimensions.Count < 20)
                        {
                            // The new global copies the company dimension's code and name but is
                            // attached to no company.
                            CompanyObject globalFinDim = new CompanyObject((financialDimIndex).ToString(), globalFinDimCode, globalFinDimName, "1", null);

                            GlobalFinancialDimensions.Add(globalFinDim);
                            var obj = GlobalFinancialDimensions.Where(l => l.Name.ToLowerInvariant() == financialDim.Name.ToLowerInvariant()).FirstOrDefault();
                            if (obj != null)
                            {
                                obj.MappedObjectCode = financialDim.Name;
                            }
                        }
                        else
                            financialDim.Index = string.Empty;
                    }
                    else //Just remap g dims code 
                    {
                        var obj = GlobalFinancialDimensions.Where(l => l.Name.ToLowerInvariant() == financialDim.Name.ToLowerInvariant()).FirstOrDefault();

                        if (obj != null)
                        {
                            obj.MappedObjectCode = financialDim.Name;
                        }
                    }

                }
                else //use custom dim name
                {
                    // For example, a company with 3 entries in AllDimensions and 3 rows already
                    // gets index 4, name "Dimension 4" and code "Dimension4", mapped to its own
                    // name.
                    financialDim.Name = "Dimension " + financialDim.Index.ToString();
                    financialDim.Code = "Dimension" + financialDim.Index.ToString();
                    financialDim.MappedObjectCode = financialDim.Name;
                }

                if (!SelectedCompany.SelectedDimensions.ToList().Exists(l => l.Name.ToLowerInvariant() == financialDim.Name.ToLowerInvariant()))
                {
                    SelectedCompany.SelectedDimensions.Add(financialDim);
                }
                else
                {

                    // When the name is already used in this company, the row takes the first
                    // global name the company lacks; if the company already has every global name,
                    // the row is not added.
                    foreach (var itemGFD in GlobalFinancialDimensions)
                    {
                        if (!SelectedCompany.SelectedDimensions.ToList().Exists(l => l.Name.ToLowerInvariant() == itemGFD.Name.ToLowerInvariant()))
                        {
                            financialDim.Name = itemGFD.Name;
                            financialDim.Code = itemGFD.Code;
                            SelectedCompany.SelectedDimensions.Add(financialDim);
                            break;
                        }
                    }

                }

                // Matches only the new row by reference, and only when it still has an index.
                foreach (var dim in SelectedCompany.SelectedDimensions.Where(obj => obj.Index != string.Empty && obj == financialDim))
                {
                    dim.MappedObjectCode = financialDim.Name;
                }

                RefreshIndexes();

                // Aligns the new row with its AllDimensions entry and copies the matching global's
                // index onto it.
                FinancialDimChanged(financialDim);
                OnPropertyChanged("GlobalFinancialDimensions");
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// In the wizard, errors go through LoggerService as ERROR_180; otherwise a message box
        /// shows the message and stack trace.
        /// </summary>
        private void ReportError(Exception ex)
        {
            if (App.IsInWizard)
                LoggerService.ShowError("ERROR_180", "Error message: \n" + ex.Message + "\n\nStack trace:\n" + ex.StackTrace);
            else
                MessageBox.Show("Error message: \n" + ex.Message + "\n\nStack trace:\n" + ex.StackTrace, "An unexpected error occured", MessageBoxButton.OK, MessageBoxImage.Error);

        }

        /// <summary>
        /// Renumbers globals 1..n in list order, so removing the second of four leaves 1, 2, 3.
        /// Company rows keep their old Index until FinancialDimChanged copies the new values.
        /// </summary>
        private void RefreshIndexes()
        {
            int index = 1;
            foreach (var itemDim in GlobalFinancialDimensions)
            {
                itemDim.Index = index.ToString();
                index++;
            }
        }

        /// <summary>
        /// The limit of 20 is checked before the company check, and a checked company must be
        /// picked even though the new global belongs to no company. If "Dimension 1" and "Dimension
        /// 2" exist, GenerateName returns 2 and the new global is "Dimension 3" with code
        /// "Dimension3".
        /// </summary>
        private void OnAddNewCustomGlobalFinancialDimensionCommand()
        {
            try
            {
                if (GlobalFinancialDimensions.Count >= 20)
                {
                    System.Windows.Forms.DialogResult diaRes = System.Windows.Forms.MessageBox.Show("Only 20 Global Dimensions are allowed ", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }

                if (SelectedCompany == null || !SelectedCompany.IsSelected)
                {
                    return;
                }

                int defaultIndex = GenerateName();

                CompanyObject financialDim = new CompanyObject((defaultIndex + 1).ToString(), "Dimension" + (defaultIndex + 1).ToString(), "Dimension " + (defaultIndex + 1).ToString(), "1", null);

                GlobalFinancialDimensions.Add(financialDim);
                RefreshIndexes();
                OnPropertyChanged("GlobalFinancialDimensions");
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Returns -1 when the warehouse database is absent, the connection does not open, or the
        /// query returns null. A non-null result is cast directly to int. The connector is disposed
        /// by the using block.
        /// </summary>
        private int GetCompanyID(int dsID, Company company)
        {
            try
            {
                int Id = -1;
                var query = DatabaseSqlScripts.GetCompanyID(dsID, company);
                using (var ReferenceConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
                {
                    if (ReferenceConnector.DatabaseExists() && ReferenceConnector.OpenConnection())
                    {
                        var result = ReferenceConnector.ExecuteScalar(query);

                        if (result != null)
                            Id = (int)result;
                        else
                            Id = -1;
                    }
                }

                return Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Runs the reset only when the warehouse database exists, opens, and has a setup.Dimension
        /// table. Otherwise it does nothing, and the caller still goes on to insert rows.
        /// </summary>
        private void DeleteDimensionsFromDb()
        {
            try
            {
                using (var datawarehouseConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
                {
                    if (datawarehouseConnector.DatabaseExists() && datawarehouseConnector.OpenConnection() && DimensionSetupExists(datawarehouseConnector, Instance.WarehouseDataSource))
                    {
                        datawarehouseConnector.ExecuteSqlScript(DatabaseSqlScripts.ResetDimensions());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Skips data sources with no warehouse ID (null or -1) and companies that are not deployed
        /// (ID -1). It then inserts each row except those with Type "-1", an empty Index or an
        /// empty mapped code. GetCompanyID opens a separate connection for each company.
        /// </summary>
        private void SaveDimensionsToDb()
        {
            try
            {
                using (var datawarehouseConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
                {
                    if (datawarehouseConnector.DatabaseExists() && datawarehouseConnector.OpenConnection()) //Check db not null
                    {
                        foreach (DatabaseDataSource ds in DataSources)
                        {
                            int? datasourceID = datawarehouseConnector.GetDataSourceID(ds.ServerInstanceName, ds.DatabaseName);

                            if (datasourceID == null || datasourceID == -1)
                                continue;

                            foreach (Company comp in ds.Companies.Where(x => x.IsSelected)) //ALL companies that are selected
                            {
                                int companyID = GetCompanyID(datasourceID.Value, comp);

                                if (companyID <= -1) //If the company was not deployed skip the current company
                                    continue;

                                foreach (var dim in comp.SelectedDimensions)//insert them into the dimension setup
                                {
                                    if (dim.Type == "-1" || string.IsNullOrEmpty(dim.Index) || string.IsNullOrEmpty(dim.MappedObjectCode))
                                        continue;

                                    var query = DatabaseSqlScripts.InsertDimension(Instance.WarehouseDataSource.DatabaseName, companyID.ToString(), dim.Index, dim.Code, dim.Type, dim.MappedObjectCode);
                                    datawarehouseConnector.ExecuteSqlScript(query);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks for a setup.Dimension table in the catalog named by ds.DatabaseName, with single
        /// quotes doubled inside the literal. The scalar result is compared to "1" as text.
        /// </summary>
        private bool DimensionSetupExists(IDataWarehouseConnector DatawarehouseConnector, DatabaseDataSource ds)
        {
            try
            {
                string existsScript =
                    $"IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'Dimension' AND TABLE_CATALOG = '{ds.DatabaseName?.Replace("'", "''")}' AND TABLE_SCHEMA = 'setup')\r\n                    BEGIN\r\n                        SELECT 1\r\n                    END\r\n                    ELSE\r\n                    BEGIN\r\n                        SELECT 0\r\n                    END";
                bool exists = DatawarehouseConnector.ExecuteScalar(existsScript).ToString() == "1";
                return exists;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes the global, renumbers the rest, and re-syncs every row of every company in
        /// Instance.Companies. With globals A, B, C at 1, 2, 3, removing B leaves A=1 and C=2; rows
        /// mapped to C take index 2, and rows mapped to B lose their index and mapped code.
        /// </summary>
        private void RemoveDimension(CompanyObject dimension)
        {
            GlobalFinancialDimensions.Remove(dimension);
            RefreshIndexes();

            foreach (var comp in Instance.Companies)
                foreach (var dim in comp.SelectedDimensions)
                    FinancialDimChanged(dim, comp);

            OnPropertyChanged("GlobalFinancialDimensions");
        }

        /// <summary>
        /// Imports the picked company's dimensions whose Index is at most 20 and whose name is not
        /// yet a global, matched case-insensitively. The index set here is provisional, because
        /// RefreshIndexes renumbers the list. A non-numeric Index makes Convert.ToInt32 throw, and
        /// the error is reported.
        /// </summary>
        private void OnaddGlobalFinDimsFromSelectedCompanyCommand()
        {
            try
            {
                if (GlobalFinancialDimensions.Count >= 20)
                {
                    System.Windows.Forms.DialogResult diaRes = System.Windows.Forms.MessageBox.Show("Only 20 Global Dimensions are allowed ", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }


                if (SelectedCompany == null || !SelectedCompany.IsSelected)
                {
                    return;
                }


                foreach (var itemDim in SelectedCompany.AllDimensions) //all Dims
                {
                    int index = Convert.ToInt32(itemDim.Index);

                    if (index > 20)
                        continue;

                    if (!GlobalFinancialDimensions.ToList().Exists(l => l.Name.ToLowerInvariant() == itemDim.Name.ToLowerInvariant()))
                    {
                        GlobalFinancialDimensions.Add(new CompanyObject((index + 1).ToString(), itemDim.Code, itemDim.Name, "1", null));
                    }
                }

                RefreshIndexes();
                OnPropertyChanged("GlobalFinancialDimensions");

            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Entry point for the command binding; it always acts on SelectedCompany.
        /// </summary>
        private void FinancialDimChanged(CompanyObject obj)
        {
            FinancialDimChanged(obj, SelectedCompany);
        }

        /// <summary>
        /// A named row is aligned with the company's AllDimensions entry of the same name: it takes
        /// that entry's backing type, name and code, and the entry is marked Type "1". The row then
        /// takes the index of the global whose name equals its mapped code. If no global matches,
        /// its index and mapped code are cleared, which stops it from being saved. A row with no
        /// name but a code is marked Type "-1", which SaveDimensionsToDb skips.
        /// </summary>
        private void FinancialDimChanged(CompanyObject obj, Company company)
        {
            try
            {
                //try find matching dimension from SelectedDimensions

                if (obj != null && !string.IsNullOrWhiteSpace(obj.Name))
                {

                    var objAllDims = company.AllDimensions.FirstOrDefault(x => x.Name.ToLowerInvariant() == obj.Name.ToLowerInvariant());
                    if (objAllDims != null)
                    {
                        obj.BackingEntityType = objAllDims.BackingEntityType;
                        objAllDims.Type = "1";

                        obj.Name = objAllDims.Name;
                        obj.Code = objAllDims.Code;
                    }
                    // Takes the first row in the company with this name, which may be obj itself
                    // or an earlier row with the same name.
                    var objSelDims = company.SelectedDimensions.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Name) && x.Name.ToLowerInvariant() == obj.Name.ToLowerInvariant());
                    var globalFinDim = GlobalFinancialDimensions.Where(l => obj.MappedObjectCode != null && l.Name.ToLowerInvariant() == obj.MappedObjectCode.ToLowerInvariant()).FirstOrDefault();


                    if (globalFinDim != null)
                    {
                        objSelDims.Index = globalFinDim.Index;
                        // Records on the global which local row it is mapped to, using the row's
                        // name.
                        globalFinDim.MappedObjectCode = objSelDims.Name;
                    }
                    else
                    {
                        objSelDims.Index = string.Empty;
                        objSelDims.MappedObjectCode = string.Empty;
                    }
                }
                else if (obj != null && !string.IsNullOrWhiteSpace(obj.Code))
                {
                    var objAllDims = company.AllDimensions.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Name) && x.Code.ToLowerInvariant() == obj.Code.ToLowerInvariant());
                    if (objAllDims != null)
                    {
                        obj.BackingEntityType = objAllDims.BackingEntityType;
                        objAllDims.Type = "-1";
                    }
                    var objSelDims = company.SelectedDimensions.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Name) && x.Code.ToLowerInvariant() == obj.Code.ToLowerInvariant());

                    if (objSelDims != null)
                    {
                        objSelDims.Type = "-1";
                    }
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Returns i-1 for the first i from 1 to 20 whose "Dimension i" is not a global name,
        /// matched case-insensitively; callers add 1. If "Dimension 1" exists and "Dimension 2"
        /// does not, it returns 1 and callers use 2. If all 20 exist, it returns 0 and callers use
        /// 1.
        /// </summary>
        public int GenerateName()
        {
            for (int i = 1; i < 21; i++)
            {
                if (!GlobalFinancialDimensions.ToList().Exists(x => x.Name.ToLowerInvariant() == string.Format("Dimension {0}", i).ToLowerInvariant()))
                {
                    return i - 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Stops at Company.MaxDimensions. The number comes from GenerateName, which checks global
        /// financial names, not item dimensions. The row is inserted at that number capped to the
        /// list length; with GenerateName at 1 and no item rows, it goes at position 0.
        /// </summary>
        private void AddNewItemDimension()
        {
            if (SelectedCompany.SelectedItemDimensions.Count == Company.MaxDimensions) return;

            int defaultIndex = GenerateName();
            CompanyObject newItem = new CompanyDimensionObject((defaultIndex + 1).ToString(), "ItemDimension" + (defaultIndex + 1).ToString(), "Item Dimension " + (defaultIndex + 1).ToString(), "2", null);

            SelectedCompany.SelectedItemDimensions.Insert(Math.Min(defaultIndex, SelectedCompany.SelectedItemDimensions.Count), newItem);

        }
        #endregion

        #region Private

        /// <summary>
        /// SelectedCompany is cleared first, so picking a data-source node or passing any other
        /// parameter leaves no company picked. SelectedDataSource changes only when a company node
        /// is picked. Both notifications are raised again at the end even if nothing changed.
        /// </summary>
        private void SelectionChanged(object parameter)
        {
            SelectedCompany = null;

            if (parameter != null && parameter is TreeNode)
            {
                TreeNode node = parameter as TreeNode;

                if (node.Tag is TreeListViewNode)
                {
                    TreeListViewNode listNode = node.Tag as TreeListViewNode;

                    if (listNode.Item is Company)
                    {
                        var comp = listNode.Item as Company;
                        SelectedCompany = comp;
                        SelectedDataSource = GetCompanyDs(listNode);
                        IsCompanySelected = true;//Close the panel
                    }
                    else
                        IsCompanySelected = false;
                }
            }

            OnPropertyChanged("IsCompanySelected");
            OnPropertyChanged("SelectedCompany");
        }

        /// <summary>
        /// Climbs parent links until a node holding a DatabaseDataSource is found, and returns null
        /// at the root. CreateMenu sets each company node's Parent, so the data source is normally
        /// found one level up.
        /// </summary>
        private DatabaseDataSource GetCompanyDs(TreeListViewNode listNode)
        {
            while (listNode.Parent != null)
            {
                if (listNode.Parent != null)
                {
                    if (listNode.Parent.Item is DatabaseDataSource)
                        return listNode.Parent.Item as DatabaseDataSource;
                    listNode = listNode.Parent;
                }
            }

            return null;
        }

        /// <summary>
        /// Only removes the row; no other list is re-synced.
        /// </summary>
        private void RemoveItemDimension(CompanyObject dimension)
        {
            SelectedCompany.SelectedItemDimensions.Remove(dimension);
        }

        /// <summary>
        /// Only removes the row; global mappings keep their MappedObjectCode until
        /// FinancialDimChanged runs again.
        /// </summary>
        private void RemoveFinancialDimension(CompanyObject dimension)
        {
            SelectedCompany.SelectedDimensions.Remove(dimension);
        }

        /// <summary>
        /// Replaces the whole tree, so node objects from the previous tree are no longer part of
        /// Nodes.
        /// </summary>
        private void LoadCompanies()
        {
            Nodes = CreateMenu();
        }

        /// <summary>
        /// Runs three checks per row in order: a non-empty mapped code shared with a row of
        /// different Index, a name shared with a row of different Index, and an empty name. The
        /// first failure logs its error and returns false. Rows with the same Index count as the
        /// same row, and a name of only spaces passes. For example, A (Index 1, mapped X) and B
        /// (Index 2, mapped X) fail with ERROR_266_1.
        /// </summary>
        public bool CheckDimensions(IEnumerable<CompanyObject> src, bool checkName = true) //Check for empty rows and whitespace
        {
            try
            {
                foreach (var selDim in src)
                {

                    if (src.Any(x => x.MappedObjectCode == selDim.MappedObjectCode && x.Index != selDim.Index && selDim.MappedObjectCode != "" && selDim.MappedObjectCode != null))
                    {
                        LoggerService.ShowError("ERROR_266_1");
                        return false;
                    }

                    if (src.Any(x => x.Name == selDim.Name && x.Index != selDim.Index))
                    {
                        LoggerService.ShowError("ERROR_265_1");
                        return false;
                    }

                    if (selDim.Name == "")
                    {
                        LoggerService.ShowError("ERROR_268_1");
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ReportError(ex);

                return false;
            }
        }

        /// <summary>
        /// Tenant-mode sources are left out. Cloud sources are labelled by their ADF environment
        /// name and others by ID. Each company node gets a trailing space in its name and a Parent
        /// link to its data-source node, which GetCompanyDs relies on.
        /// </summary>
        public TreeListViewNodeCollection CreateMenu()
        {
            TreeListViewNodeCollection tree = new TreeListViewNodeCollection();
            if (DataSources != null)
            {
                foreach (DatabaseDataSource DatabaseDataSource in DataSources)
                    if (!DatabaseDataSource.IsTenantMode)
                    {
                        TreeListViewNode dataSourceNode;

                        if (DatabaseDataSource.IsCloudSource)
                            dataSourceNode = new TreeListViewNode(null) { Name = DatabaseDataSource.ADF.BCEnviromentName, Item = DatabaseDataSource };
                        else
                            dataSourceNode = new TreeListViewNode(null) { Name = DatabaseDataSource.ID, Item = DatabaseDataSource };

                        tree.Root.Children.Add(dataSourceNode);
                        foreach (var c in DatabaseDataSource.Companies)
                        {
                            TreeListViewNode companyNode = new TreeListViewNode(null) { Name = string.Format("{0} ", c.Name), ID = 0 };
                            companyNode.Item = c;
                            companyNode.Parent = dataSourceNode;
                            dataSourceNode.Children.Add(companyNode);
                        }
                    }
            }
            return tree;
        }
        #endregion End Private

        #region Cleaning
        /// <summary>
        /// For every checked company in data sources that have one, blank codes are filled from the
        /// name with spaces removed, so "Cost Center" becomes "CostCenter". Rows with blank names
        /// are then removed; they are collected into a list first so the collection is not modified
        /// while enumerated.
        /// </summary>
        public void CleanDimensionEntries()
        {
            try
            {
                // This local variable shadows the DataSources property and holds only data sources
                // that have at least one checked company.
                var DataSources = Instance.DataSources.Where(x => x.Companies.Any(y => y.IsSelected)); //all selected-  DataSources

                foreach (var ds in DataSources) // all data sources
                {
                    var companies = ds.Companies.Where(y => y.IsSelected); //all selected companies   

                    foreach (Company c in companies) //this refers to all selected companies on all DataSources
                    {
                        foreach (var dim in c.SelectedDimensions.Where(x => !string.IsNullOrWhiteSpace(x.Name)))
                        {
                            if (string.IsNullOrWhiteSpace(dim.Code))
                                dim.Code = dim.Name.Replace(" ", "");
                        }

                        List<CompanyObject> removeDims = c.SelectedDimensions.Where(x => string.IsNullOrWhiteSpace(x.Name)).ToList(); //Get all dimensions without a name

                        foreach (var dim in removeDims) //and remove them
                        {
                            c.SelectedDimensions.Remove(dim);
                        }
                    }
                }

                // Logged only after all companies have been cleaned; an exception earlier skips
                // this entry and is reported instead.
                RoboticTestsHandler.InsertLog( Instance.Name, LogStepEnum.Companies, LogTypeEnum.Informational, "Companies Data Saved");
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        #endregion Cleaning

    }
}
