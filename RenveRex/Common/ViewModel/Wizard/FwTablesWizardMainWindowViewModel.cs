/*
 * Hosts the framework table wizard, whose step views are imported as IFwTablesWizardView parts.
 * SetStartup makes this host the Parent of every step, so all steps share
 * FrameworkTableObjectManaging, and it clears the buttons after the base startup. Steps advance
 * and go back by exactly one sequence number. Unlike the other wizards, Next on the last step
 * stays there. Cancel closes the wizard from step 1 or when no step is shown.
 */
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Data;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Framework;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Common.ViewModel.Wizard
{
    /// <summary>
    /// Wizard for framework tables. Its steps are the IFwTablesWizardView parts; the table being
    /// managed is shared by all steps through FrameworkTableObjectManaging.
    /// </summary>
    [Export(typeof(FwTablesWizardMainWindowViewModel))]
    [ViewExport(typeof(FwTablesWizardMainWindowViewModel))]
    public class FwTablesWizardMainWindowViewModel : WizardMainViewModelBase, IViewModel
    {
        /// <summary>
        /// DataSource, App and Instance read through this import and are null until it is set.
        /// </summary>
        [Import(typeof(IWizardDataSources))]
        private IWizardDataSources WizardDataSources { get; set; }

        /// <summary>
        /// The framework table the steps work on, shared through the Parent link.
        /// </summary>
        private FrameworkTableObject _frameworkTableObjectManaging;
        public FrameworkTableObject FrameworkTableObjectManaging
        {
            get { return _frameworkTableObjectManaging; }
            set
            {
                _frameworkTableObjectManaging = value;
                OnPropertyChanged("FrameworkTableObjectManaging");
            }
        }

        public DataSource4Customization DataSource => WizardDataSources?.DataSource;

        internal AppInstance App => WizardDataSources?.App;

        internal RalreTo Instance => WizardDataSources?.Instance;

        [ImportingConstructor]
        public FwTablesWizardMainWindowViewModel(
            [ImportMany(typeof(IFwTablesWizardView), AllowRecomposition = true)]IEnumerable<IFwTablesWizardView> views)
            : base(views)
        {
            TabCaption = "Framework Tables";
        }

        public override void SetStartup()
        {
            // A view model not derived from FwTablesWizardStepViewModelBase gives null here, and
            // setting Parent throws.
            foreach (IFwTablesWizardView view in WizardViews)
                (view.ViewModel as FwTablesWizardStepViewModelBase).Parent = this;

            base.SetStartup();
            // Cleared after the base startup, so no step starts finished or active.
            foreach (WizardButton wzBtns in WizardButtons)
            {
                wzBtns.IsFinished = false;
                wzBtns.ViewIsActive = false;
            }
        }

        public void ResetViews()
        {
            // Besides clearing the active flag, each step's own Reset runs through
            // IFwTablesWizardViewModel.
            foreach (IFwTablesWizardView view in WizardViews)
            {
                view.ViewModel.ViewIsActive = false;
                (view.ViewModel as IFwTablesWizardViewModel).Reset();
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
            // Only the step numbered exactly one above is taken: from 3 with steps 1, 2 and 3
            // nothing happens, so the wizard stays on its last step.
            IWizardView nextStep = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == CurrentStep.ViewModel.ViewSquenceNumber + 1).FirstOrDefault();
            if (nextStep != null)
            {
                // The button of the step being left is turned off before the next step is shown.
                WizardButtons.Where(x => CurrentStep.ViewModel.ViewName == x.ViewName).First().ViewIsActive = false;
                SetContent(nextStep);
            }
        }

        protected override void OnBackStepCommand()
        {
            IWizardView activeStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive);
            // Step 1 has nothing before it; from any later active step the wizard goes to the
            // number one below.
            if (activeStep != null && activeStep.ViewModel.ViewSquenceNumber > 1)
                StepTo(activeStep.ViewModel.ViewSquenceNumber - 1);
        }

        protected override void OnCancelCommand()
        {
            // Closing is decided by step number 1, not by IsMainStep; both content grids are
            // cleared before the closed and close events.
            if (CurrentStep == null || CurrentStep.ViewModel.ViewSquenceNumber == 1)
            {
                ContentGrid1.Children.Clear();
                InfoGridContent.Children.Clear();
                OnWizardClosed();
                OnRequestClose();
            }
            else
                StepTo(1);
        }

        protected override void OnNextStepCommand()
        {
            // With no step shown, Next opens step 1; otherwise the step must pass CanGoNext and
            // Execute before moving on.
            if (CurrentStep == null)
                OnStepSelectedCommand(1);
            else if (CurrentStep.ViewModel.CanGoNext && CurrentStep.ViewModel.Execute() == true)
                StepToNext();
        }

        protected override void OnSkipStepCommand()
        {
            // Skip runs the same checks and Execute as Next.
            OnNextStepCommand();
        }
    }
}
