/*
 * Backs a Properties tab whose left side is a tree menu of settings pages and whose right side
 * shows the page chosen by the selected node's ID. Selecting a node sets MenuIndex and, for the
 * Data Warehouse and Date nodes, pushes current instance data into the matching child view model
 * obtained from the shared AppInstance. The tab also edits translation tables held in the shared
 * ApplicationSettings, saves those settings, and scrolls the tree through commands. CreateMenu
 * builds the fixed entries; RefreshModules rebuilds them and appends the selected cube and
 * dimension modules from the imported module repository.
 */
using RenveRex.Common.Controls.TreeListView.Tree;
using RenveRex.Common.ViewModel.Properties;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.UI;
using RenveRex.Model.UI.TreeView;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;


namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// Exported as a view and filled by MEF composition; the imported members below are set only
    /// after the constructor has run, so the constructor must not use them.
    /// </summary>
    [ViewExport(typeof(PropertiesViewModel))]
    public class PropertiesViewModel : WorkspaceViewModel, ITabViewModel, IPartImportsSatisfiedNotification
    {
        #region Variables

        /// <summary>
        /// Source of the cube and dimension lists that RefreshModules filters by IsSelected.
        /// </summary>
        [Import(typeof(IModuleRepository))]
        private IModuleRepository ModuleRepository;

        /// <summary>
        /// Backing value for MenuIndex; starts at 0, the ID of the Instance Properties entry.
        /// </summary>
        int _menuIndex = 0;
        /// <summary>
        /// Backing value for SelectedTranslatedTable, whose setter also announces
        /// SelectedTranslatedTableColumns.
        /// </summary>
        TranslatedTable _selectedTranslatedTable;
        /// <summary>
        /// Backing fields for the group nodes that RefreshModules recreates on each call.
        /// </summary>
        private TreeListViewNode _dimensisonsNode = null;
        private TreeListViewNode _cubesNode = null;
        /// <summary>
        /// Current menu tree; assigned directly by the constructor and RefreshModules, which raise
        /// the Nodes notification themselves where needed.
        /// </summary>
        private TreeListViewNodeCollection _nodes = null;
        /// <summary>
        /// Shared settings object; the pass-through properties below read and write it directly,
        /// and OnSaveConfigCommand validates and saves it.
        /// </summary>
        [Import("ApplicationSettings")]
        private ApplicationSettings AppSettings;

        /// <summary>
        /// Backing field for the imported Logger, which the check and save methods write error
        /// codes to.
        /// </summary>
        private LoggerService _logger;

        #endregion

        #region ViewModel

        /// <summary>
        /// Each child view model is looked up from App on every access rather than cached, and is
        /// null while App has not been imported yet.
        /// </summary>
        private DatawarehouseSetupPropertiesViewModel datawarehouseSetupViewModel
        {
            get { return this.App != null ? this.App.GetViewModel<DatawarehouseSetupPropertiesViewModel>() : null; }
        }

        private DatePropertiesViewModel dateViewModel
        {
            get { return this.App != null ? this.App.GetViewModel<DatePropertiesViewModel>() : null; }
        }

        private DatawarehousePropertiesViewModel datawarehouseViewModel
        {
            get { return this.App != null ? this.App.GetViewModel<DatawarehousePropertiesViewModel>() : null; }
        }

        private AnalysisPropertiesViewModel analysisPropertiesViewModel
        {
            get { return this.App != null ? this.App.GetViewModel<AnalysisPropertiesViewModel>() : null; }
        }

        private ModulesPropertiesViewModel modulesPropertiesViewModel
        {
            get { return this.App != null ? this.App.GetViewModel<ModulesPropertiesViewModel>() : null; }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Controls the connections to SQL
        /// </summary>
        public IDataWarehouseConnector DatawarehouseConnector { get; set; }

        /// <summary>
        /// Analysis Database Setup Interface
        /// </summary>
        public IAnalysisDatabaseConnector AnalysisDatabaseConnector { get; set; }

        /// <summary>
        /// Snapshot Database Setup Interface
        /// </summary>
        public ISnapshotDatabaseConnector SnapshotDatabaseConnector { get; set; }

        /// <summary>
        /// Builds a new CollectionViewSource on every read over the selected table's columns, so a
        /// binding gets a fresh view each time SelectedTranslatedTable changes; returns null when
        /// no table is selected.
        /// </summary>
        public CollectionViewSource SelectedTranslatedTableColumns
        {
            get
            {
                if (SelectedTranslatedTable == null) return null;
                CollectionViewSource cvs = new CollectionViewSource { Source = SelectedTranslatedTable.TranslatedColumns };

                return cvs;
            }
        }
        /// <summary>
        /// The setter raises both names so the column grid re-reads SelectedTranslatedTableColumns
        /// whenever the selected table changes.
        /// </summary>
        public TranslatedTable SelectedTranslatedTable
        {
            get { return _selectedTranslatedTable; }
            set
            {
                _selectedTranslatedTable = value;
                this.OnPropertyChanged("SelectedTranslatedTable");
                this.OnPropertyChanged("SelectedTranslatedTableColumns");
            }
        }

        /// <summary>
        /// Exposes the settings collection itself, so adds and removes made by the commands below
        /// change the settings that OnSaveConfigCommand saves.
        /// </summary>
        public ObservableCollection<TranslatedTable> TranslatedTables { get { return AppSettings.TranslatedTables; } }

        /// <summary>
        /// Use Wizard for new Instances
        /// </summary>
        public bool UseInstanceWizard { get { return AppSettings.UseInstanceWizard; } set { AppSettings.UseInstanceWizard = value; } }

        /// <summary>
        /// Overwrite Standard Objects
        /// </summary>
        public bool OverwriteStandardObjects { get { return Instance.OverwriteStandardObjects; } set { Instance.OverwriteStandardObjects = value; this.OnPropertyChanged("OverwriteStandardObjects"); } }

        /// <summary>
        /// Use Wizard on Startup
        /// </summary>
        public bool UseWizardOnStartup { get { return AppSettings.UseWizardOnStartup; } set { AppSettings.UseWizardOnStartup = value; } }

        /// <summary>
        /// DataBase Execution Time
        /// </summary>
        public string DBExecutionTime { get { return AppSettings.DBExecutionTime; } set { AppSettings.DBExecutionTime = value; } }

        /// <summary>
        /// RenveRex Error Message Service
        /// </summary>
        public string BI4ErrorMessageService { get { return AppSettings.BI4ErrorMessageService; } set { AppSettings.BI4ErrorMessageService = value; } }

        /// <summary>
        /// RenveRex License Service
        /// </summary>
        public string BI4LicenseService { get { return AppSettings.BI4LicenseService; } set { AppSettings.BI4LicenseService = value; } }

        /// <summary>
        /// SQL DWH Timeout
        /// </summary>
        public int SQLDWHTimeOut { get { return AppSettings.SQLDWHTimeOut; } set { AppSettings.SQLDWHTimeOut = value; } }

        /// <summary>
        /// The getter tolerates a missing App and returns null, but the setter dereferences App and
        /// so needs the import to be satisfied.
        /// </summary>
        public RalreTo Instance
        {
            get { return this.App != null ? this.App.Instance : null; }
            set { this.App.Instance = value; this.OnPropertyChanged("Instance"); }
        }
        /// <summary>
        /// Raises a change notification; SelectionChanged sets it from the chosen node's ID to
        /// switch the visible page.
        /// </summary>
        public int MenuIndex { get { return _menuIndex; } set { _menuIndex = value; this.OnPropertyChanged("MenuIndex"); } }
        /// <summary>
        /// Has no change notification, so RefreshPackageModules resetting it to 0 is not pushed to
        /// bindings through this property.
        /// </summary>
        public int SelectedIndex { get; set; }
        public ModuleCore SelectedModule { get; set; }
        /// <summary>
        /// Group node for dimension modules, replaced by a new instance in each RefreshModules
        /// call.
        /// </summary>
        public TreeListViewNode DimensionsNode
        {
            get { return _dimensisonsNode; }
            set
            {
                _dimensisonsNode = value;
                this.OnPropertyChanged("DimensionsNode");
            }
        }
        public TreeListViewNode CubesNode
        {
            get { return _cubesNode; }
            set
            {
                _cubesNode = value;
                this.OnPropertyChanged("CubesNode");
            }
        }
        /// <summary>
        /// The setter notifies, but CreateMenu results are written to _nodes directly, so those
        /// paths raise "Nodes" explicitly.
        /// </summary>
        public TreeListViewNodeCollection Nodes
        {
            get { return _nodes; }
            set
            {
                _nodes = value;
                this.OnPropertyChanged("Nodes");
            }
        }

        /// <summary>
        /// Shared application object through which Instance and the child view models are reached.
        /// </summary>
        [Import("AppInstance")]
        protected AppInstance App { get; set; }

        /// <summary>
        /// Imported connector; not read by any member of this class.
        /// </summary>
        [Import]
        private IConnector Connector { get; set; }

        /// <summary>
        /// AllowRecomposition lets the container replace the logger later; the setter simply swaps
        /// the backing field.
        /// </summary>
        [Import("LoggerService", AllowRecomposition = true)]
        public LoggerService Logger { get { return _logger; } set { _logger = value; } }

        #endregion

        /// <summary>
        /// Builds only the fixed menu entries; cube and dimension groups appear once RefreshModules
        /// runs.
        /// </summary>
        public PropertiesViewModel()
        {
            base.TabCaption = "Properties";
            _nodes = CreateMenu();
        }

        #region Methods

        /// <summary>
        /// Resets SelectedIndex to 0 and tells bindings to re-read Nodes; it does not rebuild the
        /// tree, which RefreshModules does.
        /// </summary>
        public void RefreshPackageModules()
        {
            this.SelectedIndex = 0;
           
            this.OnPropertyChanged("Nodes");
        }

        /// <summary>
        /// Expects a TreeNode whose Tag is the TreeListViewNode built in CreateMenu or
        /// RefreshModules; a null parameter is ignored.
        /// </summary>
        public void SelectionChanged(object param)
        {
            if (param == null) return;
            // The cast throws InvalidCastException if the parameter is not a TreeNode or its Tag
            // is not a TreeListViewNode.
            TreeListViewNode trvNode = (TreeListViewNode)((TreeNode)param).Tag;
            // SelectedModule is null for the fixed menu entries, because only module nodes carry
            // an Item.
            this.SelectedModule = trvNode.Item as ModuleCore;
            int menuIndex = trvNode.ID;

            // Group headers carry ID -1, so clicking one keeps the current page; every cube and
            // dimension node carries ID 4, so they all share one page.
            if (menuIndex > -1)
                this.MenuIndex = menuIndex;
            // Both sides pass through the same ToUpperTrim call before comparing, so this relies
            // on the node Name set in CreateMenu.
            if (trvNode.Name.ToUpperTrim() == "Data Warehouse Properties".ToUpperTrim())
            {
                // The check's result is ignored here; failures are only logged, and the refresh
                // runs either way.
                this.CheckDwhDBFileOptions();

                if (!this.datawarehouseViewModel.IsNull()) this.datawarehouseViewModel.Refresh();
            }

            if (trvNode.Name.ToUpperTrim() == "Date".ToUpperTrim())
            {
                if (!this.dateViewModel.IsNull())
                {
                    // Copies the instance's fiscal dates into the Date page each time the node is
                    // chosen, so the page reflects the current instance.
                    this.dateViewModel.FiscalDates = this.App.Instance.FiscalDates;
                    this.dateViewModel.SelectedTypeOfCalendar = this.App.Instance.FiscalDates.AccPeriodQarter.TypeOfCalendar.TypeValue;
                    // A stored SelectedFiscalDate of -1 is shown as 1; for example -1 becomes 1,
                    // while 4 stays 4.
                    this.dateViewModel.SelectedFiscalDate = (this.App.Instance.FiscalDates.SelectedFiscalDate == -1 ? 1 : this.App.Instance.FiscalDates.SelectedFiscalDate);
                }
            }
        }

        /// <summary>
        /// The parameter must be a TextBox; the cast throws otherwise.
        /// </summary>
        public void FileSelect(object parameter)
        {
            string selectedPath = this.WindowSelectedPath();

            // A cancelled dialog yields string.Empty, which leaves the box's existing text
            // untouched.
            if (selectedPath != string.Empty)
                ((TextBox)parameter).Text = selectedPath;
        }

        /// <summary>
        /// Parameter layout is a List&lt;object&gt; with the table collection at index 0 and the
        /// table to remove at index 1.
        /// </summary>
        public void RemoveTranslatedTable(object parameters)
        {
            List<object> param = (List<object>)parameters;
            ObservableCollection<TranslatedTable> sender = (ObservableCollection<TranslatedTable>)param[0];
            TranslatedTable item = (TranslatedTable)param[1];

            sender.Remove(item);
        }

        /// <summary>
        /// Same layout as RemoveTranslatedTable, but index 0 holds the owning TranslatedTable and
        /// index 1 the column.
        /// </summary>
        public void RemoveTranslatedColumn(object parameters)
        {
            List<object> param = (List<object>)parameters;
            TranslatedTable tableSender = (TranslatedTable)param[0];
            TranslatedColumn item = (TranslatedColumn)param[1];

            tableSender.TranslatedColumns.Remove(item);
        }

        /// <summary>
        /// Only index 0, the target collection, is read from the parameter list.
        /// </summary>
        public void AddTranslatedTable(object parameters)
        {
            List<object> param = (List<object>)parameters;
            ObservableCollection<TranslatedTable> sender = (ObservableCollection<TranslatedTable>)param[0];

            TranslatedTable item = new TranslatedTable();
            // The suffix is the count before the add: on an empty list the name is
            // "WriteOriginalName " with a trailing space, and with two existing tables it is
            // "WriteOriginalName 2".
            int count = sender.Count;
            string countAdd = (count == 0 ? "" : count.ToString());
            item.OriginalTableName = "WriteOriginalName " + countAdd;
            item.TranslatedTableName = "WriteTranslatedName " + countAdd;

            sender.Add(item);
        }

        /// <summary>
        /// Index 0 is the currently selected table and may be null when nothing is selected.
        /// </summary>
        public void AddTranslatedColumn(object parameters)
        {
            List<object> param = (List<object>)parameters;
            TranslatedTable tableSender = (TranslatedTable)param[0];
            // Without a selected table there is nowhere to add the column, so the user is told and
            // nothing changes.
            if (tableSender == null)
            {
                System.Windows.MessageBox.Show("Please first select a table!");
                return;
            }
            TranslatedColumn item = new TranslatedColumn();

            // Same numbering as AddTranslatedTable, counted within this table's columns: the third
            // column added is named "WriteTranslatedName 2".
            int count = tableSender.TranslatedColumns.Count;
            string countAdd = (count == 0 ? "" : count.ToString());
            item.OrignalColumnName = "WriteOriginalName " + countAdd;
            item.TranslatedColumnName = "WriteTranslatedName " + countAdd;

            tableSender.TranslatedColumns.Add(item);
        }

        /// <summary>
        /// Cuts everything from the first backslash; "SRV\INST" gives "SRV", "SRV" gives "SRV", and
        /// "\INST" has its backslash at index 0, so it is returned whole.
        /// </summary>
        public string GetHostName(string sqlname)
        {
            // remove default instance name
            int length = sqlname.IndexOf("\\");
            // IndexOf returns -1 when there is no backslash, and 0 when the string starts with
            // one; both fall back to the full length.
            if (!(length > 0))
                length = sqlname.Length;
            return sqlname.Substring(0, length);
        }

        /// <summary>
        /// Reports true when the server part of the name resolves to the same host name as this
        /// machine.
        /// </summary>
        public bool LocalHost(string sqlname)
        {
            IPHostEntry he, heLocal;
            try
            {
                // Any resolution failure, including an unknown host, is treated as not local
                // rather than reported.
                he = Dns.GetHostEntry(GetHostName(sqlname));
                heLocal = Dns.GetHostEntry(Dns.GetHostName());
            }
            catch (Exception)
            {
                return false;
            }

            // Host names are compared with ordinal, case-sensitive equality.
            if (he.HostName.Equals(heLocal.HostName))
                return true;

            return false;
        }

        /// <summary>
        /// stype 0 moves the view 3 units down and any other value moves it 3 units up; the new
        /// offset is clamped to the range from 0 to ScrollableHeight.
        /// </summary>
        public void Scroll(object parameter, int stype)
        {
            ScrollViewer scrollViewer = this.ScrollViewer(parameter);

            if (scrollViewer != null)
            {
                double _ScrollSize = 0;
                // OnScrollDown passes 0 and OnScrollUp passes 1.
                if (stype == 0)
                    _ScrollSize = 3;
                else
                    _ScrollSize = -3;

                if (_ScrollSize != 0)
                {
                    // Relative step becomes an absolute offset, for example 1 - 3 = -2, which the
                    // clamp below turns into 0.
                    _ScrollSize += scrollViewer.VerticalOffset;
                    //scroll view box..............................
                    if (_ScrollSize < 0)
                    {
                        _ScrollSize = 0;
                    }
                    else if (_ScrollSize > scrollViewer.ScrollableHeight)
                    {
                        _ScrollSize = scrollViewer.ScrollableHeight;
                    }
                    scrollViewer.ScrollToVerticalOffset(_ScrollSize);
                }
            }
        }

        /// <summary>
        /// Relies on the TreeList template having a border as its first visual child with the
        /// ScrollViewer as that border's first child; any other template gives null or throws from
        /// GetChild.
        /// </summary>
        public ScrollViewer ScrollViewer(object parameter)
        {
            DependencyObject border = VisualTreeHelper.GetChild(parameter as TreeList, 0);
            if (border != null)
                return VisualTreeHelper.GetChild(border, 0) as ScrollViewer;
            return null;
        }

        /// <summary>
        /// Group headers get ID -1 and bold text; the ID of every other entry is the MenuIndex
        /// value of the page it opens.
        /// </summary>
        public TreeListViewNodeCollection CreateMenu()
        {
            TreeListViewNodeCollection nodes = new TreeListViewNodeCollection();

            //Root => ApplicationAreas
            TreeListViewNode ApplicationAreas = new TreeListViewNode() { Name = "Application Areas", ID = -1, FontWeight = FontWeights.Bold };
            // The root itself is not one of the created nodes; top-level entries are its children,
            // in the order added.
            nodes.Root.Children.Add(ApplicationAreas);

            //ApplicationAreas=>Date
            TreeListViewNode date = new TreeListViewNode() { Name = "Date", ID = 7 };
            ApplicationAreas.Children.Add(date);
            //ApplicationAreas=>Invectory
            TreeListViewNode inventory = new TreeListViewNode() { Name = "Inventory", ID = 8 };
            ApplicationAreas.Children.Add(inventory);
            //ApplicationAreas=>Payable
            TreeListViewNode Payables = new TreeListViewNode() { Name = "Payables", ID = 9 };
            ApplicationAreas.Children.Add(Payables);
            //ApplicationAreas=>Purchase
            TreeListViewNode purchase = new TreeListViewNode() { Name = "Purchase", ID = 10 };
            ApplicationAreas.Children.Add(purchase);
            //ApplicationAreas=>Receivables
            TreeListViewNode Receivables = new TreeListViewNode() { Name = "Receivables", ID = 11 };
            ApplicationAreas.Children.Add(Receivables);
            //ApplicationAreas=>Sales
            TreeListViewNode sales = new TreeListViewNode() { Name = "Sales", ID = 12 };
            ApplicationAreas.Children.Add(sales);

            //Root => InstanceSetup
            TreeListViewNode InstanceSetup = new TreeListViewNode() { Name = "Instance Setup", ID = -1, FontWeight = FontWeights.Bold };
            nodes.Root.Children.Add(InstanceSetup);

            //InstanceSetup=>Instance Properties
            TreeListViewNode InstanceProperties = new TreeListViewNode() { Name = "Instance Properties", ID = 0 };
            InstanceSetup.Children.Add(InstanceProperties);
            //InstanceSetup=>Datawarehouse Properties
            TreeListViewNode DatawarehouseProperties = new TreeListViewNode() { Name = "Data Warehouse Properties", ID = 1 };
            InstanceSetup.Children.Add(DatawarehouseProperties);
            //InstanceSetup=>Analysis Properties
            TreeListViewNode AnalysisProperties = new TreeListViewNode() { Name = "Analysis Properties", ID = 3 };
            InstanceSetup.Children.Add(AnalysisProperties);
            //InstanceSetup=>Configuration
            TreeListViewNode configuration = new TreeListViewNode() { Name = "Configuration", ID = 5 };
            InstanceSetup.Children.Add(configuration);

            return nodes;
        }

        /// <summary>
        /// Starts browsing at My Computer and returns the chosen folder, or string.Empty when the
        /// dialog is not confirmed.
        /// </summary>
        private string WindowSelectedPath(string rootFolder = "")
        {
            System.Windows.Forms.FolderBrowserDialog folderOpenDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderOpenDialog.ShowNewFolderButton = true;
            folderOpenDialog.RootFolder = Environment.SpecialFolder.MyComputer;

            if (folderOpenDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return folderOpenDialog.SelectedPath;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false and logs instead of throwing; a null datawarehouseViewModel leads to a
        /// NullReferenceException that the general catch logs as ERROR_180.
        /// </summary>
        public bool CheckDwhDBFileOptions()
        {
            try
            {
                this.datawarehouseViewModel.CheckDBFileOptions();
            }
            catch (ConnectorException e)
            {
                // Connector errors get their own code; the specific catch has to stay before the
                // general one to be reached.
                this.Logger.LogError("ERROR_227", e.Message4BI(), e.StackTrace);
                return false;
            }
            catch (Exception x)
            {
                this.Logger.LogErrorWithParams("ERROR_180", x.Message4BI(), x.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern as CheckDwhDBFileOptions, with analysis connector errors logged as
        /// ERROR_226 and anything else as ERROR_180.
        /// </summary>
        public bool CheckAnalysisSettings()
        {
            try
            {
                this.analysisPropertiesViewModel.CheckDBFileOptions();
            }
            catch (AnalysisConnectorException e)
            {
                Logger.LogFullError("ERROR_226", e.Message4BI(), e.StackTrace);
                return false;
            }
            catch (Exception e)
            {
                this.Logger.LogErrorWithParams("ERROR_180", e.Message4BI(), e.StackTrace);
                return false;
            }
            return true;
        }

        #endregion

        #region Override

        /// <summary>
        /// Nothing extra happens after imports are satisfied; module groups are added only by
        /// RefreshModules.
        /// </summary>
        public override void OnImportsSatisfied()
        {}
        /// <summary>
        /// Reselects the first index, announces Nodes, then announces the requested property name.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            this.RefreshPackageModules();
            this.OnPropertyChanged(propertyName);
        }

        #endregion

        #region Update Method

        /// <summary>
        /// Rebuilds the whole tree, so the previous tree's nodes are no longer reachable from Nodes
        /// once this call returns.
        /// </summary>
        public void RefreshModules()
        {
            // Written to the field directly; the single notification at the end publishes the
            // finished tree.
            _nodes = CreateMenu();

            #region Cubes

            // The module groups hang under the new root after the fixed menu entries.
            this.CubesNode = new TreeListViewNode() { Name = "Cubes", ID = -1, FontWeight = FontWeights.Bold };
            _nodes.Root.Children.Add(this.CubesNode);
            this.CubesNode.Children.Clear();

            // Only modules marked IsSelected are listed, in repository order.
            foreach (CubeModule c in this.ModuleRepository.AllCubes.Where(c => c.IsSelected))
            {
                // The module becomes the node's Item, which SelectionChanged later reads back as
                // SelectedModule.
                TreeListViewNode node = new TreeListViewNode(c.Name, c, null) { Image = c.Image, ID = 4 };
                this.CubesNode.Children.Add(node);
            }

            #endregion

            #region Dimensions

            // Dimensions follow Cubes because the groups are appended in this order.
            this.DimensionsNode = new TreeListViewNode() { Name = "Dimensions", ID = -1, FontWeight = FontWeights.Bold };
            _nodes.Root.Children.Add(this.DimensionsNode);
            this.DimensionsNode.Children.Clear();

            // Same filtering and ID 4 as cubes, so SelectionChanged tells them apart only through
            // SelectedModule.
            foreach (DimensionModule d in this.ModuleRepository.AllDimensions.Where(d => d.IsSelected))
            {
                TreeListViewNode node = new TreeListViewNode(d.Name, d, null) { Image = d.Image, ID = 4 };
                this.DimensionsNode.Children.Add(node);
            }

            #endregion

            // Raised once after both groups are in place, so bindings do not show a half-built
            // tree.
            this.OnPropertyChanged("Nodes");
        }
        #endregion

        #region Commands

        #region File Select Command

        /// <summary>
        /// Each command is created on first read and then cached, so bindings keep getting the same
        /// instance.
        /// </summary>
        private DelegateCommand<object> _fileSelectCommand = null;
        public DelegateCommand<object> FileSelectCommand
        {
            get
            {
                if (this._fileSelectCommand == null)
                    this._fileSelectCommand = new DelegateCommand<object>(this.OnFileSelectCommand);

                return this._fileSelectCommand;
            }
        }

        public void OnFileSelectCommand(object param) { FileSelect(param); }
        #endregion

        #region Selected Item Changed Command

        /// <summary>
        /// Bound to the tree's selection change; forwards the selected TreeNode to
        /// SelectionChanged.
        /// </summary>
        private DelegateCommand<object> _itemSelectedCommand = null;
        public DelegateCommand<object> ItemSelectedCommand
        {
            get
            {
                if (this._itemSelectedCommand == null)
                    this._itemSelectedCommand = new DelegateCommand<object>(this.OnItemSelectedCommand);

                return this._itemSelectedCommand;
            }
        }

        public void OnItemSelectedCommand(object parameter) { this.SelectionChanged(parameter); }
        #endregion

        #region Remove translated Table Command

        private DelegateCommand<object> _removeTranslatedTableCommand = null;
        public DelegateCommand<object> RemoveTranslatedTableCommand
        {
            get
            {
                if (this._removeTranslatedTableCommand == null)
                    this._removeTranslatedTableCommand = new DelegateCommand<object>(this.OnRemoveTranslatedTableCommand);

                return this._removeTranslatedTableCommand;
            }
        }

        public void OnRemoveTranslatedTableCommand(object parameter) { this.RemoveTranslatedTable(parameter); }
        #endregion

        #region Remove translated Column Command

        private DelegateCommand<object> _removeTranslatedColumnCommand = null;
        public DelegateCommand<object> RemoveTranslatedColumnCommand
        {
            get
            {
                if (this._removeTranslatedColumnCommand == null)
                    this._removeTranslatedColumnCommand = new DelegateCommand<object>(this.OnRemoveTranslatedColumnCommand);

                return this._removeTranslatedColumnCommand;
            }
        }

        public void OnRemoveTranslatedColumnCommand(object parameter) { this.RemoveTranslatedColumn(parameter); }

        #endregion

        #region Add translated Table Command

        private DelegateCommand<object> _addTranslatedTableCommand = null;
        public DelegateCommand<object> AddTranslatedTableCommand
        {
            get
            {
                if (this._addTranslatedTableCommand == null)
                    this._addTranslatedTableCommand = new DelegateCommand<object>(this.OnAddTranslatedTableCommand);

                return this._addTranslatedTableCommand;
            }
        }

        public void OnAddTranslatedTableCommand(object parameter) { this.AddTranslatedTable(parameter); }

        #endregion

        #region Add translated Column Command

        private DelegateCommand<object> _addTranslatedColumnCommand = null;
        public DelegateCommand<object> AddTranslatedColumnCommand
        {
            get
            {
                if (this._addTranslatedColumnCommand == null)
                    this._addTranslatedColumnCommand = new DelegateCommand<object>(this.OnAddTranslatedColumnCommand);

                return this._addTranslatedColumnCommand;
            }
        }

        public void OnAddTranslatedColumnCommand(object parameter) { this.AddTranslatedColumn(parameter); }

        #endregion

        #region Save configruation Command

        /// <summary>
        /// Parameterless command; it works on the imported ApplicationSettings rather than on a
        /// bound argument.
        /// </summary>
        private DelegateCommand _saveConfigCommand = null;
        public DelegateCommand SaveConfigCommand
        {
            get
            {
                if (this._saveConfigCommand == null)
                    this._saveConfigCommand = new DelegateCommand(this.OnSaveConfigCommand);

                return this._saveConfigCommand;
            }
        }

        /// <summary>
        /// Saves only when Validate succeeds; otherwise logs ERROR_230 and shows it without saving.
        /// </summary>
        public void OnSaveConfigCommand()
        {
            // Exceptions other than the two caught types pass out of this handler.
            if (this.AppSettings.Validate())
            {
                try
                {
                    this.AppSettings.Save();
                }
                catch (BI4SerializationException e)
                {
                    // Serialization failures are caught before the broader BI4Exception, but both
                    // paths log and show the same ERROR_236.
                    this.Logger.LogError("ERROR_236", e.Message4BI(), e.StackTrace);
                    WindowMessage.ShowError(ResourceMessages.Message("ERROR_236", "ERROR"), false, MessageBoxButton.OK);
                }
                catch (BI4Exception e)
                {
                    this.Logger.LogError("ERROR_236", e.Message4BI(), e.StackTrace);
                    WindowMessage.ShowError(ResourceMessages.Message("ERROR_236", "ERROR"), false, MessageBoxButton.OK);
                }
            }
            else
            {
                // The log entry has no message or stack, as no exception exists in this branch.
                this.Logger.LogError("ERROR_230", "", "");
                WindowMessage.ShowError(ResourceMessages.Message("ERROR_230", "ERROR"), false, MessageBoxButton.OK);
            }
        }

        #endregion

        #region Scroll Command
        /// <summary>
        /// Lazily built command that moves the tree view up by passing 1 to Scroll.
        /// </summary>
        private DelegateCommand<object> _scrollUp = null;
        public DelegateCommand<object> ScrollUp
        {
            get
            {
                if (this._scrollUp == null)
                    this._scrollUp = new DelegateCommand<object>(this.OnScrollUp);

                return this._scrollUp;
            }
        }

        /// <summary>
        /// stype 1 makes Scroll subtract 3 from the current vertical offset.
        /// </summary>
        public void OnScrollUp(object parameter) { this.Scroll(parameter, 1); }

        private DelegateCommand<object> _scrollDown = null;
        public DelegateCommand<object> ScrollDown
        {
            get
            {
                if (this._scrollDown == null)
                    this._scrollDown = new DelegateCommand<object>(this.OnScrollDown);

                return this._scrollDown;
            }
        }

        /// <summary>
        /// stype 0 makes Scroll add 3 to the current vertical offset, capped at ScrollableHeight.
        /// </summary>
        public void OnScrollDown(object parameter) { this.Scroll(parameter, 0); }

        #endregion

        #endregion
    }
}
