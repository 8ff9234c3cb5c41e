/*
 * Drives the wizard step where the user checks standard or custom package modules, and tracks the
 * most recent choice in two mutually exclusive selection properties. A checkbox click goes through
 * PackageCheckedCommand, which records the package and runs the module manager's select or
 * deselect on the TaskRunner. The completion or error handler then unsubscribes, refreshes the
 * dependent view models and re-enables selection and Next. The package lists are rebuilt from the
 * module repository on every read, so the step raises property-change notifications to make
 * bindings fetch them again. Execute builds the process flow when the user moves on and reports
 * failure as false instead of throwing.
 */
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface.Wizard;
using RenveRex.RoboticTests;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.ConfigurationWizard
{
    [RenveRex.Model.UI.ViewExport(typeof(ModulesStepViewModel))]
    public class ModulesStepViewModel : StepViewModelBase, IInstanceWizardViewModel
    {
        #region Fields

        /// <summary>
        /// Backs IsModuleSelected, which both selection setters write and the SelectedPackage
        /// getter also rewrites.
        /// </summary>
        bool _isModuleSelected = false;
        /// <summary>
        /// False while a select or deselect task runs, so the checkboxes cannot start a second task
        /// until a completion or error handler sets it back.
        /// </summary>
        bool _canSelect = true;
        private LoggerService _logger;

        #endregion

        #region Properties

        /// <summary>
        /// Injected by MEF composition; the list properties check it for null and return empty
        /// collections until it is set.
        /// </summary>
        [Import]
        private ModuleManagment moduleManager { get; set; }

        public bool IsModuleSelected
        {
            get { return _isModuleSelected; }
            set { _isModuleSelected = value; OnPropertyChanged("IsModuleSelected"); }
        }
        public bool CanSelect
        {
            get { return _canSelect; }
            set { _canSelect = value; OnPropertyChanged("CanSelect"); }
        }

        [Import("LoggerService")]
        public LoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// Field that holds the selected standard package
        /// </summary>
        private PackageModule _selectedStandardPackage;
        /// <summary>
        /// Setting a non-null standard package clears the custom one, so at most one of the two is
        /// set.
        /// </summary>
        public PackageModule SelectedStandardPackage
        {
            get { return _selectedStandardPackage; }
            set
            {
                _selectedStandardPackage = value;
                // Clearing the other side runs its setter with null, which sets IsModuleSelected
                // to false, and the assignment below restores it. Example: choosing standard A
                // while custom B is selected sets custom to null (flag false), then the flag
                // becomes true. This step must stay before the IsModuleSelected line.
                if (value != null)
                    SelectedCustomPackage = null;
                IsModuleSelected = value is null ? false : true;
                // SelectedPackage has no setter, so it is notified here whenever either source
                // changes.
                OnPropertyChanged("SelectedPackage");
                OnPropertyChanged("SelectedStandardPackage");
            }
        }
        /// <summary>
        /// Field that holds the selected custom package
        /// </summary>
        private PackageModule _selectedCustomPackage;
        public PackageModule SelectedCustomPackage
        {
            get { return _selectedCustomPackage; }
            set
            {
                _selectedCustomPackage = value;
                // Mirror of the standard setter; a null value skips this branch, so the two
                // setters nest at most one level deep.
                if (value != null)
                    SelectedStandardPackage = null;
                IsModuleSelected = value is null ? false : true;
                OnPropertyChanged("SelectedPackage");
                OnPropertyChanged("SelectedCustomPackage");
            }
        }

        /// <summary>
        /// The selected standard or custom package
        /// </summary>
        public PackageModule SelectedPackage
        {
            get
            {
                // Standard takes precedence over custom, and reading this property also rewrites
                // IsModuleSelected to match what it returns.
                if (SelectedStandardPackage != null)
                {
                    IsModuleSelected = true;
                    return SelectedStandardPackage;
                }
                else if (SelectedCustomPackage != null)
                {
                    IsModuleSelected = true;
                    return SelectedCustomPackage;
                }
                else
                {
                    IsModuleSelected = false;
                    return null;
                }
            }
        }

        /// <summary>
        /// Standard Modules top 14
        /// </summary>
        public ObservableCollection<PackageModule> StandardModulesTop14
        {
            get
            {
                // The null checks give an empty collection before the manager is composed or the
                // packages are loaded.
                if (moduleManager != null && moduleManager.ModuleRepository.AllPackages != null)
                {
                    // With the flag set, PackageBI4Profiler instances are removed before the
                    // split, so the top and rest lists still divide the same filtered sequence.
                    if (!App.Instance.IsSSISEditPFEnabled)
                    {
                        // Take(14) keeps repository order; with 20 standard packages this returns
                        // the first 14 and StandardModulesRest returns the other 6.
                        return new ObservableCollection<PackageModule>(moduleManager.ModuleRepository.AllPackages.Where(x => x.PackageType == PackageType.Standard).Take(14));
                    }
                    else
                        return new ObservableCollection<PackageModule>(moduleManager.ModuleRepository.AllPackages.Where(x => x.PackageType == PackageType.Standard && (x is RenveRex.Data.Common.Package.PackageBI4Profiler) == false).Take(14));
                }
                else
                    return new ObservableCollection<PackageModule>();
            }
        }

        /// <summary>
        /// Standard Modules after the top 14
        /// </summary>
        public ObservableCollection<PackageModule> StandardModulesRest
        {
            get
            {
                if (moduleManager != null && moduleManager.ModuleRepository.AllPackages != null)
                {
                    if (!App.Instance.IsSSISEditPFEnabled)
                    {
                        // Must use the same filter as StandardModulesTop14 so that Skip(14) starts
                        // exactly where that list ends.
                        return new ObservableCollection<PackageModule>(moduleManager.ModuleRepository.AllPackages.Where(x => x.PackageType == PackageType.Standard).Skip(14));
                    }
                    else
                        return new ObservableCollection<PackageModule>(moduleManager.ModuleRepository.AllPackages.Where(x => x.PackageType == PackageType.Standard && (x is RenveRex.Data.Common.Package.PackageBI4Profiler) == false).Skip(14));
                }
                else
                    return new ObservableCollection<PackageModule>();
            }
        }

        /// <summary>
        /// Standard Modules
        /// </summary>
        public ObservableCollection<PackageModule> StandardModules
        {
            get
            {
                // Unlike the split lists, this one is not filtered by the SSIS flag; CanGoNext
                // reads it.
                if (moduleManager != null && moduleManager.ModuleRepository.AllPackages != null)
                    return new ObservableCollection<PackageModule>(moduleManager.ModuleRepository.AllPackages.Where(x => x.PackageType == PackageType.Standard));
                else
                    return new ObservableCollection<PackageModule>();
            }
        }

        /// <summary>
        /// Costum Modules
        /// </summary>
        public ObservableCollection<PackageModule> CostumModules
        {
            get
            {
                // Every package whose type is not Standard counts as custom, whatever its other
                // PackageType value.
                if (moduleManager != null && moduleManager.ModuleRepository.AllPackages != null)
                    return new ObservableCollection<PackageModule>(moduleManager.ModuleRepository.AllPackages.Where(x => x.PackageType != PackageType.Standard));
                else
                    return new ObservableCollection<PackageModule>();
            }
        }


        #region Commands
        private DelegateCommand<PackageModule> _packageCheckedCommand;
        /// <summary>
        /// Get command used to Check a package, that is, to mark it to be installed
        /// </summary>
        public DelegateCommand<PackageModule> PackageCheckedCommand
        {
            get
            {
                // Created lazily on first read and reused for every later binding read.
                if (_packageCheckedCommand == null) _packageCheckedCommand = new DelegateCommand<PackageModule>(OnPackageCheckedCommand);
                return _packageCheckedCommand;
            }
        }
        /// <summary>
        /// Method that deals with the package selection behaviour when a checkbox is checked/unchecked.
        /// When a package is selected, it is added to the SelectedPackage property. Whenever a different package is selected, the previous package is deselected.
        /// </summary>
        /// <param name="package">The package being checked/unchecked.</param>
        private void OnPackageCheckedCommand(PackageModule package)
        {
            // The package is recorded as selected even when it is being unchecked; IsSelected only
            // decides which manager call runs below.
            if (package.PackageType == PackageType.Standard)
                SelectedStandardPackage = package;
            else
                SelectedCustomPackage = package;


            // Subscribed before the task starts so its completion is not missed; every handler
            // removes the subscription, so it fires once per click.
            RenveRex.TaskNew.TaskRunner.Factory.TasksCompletedEvent += TaskRunner_TasksCompletedEvent;
            // Both flags stay false until a handler runs, blocking further clicks and navigation
            // while the manager works.
            CanSelect = false;
            CanGoNext = false;
            if (package.IsSelected)
            {
                // SelectPackage runs on the TaskRunner with the package as its argument; failures
                // go to OnPackageSelectedStateException or OnUnHandledActionException.
                TaskRunner.Factory.Run(moduleManager.SelectPackage, null, OnPackageSelectedStateException, package, OnUnHandledActionException, null);
            }
            else
            {
                TaskRunner.Factory.Run(moduleManager.DeselectPackage, null, OnPackageSelectedStateException, package, OnUnHandledActionException, null);
            }
        }
        /// <summary>
        /// Error path re-enables Next and CanSelect, so after a failure the checkboxes are
        /// usable again.
        /// </summary>
        private void OnPackageSelectedStateException(object obj)
        {
            // Removing the completion handler here means a later task's completion will not
            // trigger this click's refresh.
            RenveRex.TaskNew.TaskRunner.Factory.TasksCompletedEvent -= TaskRunner_TasksCompletedEvent;
            CanGoNext = true;
            CanSelect = true;
            Logger.LogError((obj as Exception).Code(), (obj as Exception).Message4BI(), (obj as Exception).StackTrace);
        }

        /// <summary>
        /// Same recovery as OnPackageSelectedStateException, used as the runner's unhandled-action
        /// callback.
        /// </summary>
        private void OnUnHandledActionException(object obj)
        {
            RenveRex.TaskNew.TaskRunner.Factory.TasksCompletedEvent -= TaskRunner_TasksCompletedEvent;
            CanGoNext = true;
            CanSelect = true;
            Logger.LogError((obj as Exception).Code(), (obj as Exception).Message4BI(), (obj as Exception).StackTrace);
        }

        private void TaskRunner_TasksCompletedEvent()
        {
            // Removed first so this handler runs once per click.
            RenveRex.TaskNew.TaskRunner.Factory.TasksCompletedEvent -= TaskRunner_TasksCompletedEvent;
            
            // The instance's table modules are restored before the process flow and properties
            // view models are refreshed.
            App.Instance.RestoreSelectedTableModules();
            App.GetViewModel<ProcessFlowViewModel>().SetProcessFlowSteps();
            App.GetViewModel<PropertiesViewModel>().RefreshPackageModules();

            CanGoNext = true;
            // The package lists are recomputed on each read, so these notifications make bindings
            // fetch fresh collections with updated IsSelected states.
            OnPropertyChanged("CostumModules");
            OnPropertyChanged("StandardModules");
            OnPropertyChanged("CanGoNext");
            // On success CanSelect is re-enabled here, after the flow and properties views are
            // refreshed.
            CanSelect = true;
        }
        #endregion

        #endregion

        #region Methods


        /// <summary>
        /// Raises a change for the given name; OnSelected calls it with the default empty string.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        #endregion


        public string ViewName
        {
            get { return "Select Modules"; }
        }

        bool _viewIsActive = false;
        public bool ViewIsActive
        {
            get
            {
                return _viewIsActive;
            }
            set
            {
                _viewIsActive = value;
            }
        }

        /// <summary>
        /// Fixed position of this step in the wizard sequence.
        /// </summary>
        public int ViewSquenceNumber
        {
            get
            {
                return 5;
            }
        }

        public bool CanBeSkipped
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false on any exception and true otherwise; null is never returned.
        /// </summary>
        public bool? Execute()
        {
            try
            {
                // The standard process flow is always created; a second call with the third
                // argument true follows only when IsSSISEditPFEnabled is set.
                moduleManager.CreateProcessFlow(true, null, false, false);
                if (App.Instance.IsSSISEditPFEnabled)
                {
                    moduleManager.CreateProcessFlow(true, null, true, false);
                }
                // Marks the instance's DWH deployment setting as kept, then notifies Instance and
                // KeepDWHDB.
                App.Instance.DeployConfiguration.DWH.Keep = true;
                OnPropertyChanged("Instance");
                OnPropertyChanged("KeepDWHDB");
                RoboticTestsHandler.InsertLog(App.Instance.Name, LogStepEnum.ModulesCompleted, LogTypeEnum.Information, "Module Step Completed");
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts as a veto: while false, CanGoNext is false whatever is selected.
        /// </summary>
        bool cangoNext = true;       
        public bool CanGoNext
        {
            get
            {
                // When not vetoed, Next needs at least one package with IsSelected true in either
                // list, and both lists are rebuilt on each read.
                if (cangoNext == false)
                    return cangoNext;
                else
                    return StandardModules.Any(x => x.IsSelected) || CostumModules.Any(x => x.IsSelected);
            }
            set
            {
                cangoNext = value;
                OnPropertyChanged("CanGoNext");
            }
        }

       

        /// <summary>
        /// Saves the instance through the base class, then raises a change notification with an
        /// empty property name.
        /// </summary>
        public void OnSelected()
        {
            base.SaveInstance();
            Refresh();
        }

        bool _showInfoColumn = true;
        public bool ShowInfoColumn
        {
            get { return _showInfoColumn; }
            set { _showInfoColumn = value; OnPropertyChanged("ShowInfoColumn"); }
        }

        bool canGoBack = true;
        public bool CanGoBack
        {
            get { return canGoBack; }
            set { canGoBack = value; }
        }


        Visibility _buttonVisible = Visibility.Visible;
        public Visibility WizardButtonsVisible
        {
            get
            {
                return _buttonVisible;
            }
            set
            {
                _buttonVisible = value;
                OnPropertyChanged("ButtonVisible");
            }
        }

        /// <summary>
        /// Injected by MEF under the contract name "AppInstance"; every App.Instance access in this
        /// class goes through it.
        /// </summary>
        [System.ComponentModel.Composition.Import("AppInstance")]
        private AppInstance App { get; set; }

        /// <summary>
        /// Base disposal runs first, then both selections are cleared through their setters, which
        /// also reset IsModuleSelected and raise their notifications.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            SelectedStandardPackage = null;
            SelectedCustomPackage = null; 
        }
    }
}
