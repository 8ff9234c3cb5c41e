/*
 * Controls the virtual cube wizard tab, moving between MEF-imported IVirtualCubeWizardView steps
 * ordered by ViewSquenceNumber and keeping the WizardButton flags in step with navigation. It
 * defines its own StepTo, StepToNext and IsMainStep, and every move away from a step first marks
 * that step's button inactive. SetStartup runs the base startup first, then gives each step view
 * model this instance as Parent and has the ManageVirtualCubeViewModel step reload virtual cubes
 * from the data source. It finishes by clearing all button flags. Next advances only after the
 * current step's Execute succeeds and stops at the last step instead of wrapping.
 */
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Common.ViewModel.VirtualCubeWizard;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Data.Wizard;

namespace RenveRex.Common.ViewModel.Wizard
{
    [Export(typeof(VirtualCubeWizardMainWindowViewModel))]
    [ViewExport(typeof(VirtualCubeWizardMainWindowViewModel))]
    public class VirtualCubeWizardMainWindowViewModel : WizardMainViewModelBase, IViewModel
    {
        #region Private Properties

        /// <summary>
        /// App, Instance and DataSource below return null until this import is set.
        /// </summary>
        [Import(typeof(IWizardDataSources))]
        private IWizardDataSources WizardDataSources { get; set; }

        #endregion
        #region Properties

        private VirtualCubeObject _virtualCubeObjectManaging;
        public VirtualCubeObject VirtualCubeObjectManaging
        {
            get
            {
                return _virtualCubeObjectManaging;
            }
            set
            {
                _virtualCubeObjectManaging = value;
                OnPropertyChanged("VirtualCubeObjectManaging");
            }
        }

        public string _linkedCubeManaging;
        public string LinkedCubeManaging
        {
            get
            {
                return _linkedCubeManaging;
            }
            set
            {
                _linkedCubeManaging = value;
                OnPropertyChanged("LinkedCubeManaging");
            }
        }

        #endregion
        #region Metadata
        public DataSource4Customization DataSource
        {
            get { return ((WizardDataSources != null && WizardDataSources.DataSource != null) ? WizardDataSources.DataSource : null); }
        }

        internal AppInstance App
        {
            get { return ((WizardDataSources != null && WizardDataSources.App != null) ? WizardDataSources.App : null); }
        }

        internal RalreTo Instance
        {
            get { return ((WizardDataSources != null && WizardDataSources.Instance != null) ? WizardDataSources.Instance : null); }
        }

        /// <summary>
        /// MEF passes every exported IVirtualCubeWizardView part to the base constructor, and the
        /// tab caption is fixed here.
        /// </summary>
        [ImportingConstructor]
        public VirtualCubeWizardMainWindowViewModel(
            [ImportMany(typeof(IVirtualCubeWizardView), AllowRecomposition = true)]IEnumerable<IVirtualCubeWizardView> views)
            : base(views)
        {
            TabCaption = "Virtual Cubes";
        }
        #endregion
        #region Methods
        /// <summary>
        /// Overridden with an empty body and no base call, so no base logic runs when MEF reports
        /// that the imports are satisfied.
        /// </summary>
        public override void OnImportsSatisfied()
        {

        }
        public override void SetStartup()
        {
            // Here the base startup runs before Parent is assigned and before the virtual cubes
            // are reloaded.
            base.SetStartup();
            foreach (IVirtualCubeWizardView view in WizardViews)
            {
                (view.ViewModel as IVirtualCubeWizardViewModel as VirtualCubeWizardStepViewModelBase).Parent = this;
                // Only the ManageVirtualCubeViewModel step reloads its cubes at startup; a view
                // model that is not a VirtualCubeWizardStepViewModelBase gives null on the cast
                // above, and assigning Parent then throws.
                if (view.ViewModel is ManageVirtualCubeViewModel)
                    (view.ViewModel as ManageVirtualCubeViewModel).ReloadVirtualCubesFromDataSource();
            }

            // Clears both flags on every button, so none appears finished or active until
            // navigation sets them.
            foreach (WizardButton wzBtns in WizardButtons)
            {
                wzBtns.IsFinished = false;
                wzBtns.ViewIsActive = false;
            }
        }
        /// <summary>
        /// Clears ViewIsActive and calls Reset on each step; a view model not implementing
        /// IVirtualCubeWizardViewModel gives null and throws.
        /// </summary>
        public void ResetViews()
        {
            foreach (IVirtualCubeWizardView view in WizardViews)
            {
                view.ViewModel.ViewIsActive = false;
                (view.ViewModel as IVirtualCubeWizardViewModel).Reset();
            }
        }
        /// <summary>
        /// Does not call the base Refresh; it only raises OnPropertyChanged with the given name.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }
        /// <summary>
        /// First throws InvalidOperationException when no view has the requested number.
        /// </summary>
        public override void OnStepSelectedCommand(int stepNumber)
        {
            SetContent(WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == stepNumber).First());
        }
        /// <summary>
        /// Resets IsFinished on all buttons, deactivates the current step's button, then shows the
        /// requested step. It reads CurrentStep without a null check, so a step must already be
        /// shown and a button must carry its ViewName.
        /// </summary>
        public void StepTo(int step)
        {
            foreach (WizardButton wzBtns in WizardButtons)
                wzBtns.IsFinished = false;

            WizardButtons.Where(x => CurrentStep.ViewModel.ViewName == x.ViewName).First().ViewIsActive = false;
            OnStepSelectedCommand(step);
        }
        protected override void StepToNext()
        {
            // At the last step no view has the next number and nothing changes; from step 2 of 3,
            // it clears step 2's button and shows step 3.
            IWizardView nextStep = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == CurrentStep.ViewModel.ViewSquenceNumber + 1).FirstOrDefault();

