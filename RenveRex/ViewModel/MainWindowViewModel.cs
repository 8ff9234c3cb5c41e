using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using RenveRex.Common.HelpClasses;
using RenveRex.Common.View;
using RenveRex.Common.ViewModel;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Nav;
using RenveRex.Model.UI;
using RenveRex.Utility;
using RenveRex.Utility.Dialog;

namespace RenveRex.ViewModel
{
    /// <summary>
    /// The main window: it opens the workspaces that the ribbon tabs' view models ask for, shows the
    /// log and the settings, keeps the ribbon enabled state and creates, opens, saves and closes
    /// the instance through IRalreToService.
    /// </summary>
    [ViewExport(typeof(MainWindowViewModel))]
    public partial class MainWindowViewModel : WorkspaceViewModel
    {
        [Import("AppInstance")]
        public AppInstance App { get; set; }

        [Import]
        IRalreToService InstanceService { get; set; }

        [ImportMany(typeof(IViewModel), AllowRecomposition = true)]
        IEnumerable<Lazy<IViewModel, IViewExportAttribute>> Views { get; set; }

        public ObservableCollection<WorkspaceViewModel> Workspaces { get; } = new ObservableCollection<WorkspaceViewModel>();

        /// <summary>
        /// The ribbon tabs' view models by class name; each ribbon tab of the main window binds to its own.
        /// </summary>
        public Dictionary<string, IRibbonViewModel> Ribbons { get; } = new Dictionary<string, IRibbonViewModel>();

        private WorkspaceViewModel currentWorkspace;
        public WorkspaceViewModel CurrentWorkspace
        {
            get { return currentWorkspace; }
            set
            {
                currentWorkspace = value;
                OnPropertyChanged("CurrentWorkspace");
                TabHelper.SelectedItem = value;
            }
        }

        private bool isRibbonEnabled = true;
        public bool IsRibbonEnabled
        {
            get { return isRibbonEnabled; }
            set
            {
                isRibbonEnabled = value;
                OnPropertyChanged("IsRibbonEnabled");
            }
        }

        DelegateCommand _showLogCommand = null;
        public DelegateCommand ShowLogCommand
        {
            get
            {
                if (_showLogCommand == null)
                    _showLogCommand = new DelegateCommand(OnShowLog);
                return _showLogCommand;
            }
        }

        DelegateCommand _newInstanceCommand = null;
        public DelegateCommand NewInstanceCommand
        {
            get
            {
                if (_newInstanceCommand == null)
                    _newInstanceCommand = new DelegateCommand(OnNewInstance);
                return _newInstanceCommand;
            }
        }

        DelegateCommand _openInstanceCommand = null;
        public DelegateCommand OpenInstanceCommand
        {
            get
            {
                if (_openInstanceCommand == null)
                    _openInstanceCommand = new DelegateCommand(OnOpenInstanceFile);
                return _openInstanceCommand;
            }
        }

        DelegateCommand _saveInstanceCommand = null;
        public DelegateCommand SaveInstanceCommand
        {
            get
            {
                if (_saveInstanceCommand == null)
                    _saveInstanceCommand = new DelegateCommand(OnSaveInstance, IsInstanceOpen);
                return _saveInstanceCommand;
            }
        }

        DelegateCommand _closeInstanceCommand = null;
        public DelegateCommand CloseInstanceCommand
        {
            get
            {
                if (_closeInstanceCommand == null)
                    _closeInstanceCommand = new DelegateCommand(OnCloseInstance, IsInstanceOpen);
                return _closeInstanceCommand;
            }
        }

        DelegateCommand _instancePropertiesCommand = null;
        public DelegateCommand InstancePropertiesCommand
        {
            get
            {
                if (_instancePropertiesCommand == null)
                    _instancePropertiesCommand = new DelegateCommand(OnInstanceProperties, IsInstanceOpen);
                return _instancePropertiesCommand;
            }
        }

        DelegateCommand _settingsCommand = null;
        public DelegateCommand SettingsCommand
        {
            get
            {
                if (_settingsCommand == null)
                    _settingsCommand = new DelegateCommand(OnShowSettings);
                return _settingsCommand;
            }
        }

        public MainWindowViewModel()
        {
            TabCaption = "RenveRex";
            TabHelper.SelectionChanged += OnTabSelectionChanged;
        }

        /// <summary>
        /// Listens to every ribbon tab's view model for the workspaces it opens, the log, saves and
        /// the ribbon state.
        /// </summary>
        public override void OnImportsSatisfied()
        {
            foreach (var view in Views.Where(x => typeof(IRibbonViewModel).IsAssignableFrom(x.Metadata.Type)))
            {
                IRibbonViewModel ribbon = (IRibbonViewModel)view.Value;
                Ribbons[view.Metadata.Type.Name] = ribbon;
                ribbon.OpenTab += OnOpenTab;
                ribbon.ShowLog += OnShowLog;
                ribbon.SaveInstanceEvent += OnSaveInstance;
                ribbon.EnableDisableRibbonEvent += OnEnableDisableRibbon;
                ribbon.ChangeSaveStateEvent += OnChangeSaveState;
            }
        }

