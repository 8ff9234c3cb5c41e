/*
 * Drives the partitions wizard tab by moving between MEF-imported IPartitionsWizardView steps,
 * each identified by its ViewSquenceNumber. SetStartup links every step view model back to this
 * instance through Parent and initialises the ManagePartitionsViewModel step. It then runs the
 * base startup and clears the flags on every WizardButton. Next runs the current step's Execute
 * and moves on only if it succeeds, wrapping to step 1 after the highest-numbered step. Back shows
 * the step numbered one lower, and Cancel either closes the wizard or returns to step 1, depending
 * on IsMainStep.
 */
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Common.ViewModel.PartitionsWizard;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Data.Wizard;

namespace RenveRex.Common.ViewModel.Wizard
{
    [Export(typeof(PartitionsWizardMainViewModel))]
    [ViewExport(typeof(PartitionsWizardMainViewModel))]
    public class PartitionsWizardMainViewModel : WizardMainViewModelBase, IViewModel
    {
        #region Metadata

        [Import(typeof(IWizardDataSources))]
        protected internal IWizardDataSources WizardDataSources { get; set; }

        /// <summary>
        /// App, Instance and DataSource forward to the imported WizardDataSources and return null
        /// while that import has not been set.
        /// </summary>
        internal AppInstance App
        {
            get { return (WizardDataSources != null ? WizardDataSources.App : null); }
        }

        internal RalreTo Instance
        {
            get { return (WizardDataSources != null ? WizardDataSources.Instance : null); }
        }

        public DataSource4Customization DataSource
        {
            get { return (WizardDataSources != null ? WizardDataSources.DataSource : null); }
        }

        #endregion
        #region Properties

        private TabularCubePartition _cubePartitionsManaging;
        public TabularCubePartition CubePartitionsManaging
        {
            get
            {
                return _cubePartitionsManaging;
            }
            set
            {
                _cubePartitionsManaging = value;
            }
        }

        private TabularFactTablePartition _measureGroupPartitionsManaging;
        public TabularFactTablePartition MeasureGroupPartitionsManaging
        {
            get
            {
                return _measureGroupPartitionsManaging;
            }
            set
            {
                _measureGroupPartitionsManaging = value;
                OnPropertyChanged("MeasureGroupPartitionsManaging");
            }
        }

        #endregion
        #region Ctor

        /// <summary>
        /// MEF calls this constructor with every exported IPartitionsWizardView part and hands the
        /// collection to the base constructor.
        /// </summary>
        [ImportingConstructor]
        public PartitionsWizardMainViewModel(
            [ImportMany(typeof(IPartitionsWizardView), AllowRecomposition = true)]IEnumerable<IPartitionsWizardView> views)
            : base(views)
        {
            TabCaption = "Manage Partitions";
        }
        #endregion
        #region Methods
        /// <summary>
        /// Clears ViewIsActive and calls Reset on every step; the as-cast gives null, and so a
        /// NullReferenceException, for a view model that does not implement
        /// IPartitionsWizardViewModel.
        /// </summary>
        public void ResetViews()
        {
            foreach (IPartitionsWizardView view in WizardViews)
            {
                view.ViewModel.ViewIsActive = false;
                (view.ViewModel as IPartitionsWizardViewModel).Reset();
            }
        }
        public override void SetStartup()
        {
            // Each step view model must derive from PartitionsWizardStepViewModelBase, because the
            // chained as-casts give null otherwise and assigning Parent then throws.
            foreach (IPartitionsWizardView view in WizardViews)
            {
                (view.ViewModel as IPartitionsWizardViewModel as PartitionsWizardStepViewModelBase).Parent = this;
                // Only the ManagePartitionsViewModel step is initialised here, and this happens
                // before base.SetStartup runs.
                if (view.ViewModel is ManagePartitionsViewModel)
                    (view.ViewModel as ManagePartitionsViewModel).Init();
            }

            base.SetStartup();

            // Runs after base.SetStartup, so every button ends with IsFinished false (not null)
            // and ViewIsActive false, whatever state the base left on it.
            foreach (WizardButton wzBtns in WizardButtons)
            {
                wzBtns.IsFinished = false;
                wzBtns.ViewIsActive = false;
            }
        }
        /// <summary>
        /// Shows the view whose ViewSquenceNumber equals stepNumber; First throws
        /// InvalidOperationException when no view has that number.
        /// </summary>
        public override void OnStepSelectedCommand(int stepNumber)
        {
            SetContent(WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == stepNumber).First());
        }
        protected override void OnBackStepCommand()
        {
            // The active step is found through its ViewIsActive flag rather than CurrentStep; if
            // no view is active, Back does nothing.
            IWizardView activeStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive);
            if (activeStep != null)
            {
                // Looks for the sequence number minus one, so from step 3 it shows step 2, while
                // from step 1 nothing matches and nothing changes.
                IWizardView prevStep = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == activeStep.ViewModel.ViewSquenceNumber - 1).FirstOrDefault();
                if (prevStep != null)
                {
                    SetContent(prevStep);
                    // The button named like the step just left is marked inactive only after the
                    // previous step is shown; First throws if no button carries that ViewName.
                    WizardButtons.Where(x => x.ViewName == activeStep.ViewModel.ViewName).First().ViewIsActive = false;
                }
            }
        }
        protected override void OnCancelCommand()
        {
            // On the main step, Cancel empties both content grids and raises the closed and
            // close-request notifications; on any other step it only returns to step 1.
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
            // With no current step, Next simply opens step 1.
            if (CurrentStep != null)
            {
                // Execute is called only when CanGoNext is true, and only a result equal to true
                // moves on; otherwise the wizard stays on the current step.
                if (CurrentStep.ViewModel.CanGoNext && CurrentStep.ViewModel.Execute() == true)
                {
                    // With steps 1, 2 and 3, success on step 3 (the highest number) returns to
                    // step 1, while success on step 1 or 2 goes to the following step.
                    if (CurrentStep.ViewModel.ViewSquenceNumber == WizardViews.Select(x => x.ViewModel.ViewSquenceNumber).Max()) StepTo(1);
                    else StepToNext();
                }
            }
            else OnStepSelectedCommand(1);
        }
        /// <summary>
        /// Skip behaves exactly like Next, so it still runs the current step's Execute.
        /// </summary>
        protected override void OnSkipStepCommand() { OnNextStepCommand(); }
        #endregion
    }
}
