/*
 * Base view model for a multi-step wizard that shows one step view at a time. BuildViews orders
 * the step views by ViewSquenceNumber and builds one button for each named step. SetStartup hooks
 * each step's task and panel events and the logger's error event. SetContent moves the chosen step
 * into ContentGrid1 and shifts the active and finished flags on views and buttons, and OnDispose
 * unhooks and clears. Subclasses decide navigation through the abstract step, next, skip, back and
 * cancel handlers.
 */
using RenveRex.Common.View.Controls;
using RenveRex.Model;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using RenveRex.Model.Interface;
using System.ComponentModel.Composition;
using RenveRex.ADF.Model;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Common.ViewModel.Wizard
{
    /// <summary>
    /// Handlers of WizardClosedEvent take no arguments and return nothing.
    /// </summary>
    public delegate void WizardClosedHandler();

    public abstract class WizardMainViewModelBase : WorkspaceViewModel, IPartImportsSatisfiedNotification
    {
        bool isExecuting = false;
        /// <summary>
        /// Each command field is created on first read of its property and kept, so later reads
        /// return the same instance.
        /// </summary>
        DelegateCommand<int> _stepSelected;
        DelegateCommand _nextStep;
        DelegateCommand _skipStep;
        DelegateCommand _backStep;
        DelegateCommand _cancel;
        DelegateCommand _closeInfoCommand;
        DelegateCommand _closeWarningCommand;
        DelegateCommand _closeErrorCommand;

        bool isFinalStep = false;

        public WizardMainViewModelBase(IEnumerable<IWizardView> views)
        {
            BuildViews(views);
        }

        /// <summary>
        /// Views numbered 2, -1 and 1 become [1, 2], since -1 drops a view. A kept view with a
        /// blank ViewName gets no button. Buttons copy the name and active flag once, here, and
        /// later code sets them directly. Both collections are replaced, so their change is raised.
        /// </summary>
        protected void BuildViews(IEnumerable<IWizardView> views)
        {
            WizardViews = new ObservableCollection<IWizardView>(
                  from x in views
                  where x.ViewModel.ViewSquenceNumber != -1
                  orderby x.ViewModel.ViewSquenceNumber
                  select x);

            WizardButtons = new ObservableCollection<WizardButton>(
                    from x in WizardViews
                    where !String.IsNullOrWhiteSpace(x.ViewModel.ViewName)
                    select new WizardButton { ViewSquenceNumber = x.ViewModel.ViewSquenceNumber, ViewIsActive = x.ViewModel.ViewIsActive, ViewName = x.ViewModel.ViewName });

            OnPropertyChanged("WizardViews");
            OnPropertyChanged("WizardButtons");
        }
        /// <summary>
        /// These are set from outside. The handlers below use the panels, grids and Progress
        /// without null checks; only OnDispose checks the grids.
        /// </summary>
        public IProgressView Progress { get; set; }
        public ErrorPanel ErrorPanel { get; set; }
        public InfoPanel InfoPanel { get; set; }
        public SuccessPanel SuccessPanel { get; set; }
        public WarningPanel WarningPanel { get; set; }
        public Grid ContentGrid1 { get; set; }
        public Grid InfoGridContent { get; set; }

        /// <summary>
        /// True from a step's TaskStarted until its TaskExecuted or a logged error.
        /// </summary>
        public bool IsExecuting
        {
            get
            {
                return isExecuting;
            }
            set
            {
                isExecuting = value;
                OnPropertyChanged("IsExecuting");
            }
        }

        public ObservableCollection<IWizardView> WizardViews { get; set; }
        public ObservableCollection<WizardButton> WizardButtons { get; set; }
        public event WizardClosedHandler WizardClosedEvent;

        public void OnWizardClosed()
        {
            if (WizardClosedEvent != null)
                WizardClosedEvent();
        }
        public void ResetWizardClosed()
        {
            // Nulling the event drops every subscriber at once.
            WizardClosedEvent = null;
        }

        public IWizardView CurrentStep
        {
            // The first view with ViewIsActive set, or null when none is active, e.g. after
            // ResetActiveSteps and before SetContent.
            get { return WizardViews.FirstOrDefault(x => x.ViewModel.ViewIsActive); }

        }
        public abstract void OnStepSelectedCommand(int stepNumber);

        /// <summary>
        /// Every step gets the handlers, the shared Progress view and a Refresh. Buttons get
        /// IsFinished null, neither finished nor current. All steps are then deactivated, so a
        /// subclass must call SetContent to show one. It uses the imported LoggerService, which
        /// must already be set.
        /// </summary>
        public virtual void SetStartup()
        {
            foreach (var view in WizardViews)
            {
                view.ViewModel.TaskExecuted += ViewModel_TaskExecuted;
                view.ViewModel.TaskStarted += ViewModel_TaskStarted;
                view.ViewModel.ShowWarning += ViewModel_ShowWarning;
                view.ViewModel.ShowSuccess += ViewModel_ShowSuccess;
                view.ViewModel.ShowInfo += ViewModel_ShowInfo;
                view.ViewModel.AddInfoContent += ViewModel_AddInfoContent;
                view.ViewModel.WizardProgress = Progress;
                view.ViewModel.Refresh();
            }
            foreach (var wz in WizardButtons)
            {
                wz.IsFinished = null;
            }

            LoggerService.ErrorLoggedEvent += ViewModel_TaskException;
            ResetActiveSteps();
        }
        protected virtual void ViewModel_AddInfoContent(System.Windows.UIElement content)
        {
            // The grid is shown and holds only the new element.
            InfoGridContent.Visibility = Visibility.Visible;
            InfoGridContent.Children.Clear();
            InfoGridContent.Children.Add(content);
        }

        #region Info Panels
        /// <summary>
        /// The three Show handlers share one pattern. With no current step, nothing happens. The
        /// info column is opened even when a panel is being hidden. The title keeps only letters
        /// and whitespace, so "Step 2: Done!" becomes "Step  Done". A blank title keeps the
        /// previous title, while the description is always replaced.
        /// </summary>
        protected virtual void ViewModel_ShowWarning(bool show = true, string title = "", string description = "")
        {
            if (CurrentStep == null)
                return;
            CurrentStep.ViewModel.ShowInfoColumn = true;
            if (show)
                WarningPanel.Visibility = Visibility.Visible;
            else
            {
                WarningPanel.Visibility = Visibility.Collapsed;
                return;
            }
            if (!string.IsNullOrWhiteSpace(title))
                WarningPanel.Title = Regex.Replace(title, "[^a-zA-Z\\s]", "");
            WarningPanel.Description = description;
        }

        protected virtual void ViewModel_ShowInfo(bool show = true, string title = "", string description = "")
        {
            if (CurrentStep == null)
                return;
            CurrentStep.ViewModel.ShowInfoColumn = true;
            if (show)
                InfoPanel.Visibility = Visibility.Visible;
            else
            {
                InfoPanel.Visibility = Visibility.Collapsed;
                return;
            }
            if (!string.IsNullOrWhiteSpace(title))
                InfoPanel.Title = Regex.Replace(title, "[^a-zA-Z\\s]", "");
            InfoPanel.Description = description;
        }

        protected virtual void ViewModel_ShowSuccess(bool show = true, string title = "", string description = "")
        {
            if (CurrentStep == null)
                return;
            CurrentStep.ViewModel.ShowInfoColumn = true;
            if (show)
                SuccessPanel.Visibility = Visibility.Visible;
            else
            {
                SuccessPanel.Visibility = Visibility.Collapsed;
                return;
            }
            if (!string.IsNullOrWhiteSpace(title))
                SuccessPanel.Title = Regex.Replace(title, "[^a-zA-Z\\s]", "");
            SuccessPanel.Description = description;
        }
        #endregion
        #region Task Events
        /// <summary>
        /// The error, warning and info panels are hidden before a task starts, but the success
        /// panel is left as it is.
        /// </summary>
        protected virtual void ViewModel_TaskStarted(bool showInfo)
        {

            if (CurrentStep == null)
                return;

            ErrorPanel.Visibility = Visibility.Collapsed;
            WarningPanel.Visibility = Visibility.Collapsed;
            InfoPanel.Visibility = Visibility.Collapsed;

            IsExecuting = true;
            CurrentStep.ViewModel.ShowInfoColumn = showInfo;
            Progress.ShowProgress();

        }

        /// <summary>
        /// Progress is closed before any move. With goNext the wizard advances through StepToNext;
        /// otherwise the current step's info column is hidden.
        /// </summary>
        protected virtual void ViewModel_TaskExecuted(bool goNext)
        {
            Progress.CloseProgress();
            IsExecuting = false;
            if (goNext)
                StepToNext();
            if (!goNext)
            {
                if (CurrentStep != null)
                {
                    CurrentStep.ViewModel.ShowInfoColumn = false;
                }
            }
        }
        /// <summary>
        /// Runs on the logger's error event. A null message or one that is not a LogErrorMessage
        /// shows an empty error through SetLogErrorNoData. Any failure while showing it falls
        /// through to a message box.
        /// </summary>
        protected virtual void ViewModel_TaskException(LogMessage message)
        {
            try
            {
                if (message == null)
                {
                    SetLogErrorNoData();
                }
                else
                {
                    LogErrorMessage errorMessage = message as LogErrorMessage;
                    if (errorMessage != null)
                    {
                        ErrorPanel.SetErrorInfo(errorMessage);
                        ErrorPanel.Show();
                    }
                    else
                        SetLogErrorNoData();
                }
                // The current step may be null here, so a failure to set the column is ignored and
                // progress is still closed.
                try
                {
                    CurrentStep.ViewModel.ShowInfoColumn = true;
                }
                catch (Exception)
                { }
                Progress.CloseProgress();
                IsExecuting = false;
            }
            catch (Exception ex)
            {
                RenveRex.Utility.WindowMessage.ShowError($"Contanct support@vendor.example! Can not show the app error message!\nMessage: {ex.Message}\nDetail message: {ex.DetailMessage()}", false, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Unlike the Show handlers, this assumes a current step exists.
        /// </summary>
        protected void SetInfoColumn(bool show)
        {
            CurrentStep.ViewModel.ShowInfoColumn = show;
        }


        protected virtual void SetLogErrorNoData()
        {
            LogErrorMessage errorMessage = new LogErrorMessage();
            ErrorPanel.SetErrorInfo(errorMessage);
            ErrorPanel.Show();
        }
        #endregion



        /// <summary>
        /// The next step is the one numbered exactly one above the current step. With steps 1, 2
        /// and 4, from step 2 nothing is numbered 3, so the wizard stays put and no button changes.
        /// On a move, the current button is marked finished and inactive.
        /// </summary>
        protected virtual void StepToNext()
        {
            var nextView = WizardViews.Where(x => x.ViewModel.ViewSquenceNumber == CurrentStep.ViewModel.ViewSquenceNumber + 1).FirstOrDefault();
            if (nextView != null)
            {
                var currentButton = WizardButtons.FirstOrDefault(x => CurrentStep.ViewModel.ViewName == x.ViewName);
                if (currentButton != null)
                {
                    currentButton.ViewIsActive = false;
                    currentButton.IsFinished = true;
                }
                SetContent(nextView);
            }
        }
        /// <summary>
        /// Both grids are emptied, then every view is deactivated before only this step is
        /// activated, so CurrentStep finds exactly one view. All four panels start hidden for the
        /// new step.
        /// </summary>
        protected virtual void SetContent(IWizardView step)
        {
            ContentGrid1.Children.Clear();
            InfoGridContent.Children.Clear();
            UserControl userControl = new UserControl();
            userControl = step as UserControl;
            ResetActiveSteps();
            step.ViewModel.ViewIsActive = true;

            InfoPanel.Visibility = Visibility.Collapsed;
            WarningPanel.Visibility = Visibility.Collapsed;
            SuccessPanel.Visibility = Visibility.Collapsed;
            ErrorPanel.Visibility = Visibility.Collapsed;

            // Steps with a blank ViewName have no button, so no button is marked for them.
            var stepButton = WizardButtons.FirstOrDefault(x => step.ViewModel.ViewName == x.ViewName);
            if (stepButton != null)
            {
                stepButton.ViewIsActive = true;
                stepButton.IsFinished = false;
            }
            // The step views are shared by every opening of the wizard, so the step is taken from
            // the grid of the view it was last shown in before it is added here.
            (userControl.Parent as Panel)?.Children.Remove(userControl);

            ContentGrid1.Children.Add(userControl);

            // WizardViews is in sequence order, so the last view is the highest-numbered step.
            if (step == WizardViews.Last())
            {
                IsFinalStep = true;
            }
            else
                IsFinalStep = false;
            // OnSelected runs after the control is in the grid and the flags are set; CurrentStep
            // is raised last so bindings see the new step. A cube wizard page also lays out its
            // own controls for the step.
            step.ViewModel.OnSelected();
            (step as RenveRex.Model.Interface.Wizard.ICubeWizardView)?.OnSelected();
            OnPropertyChanged("CurrentStep");
        }
        /// <summary>
        /// Only the view flags are cleared; the buttons keep theirs.
        /// </summary>
        protected void ResetActiveSteps()
        {
            foreach (var view in WizardViews)
            {
                view.ViewModel.ViewIsActive = false;
            }
        }



        /// <summary>
        /// MEF fills this import. With AllowRecomposition, the container may later set a new
        /// instance.
        /// </summary>
        [Import("LoggerService", AllowRecomposition = true)]
        public LoggerService LoggerService { get; set; }

        public bool IsFinalStep
        {
            get
            {
                return isFinalStep;
            }
            set
            {
                isFinalStep = value;
                OnPropertyChanged("IsFinalStep");
            }
        }

        protected void WizardMainWindowViewModel_SaveInstanceEvent()
        {
            SaveInstance();
        }
        #region Commands
        /// <summary>
        /// Button clicks pass the step number to the subclass's OnStepSelectedCommand.
        /// </summary>
        public DelegateCommand<int> StepSelected
        {
            get
            {
                if (_stepSelected == null)
                    _stepSelected = new DelegateCommand<int>(this.OnStepSelectedCommand);
                return _stepSelected;
            }
        }

        public DelegateCommand NextStep
        {
            get
            {
                if (_nextStep == null)
                    _nextStep = new DelegateCommand(this.OnNextStepCommand);
                return _nextStep;
            }
        }
        protected abstract void OnNextStepCommand();
        public DelegateCommand SkipStep
        {
            get
            {
                if (_skipStep == null)
                    _skipStep = new DelegateCommand(this.OnSkipStepCommand);
                return _skipStep;
            }
        }
        protected abstract void OnSkipStepCommand();
        public DelegateCommand BackStep
        {
            get
            {
                if (_backStep == null)
                    _backStep = new DelegateCommand(this.OnBackStepCommand);
                return _backStep;
            }
        }
        protected abstract void OnBackStepCommand();
        public DelegateCommand Cancel
        {
            get
            {
                if (_cancel == null)
                    _cancel = new DelegateCommand(this.OnCancelCommand);
                return _cancel;
            }
        }
        protected abstract void OnCancelCommand();

        public DelegateCommand CloseInfoCommand
        {
            get
            {
                if (_closeInfoCommand == null)
                    _closeInfoCommand = new DelegateCommand(this.CloseInfo);
                return _closeInfoCommand;
            }
        }
        private void CloseInfo()
        {
            InfoPanel.Visibility = Visibility.Collapsed;
        }
        public DelegateCommand CloseWarningCommand
        {
            get
            {
                if (_closeWarningCommand == null)
                    _closeWarningCommand = new DelegateCommand(this.CloseWarning);
                return _closeWarningCommand;
            }
        }
        private void CloseWarning()
        {
            WarningPanel.Visibility = Visibility.Collapsed;
        }
        public DelegateCommand CloseErrorCommand
        {
            get
            {
                if (_closeErrorCommand == null)
                    _closeErrorCommand = new DelegateCommand(this.CloseError);
                return _closeErrorCommand;
            }
        }
        private void CloseError()
        {
            ErrorPanel.Visibility = Visibility.Collapsed;
        }
        #endregion Commands
        /// <summary>
        /// Every button's finished flag is cleared first. The step being left runs Execute and its
        /// button is deactivated, and then the subclass handles the jump.
        /// </summary>
        public void StepTo(int step)
        {
            foreach (var wz in WizardButtons)
                wz.IsFinished = false;
            if (CurrentStep != null)
            {
                CurrentStep.ViewModel.Execute();
                var currentButton = WizardButtons.FirstOrDefault(x => CurrentStep.ViewModel.ViewName == x.ViewName);
                if (currentButton != null)
                    currentButton.ViewIsActive = false;
            }
            OnStepSelectedCommand(step);
        }

        #region Utility
        public bool IsMainStep
        {
            // False when there is no current step, since the null comparison never equals 1.
            get => CurrentStep?.ViewModel?.ViewSquenceNumber == 1;
        }
        /// <summary>
        /// The grids are emptied so the shared step controls can be added to another grid later.
        /// Step and logger events are unhooked, and WizardClosed subscribers are dropped.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            if (ContentGrid1 != null)
                ContentGrid1.Children.Clear();
            if (InfoGridContent != null)
                InfoGridContent.Children.Clear();
            ResetActiveSteps();
            foreach (var view in WizardViews)
            {
                view.ViewModel.TaskExecuted -= ViewModel_TaskExecuted;
                view.ViewModel.TaskStarted -= ViewModel_TaskStarted;
                view.ViewModel.ShowSuccess -= ViewModel_ShowSuccess;
                view.ViewModel.ShowInfo -= ViewModel_ShowInfo;
            }
            LoggerService.ErrorLoggedEvent -= ViewModel_TaskException;
            ResetWizardClosed();
        }

        public override void Refresh(string propertyName = "")
        {
            // The given name is passed on; with no argument, an empty name is raised.
            OnPropertyChanged(propertyName);
        }
        #endregion Utility
    }

}
