/*
 * Drives the Modules tab: it exposes the repository's cubes and dimensions and the SSIS packages
 * held by ModuleManagment, and reacts when a package is checked or unchecked. A change goes
 * through ModuleManagment first. Then the instance's table modules are restored, dependent views
 * are refreshed, and the process flow is rebuilt for the selected plan, using the SSIS flow view
 * model or the plain one according to IsSSISEditPFEnabled. Both collections are rebuilt on every
 * read, so a change notification is what makes the view show new content.
 */
using RenveRex.Data;
using RenveRex.Data.Common.Package;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Model.General;
using RenveRex.Model.UI;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;


namespace RenveRex.Common.ViewModel
{
    [ViewExport(typeof(DeployViewViewModel))]
    public class DeployViewViewModel : WorkspaceViewModel, ITabViewModel
    {
        #region Local Variables

        private LoggerService _logger;

        #endregion

        #region Constructors

        public DeployViewViewModel()
        {
            TabCaption = "Modules";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the value of available cubes and dimensions
        /// </summary>
        public ObservableCollection<ModuleCore> CubesAndDimensions
        {
            get
            {
                // Builds a new collection copying the repository list on each read. Nothing is
                // cached here.
                return new ObservableCollection<ModuleCore>(ModuleRepository.CubesAndDimensions);
            }
        }
        
        /// <summary>
        /// Gets the value of available packages
        /// </summary>
        public ObservableCollection<PackageModule> AllPackages
        {
            get
            {
                // Null when ModuleManagment or its package list is missing. Only SSIS packages are
                // listed, and when IsSSISEditPFEnabled is true, PackageBI4Profiler packages are
                // left out as well. The list is read through ModuleManagment's own repository, not
                // the imported ModuleRepository.
                if (moduleManagment != null && moduleManagment.ModuleRepository.AllPackages != null)
                {
                    if (!App.Instance.IsSSISEditPFEnabled)
                    {
                        return new ObservableCollection<PackageModule>(moduleManagment.ModuleRepository.AllPackages.Where(x =>
x.PackageType == PackageType.SSIS));
                    }
                    else
                        return new ObservableCollection<PackageModule>(moduleManagment.ModuleRepository.AllPackages.Where(x =>
                            x.PackageType == PackageType.SSIS
                            && !(x is PackageBI4Profiler)));
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets or sets the current instance
        /// </summary>
        public RalreTo Instance { get => App.Instance; set { App.Instance = value; OnPropertyChanged(); } }


        [Import("AppInstance")]
        private AppInstance App { get; set; }


        /// <summary>
        /// Gets the value of Module Managment.
        /// </summary>
        [Import]
        private ModuleManagment moduleManagment { get; set; }

        /// <summary>
        /// Gets the value of Module Repository.
        /// </summary>
        [Import]
        private IModuleRepository moduleRepository { get; set; }

        /// <summary>
        /// Gets the value of Module Repository.
        /// </summary>
        [Import]
        public IModuleRepository ModuleRepository { get; set; }

        /// <summary>
        /// Logger service injection
        /// </summary>
        [Import("LoggerService")]
        public LoggerService Logger { get { return _logger; } set { _logger = value; } }

        #endregion

        #region Commands

        /// <summary>
        /// Select Package Command
        /// </summary>
        private DelegateCommand<PackageModule> _selectPackageCommand = null;

        public DelegateCommand<PackageModule> SelectPackageCommand
        {
            get
            {
                if (_selectPackageCommand == null) _selectPackageCommand = new DelegateCommand<PackageModule>(OnSelectPackageCommand);

                return _selectPackageCommand;
            }
        }

        /// <summary>
        /// Called after the check box has changed IsSelected, so the flag already holds the new
        /// state: true selects, false deselects. A ModuleCoreException is logged with the package
        /// name, and the refresh below still runs; any other exception leaves the method first. A
        /// null package throws on the first access.
        /// </summary>
        public void OnSelectPackageCommand(PackageModule package)
        {

            ProcessFlowViewModel processFlowViewModel = null;
            ProcessFlowSSISViewModel processFlowSSISViewModel = null;

            try
            {
                if (package.IsSelected)
                {
                    moduleManagment.SelectPackage(package);
                    
                }
                else
                    moduleManagment.DeselectPackage(package);
            }
            catch (ModuleCoreException ex)
            {
                Logger.LogFullError("ERROR_168", ex.Message4BI(), ex.StackTrace, package.Name);
            }
            
            // Table modules are restored and HasProcessPlan, the ribbons and the table columns are
            // refreshed before any flow steps are set.
            Instance.RestoreSelectedTableModules();

            Instance.Refresh("HasProcessPlan");
            App.RefreshViews<IRibbonViewModel>( "");
            App.RefreshView<TableColumnsViewViewModel>("");

            // This first pass sets steps on the flow as it stands and refreshes SelectedPackages.
            // The flow is then rebuilt below, and its steps are set again.
            if (App.Instance.IsSSISEditPFEnabled)
            {
                App.GetViewModel<ProcessFlowSSISViewModel>().SetProcessFlowSteps();
                App.GetViewModel<ProcessFlowSSISViewModel>().Refresh("SelectedPackages");
            }
            else
            {
                App.GetViewModel<ProcessFlowViewModel>().SetProcessFlowSteps();
                App.GetViewModel<ProcessFlowViewModel>().Refresh("SelectedPackages");

            }


            
            
            // Announced before and after the rebuild, because the getter copies the repository
            // list on each read.
            OnPropertyChanged("CubesAndDimensions");
            App.ViewModelLocator.RefreshView<PropertiesViewModel>("");

            processFlowViewModel = null;
            processFlowSSISViewModel = null;
            if (App.Instance.IsSSISEditPFEnabled)
            {
                processFlowSSISViewModel = App.GetViewModel<ProcessFlowSSISViewModel>();
                // The flow is rebuilt from the currently selected SSIS plan; with none selected yet
                // the default one is made.
                moduleManagment.CreateProcessFlow(true, App.Instance.SelectedProcessExecutionSSISPlan?.PlanId, true, true);
                processFlowSSISViewModel.SetProcessFlowSteps();
            }
            else
            {
                processFlowViewModel = App.GetViewModel<ProcessFlowViewModel>();
                // Same rebuild for the non-SSIS plan. The third argument is false here and true in
                // the SSIS branch.
                moduleManagment.CreateProcessFlow(true, App.Instance.SelectedProcessExecutionPlan?.PlanId, false, true);
                processFlowViewModel.SetProcessFlowSteps();
            }

            OnPropertyChanged("CubesAndDimensions");

        }
        #endregion

        #region Methods
        /// <summary>
        /// Raises the change for the given name. The default empty name marks all properties as
        /// changed.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        #endregion
    }

}
