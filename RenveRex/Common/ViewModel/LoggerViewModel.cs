/*
 * The view model behind the log tab. It hosts the main progress view from ProgressHelper inside a
 * panel supplied by the view. When a log entry's details are requested, it puts an info, error or
 * warning panel in that same panel. Task runner start and completion events toggle IsInExecution,
 * which blocks opening or closing detail panels while tasks run and switches the panel between a
 * centred progress layout and a hidden, top-aligned one. OnImportsSatisfied must run after
 * LoggerService is imported, because it subscribes to that service and passes it to the progress
 * view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using RenveRex.Common.HelpClasses;
using RenveRex.Common.View.Controls;
using RenveRex.Common.View.ModalView;
using RenveRex.Model;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Common.ViewModel
{
    [ViewExport(typeof(LoggerViewModel))]
    public class LoggerViewModel : WorkspaceViewModel, ITabViewModel, IViewModel
    {
        #region Fields

        private ProgressView2 progress;
        private Panel messageInfoGrid;

        #endregion //Fields

        #region ImportData

        [Import("LoggerService", AllowRecomposition = true)]
        public LoggerService LoggerService { get; set; }

        #endregion //ImportData

        public LoggerViewModel()
        {
            this.TabCaption = "Log";
        }

        /// <summary>
        /// The setter registers the value with ProgressHelper before storing it, so the helper and
        /// this view model hold the same progress instance.
        /// </summary>
        public ProgressView2 Progress
        {
            get
            {
                return progress;
            }
            set
            {
                ProgressHelper.SetMainProgress(value);
                progress = value;
            }
        }

        /// <summary>
        /// The setter adds the current Progress to the new panel and hands it LoggerService.
        /// Progress must therefore already be set, as OnImportsSatisfied does, before the view
        /// assigns this panel.
        /// </summary>
        public Panel MessageInfoGrid
        {
            get
            {
                return messageInfoGrid;
            }
            set
            {
                messageInfoGrid = value;
                messageInfoGrid.Children.Add(this.Progress);
                Progress.SetProperties(null, null, this.LoggerService);
            }
        }

        /// <summary>
        /// Only sets CanUserScroll, a plain auto-property that raises no change notification.
        /// </summary>
        public void EnableDisableScroll(bool isEnabled)
        {
            this.CanUserScroll = isEnabled;
        }

        public bool CanUserScroll { get; set; }

        /// <summary>
        /// Set to true by the tasks-started handler and to false by the tasks-completed handler.
        /// While true, detail panels can be neither opened nor closed.
        /// </summary>
        private bool isInExecution;
        public bool IsInExecution
        {
            get
            {
                return isInExecution;
            }
            set
            {
                isInExecution = value;
            }
        }

        #region Log grid methods

        #region OpenDetailsCommand

        // Create a new member
        private DelegateCommand<LogMessage> _openDetailsCommand = null;

        public DelegateCommand<LogMessage> OpenDetailsCommand
        {
            get
            {
                // Created lazily on first read, so every later read returns the same command
                // instance.
                if (_openDetailsCommand == null)
                    _openDetailsCommand= new DelegateCommand<LogMessage>(this.OnOpenDetailsCommand) ;

                return _openDetailsCommand;
            }

        }

        /// <summary>
        /// Each branch of OnOpenDetailsCommand sets the other two fields to null, so these fields
        /// track the panel most recently added to the host.
        /// </summary>
        ErrorPanel errorPanel = null;
        InfoPanel infoPanel = null;
        WarningPanel warningPanel = null;

        /// <summary>
        /// Each removal runs synchronously through the panel's dispatcher, which lets the task
        /// runner event handlers call this from other threads.
        /// </summary>
        private void ClearInfoPanels()
        {
            if (errorPanel != null)
            {
                MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => { x.Children.Remove(errorPanel); }), messageInfoGrid);
            }
            if (infoPanel != null)
            {
                MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => { x.Children.Remove(infoPanel); }), messageInfoGrid);
            }
            if (warningPanel != null)
            {
                MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => { x.Children.Remove(warningPanel); }), messageInfoGrid);
            }
        }

        /// <summary>
        /// Does nothing when there is no host panel or while tasks run. Otherwise it removes
        /// earlier detail panels, builds one panel chosen by the message's runtime type, adds it,
        /// and then shows the host aligned to the top.
        /// </summary>
        private void OnOpenDetailsCommand(LogMessage currentMessage)
        {
            if (this.MessageInfoGrid == null)
                return;

            if (IsInExecution)
            {
                return;
            }

            ClearInfoPanels();

            if (currentMessage is LogInfoMessage)
            {
                errorPanel = null;
                warningPanel = null;
                infoPanel = new InfoPanel();
                infoPanel.Title = currentMessage.Code;
                infoPanel.Margin = new Thickness(15);
                infoPanel.CloseCommand = CloseInfoCommand;
                infoPanel.Description = currentMessage.MainMessage;

                MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => { x.Children.Add(infoPanel); }), messageInfoGrid);

            }

            if (currentMessage is LogErrorMessage)
            {
                infoPanel = null;
                warningPanel = null;
                errorPanel = new ErrorPanel();
                errorPanel.ErrorCode = currentMessage.Code;
                errorPanel.CloseCommand = CloseInfoCommand;
                errorPanel.Margin = new Thickness(15);
                errorPanel.Description = currentMessage.MainMessage;
                errorPanel.DetailMessage = (currentMessage as LogErrorMessage).DetailMessage.DetailExceptionMessage;
                // Reason and resolution texts are looked up by the message code under the keys
                // "REASON" and "RESOLUTION".
                errorPanel.Reason = ResourceMessages.MessageExplanation(currentMessage.Code, "REASON");
                errorPanel.Resolution = ResourceMessages.MessageExplanation(currentMessage.Code, "RESOLUTION");


                MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => { x.Children.Add(errorPanel); }), messageInfoGrid);

            }

            if (currentMessage is LogWarningMessage)
            {
                errorPanel = null;
                infoPanel = null;
                warningPanel = new WarningPanel();
                warningPanel.Title = currentMessage.Code;
                warningPanel.Margin = new Thickness(15);
                warningPanel.CloseCommand = CloseInfoCommand;
                warningPanel.Description = currentMessage.MainMessage;

                MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => { x.Children.Add(warningPanel); }), messageInfoGrid);

            }

            // Runs for every message that gets this far, so the host becomes visible even when the
            // message matches none of the three types.
            MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => { x.VerticalAlignment = VerticalAlignment.Top; x.Visibility = Visibility.Visible; }), messageInfoGrid);
            
            
        }
       
        #endregion //OpenDetailsCommand

        #region ClearAllCommand

        // Create a new member
        private DelegateCommand _clearAllCommand = null;

        public DelegateCommand ClearAllCommand
        {
            get
            {
                if (_clearAllCommand == null)
                    _clearAllCommand = new DelegateCommand(this.OnClearAllCommand);

                return _clearAllCommand;
            }

        }

        private void OnClearAllCommand()
        {
            // Both the stored history and the UI history are cleared only when the user answers
            // Yes to the warning.
            if (WindowMessage.ShowWarning("Are you sure you want to clear the entire log?") == MessageBoxResult.Yes)
            {
                LoggerService.ClearHistory();
                LoggerService.ClearUIHistory();
            }
        }
        #endregion //ClearCommand

        #region CloseInfoPanel
        // Create a new member
        private DelegateCommand closeInfoCommand = null;

        public DelegateCommand CloseInfoCommand
        {
            get
            {
                if (closeInfoCommand == null)
                    closeInfoCommand = new DelegateCommand(this.OnCloseInfoCommand);

                return closeInfoCommand;
            }

        }

        /// <summary>
        /// Hides the host and re-centres it so that the progress layout is ready for the next run.
        /// Ignored while tasks run, so the progress display stays in place.
        /// </summary>
        private void OnCloseInfoCommand()
        {
            if (this.MessageInfoGrid == null)
                return;

            if (IsInExecution == false) {
                ClearInfoPanels();
                MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => { x.Visibility = Visibility.Hidden; x.VerticalAlignment = VerticalAlignment.Center; }), messageInfoGrid);
            }
        }
        #endregion //CloseInfoPanel
        #endregion  //Log grid methods

        /// <summary>
        /// Handlers are attached both through TaskRunner.Factory and to the static TaskRunner
        /// events, so both sources drive the same IsInExecution and layout changes.
        /// </summary>
        public override void OnImportsSatisfied()
        {
            TaskRunner.Factory.TasksStartedEvent += TaskRunner_TasksStartedEvent;
            TaskRunner.Factory.TasksCompletedEvent += TaskRunner_TasksCompletedEvent;

            RenveRex.TaskNew.TaskRunner.TasksStartedEvent += TaskRunner_TasksStartedEvent;
            RenveRex.TaskNew.TaskRunner.TasksCompletedEvent += TaskRunner_TasksCompletedEvent;

            LoggerService.UpdateLoggerMessageCollection += new CollectionChangedEventHandler(LoggerService_collectionChanged);

            // Assigning through the property also registers the instance with ProgressHelper.
            // SetProperties runs here, and again when MessageInfoGrid is assigned.
            this.Progress = ProgressHelper.GetMainProgress(null,null) as ProgressView2;
            Progress.SetProperties(null, null, this.LoggerService);
        }

        /// <summary>
        /// The flag is set before the null check, so it stays correct even before the view has
        /// supplied a panel.
        /// </summary>
        private void TaskRunner_TasksStartedEvent()
        {
            
            this.IsInExecution = true;

            if (MessageInfoGrid == null)
                return;

            ClearInfoPanels();

            // While tasks run, the host is visible and centred, and it holds only the progress
            // view because ClearInfoPanels has just removed the detail panels.
            MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => { x.Visibility = Visibility.Visible; x.VerticalAlignment = VerticalAlignment.Center; }), messageInfoGrid);
        }

        /// <summary>
        /// Optional callback set by the view. It is called on a dispatcher after tasks complete and
        /// after each logger collection change.
        /// </summary>
        public Action ButtomScroll { get; set; }


        /// <summary>
        /// Clears the flag, hides the host and restores top alignment. It then scrolls to the
        /// bottom inside the same dispatcher call, after the layout change.
        /// </summary>
        private void TaskRunner_TasksCompletedEvent()
        {
            this.IsInExecution = false;
            if (MessageInfoGrid == null)
                return;

            MessageInfoGrid.Dispatcher.Invoke(new Action<Panel>((x) => 
            { 
                x.VerticalAlignment = VerticalAlignment.Top; 
                x.Visibility = Visibility.Hidden;
                if (ButtomScroll != null)
                    ButtomScroll();
            }), messageInfoGrid);
        }

        /// <summary>
        /// The logger may raise this event off the UI thread. BeginInvoke queues the work on the
        /// application dispatcher without blocking the caller, and there it sets IsUpdated and
        /// scrolls.
        /// </summary>
        void LoggerService_collectionChanged(LogMessage lmessage)
        {
            Action<LogMessage> action = (m) =>
            {
                this.IsUpdated = true;
                if (ButtomScroll != null)
                    ButtomScroll();
            };

            // Thread safety using Dispatcher's BeginInvoke.
            // The input parameter is an Action Delegate for the method which does the task to call the method asynchronously
            System.Windows.Application.Current.Dispatcher.BeginInvoke(action, lmessage);
        }

        /// <summary>
        /// Raises PropertyChanged for the given name. With the default empty string, WPF bindings
        /// treat every property as changed.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Explicit interface implementation that forwards subscriptions to the class's own
        /// ChangeSaveStateEvent.
        /// </summary>
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add
            {
                this.ChangeSaveStateEvent += value;
            }

            remove
            {
               this.ChangeSaveStateEvent -= value;
            }
        }
    }
}
