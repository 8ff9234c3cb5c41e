/*
 * Hosts the MEF-composed wizard for managing one dimension at a time. SetStartup binds each
 * imported step view to tabular or multidimensional step view models, depending on the instance's
 * target mode. It then leaves only step 1's button enabled. Assigning DimensionObjectManaging
 * re-enables the step buttons that suit that dimension's kind. Step-button clicks navigate only
 * while a dimension is selected. Next runs the current step's Execute, and after the
 * highest-numbered step the wizard returns to step 1 instead of closing.
 */
using RenveRex.Data;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.Wizard
{
    [Export(typeof(DimensionWizardMainWindowViewModel))]
    [ViewExport(typeof(DimensionWizardMainWindowViewModel))]
    public class DimensionWizardMainWindowViewModel : WizardMainViewModelBase, IViewModel
    {
        /// <summary>
        /// Supplied by MEF import; App, Instance and DataSource below return null while this is
        /// unset or its matching member is null.
        /// </summary>
        [Import(typeof(IWizardDataSources))]
        protected internal IWizardDataSources WizardDataSources { get; set; }

        private IDimensionObject _dimensionObjectManaging;
        public IDimensionObject DimensionObjectManaging
        {
            get
            {
                return _dimensionObjectManaging;
            }
            set
            {
                // The button refresh runs inside the setter, so every assignment (including null)
                // recomputes which steps are reachable before listeners are notified.
                _dimensionObjectManaging = value;

                EnableDisableButtons(value);

                OnPropertyChanged("DimensionObjectManaging");
            }
        }

        internal AppInstance App
        {
            get { return WizardDataSources != null && WizardDataSources.App != null ? WizardDataSources.App : null; }
        }
        internal RalreTo Instance
        {
            get { return WizardDataSources != null && WizardDataSources.Instance != null ? WizardDataSources.Instance : null; }
        }
        public DataSource4Customization DataSource
        {
            get { return WizardDataSources != null && WizardDataSources.DataSource != null ? WizardDataSources.DataSource : null; }
        }

        #region MEF IMPORTING
        [ImportingConstructor]
        public DimensionWizardMainWindowViewModel([ImportMany(typeof(IDimensionWizardView), AllowRecomposition = true)]
                                                    IEnumerable<IDimensionWizardView> views)
            : base(views)
            {
                // The base constructor receives the imported step views; only the caption is set
                // here.
                TabCaption = "Manage Dimensions";
            }
        #endregion MEF IMPORTING

        private DelegateCommand<WizardButton> _buttonClick = null;
        public DelegateCommand<WizardButton> ButtonClick
        {
            get
            {
                // Created lazily on first read and reused afterwards, so bindings share one
                // command instance.
                if (_buttonClick == null) _buttonClick = new DelegateCommand<WizardButton>(OnButtonClick);
                return _buttonClick;
            }
        }

        /// <summary>
        /// A null dimension disables every step after 1 and leaves step 1 unchanged. For a non-null
        /// dimension the exact runtime type chooses the rule, so subclasses of either dimension
        /// type match neither branch and keep their current button states.
        /// </summary>
        private void EnableDisableButtons(IDimensionObject dimensionObject)
        {
            if (dimensionObject == null)
            {
                foreach(var button in WizardButtons.Where(x => x.ViewSquenceNumber > 1))
                    button.IsEnabled = false;

                return;
            }

            var dimensionObjType = dimensionObject.GetType();
            if (dimensionObjType == typeof(TabularDimensionObject))
            {
                // CustomizationType values other than the two cases below change no button.
                switch ((dimensionObject as TabularDimensionObject).CustomizationType)
                {
                    // A table-based tabular dimension opens every step, step 1 included.
                    case CustObjType.BI4DimFromTable:
                    {
                        foreach (var stepButton in WizardButtons)
                            stepButton.IsEnabled = true;
                        break;
                    }
                    // An option-field dimension, whose table is given, opens only step 4
                    // (attributes) besides step 1. FirstOrDefault would throw if no button has sequence number 4.
                    case CustObjType.BI4DimFromOptionField:
                    {
                        foreach (var stepButton in WizardButtons.Where(x => x.ViewSquenceNumber > 1))
                            stepButton.IsEnabled = false;

                        WizardButtons.FirstOrDefault(x => x.ViewSquenceNumber == 4).IsEnabled = true;
                        break;
                    }
                }
            }
            else if (dimensionObjType == typeof(DimensionObject))
            {
                // A multidimensional dimension opens every step.
                foreach (var stepButton in WizardButtons)
                    stepButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Tabular and Power BI (XMLA endpoint) instances get the tabular step view models. Any other mode
        /// gets the multidimensional ones. A view is rebound only when its current view model is of
        /// the wrong family.
        /// </summary>
        public override void SetStartup()
        {
            // Tabular and the Power BI XMLA endpoint both count as tabular targets; every other
            // mode uses the multidimensional step set.
            bool isTabularBasedInstance = Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                                            Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint;
            foreach (IDimensionWizardView view in WizardViews)
            {
                if (isTabularBasedInstance && !(view.ViewModel is ITabularDimensionWizardViewModel))
                {
                    // Only sequence numbers 1 to 5 are rebound; steps 2 and 3 use the same Core
                    // view models in both families.
                    switch (view.ViewModel.ViewSquenceNumber)
                    {
                        case 1: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.Tabular.TabularDimensionsViewModel>(); break; }
                        case 2: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.Core.SelectDimensionTablesViewModelCore>(); break; }
                        case 3: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.Core.SelectDimensionFieldsViewModelCore>(); break; }
                        case 4: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.Tabular.EditTabularDimensionAttributesViewModel>(); break; }
                        case 5: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.Tabular.EditTabularDimensionHierarchiesViewModel>(); break; }
                    }
                }
                else if (!isTabularBasedInstance && !(view.ViewModel is IDimensionWizardViewModel))
                {
                    switch (view.ViewModel.ViewSquenceNumber)
                    {
                        case 1: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.DimensionsViewModel>(); break; }
                        case 2: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.Core.SelectDimensionTablesViewModelCore>(); break; }
                        case 3: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.Core.SelectDimensionFieldsViewModelCore>(); break; }
                        case 4: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.EditDimensionAttributesViewModel>(); break; }
                        case 5: { view.DataContext = App.ViewModelLocator.GetViewModel<ViewModel.DimensionWizard.EditDimensionHierarchiesViewModel>(); break; }
                    }
                }

                (view.ViewModel as ViewModel.DimensionWizard.DimensionWizardStepViewModelBase).Parent = this;

                // Step view models that list dimensions reload that list on every startup.
                if (view.ViewModel is ViewModel.DimensionWizard.Core.DimensionsViewModelCore)
                    (view.ViewModel as ViewModel.DimensionWizard.Core.DimensionsViewModelCore).ReloadDimensionsForGUI();
            }

            // Button flags are reset after the base startup, so only step 1 is enabled and no step
            // shows as finished or active.
            base.SetStartup();
            foreach (WizardButton button in WizardButtons)
            {
                if (button.ViewSquenceNumber > 1)
                    button.IsEnabled = false;

                button.IsFinished = false;
                button.ViewIsActive = false;
            }
        }

        public void ReloadSelectedProcessExecutionPlan()
        {
            // Delegates to the data sources; no state of this view model changes.
            WizardDataSources.ReloadSelectedProcessExecutionPlan();
        }

        /// <summary>
        /// Each step is deactivated and then reset through the core interface it is cast to.
        /// </summary>
        public void ResetViews()
        {
            foreach (IWizardView view in WizardViews)
            {
                view.ViewModel.ViewIsActive = false;
                (view.ViewModel as IDimensionWizardViewModelCore).Reset();
            }
        }

        public void ShowWizard()
        {
            // Step 1 is shown before the check, so the warning appears over the first step. A null
            // result from the data source means no source tables are missing.
            OnStepSelectedCommand(1);

            string missingSourceTablesInfo = DataSource.CollectRemovedSourceTablesInfo();
            if (missingSourceTablesInfo != null)
            {
                ViewModel_ShowWarning(true, "Missing source tables!", missingSourceTablesInfo);
            }
        }

        #region Commands execution

        public override void OnStepSelectedCommand(int stepNumber)
        {
            // First throws InvalidOperationException when no view has the requested sequence
            // number.
            SetContent(WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == stepNumber).First());
        }

        protected override void StepToNext()
        {
            // The next step is current number + 1; when none exists nothing changes. Otherwise the
            // button matching the current step's ViewName is deactivated before the content
            // switches.
            IWizardView nextStep = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == CurrentStep.ViewModel.ViewSquenceNumber + 1).FirstOrDefault();
            if (nextStep != null)
            {
                WizardButtons.Where(x => CurrentStep.ViewModel.ViewName == x.ViewName).First().ViewIsActive = false;
                SetContent(nextStep);
            }
        }

        protected override void SetContent(IWizardView step)
        {
            // Adds nothing to the base behaviour.
            base.SetContent(step);
        }

        public void OnButtonClick(WizardButton button)
        {
            if (button != null)
            {
                // Without a selected dimension no step is opened and a message box explains why.
                if (DimensionObjectManaging != null)
                {
                    StepTo(button.ViewSquenceNumber);
                }
                else
                    MessageBox.Show("Cannot navigate to step without selected dimension.", "Step navigation failed", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        protected override void OnBackStepCommand()
        {
            // The active view, not CurrentStep, defines where Back goes: active step 3 leads to
            // StepTo(2). With no active view nothing happens.
            IWizardView activeStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive);

            if (activeStep != null)
            {
                StepTo(activeStep.ViewModel.ViewSquenceNumber - 1);
            }
        }

        protected override void OnCancelCommand()
        {
            // On the main step Cancel closes the wizard; on any other step it only returns to step
            // 1.
            if (IsMainStep)
            {
                // Both content grids are emptied before the close notifications are raised.
                ContentGrid1.Children.Clear();
                InfoGridContent.Children.Clear();
                OnWizardClosed();
                base.OnRequestClose();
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
                if (CurrentStep.ViewModel.CanGoNext)
                {
                    // A null or false result keeps the wizard on the current step.
                    bool? isSuccessfull = CurrentStep.ViewModel.Execute();

                    if (isSuccessfull.HasValue && isSuccessfull.Value == true)
                    {
                        // Success on the highest sequence number wraps around: with steps 1–5,
                        // finishing step 5 calls StepTo(1).
                        if (CurrentStep.ViewModel.ViewSquenceNumber == WizardViews.Select(x => x.ViewModel.ViewSquenceNumber).Max())
                            StepTo(1);
                        else
                            StepToNext();
                    }
                }
            }
            else
            {
                // With no current step, Next just opens step 1.
                OnStepSelectedCommand(1);
            }
        }

        protected override void OnSkipStepCommand()
        {
            // Skip runs the same path as Next, including the step's Execute.
            OnNextStepCommand();
        }
        #endregion Commands execution

        #region IViewModel Members
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            // Forwards the interface event to the base class's ChangeSaveStateEvent.
            add { ChangeSaveStateEvent += value; }
            remove { ChangeSaveStateEvent -= value; }
        }
        #endregion IViewModel Members

    }
}
