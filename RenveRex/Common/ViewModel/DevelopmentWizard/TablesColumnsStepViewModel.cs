using RenveRex.Common.HelpClasses;
using RenveRex.Data.Helper;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.UI;
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using RenveRex.Data;
using RenveRex.Model.Interface;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Common.ViewModel.Wizard;

namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
    /// <summary>
    /// View Model for Step 2 (Selecting Tables and Columns)
    /// </summary>
    [ViewExport(typeof(TablesColumnsStepViewModel))]
    public class TablesColumnsStepViewModel : TablesColumnsBase, IDevelopmentWizardViewModel
    {
        /// <summary>
        /// Customization Service is responsible for everything that has to do with the CustomizationWP.exe integration in the wizard
        /// </summary>
        [Import(typeof(ICustomizationService))]
        private ICustomizationService customizationService { get; set; }

        private ModuleCore selectedModule = null;
        /// <summary>
        /// Gets or sets the selected module.
        /// In the selected module are the selected and not the selected tables and columns saved.
        /// </summary>
        /// <value>
        /// The selected module.
        /// </value>
        public ModuleCore SelectedModule
        {
            get
            {
                return selectedModule;
            }
            set
            {
                selectedModule = value;
            }
        }

        /// <summary>
        /// Is used to set the name of the analytical object.
        /// </summary>
        private string AnalyticalObjectName;

        private DevelopmentModule developmentModule;
        private IProgressView wizardprogress;
        private CollectionViewSource mergedTables = new CollectionViewSource();
        private bool viewIsActive = false;
        private bool canGoNext = true;
        private bool canGoBack = true;
        private bool _isExecuting = false;
        private bool showInfoColumn = false;
        private Visibility wizardButtonsVisible = Visibility.Visible;

        /// <summary>
        /// This method sets the Drsg propety for the column on which the state was changed.
        /// </summary>
        /// <param name="v"></param>
        protected override void OnColumnsStateChangedCommand(MergedColumn v)
        {
            // The base handling runs first. The column is then mirrored onto the custom dimension,
            // so the dimension always follows the checkbox state.
            base.OnColumnsStateChangedCommand(v);
            if (v.IsSelected)
                DevelopmentModule.CustomDimension.AddColumn(v);
            else
                DevelopmentModule.CustomDimension.RemoveColumn(v);
        }

        /// <summary>
        /// Loads the tables and columns, which got afterwards changed by the user and were saved into a tac file using the customization wizard
        /// </summary>
        public void ImportCustomisedTablesColumns()
        {
            FileHelper fileHelper = new FileHelper(logger);
            // With an instance path P and name N, the file looked for is P\1 Framework\N\N.tac.
            string directoryName = Instance.InstancePath + @"\1 Framework\" + AnalyticalObjectName;
            string tacPath = Instance.InstancePath + @"\1 Framework\" + AnalyticalObjectName + @"\" + AnalyticalObjectName + ".tac";

            // When the folder or the file is missing, nothing is imported and the selection stays
            // as it is.
            if (Directory.Exists(directoryName) && System.IO.File.Exists(tacPath))
            {
                customizationService.ImportTablesColumns(fileHelper.ImportTacFile(tacPath), MergedTables.Source as IEnumerable<MergedTable>);
            }
        }

        /// <summary>
        /// Creates the collection of MergedTables that the customization wizard needs
        /// </summary>
        private void CreateMergedTablesCollection()
        {
            // Every table, index and column is cloned. Ticking boxes in this step therefore
            // changes only the copies, not Instance.MergedTableCollection.
            List<MergedTable> list = new List<MergedTable>();

            foreach (MergedTable table in Instance.MergedTableCollection)
            {
                MergedTable tableToAdd = SetMergedTableValues(table);

                tableToAdd.DataSourceReferences = new List<DataSourceReference>();
                foreach (DataSourceReference dsRef in table.DataSourceReferences)
                {
                    tableToAdd.DataSourceReferences.Add(dsRef.Clone());
                }

                tableToAdd.StageIndex = new List<TableIndex>();
                // Custom stage indexes are left out, so only the non-custom indexes are carried
                // into the wizard copy.
                foreach (TableIndex index in table.StageIndex.Where(x => !x.IsCustom))
                {
                    tableToAdd.StageIndex.Add(index.Clone());
                }

                tableToAdd.MergedColumns = new List<MergedColumn>();
                foreach (MergedColumn col in table.MergedColumns)
                {
                    tableToAdd.MergedColumns.Add(col.Clone());
                }

                tableToAdd.PrimaryKeys = new List<string>(table.PrimaryKeys);
                // This overrides the IsSelected = true set by SetMergedTableValues. Every table
                // starts unselected until a reset, tac import or module selection marks it.
                tableToAdd.IsSelected = false;
                list.Add(tableToAdd);
            }

            MergedTables.Source = list;
        }
        /// <summary>
        /// Creates a new MergedTable with the identifying values of the given MergedTable
        /// </summary>
        /// <param name="table2"></param>
        /// <returns></returns>
        private MergedTable SetMergedTableValues(MergedTable table2)
        {
            var t1 = new MergedTable
            {
                TableID = table2.TableID,
                TableNameStage = table2.TableNameStage,
                IsSelected = true
            };

            return t1;
        }

        /// <summary>
        /// Resets the tables and columns to what was imported from the database after the user refreshed them in the first step
        /// </summary>
        public void ResetTablesColumns()
        {
            // Everything is cleared first, so the tac import and module selection start from a
            // blank state rather than adding to stale picks.
            foreach (var table in MergedTables.Source as List<MergedTable>)
            {
                table.IsSelected = false;
                foreach (var column in table.MergedColumns)
                {
                    column.IsSelected = false;
                }
            }
            // Saved customisations are applied after the clear and before the module's own tables
            // are selected.
            ImportCustomisedTablesColumns();
        }

        /// <summary>
        /// Selects the tables columns from the module object
        ///     the problem is, that we only want to select the columns and tables that were selected if the Analytical Object
        ///     is being modified or if the changes were not saved and the user goes through the wizard again.
        /// </summary>
        private void SelectModuleTables()
        {
            TablesColumns moduleTables;

            // A cube selects its own tables and then those of each of its dimensions. Module types
            // other than dimension and cube select nothing.
            if (selectedModule is DimensionModule)
            {
                moduleTables = SelectedModule.GetModuleTables();
                SelectTablesColumns(moduleTables.Tables);
            }
            else if (selectedModule is CubeModule)
            {
                moduleTables = SelectedModule.GetModuleTables();
                SelectTablesColumns(moduleTables.Tables);

                CubeModule cubeM = SelectedModule as CubeModule;
                foreach (DimensionModule dimension in cubeM.Dimensions)
                {
                    SelectTablesColumns(dimension.GetModuleTables().Tables);
                }
            }

        }

        /// <summary>
        /// Selects the tables columns of a specific module
        /// </summary>
        /// <param name="tables"></param>
        private void SelectTablesColumns(List<TableStructure> tables)
        {
            foreach (TableStructure table in tables)
            {
                // Tables are matched by TableID, and columns by ColumnNameStage. A column that has
                // no counterpart in the merged table is skipped.
                MergedTable mergedTable = (MergedTables.Source as List<MergedTable>).FirstOrDefault(x => x.TableID == table.TableID);
                if (mergedTable == null)
                    continue;
                mergedTable.IsSelected = true;
                foreach (ColumnStructure column in table.Columns)
                {
                    MergedColumn mergedColumn = mergedTable.MergedColumns.FirstOrDefault(x => x.ColumnNameStage == column.ColumnNameStage);
                    if (mergedColumn != null)
                        mergedColumn.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Saves the selected tables and columns in a tac file
        /// </summary>
        /// <param name="path"></param>
        /// <param name="tables"></param>
        /// <param name="analyticalName"></param>
        private void SaveTablesColumns(string path, List<MergedTable> tables, string analyticalName)
        {
            // A failure to create the folder is ignored here; whether the save then fails is left
            // to SaveTacFile.
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (UnauthorizedAccessException) { }
                catch (IOException) { }
            }
            FileHelper fileHelper = new FileHelper(logger);
            try
            {
                fileHelper.SaveTacFile(tables, path + "\\" + analyticalName + ".tac");
            }
            catch (FileHelperException ex)
            {
                logger.LogError(ex.Code, ex.Message4BI(), "");
            }
        }

        /// <summary>
        /// Called when the step gets selected.
        /// </summary>
        public void OnSelected()
        {
        }

        /// <summary>
        /// Clears the tables collection and the current selection.
        /// </summary>
        public void Reset()
        {
            // A null source makes the next OnImportsSatisfied rebuild the collection from the
            // instance.
            MergedTables.Source = null;
            CurrentSelectedTable = null;
            CurrentSelectedColumn = null;
        }

        /// <summary>
        /// Initializes the step with the tables and columns of the selected module.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public override void Refresh(string propertyName = "")
        {
            // Order matters here. SelectedModule and AnalyticalObjectName must be set before
            // ResetTablesColumns, because the tac path is built from the name. OnImportsSatisfied
            // must run before the reset so the collection exists to iterate. SelectModuleTables
            // comes last, so the module's own picks are added on top of the cleared and
            // tac-restored state.
            if (propertyName == "Init")
            {
                // The base refresh gets an empty name here, so only this step reacts to "Init".
                base.Refresh("");
                SelectedModule = DevelopmentModule.SelectedModule;
                AnalyticalObjectName = DevelopmentModule.CustomDimension.Name;
                OnImportsSatisfied();
                ResetTablesColumns();
                SelectModuleTables();
                // Width is the longest data source id times 8, so a 12-character id gives 96. With
                // no ids, MaxWidth keeps its previous value.
                if (DataSourcesIds.Count > 0)
                {
                    MaxWidth = DataSourcesIds.Max(w => w.Length) * 8;
                }
                CurrentSelectedTable = null;
                CurrentSelectedColumn = null;
                TableFilterText = "";
                ColumnFilterText = "";
                ShowOnlySelectedColumns = false;
                ShowOnlySelectedTables = false;
            }
        }

        /// <summary>
        /// Applies the selected tables to the custom dimension and saves the customised tables and columns.
        /// </summary>
        /// <returns><c>true</c> if tables were selected or customised; otherwise, <c>false</c>.</returns>
        public bool? Execute()
        {
            // The module's current tables are passed to the customisation service, which compares
            // them with the user's picks. A null result makes the whole method return false, even
            // when tables are selected.
            List<MergedTable> moduleTables = selectedModule.GetModuleTables().Tables.Select(x => MergedTable.GetMergedTableFromTableStructure(x)).ToList();
            List<MergedTable> customisedTables = customizationService.ExportTablesColumns(MergedTables.Source as List<MergedTable>, moduleTables);
            MergedTable[] selectedTables = (MergedTables.Source as List<MergedTable>).Where(x => x.IsSelected).ToArray();

            // The dimension is cleared before adding, so afterwards it holds exactly the tables
            // selected now and none from an earlier pass.
            DevelopmentModule.CustomDimension.ClearMergedTables();
            DevelopmentModule.CustomDimension.AddTable(selectedTables);
            DevelopmentModule.CustomDimension.UpdateDimension(null);

            // A non-empty customised list is written to the tac file under the dimension's name.
            // The dimension also remembers that path, so a later Init can reload it.
            if (customisedTables != null)
            {
                if (customisedTables.Count > 0)
                {
                    string name = DevelopmentModule.CustomDimension.Name;
                    string path = Instance.InstancePath + @"\1 Framework\" + name + @"\";
                    DevelopmentModule.CustomDimension.TacFilePath = path + "\\" + name + ".tac";
                    SaveTablesColumns(path, customisedTables, name);
                    return true;
                }
                // With nothing customised, the step still succeeds if at least one table is
                // selected.
                if ((MergedTables.Source as List<MergedTable>).Count(x => x.IsSelected) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets or sets the development module.
        /// </summary>
        /// <value>
        /// The development module.
        /// </value>
        public DevelopmentModule DevelopmentModule
        {
            get { return developmentModule; }

            set
            {
                developmentModule = value;
                OnPropertyChanged("DevelopmentModule");
            }

        }
        /// <summary>
        /// Gets the name of the wizard.
        /// </summary>
        /// <value>
        /// The name of the wizard.
        /// </value>
        public string ViewName
        {
            get { return "Step 2: Select tables & fields"; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool ViewIsActive
        {
            get { return viewIsActive; }
            set { viewIsActive = value; }
        }

        /// <summary>
        /// Gets the sequence number.
        /// </summary>
        /// <value>
        /// The sequence number.
        /// </value>
        public int ViewSquenceNumber
        {
            // The wizard orders its steps by this number; this step is second.
            get { return 2; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be skipped.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can be skipped; otherwise, <c>false</c>.
        /// </value>
        public bool CanBeSkipped
        {
            // This step cannot be skipped, so Execute always runs before moving on.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can go next].
        /// </summary>
        /// <value>
        /// <c>true</c> if [can go next]; otherwise, <c>false</c>.
        /// </value>
        public bool CanGoNext
        {
            get { return canGoNext; }
            set
            {
                canGoNext = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can go back.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can go back; otherwise, <c>false</c>.
        /// </value>
        public bool CanGoBack
        {
            get { return canGoBack; }
            set
            {
                canGoBack = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show log].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show log]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowLog { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is executing.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is executing; otherwise, <c>false</c>.
        /// </value>
        public bool IsExecuting
        {
            get { return _isExecuting; }
            set
            {
                _isExecuting = value;
                // Any change to IsExecuting, true or false, also turns the log on and notifies
                // both bindings.
                ShowLog = true;
                OnPropertyChanged("IsExecuting");
                OnPropertyChanged("ShowLog");

            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [show information column].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show information column]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowInfoColumn
        {
            get { return showInfoColumn; }
            set
            {
                showInfoColumn = value;
                OnPropertyChanged("ShowInfoColumn");
            }
        }

        public Visibility WizardButtonsVisible
        {
            get { return wizardButtonsVisible; }
            set
            {
                wizardButtonsVisible = value;
                OnPropertyChanged("WizardButtonsVisible");
            }
        }

        /// <summary>
        /// Gets or sets the wizard progress.
        /// </summary>
        /// <value>
        /// The wizard progress.
        /// </value>
        public IProgressView WizardProgress
        {
            get { return wizardprogress; }
            set { wizardprogress = value; }
        }
        /// <summary>
        /// Occurs when [task executed].
        /// </summary>
        public event TaskExecutedEventHandler TaskExecuted;
        /// <summary>
        /// Occurs when [task started].
        /// </summary>
        public event TaskStartedEventHandler TaskStarted;
        /// <summary>
        /// Occurs when [add information content].
        /// </summary>
        public event AddContentToInfoGrid AddInfoContent;
        /// <summary>
        /// Occurs when [show information].
        /// </summary>
        public event InfoEventHandler ShowInfo;
        /// <summary>
        /// Occurs when [show warning].
        /// </summary>
        public event InfoEventHandler ShowWarning;
        /// <summary>
        /// Occurs when [show success].
        /// </summary>
        public event InfoEventHandler ShowSuccess;

        /// <summary>
        /// Called when [add information content].
        /// </summary>
        /// <param name="uiElement">The interface element.</param>
        public void OnAddInfoContent(UIElement uiElement)
        {
            // The event is invoked without a null check, so a handler must be attached before this
            // is called.
            AddInfoContent(uiElement);
        }
        /// <summary>
        /// Called when [task executed].
        /// </summary>
        /// <param name="goNext">if set to <c>true</c> [go next].</param>
        public void OnTaskExecuted(bool goNext)
        {
            // Needs a subscriber to TaskExecuted; goNext is passed through unchanged.
            TaskExecuted(goNext);
        }

        /// <summary>
        /// Called when [task started].
        /// </summary>
        /// <param name="goNext">if set to <c>true</c> [go next].</param>
        public void OnTaskStarted(bool goNext)
        {
            // Needs a subscriber to TaskStarted.
            TaskStarted(goNext);
        }

        /// <summary>
        /// Called when [show information].
        /// </summary>
        /// <param name="show">if set to <c>true</c> [show].</param>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        public void OnShowInfo(bool show = true, string title = "", string description = "")
        {
            // Needs a subscriber to ShowInfo.
            ShowInfo(show, title, description);
        }

        /// <summary>
        /// Called when [show warning].
        /// </summary>
        /// <param name="show">if set to <c>true</c> [show].</param>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        public void OnShowWarning(bool show = true, string title = "", string description = "")
        {
            // Needs a subscriber to ShowWarning.
            ShowWarning(show, title, description);
        }

        /// <summary>
        /// Called when [show success].
        /// </summary>
        /// <param name="show">if set to <c>true</c> [show].</param>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        public void OnShowSuccess(bool show = true, string title = "", string description = "")
        {
            // Needs a subscriber to ShowSuccess.
            ShowSuccess(show, title, description);
        }

        /// <summary>
        /// Gets or sets the parent View Model (the development wizard object).
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public DevelopmentWizardMainWindowViewModel Parent { get; set; }
        /// <summary>
        /// When the imports are ready, this method is called.
        /// It fills the Merged Tables collection and sets other parameters
        /// </summary>
        public override void OnImportsSatisfied()
        {
            // The collection is built only when it is missing or empty. Repeated calls therefore
            // keep the current picks; Reset nulls the source to force a rebuild.
            if (MergedTables.Source == null || (MergedTables.Source as List<MergedTable>).Count == 0)
                CreateMergedTablesCollection();
            if (DataSourcesIds.Count > 0)
            {
                MaxWidth = DataSourcesIds.Max(w => w.Length) * 8;
            }
        }
    }

}
