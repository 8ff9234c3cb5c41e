/*
 * Ribbon tab view model that opens the external data source wizard as a tab and restores
 * application state when the wizard ends. Its command runs a TaskRunner with an empty queue. The
 * completion callback hooks the wizard's close event and raises OpenTab, and the exception
 * callback logs the error and resets. Closing the wizard clears App.IsInWizard and refreshes, and
 * it saves the instance and settings when an instance is loaded.
 */
using RenveRex.TaskNew;
using RenveRex.Model.Interface;
using RenveRex.Utility;
using RenveRex.Model.UI;
using System;
using System.ComponentModel.Composition;
using RenveRex.Data;
using RenveRex.Common.ViewModel.Wizard;
using System.Windows.Threading;
using RenveRex.Utility.LoggerService;
using RenveRex.Model;
using System.Windows;

namespace RenveRex.ViewModel
{
    [ViewExport(typeof(ExternalDataSourceTabViewModel))]
    public class ExternalDataSourceTabViewModel : WorkspaceViewModel, IRibbonViewModel
    {
        [Import("LoggerService")]
        public LoggerService Logger
        {
            get => _logger;
            set => _logger = value;
        }

        private LoggerService _logger = null;

        [Import]
        IRalreToService instanceService;

        [Import("AppInstance")]
        AppInstance App { get; set; }
        public RalreTo Instance { get => App.Instance; }
        Window MainWindow { get => App.MainWindow; }

        /// <summary>
        /// Lazy, so the wizard view model is created on first open; the exception path checks
        /// IsValueCreated so that it does not create the model just to reset it.
        /// </summary>
        [Import]
        System.Lazy<ExternalDataSourceMainWindowViewModel> ExternalDataSourceViewViewModel { get; set; }
        [Import("ApplicationSettings")]
        ApplicationSettings ApplicationSettings { get; set; }

        TaskRunner tasking = null;
        public event TabOpenHandler OpenTab;
        public event ShowLogHandler ShowLog;


        #region -- external data sources --
        DelegateCommand _showExternalDataSources = null;
        public DelegateCommand ShowExternalDataSources
        {
            get
            {
                // Created on first access and reused after that.
                if (_showExternalDataSources == null)
                    _showExternalDataSources = new DelegateCommand(OnShowExternalDataSourcesCommand);
                return _showExternalDataSources;
            }
        }

        private void OnShowExternalDataSourcesCommand()
        {
            ShowLog();
            // The queued action is empty, so the runner only leads to
            // OnOpenExternalDataSourcesCompleted or to OpeningExternalDataSourcesException.
            tasking = new TaskRunner(null, OnOpenExternalDataSourcesCompleted, null, OpeningExternalDataSourcesException);
            tasking.AddQueue(() =>
            {
            });
            tasking.Run(true);
        }

        private void OnOpenExternalDataSourcesCompleted(object obj)
        {
            // Subscribing before the tab opens means that closing the wizard reaches
            // ExternalDataSources_WizardClosedEvent.
            ExternalDataSourceViewViewModel.Value.WizardClosedEvent += ExternalDataSources_WizardClosedEvent;
            ExternalDataSourceViewViewModel.Value.IsActive = true;
            OpenTab(ExternalDataSourceViewViewModel.Value);

            // The application stays marked as in a wizard until the close path or the exception
            // path clears the flag.
            App.IsInWizard = true;

            ExternalDataSourceViewViewModel.Value.IsActive = true;
            OpenTab(ExternalDataSourceViewViewModel.Value);
        }

        void OpeningExternalDataSourcesException(object ex)
        {
            Logger.LogMessage(ex);

            // Resets the views only if the wizard model already exists.
            if (ExternalDataSourceViewViewModel.IsValueCreated) ExternalDataSourceViewViewModel.Value.ResetViews();
            App.IsInWizard = false;
            App.RefreshAll("");
        }

        public void ExternalDataSources_WizardClosedEvent()
        {
            ExternalDataSourceViewViewModel.Value.ResetViews();
            App.IsInWizard = false;
            App.RefreshAll("");

            // Saving is skipped while no instance is loaded.
            if (Instance != null)
            {
                instanceService.SaveInstance();
                ApplicationSettings.Save("");
            }
        }
        #endregion

        public override void Refresh(string propertyName = "")
        {
            // No notification is raised while App.Instance is null.
            if (Instance != null)
            {
                OnPropertyChanged(propertyName);
            }
        }
    }
}
