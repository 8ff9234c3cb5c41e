using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.UI;
using RenveRex.Utility;

namespace RenveRex.ViewModel
{
    /// <summary>
    /// The main window: it opens the workspaces that the ribbon tabs' view models ask for, shows the
    /// log, keeps the ribbon enabled state and saves the open instance through IRalreToService.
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

        public MainWindowViewModel()
        {
            TabCaption = "RenveRex";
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

        private void OnSaveInstance()
        {
            InstanceService.SaveInstance();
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
