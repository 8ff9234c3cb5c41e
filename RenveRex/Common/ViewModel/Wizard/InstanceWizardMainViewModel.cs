/*
 * Drives the MEF-composed instance wizard as a linear sequence of steps. Next runs the current
 * step's Execute and moves forward on success. Back moves to the preceding sequence number and
 * clears the left step's button state. Cancel clears the content grids and closes.
 * UseWizardOnStartup reads and writes the imported application settings directly.
 */
using RenveRex.Model;
using RenveRex.Model.UI;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.Wizard
{
    [Export(typeof(InstanceWizardMainViewModel))]
    [ViewExport(typeof(InstanceWizardMainViewModel))]
    public class InstanceWizardMainViewModel : WizardMainViewModelBase, IViewModel
    {
        /// <summary>
        /// Imported by contract name; UseWizardOnStartup has no backing field of its own, so a
        /// change is written straight to this object.
        /// </summary>
        [Import("ApplicationSettings")]
        private ApplicationSettings ApplicationSettings { get; set; }

        public bool UseWizardOnStartup
        {
            get { return ApplicationSettings.UseWizardOnStartup; }
            set { ApplicationSettings.UseWizardOnStartup = value; OnPropertyChanged("UseWizardOnStartup"); }
        }

        [ImportingConstructor]
        public InstanceWizardMainViewModel([ImportMany(typeof(IInstanceWizardView), AllowRecomposition = true)]
                                            IEnumerable<IInstanceWizardView> views)
            : base(views)
        {
            TabCaption = "Instance Wizard";
        }

        #region Commands execution

        public override void OnStepSelectedCommand(int stepNumber)
        {
            // Active flags are cleared before the new step is shown, so only one step is marked
            // active afterwards.
            ResetActiveSteps();
            SetContent(WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == stepNumber).First());
        }

        protected override void OnNextStepCommand()
        {
            if (CurrentStep != null)
            {
                if (CurrentStep.ViewModel.CanGoNext)
                {
                    bool? isSuccessfull = CurrentStep.ViewModel.Execute();

                    // A null or false Execute result keeps the wizard on the current step; success
                    // always moves forward, with no wrap to step 1.
                    if (isSuccessfull.HasValue && isSuccessfull.Value == true)
                    {
                        StepToNext();
                    }
                }
            }
            else
                OnStepSelectedCommand(1);
        }

        protected override void OnSkipStepCommand()
        {
            OnNextStepCommand();
        }

        protected override void OnBackStepCommand()
        {
            IWizardView activeStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive);
            if (activeStep != null)
            {
                // At the lowest sequence number no previous step exists and Back does nothing.
                // Otherwise the left step's button loses its active flag and its IsFinished
                // becomes null.
                var prevStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewSquenceNumber == activeStep.ViewModel.ViewSquenceNumber - 1);
                if (prevStep != null)
                {
                    SetContent(prevStep);

                    WizardButtons.First(x => activeStep.ViewModel.ViewName == x.ViewName).ViewIsActive = false;
                    WizardButtons.First(x => activeStep.ViewModel.ViewName == x.ViewName).IsFinished = null;
                }
            }
        }

        protected override void OnCancelCommand()
        {
            ContentGrid1.Children.Clear();
            InfoGridContent.Children.Clear();
            OnWizardClosed();
            ApplicationSettings.UseWizardOnStartup = UseWizardOnStartup;
            base.OnRequestClose();
        }

        public override void Refresh(string propertyName = "")
        {
            // The given name, empty by default, goes straight to OnPropertyChanged.
            OnPropertyChanged(propertyName);
        }
        #endregion Commands execution

        #region IViewModel Members
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add { ChangeSaveStateEvent += value; }
            remove { ChangeSaveStateEvent -= value; }
        }

        /// <summary>
        /// Overridden with an empty body, so nothing runs here when MEF finishes satisfying
        /// imports.
        /// </summary>
        public override void OnImportsSatisfied()
        {}

        #endregion IViewModel Members

    }
}
