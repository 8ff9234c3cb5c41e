/*
 * Runs the process flow wizard tab over MEF-imported IPbiProcessFlowWizardView steps, with
 * IWizardDataSources supplying App, Instance and plan reloading. SetStartup gives every step view
 * model this instance as Parent, runs the base startup, and then marks all buttons unfinished and
 * inactive. Navigation selects views by ViewSquenceNumber. Next executes the current step and, on
 * success, advances or wraps from the last step to step 1. Back steps to the previous number, and
 * Cancel closes the wizard on the main step or otherwise goes back to step 1.
 */
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Data.Wizard;

namespace RenveRex.Common.ViewModel.Wizard
{
    [Export(typeof(PbiProcessFlowMainWindowViewModel))]
    [ViewExport(typeof(PbiProcessFlowMainWindowViewModel))]
    public class PbiProcessFlowMainWindowViewModel : WizardMainViewModelBase, ITabViewModel
    {
        /// <summary>
        /// App and Instance yield null until WizardDataSources is imported and has those members
        /// set.
        /// </summary>
        internal AppInstance App
        {
            get { return (WizardDataSources != null && WizardDataSources.App != null ? WizardDataSources.App : null); }
        }

        internal RalreTo Instance
        {
            get { return (WizardDataSources != null && WizardDataSources.Instance != null ? WizardDataSources.Instance : null); }
        }
        #region Metadata

        [Import(typeof(IWizardDataSources))]
        public IWizardDataSources WizardDataSources { get; set; }

        [ImportingConstructor]
        public PbiProcessFlowMainWindowViewModel(
            [ImportMany(typeof(IPbiProcessFlowWizardView), AllowRecomposition = true)]IEnumerable<IPbiProcessFlowWizardView> views)
            : base(views)
        {
            TabCaption = "Process Flow";
        }
        #endregion
        #region Methods
        public override void SetStartup()
        {
            // The chained as-casts give null for a view model that is not a
            // PbiProcessFlowStepViewModelBase, and setting Parent on that null throws.
            foreach (IPbiProcessFlowWizardView view in WizardViews)
                (view.ViewModel as IPbiProcessFlowWizardViewModel as PbiProcessFlowStepViewModelBase).Parent = this;

            base.SetStartup();
            // Executed after base.SetStartup, so these values override whatever the base put on
            // the buttons.
            foreach (WizardButton wzBtns in WizardButtons)
            {
                wzBtns.IsFinished = false;
                wzBtns.ViewIsActive = false;
            }
        }
        /// <summary>
        /// Forwards to WizardDataSources with no null check, so it throws if the import has not
        /// been satisfied.
        /// </summary>
        public void ReloadSelectedProcessExecutionPlan()
        {
            WizardDataSources.ReloadSelectedProcessExecutionPlan();
        }
        /// <summary>
        /// Deactivates every step without calling any reset on the step view models.
        /// </summary>
        public void ResetViews()
        {
            foreach (IPbiProcessFlowWizardView view in WizardViews)
            {
                view.ViewModel.ViewIsActive = false;
            }
        }
        /// <summary>
        /// Equivalent to selecting step 1; it throws when no view carries sequence number 1.
        /// </summary>
        public void ShowWizard()
        {
            OnStepSelectedCommand(1);
        }
        protected override void OnCancelCommand()
        {
            if (IsMainStep)
            {
                ContentGrid1.Children.Clear();
                InfoGridContent.Children.Clear();
                OnWizardClosed();
                OnRequestClose();
            }
            else
            {
                StepTo(1);
            }
        }
        public override void OnStepSelectedCommand(int stepNumber)
        {
            // Picks the single view by sequence number; First throws InvalidOperationException if
            // none matches.
            SetContent(WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == stepNumber).First());
        }
        protected override void OnNextStepCommand()
        {
            if (CurrentStep != null)
            {
                // A failing CanGoNext or an Execute result other than true keeps the current step;
                // for steps 1 to 3, success on 3 returns to 1, while success on 1 moves to 2.
                if (CurrentStep.ViewModel.CanGoNext && CurrentStep.ViewModel.Execute() == true)
                {
                    if (CurrentStep.ViewModel.ViewSquenceNumber == WizardViews.Select(x => x.ViewModel.ViewSquenceNumber).Max()) StepTo(1);
                    else StepToNext();
                }
            }
            else OnStepSelectedCommand(1);
        }
        /// <summary>
        /// Skip runs the same path as Next, including Execute.
        /// </summary>
        protected override void OnSkipStepCommand() { OnNextStepCommand(); }
        protected override void OnBackStepCommand()
        {
            // If no view reports ViewIsActive, Back is ignored; from step 1 no previous view
            // exists, so nothing changes either.
            IWizardView activeStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive);
            if (activeStep != null)
            {
                IWizardView prevStep = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == activeStep.ViewModel.ViewSquenceNumber - 1).FirstOrDefault();
                if (prevStep != null)
                {
                    SetContent(prevStep);
                    // Clears the active flag of the button matching the step being left; First
                    // throws if no button has that ViewName.
                    WizardButtons.Where(x => x.ViewName == activeStep.ViewModel.ViewName).First().ViewIsActive = false;
                }
            }
        }
        #endregion
    }
}
