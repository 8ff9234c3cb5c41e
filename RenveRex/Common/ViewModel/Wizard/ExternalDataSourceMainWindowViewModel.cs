/*
 * Hosts the external data source wizard, whose step views are imported as
 * IExternalDataSourceWizardView parts. SetStartup makes this host the Parent of every step and
 * clears the wizard buttons after the base startup. Next runs the current step and moves on,
 * wrapping to step 1 after the highest step. Back goes to the step numbered one below the active
 * one, and cancel closes from the main step.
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
    /// <summary>
    /// Wizard for the external data sources. Its navigation is the same as in the datamart wizard.
    /// </summary>
    [Export(typeof(ExternalDataSourceMainWindowViewModel))]
    [ViewExport(typeof(ExternalDataSourceMainWindowViewModel))]
    public class ExternalDataSourceMainWindowViewModel : WizardMainViewModelBase, ITabViewModel
    {
        /// <summary>
        /// Null when either the sources or their App is missing.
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

        /// <summary>
        /// App and Instance are both read through this import.
        /// </summary>
        [Import(typeof(IWizardDataSources))]
        public IWizardDataSources WizardDataSources { get; set; }

        [ImportingConstructor]
        public ExternalDataSourceMainWindowViewModel(
            [ImportMany(typeof(IExternalDataSourceWizardView), AllowRecomposition = true)]IEnumerable<IExternalDataSourceWizardView> views)
            : base(views)
        {
            TabCaption = "External Data Sources";
        }
        #endregion
        #region Methods
        /// <summary>
        /// Every view model must derive from ExternalDataSourceStepViewModelBase.
        /// </summary>
        public override void SetStartup()
        {
            // A view model not derived from ExternalDataSourceStepViewModelBase gives null here,
            // and setting Parent throws.
            foreach (IExternalDataSourceWizardView view in WizardViews)
                (view.ViewModel as ExternalDataSourceStepViewModelBase).Parent = this;

            base.SetStartup();
            // Cleared after the base startup, so no step starts finished or active.
            foreach (WizardButton wzBtns in WizardButtons)
            {
                wzBtns.IsFinished = false;
                wzBtns.ViewIsActive = false;
            }
        }
        public void ReloadSelectedProcessExecutionPlan()
        {
            WizardDataSources.ReloadSelectedProcessExecutionPlan();
        }
        public void ResetViews()
        {
            // Only the active flags are cleared; the step view models keep their contents.
            foreach (IExternalDataSourceWizardView view in WizardViews)
            {
                view.ViewModel.ViewIsActive = false;
            }
        }
        public void ShowWizard()
        {
            OnStepSelectedCommand(1);
        }
        protected override void OnCancelCommand()
        {
            // The main step closes the wizard after clearing both content grids; any other step
            // goes back to step 1.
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
            // First throws when no view has the step number.
            SetContent(WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == stepNumber).First());
        }
        protected override void OnNextStepCommand()
        {
            if (CurrentStep != null)
            {
                // A false result from CanGoNext or Execute keeps the wizard on the step.
                if (CurrentStep.ViewModel.CanGoNext && CurrentStep.ViewModel.Execute() == true)
                {
                    // After the highest numbered step the wizard starts over at step 1.
                    if (CurrentStep.ViewModel.ViewSquenceNumber == WizardViews.Select(x => x.ViewModel.ViewSquenceNumber).Max()) StepTo(1);
                    else StepToNext();
                }
            }
            else OnStepSelectedCommand(1);
        }
        /// <summary>
        /// Skip runs the same checks and Execute as Next.
        /// </summary>
        protected override void OnSkipStepCommand() { OnNextStepCommand(); }
        protected override void OnBackStepCommand()
        {
            IWizardView activeStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive);
            if (activeStep != null)
            {
                // Only the step numbered exactly one below counts: from 3 it goes to 2, and if
                // there is no step 2 nothing happens.
                IWizardView prevStep = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == activeStep.ViewModel.ViewSquenceNumber - 1).FirstOrDefault();
                if (prevStep != null)
                {
                    // The previous step is shown first, then the button of the step left is turned
                    // off.
                    SetContent(prevStep);
                    WizardButtons.Where(x => x.ViewName == activeStep.ViewModel.ViewName).First().ViewIsActive = false;
                }
            }
        }
        #endregion
    }
}