            if (nextStep != null)
            {
                WizardButtons.Where(x => CurrentStep.ViewModel.ViewName == x.ViewName).First().ViewIsActive = false;
                SetContent(nextStep);
            }
        }

        protected override void SetContent(IWizardView step)
        {
            base.SetContent(step);
        }

        /// <summary>
        /// Navigates only when the clicked button is inactive and IsFinished is exactly true, so
        /// null or false is ignored. The current step's button is cleared before the view matching
        /// the button's ViewSquenceNumber is shown.
        /// </summary>
        public void OnButtonClick(WizardButton button)
        {
            if (!button.ViewIsActive && button.IsFinished == true)
            {
                WizardButtons.Where(x => CurrentStep.ViewModel.ViewName == x.ViewName).First().ViewIsActive = false;
                SetContent(WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == button.ViewSquenceNumber).First());
            }
        }
        protected override void OnBackStepCommand()
        {
            // Back finds the step through ViewIsActive; from step 1 nothing matches the number
            // zero, so Back has no effect.
            IWizardView activeStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive);
            if (activeStep != null)
            {
                IWizardView prevStep = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == activeStep.ViewModel.ViewSquenceNumber - 1).FirstOrDefault();
                if (prevStep != null)
                {
                    SetContent(prevStep);
                    // The left step's button is deactivated after the previous step is shown;
                    // First throws if no button has that ViewName.
                    WizardButtons.Where(x => x.ViewName == activeStep.ViewModel.ViewName).First().ViewIsActive = false;
                }
            }
        }
        protected override void OnCancelCommand()
        {
            // Uses the IsMainStep defined below, so with no step shown or on step 1 the grids are
            // cleared and the wizard closes.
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
        protected override void OnNextStepCommand()
        {
            if (CurrentStep != null)
            {
                // Only a step whose CanGoNext is true and whose Execute returns true advances; on
                // the last step StepToNext finds nothing, so the wizard stays put.
                if (CurrentStep.ViewModel.CanGoNext && CurrentStep.ViewModel.Execute() == true)
                {
                    StepToNext();
                }
            }
            else OnStepSelectedCommand(1);
        }
        /// <summary>
        /// Skip still runs the current step's Execute through Next.
        /// </summary>
        protected override void OnSkipStepCommand()
        {
            OnNextStepCommand();
        }
        /// <summary>
        /// True when no step is shown yet or the shown step has ViewSquenceNumber 1; on step 2,
        /// Cancel therefore returns to step 1 instead of closing.
        /// </summary>
        public bool IsMainStep
        {
            get
            {
                if (CurrentStep != null)
                    return (CurrentStep.ViewModel.ViewSquenceNumber == 1);
                else
                    return true;
            }
        }
        #endregion
    }
}
