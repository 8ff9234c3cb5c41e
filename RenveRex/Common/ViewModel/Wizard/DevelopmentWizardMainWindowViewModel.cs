/*
 * Drives a step-by-step development wizard built from every exported IDevelopmentWizardView, whose
 * view models are used as IDevelopmentWizardViewModel. SetStartup creates one DevelopmentModule
 * from the application's current instance and gives it, with this object as Parent, to every step;
 * it then refreshes all steps with "Modules", and Init can later swap in another module. All
 * navigation goes through SetContent, which shows one step in ContentGrid1 and marks it active.
 * Next and Skip run the current step's Execute and advance only on true, Back moves to the step
 * numbered one lower, and Cancel clears the grids and closes.
 */
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Mef;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Model;
using RenveRex.Data;
using RenveRex.Common.HelpClasses;
namespace RenveRex.Common.ViewModel.Wizard
{
    [Export(typeof(DevelopmentWizardMainWindowViewModel))]
    [ViewExport(typeof(DevelopmentWizardMainWindowViewModel))]
    public class DevelopmentWizardMainWindowViewModel : WizardMainViewModelBase, IViewModel
    {
        #region Variables

        private AppInstance app;
        private string customType;
        private string customTypeName;
        private List<MergedTable> tables;
        #endregion

        #region Properties

        /// <summary>
        /// Imported under the "AppInstance" contract; Instance reads and writes through it, so the
        /// import must be satisfied before SetStartup runs.
        /// </summary>
        [Import("AppInstance")]
        private AppInstance App { get { return app; } set { app = value; } }
        private RalreTo Instance { get { return App.Instance; } set { App.Instance = value; } }

        #endregion

        #region ctors

        [ImportingConstructor]
        public DevelopmentWizardMainWindowViewModel([ImportMany(typeof(IDevelopmentWizardView), AllowRecomposition = true)]IEnumerable<IDevelopmentWizardView> views)
            : base(views)
        {
            TabCaption = "Development wizard";
        }

        #endregion

        #region Events

        #endregion

        #region Methodes

        /// <summary>
        /// Each step resets its own state, then the first step is shown again in an empty grid.
        /// </summary>
        public void ResetViews()
        {
            foreach (IWizardView view in WizardViews)
            {
                (view.ViewModel as IDevelopmentWizardViewModel).Reset();
            }
            ResetActiveSteps();
            ContentGrid1.Children.Clear();
            SetContent(WizardViews.First());
        }

        public void RefreshViews(string propertyName = "")
        {
            foreach (IWizardView view in WizardViews)
            {
                (view.ViewModel as IDevelopmentWizardViewModel).Refresh(propertyName);
            }
        }

        public void Init(DevelopmentModule developmentModule)
        {
            foreach (IDevelopmentWizardView view in WizardViews)
                (view.ViewModel as IDevelopmentWizardViewModel).DevelopmentModule = developmentModule;
            RefreshViews("Init");

        }

        #endregion

        #region Commands

        #endregion

        #region Properties
        public string CustomType { get { return customType; } set { customType = value; } }
        public string CustomTypeName { get { return customTypeName; } set { customTypeName = value; } }
        public List<MergedTable> Tables { get { return tables; } set { tables = value; } }
        #endregion

        #region Override methodes

        /// <summary>
        /// Shows the step whose ViewSquenceNumber equals stepNumber; First throws when no step
        /// carries that number.
        /// </summary>
        public override void OnStepSelectedCommand(int stepNumber)
        {
            ResetActiveSteps();
            SetContent(WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == stepNumber).First());
        }
        /// <summary>
        /// With no current step the wizard opens step 1. Otherwise nothing happens unless the step
        /// allows going on and its Execute returns true; a false or null result keeps the user on
        /// the same step.
        /// </summary>
        protected override void OnNextStepCommand()
        {
            if (CurrentStep != null)
            {
                if (CurrentStep.ViewModel.CanGoNext)
                {
                    bool? result = CurrentStep.ViewModel.Execute();
                    if (result != null)
                    {
                        if (result == true)
                        {
                            StepToNext();
                        }
                    }
                }
            }
            else
            {
                OnStepSelectedCommand(1);
            }
        }

