/*
 * Backs the installation tab: it builds one InstanceInstallation from services supplied by MEF
 * imports and exposes commands to select, deselect and run its steps. SetStartup must run before
 * any command is executed, since the commands call into Installation, which is null until then.
 * Each step reports back through the StepCompleted event, and the handler writes into the view
 * held at that moment, either clearing its log or adding a control for the step.
 */
using RenveRex.BI4Installation;
using RenveRex.Common.View;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Data.Wizard;
using RenveRex.Licensing;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System.ComponentModel.Composition;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// The one-click installation of the open instance: the steps to run, ticked or not, and the
    /// log of each step as it runs, written into the view.
    /// </summary>
    [Export(typeof(InstallViewViewModel))]
    [ViewExport(typeof(InstallViewViewModel))]
    public class InstallViewViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// The view passed to the latest SetStartup; step events are written here, so a reloaded
        /// view replaces the old one.
        /// </summary>
        private InstallView view;

        /// <summary>
        /// Filled by MEF composition after construction, so these services are not available in the
        /// constructor.
        /// </summary>
        [Import("AppInstance")]
        private AppInstance App { get; set; }
        [Import]
        private IConnector Connector { get; set; }
        [Import(typeof(IDeploymentService))]
        private IDeploymentService DeploymentService { get; set; }
        [Import]
        private IRalreToService InstanceService { get; set; }
        [Import(typeof(IProcessService))]
        private IProcessService ProcessService { get; set; }
        [Import(typeof(ICustomizationService))]
        private ICustomizationService CustomizationService { get; set; }
        [Import(typeof(ILicenseProvider))]
        private ILicenseProvider LicenseProvider { get; set; }
        [Import]
        private ILicenseService LicenseService { get; set; }
        [Import(typeof(IWizardDataSources))]
        private IWizardDataSources WizardDataSources { get; set; }
        [Import(typeof(IModuleRepository))]
        private IModuleRepository ModuleRepository { get; set; }

        public InstallViewViewModel()
        {
            TabCaption = "Installation";
        }

        public InstanceInstallation Installation { get; private set; }

        /// <summary>
        /// Called each time the view is loaded: the one installation, with the steps ticked in it,
        /// works on the instance open now, and reports into the view shown now (its handler is
        /// added once).
        /// </summary>
        public void SetStartup(InstallView installView)
        {
            view = installView;
            // Built only on the first call; later calls keep the same object with its ticked steps
            // and handler, and only refresh the instance and the view.
            if (Installation == null) Installation = new InstanceInstallation
            {
                DeploymentService = DeploymentService,
                InstanceService = InstanceService,
                ProcessService = ProcessService,
                CustomizationService = CustomizationService,
                LicenseProvider = LicenseProvider,
                LicenseService = LicenseService,
                WizardDataSources = WizardDataSources,
                Connector = Connector,
                ModuleRepository = ModuleRepository
            };
            // Set on every call so a run works on the instance open now.
            Installation.Instance = App.Instance;
            // The check keeps the handler from being added again on each reload, which would
            // otherwise handle every step event more than once.
            if (!Installation.HasEventHandlerRegisteredOnStepCompleted())
                Installation.StepCompleted += Installation_StepCompleted;
            OnPropertyChanged(nameof(Installation));
        }

        private void Installation_StepCompleted(object sender, ProcessEventArgs e)
        {
            // An event with ClearControls set empties the log; any other event adds a control for
            // that step.
            if (e.ClearControls)
                view.ClearLog();
            else
                view.AddControl(e);
        }

        DelegateCommand _selectAllCommand = null;
        public DelegateCommand SelectAllCommand
        {
            get
            {
                // The lambda reads Installation when the command runs, not when it is created, so
                // it uses the object SetStartup built.
                if (_selectAllCommand == null)
                    _selectAllCommand = new DelegateCommand(() => Installation.SelectAll());
                return _selectAllCommand;
            }
        }

        DelegateCommand _deselectAllCommand = null;
        public DelegateCommand DeselectAllCommand
        {
            get
            {
                if (_deselectAllCommand == null)
                    _deselectAllCommand = new DelegateCommand(() => Installation.DeselectAll());
                return _deselectAllCommand;
            }
        }

        DelegateCommand _runCommand = null;
        public DelegateCommand RunCommand
        {
            get
            {
                if (_runCommand == null)
                    _runCommand = new DelegateCommand(() => Installation.Run());
                return _runCommand;
            }
        }
    }
}
