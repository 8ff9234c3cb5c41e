/*
 * Hosts the model wizard, whose step views are imported as ICubeWizardView parts and handed to the
 * base class. SetStartup must run before the wizard is shown: it binds each view to the tabular or
 * multidimensional view model for its step number and makes itself the Parent of each step. Steps
 * then share the cube and measure group being managed through this host. Next, back and button
 * clicks move between steps by their sequence numbers; finishing the highest step returns to step
 * 1, and cancel closes the wizard from the main step.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Data;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Common.ViewModel.Wizard
{
    /// <summary>
    /// Wizard host of the model (cubes, facts, dimensions and measures). It places the step views
    /// imported through MEF and picks each step's view model by the instance's target mode; the
    /// cube and measure group being managed are shared by all steps.
    /// </summary>
    [Export(typeof(CubeWizardMainWindowViewModel))]
    [ViewExport(typeof(CubeWizardMainWindowViewModel))]
    public class CubeWizardMainWindowViewModel : WizardMainViewModelBase, IViewModel
    {
        /// <summary>
        /// App, Instance and DataSource all read through this import and are null until it is set.
        /// </summary>
        [Import(typeof(IWizardDataSources))]
        protected internal IWizardDataSources WizardDataSources { get; set; }

        /// <summary>
        /// Runner of the step that is working in the background.
        /// </summary>
        public TaskNew.TaskRunner Task { get; set; }

        private ICubeObject _cubeObjectManaging;
        /// <summary>
        /// Shared by the steps; OnButtonClick ignores clicks while it is null.
        /// </summary>
        public ICubeObject CubeObjectManaging
        {
            get { return _cubeObjectManaging; }
            set
            {
                _cubeObjectManaging = value;
                OnPropertyChanged("CubeObjectManaging");
            }
        }

        private IMeasureGroupObject _measureGroupObjectManaging;
        public IMeasureGroupObject MeasureGroupObjectManaging
        {
            get { return _measureGroupObjectManaging; }
            set
            {
                _measureGroupObjectManaging = value;
                OnPropertyChanged("MeasureGroupObjectManaging");
            }
        }

        /// <summary>
        /// Null while WizardDataSources is not imported.
        /// </summary>
        internal AppInstance App => WizardDataSources?.App;

        internal RalreTo Instance => WizardDataSources?.Instance;

        public DataSource4Customization DataSource => WizardDataSources?.DataSource;

        /// <summary>
        /// AllowRecomposition lets the set of step views change when new parts are added to the
        /// container.
        /// </summary>
        [ImportingConstructor]
        public CubeWizardMainWindowViewModel([ImportMany(typeof(ICubeWizardView), AllowRecomposition = true)]
                                                IEnumerable<ICubeWizardView> views)
            : base(views)
        {
            TabCaption = "Manage Model";
        }

        /// <summary>
        /// Tabular and Power BI instances get the tabular step view models, any other mode
        /// the multidimensional ones; a view is rebound only when its view model is of the wrong
        /// family.
        /// </summary>
        public override void SetStartup()
        {
            // Only these two target modes count as tabular.
            bool isTabularBasedInstance = Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                                            Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint;
            foreach (ICubeWizardView view in WizardViews)
            {
                // A view whose view model is already of the right family keeps it. Step 4 has no
                // tabular case, so in a tabular instance that view keeps its view model.
                if (isTabularBasedInstance && !(view.ViewModel is ITabularCubeWizardViewModel))
                {
                    switch (view.ViewModel.ViewSquenceNumber)
                    {
                        case 1: { view.DataContext = App.ViewModelLocator.GetViewModel<CubeWizard.Tabular.ManageTabularCubeViewModel>(); break; }
                        // Step 2 uses the same table selection view model in both families.
                        case 2: { view.DataContext = App.ViewModelLocator.GetViewModel<SelectTableViewModel>(); break; }
                        case 3: { view.DataContext = App.ViewModelLocator.GetViewModel<CubeWizard.Tabular.SelectTabularFieldsViewModel>(); break; }
                        case 5: { view.DataContext = App.ViewModelLocator.GetViewModel<CubeWizard.Tabular.ManageTabularMeasureViewModel>(); break; }
                    }
                }
                else if (!isTabularBasedInstance && !(view.ViewModel is ICubeWizardViewModel))
                {
                    switch (view.ViewModel.ViewSquenceNumber)
                    {
                        case 1: { view.DataContext = App.ViewModelLocator.GetViewModel<ManageCubeViewModel>(); break; }
                        case 2: { view.DataContext = App.ViewModelLocator.GetViewModel<SelectTableViewModel>(); break; }
                        case 3: { view.DataContext = App.ViewModelLocator.GetViewModel<SelectFieldsViewModel>(); break; }
                        case 4: { view.DataContext = App.ViewModelLocator.GetViewModel<ManageDimensionViewModel>(); break; }
                        case 5: { view.DataContext = App.ViewModelLocator.GetViewModel<ManageMeasureViewModel>(); break; }
                    }
                }

                // Gives each step view model a link back to this host and its shared objects.
                if (view.ViewModel is CubeWizardStepViewModelBase)
                    (view.ViewModel as CubeWizardStepViewModelBase).Parent = this;
            }

            // Buttons are cleared after the base startup, overwriting whatever state it leaves.
            base.SetStartup();
            foreach (WizardButton button in WizardButtons)
            {
                button.IsFinished = false;
                button.ViewIsActive = false;
            }
        }

        public void ReloadSelectedProcessExecutionPlan()
        {
            WizardDataSources.ReloadSelectedProcessExecutionPlan();
        }

        public void ResetViews()
        {
            foreach (IWizardView view in WizardViews)
            {
                // Each step's view model is cast to ICubeWizardViewModelCore; one that does not
                // implement it gives null and the Reset call throws.
                view.ViewModel.ViewIsActive = false;
                (view.ViewModel as ICubeWizardViewModelCore).Reset();
            }
        }

        public void ShowWizard()
        {
            OnStepSelectedCommand(1);
        }

        public override void OnStepSelectedCommand(int stepNumber)
        {
            // First throws when no view has the step number.
            SetContent(WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == stepNumber).First());
        }

        protected override void StepToNext()
        {
            // The next step is the lowest number above the current one, so gaps are skipped: from
            // 3 with steps 1, 2, 3 and 5 it goes to 5.
            IWizardView nextStep = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber > CurrentStep.ViewModel.ViewSquenceNumber)
                                              .OrderBy(x => x.ViewModel.ViewSquenceNumber).FirstOrDefault();
            if (nextStep != null)
            {
                // The button of the step being left is matched by view name and turned off before
                // the next step is shown.
                WizardButtons.Where(x => CurrentStep.ViewModel.ViewName == x.ViewName).First().ViewIsActive = false;
                SetContent(nextStep);
            }
        }

        public void OnButtonClick(WizardButton button)
        {
            // Ignored until a cube is being managed.
            if (button != null && CubeObjectManaging != null)
                StepTo(button.ViewSquenceNumber);
        }

        protected override void OnBackStepCommand()
        {
            // Back starts from the view flagged active, not from CurrentStep, and goes to the
            // highest number below it: from 5 with steps 1, 2, 3 and 5 it goes to 3.
            IWizardView activeStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive);
            IWizardView prevStep = activeStep == null ? null :
                WizardViews.Where(x => x.ViewModel.ViewSquenceNumber < activeStep.ViewModel.ViewSquenceNumber)
                           .OrderByDescending(x => x.ViewModel.ViewSquenceNumber).FirstOrDefault();
            if (prevStep != null)
                StepTo(prevStep.ViewModel.ViewSquenceNumber);
        }

        protected override void OnCancelCommand()
        {
            // With no step shown, or on the main step, both content grids are cleared before the
            // closed and close events are raised; any other step goes back to step 1.
            if (CurrentStep == null || IsMainStep)
            {
                ContentGrid1.Children.Clear();
                InfoGridContent.Children.Clear();
                OnWizardClosed();
                OnRequestClose();
            }
            else
                StepTo(1);
        }

        /// <summary>
        /// Finishing the last step returns to step 1 so another cube can be managed.
        /// </summary>
        protected override void OnNextStepCommand()
        {
            // The step moves on only if CanGoNext holds and Execute returns true; otherwise the
            // wizard stays on it.
            if (CurrentStep == null)
                OnStepSelectedCommand(1);
            else if (CurrentStep.ViewModel.CanGoNext && CurrentStep.ViewModel.Execute() == true)
            {
                if (CurrentStep.ViewModel.ViewSquenceNumber == WizardViews.Max(x => x.ViewModel.ViewSquenceNumber))
                    StepTo(1);
                else
                    StepToNext();
            }
        }

        protected override void OnSkipStepCommand()
        {
            // Skip still runs the step's checks and Execute, as Next does.
            OnNextStepCommand();
        }
    }
}