        /// <summary>
        /// Skipping still runs the current step's Execute, exactly as Next does.
        /// </summary>
        protected override void OnSkipStepCommand()
        {
            OnNextStepCommand();
        }

        /// <summary>
        /// Finds the active step and the step numbered one below it; on the first step, or with no
        /// active step, nothing changes. The button of the step being left is set inactive and its
        /// finished state is reset to null.
        /// </summary>
        protected override void OnBackStepCommand()
        {
            var activeStep = WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive);
            if (activeStep != null)
            {
                var previousStep = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == activeStep.ViewModel.ViewSquenceNumber - 1).FirstOrDefault();
                if (previousStep != null)
                {
                    SetContent(previousStep);
                    WizardButtons.First(x => activeStep.ViewModel.ViewName == x.ViewName).ViewIsActive = false;
                    WizardButtons.First(x => activeStep.ViewModel.ViewName == x.ViewName).IsFinished = null;
                }
            }
        }

        /// <summary>
        /// Content is removed before the closed notification and the close request are raised.
        /// </summary>
        protected override void OnCancelCommand()
        {
            ContentGrid1.Children.Clear();
            InfoGridContent.Children.Clear();
            this.OnWizardClosed();
            base.OnRequestClose();
        }

        public override void SetStartup()
        {
            base.SetStartup();            
            DevelopmentModule dm = new DevelopmentModule(this.Instance, null);

            // Every step shares the one module and gets this wizard as Parent.
            foreach (IDevelopmentWizardView step in WizardViews)
            {
                (step.ViewModel as IDevelopmentWizardViewModel).DevelopmentModule = dm;
                (step.ViewModel as IDevelopmentWizardViewModel).Parent = this;
            }
            RefreshViews("Modules");
        }

        /// <summary>
        /// Clears the old content and all message panels and marks the step active. The step's
        /// OnSelected is called only once its control is in the grid.
        /// </summary>
        protected override void SetContent(IWizardView step)
        {
            ContentGrid1.Children.Clear();
            System.Windows.Controls.UserControl userControl = new System.Windows.Controls.UserControl();
            userControl = step as System.Windows.Controls.UserControl;

            ResetActiveSteps();

            step.ViewModel.ViewIsActive = true;
            InfoPanel.Visibility = Visibility.Collapsed;
            WarningPanel.Visibility = Visibility.Collapsed;
            SuccessPanel.Visibility = Visibility.Collapsed;
            ErrorPanel.Visibility = Visibility.Collapsed;

            if (ContentGrid1.Children.Contains(userControl))
            {
                ContentGrid1.Children.Remove(userControl);
            }
            // A WPF element can have only one logical parent, so the control is removed from any
            // panel still holding it before it is added to ContentGrid1.
            if (userControl.Parent != null)
                (userControl.Parent as System.Windows.Controls.Panel).Children.Remove(userControl);
            ContentGrid1.Children.Add(userControl);

            // Only steps before the last set IsFinalStep to false; showing the last step leaves
            // the flag as it was.
            if (step == WizardViews.Last())
            {
            }
            else
                IsFinalStep = false;
            step.ViewModel.OnSelected();

            OnPropertyChanged("CurrentStep");
        }
        public override void Refresh(string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }
        public override void OnImportsSatisfied()
        {
        }
        #endregion


        /// <summary>
        /// The interface event forwards to the base class event, so handlers added through
        /// IViewModel and through the base class are the same set.
        /// </summary>
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add { base.ChangeSaveStateEvent += value; }
            remove { base.ChangeSaveStateEvent -= value; }
        }
    }

}
