/*
 * Base for every cube wizard step. It carries a link to the main wizard view model, the current
 * target mode, an imported logger, and bindable flags that control navigation, button visibility,
 * the log pane and the info column. Each flag setter raises its own change notification.
 * IsExecuting also drives ShowLog, so the log pane is shown and hidden with execution.
 */
using System.ComponentModel.Composition;
using System.Windows;
using RenveRex.Common.ViewModel.ConfigurationWizard;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class CubeWizardStepViewModelBase : StepViewModelBase
    {
        /// <summary>
        /// Must be assigned by the owner; until then CurrentInstanceTargetMode falls back to
        /// MultiDim.
        /// </summary>
        public CubeWizardMainWindowViewModel Parent { get; set; }

        /// <summary>
        /// Falls back to Analysis_MultiDim when Parent or its Instance is null.
        /// </summary>
        public InstanceTargetMode CurrentInstanceTargetMode => Parent?.Instance != null ? Parent.Instance.InstanceTargetMode : InstanceTargetMode.Analysis_MultiDim;

        /// <summary>
        /// Filled through MEF composition; AllowRecomposition lets it be replaced when the export
        /// changes.
        /// </summary>
        [Import("LoggerService", AllowRecomposition = true)]
        public LoggerService LoggerService { get; set; }

        public bool ViewIsActive { get; set; }

        private bool _canGoNext = true;
        /// <summary>
        /// Navigation flags start true, so a step allows next, back and skip unless it turns them
        /// off.
        /// </summary>
        public bool CanGoNext
        {
            get
            {
                return _canGoNext;
            }
            set
            {
                _canGoNext = value;
                OnPropertyChanged("CanGoNext");
            }
        }

        private bool _canGoBack = true;
        public bool CanGoBack
        {
            get
            {
                return _canGoBack;
            }
            set
            {
                _canGoBack = value;
                OnPropertyChanged("CanGoBack");
            }
        }

        private bool _canBeSkipped = true;
        public bool CanBeSkipped
        {
            get
            {
                return _canBeSkipped;
            }
            set
            {
                _canBeSkipped = value;
                OnPropertyChanged("CanBeSkipped");
            }
        }

        private Visibility _wizardButtonsVisible = Visibility.Visible;
        public Visibility WizardButtonsVisible
        {
            get
            {
                return _wizardButtonsVisible;
            }
            set
            {
                _wizardButtonsVisible = value;
                OnPropertyChanged("WizardButtonsVisible");
            }
        }

        private bool _showLog = false;
        public bool ShowLog
        {
            get
            {
                return _showLog;
            }
            set
            {
                _showLog = value;
                OnPropertyChanged("ShowLog");
            }
        }

        private bool _showInfoColumn = false;
        public bool ShowInfoColumn
        {
            get
            {
                return _showInfoColumn;
            }
            set
            {
                _showInfoColumn = value;
                OnPropertyChanged("ShowInfoColumn");
            }
        }

        private bool _isExecuting = false;
        public bool IsExecuting
        {
            get
            {
                return _isExecuting;
            }
            set
            {
                // ShowLog is set before the flag, so starting execution opens the log and ending
                // it closes the log again.
                ShowLog = value;

                _isExecuting = value;
                OnPropertyChanged("IsExecuting");
            }
        }
    }
}
