/*
 * Holds the state a virtual cube wizard step shows to its view: whether Next, Back and Skip are
 * allowed, whether the wizard buttons, log and info column are visible, and whether the step is
 * running. Each setter stores its value in a field and raises a property-change notification for
 * bound controls. Setting IsExecuting first sets ShowLog to the same value, so the log is shown
 * exactly while a step runs. Parent and ViewIsActive are plain properties that raise no
 * notification.
 */
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Utility.LoggerService;
using System.ComponentModel.Composition;
using System.Windows;
using RenveRex.Common.ViewModel.ConfigurationWizard;

namespace RenveRex.Common.ViewModel.BaseClasses
{
    public class VirtualCubeWizardStepViewModelBase : StepViewModelBase
    {
        /// <summary>
        /// The navigation flags start true, so every step allows Next, Back and Skip until it
        /// clears them.
        /// </summary>
        private bool _canGoNext = true;
        private bool _canGoBack = true;
        private bool _canBeSkipped = true;
        private Visibility _wizardButtonsVisible = Visibility.Visible;
        private bool _showLog = false;
        private bool _showInfoColumn = false;
        private bool _isExecuting = false;


        public VirtualCubeWizardMainWindowViewModel Parent { get; set; }


        /// <summary>
        /// Filled by MEF composition. AllowRecomposition lets the container replace the logger
        /// after the first import.
        /// </summary>
        [Import("LoggerService", AllowRecomposition = true)]
        public LoggerService LoggerService { get; set; }

        public bool ViewIsActive { get; set; }
        public bool ShowInfoColumn
        {
            get => _showInfoColumn;
            set
            {
                _showInfoColumn = value;
                OnPropertyChanged(nameof(ShowInfoColumn));
            }
        }
        public bool ShowLog
        {
            get => _showLog;
            set
            {
                _showLog = value;
                OnPropertyChanged(nameof(ShowLog));
            }
        }

        public bool CanGoNext
        {
            get { return _canGoNext; }
            set
            {
                _canGoNext = value;
                OnPropertyChanged(nameof(CanGoNext));
            }
        }
        public bool CanGoBack
        {
            get { return _canGoBack; }
            set
            {
                _canGoBack = value;
                OnPropertyChanged(nameof(CanGoBack));
            }
        }
        public bool CanBeSkipped
        {
            get { return _canBeSkipped; }
            set
            {
                _canBeSkipped = value;
                OnPropertyChanged(nameof(CanBeSkipped));
            }
        }

        public Visibility WizardButtonsVisible
        {
            get { return _wizardButtonsVisible; }
            set
            {
                _wizardButtonsVisible = value;
                OnPropertyChanged(nameof(WizardButtonsVisible));
            }
        }

        public bool IsExecuting
        {
            get { return _isExecuting; }
            set
            {
                // ShowLog is updated before the flag, so its notification fires first. After this
                // setter runs, both hold the same value.
                ShowLog = value;

                _isExecuting = value;
                OnPropertyChanged(nameof(IsExecuting));
            }
        }
    }
}