        private void OnOpenTab(WorkspaceViewModel viewModel)
        {
            if (viewModel == null)
                return;
            if (!Workspaces.Contains(viewModel))
            {
                Workspaces.Add(viewModel);
                viewModel.RequestClose -= OnWorkspaceRequestClose;
                viewModel.RequestClose += OnWorkspaceRequestClose;
                viewModel.ChangeSaveStateEvent -= OnChangeSaveState;
                viewModel.ChangeSaveStateEvent += OnChangeSaveState;
                viewModel.SaveInstanceEvent -= OnSaveInstance;
                viewModel.SaveInstanceEvent += OnSaveInstance;
            }
            viewModel.IsActive = true;
            CurrentWorkspace = viewModel;
        }

        private void OnWorkspaceRequestClose(object sender, EventArgs e)
        {
            WorkspaceViewModel workspace = (WorkspaceViewModel)sender;
            workspace.IsActive = false;
            Workspaces.Remove(workspace);
            CurrentWorkspace = Workspaces.LastOrDefault();
        }

        private void OnShowLog()
        {
            OnOpenTab(App.GetViewModel<LoggerViewModel>());
        }

        private void OnShowSettings()
        {
            OnOpenTab(App.GetViewModel<PropertiesViewModel>());
        }

        private void OnSaveInstance()
        {
            InstanceService.SaveInstance();
        }

        private bool IsInstanceOpen()
        {
            return App != null && App.IsInstanceOpen;
        }

        /// <summary>
        /// Shows the instance window; it closes itself through its view model's CloseWindow. Gives
        /// the view model when the window was closed with OK, otherwise null.
        /// </summary>
        private InstanceWindowViewModel ShowInstanceWindow(bool isEditing)
        {
            InstanceWindowViewModel viewModel = new InstanceWindowViewModel(isEditing);
            InstanceWindow window = new InstanceWindow(isEditing) { Owner = App.MainWindow, InstanceWindowViewModel = viewModel };
            return window.ShowDialog() == true ? viewModel : null;
        }

        private void OnNewInstance()
        {
            if (!SaveInstanceToFileSystem().HasValue)
                return;
            InstanceWindowViewModel viewModel = ShowInstanceWindow(false);
            if (viewModel == null)
                return;
            OnCloseAllWorkspaces();
            string previousInstance = App.IsInstanceOpen ? App.Instance.InstanceFullName : null;
            App.Instance = viewModel.Instance;
            // A licence imported in the window is the instance's licence; only without one is it downloaded.
            if (viewModel.IsLicenseImported)
                App.Instance.LicensePath = viewModel.ImportedLicensePath;
            InstanceService.CreateNewInstance(!viewModel.IsLicenseImported);
            // A refused licence leaves no unlicensed instance current: as after a refused open, the
            // instance open before is open again (from its file), otherwise none is.
            if (!App.IsInstanceOpen && !(previousInstance != null && InstanceService.OpenInstance(previousInstance)))
            {
                App.Instance = new BI4NavInstance();
                App.IsInstanceOpen = false;
            }
        }

        /// <summary>
        /// The window edits a copy of the open instance; OK gives the copy back as the open instance.
        /// </summary>
        private void OnInstanceProperties()
        {
            InstanceWindowViewModel viewModel = ShowInstanceWindow(true);
            if (viewModel == null)
                return;
            // The open instance keeps the key its licence was read and checked for: a key typed,
            // imported (a licence is taken only by a new instance, which reads it with the key
            // check) or cleared by a failed import would be refused at the next open.
            viewModel.Instance.LicenseKey = App.Instance.LicenseKey;
            App.Instance = viewModel.Instance;
            OnChangeSaveState();
            App.RefreshAll();
        }

        private void OnOpenInstanceFile()
        {
            if (!SaveInstanceToFileSystem().HasValue)
                return;
            string fullInstanceName = FileDialogHelper.BrowseForFile("Open instance", "Instance Files(*" + RalreTo.FileExtension + ")|*" + RalreTo.FileExtension);
            if (fullInstanceName != string.Empty)
                OnOpenInstance(fullInstanceName);
        }

        /// <summary>
        /// After the save prompt the workspaces close and a fresh instance stands in, as at start.
        /// </summary>
        private void OnCloseInstance()
        {
            if (!SaveInstanceToFileSystem().HasValue)
                return;
            OnCloseAllWorkspaces();
            App.Instance = new BI4NavInstance();
            App.IsInstanceOpen = false;
        }

        private void OnEnableDisableRibbon(bool enable)
        {
            IsRibbonEnabled = enable;
        }

        private void OnChangeSaveState(bool isDirty = true)
        {
            if (App.Instance != null)
                App.Instance.IsDirty = isDirty;
        }

        public void OnCloseAllWorkspaces()
        {
            foreach (WorkspaceViewModel workspace in Workspaces)
                workspace.IsActive = false;
            Workspaces.Clear();
            CurrentWorkspace = null;
        }

        public void OnOpenInstance(string fullInstanceName)
        {
            OnCloseAllWorkspaces();
            if (InstanceService.OpenInstance(fullInstanceName))
                App.RefreshAll();
        }

        /// <summary>
        /// Asks whether to save an open instance with unsaved changes. Returns null when the user
        /// cancels, false when nothing was saved and the result of the save otherwise.
        /// </summary>
        public bool? SaveInstanceToFileSystem()
        {
            if (App == null || App.Instance == null || !App.Instance.IsDirty)
                return false;

            MessageBoxResult answer = WindowMessage.ShowWarning($"Save the changes of instance '{App.Instance.Name}'?", MessageBoxButton.YesNoCancel);
            if (answer == MessageBoxResult.Cancel)
                return null;
            if (answer == MessageBoxResult.No)
                return false;
            return InstanceService.SaveInstance();
        }
    }
}
