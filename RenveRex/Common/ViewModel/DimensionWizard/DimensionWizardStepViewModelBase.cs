/*
 * Holds the state shared by the dimension wizard's step view models: the navigation flags, the
 * visibility of the wizard buttons, log and info column, and an executing flag. Each is kept in a
 * field and announced through a property-change notification. Parent is also announced when it
 * changes. CurrentInstanceTargetMode and MarkFollowingStepsFinished both reach through Parent to
 * its instance and wizard buttons. Setting IsExecuting sets ShowLog to the same value before the
 * flag changes.
 */
using RenveRex.Model;
using RenveRex.Utility.LoggerService;
using System.ComponentModel.Composition;
using System.Windows;
using RenveRex.Common.ViewModel.ConfigurationWizard;
using RenveRex.Common.ViewModel.Wizard;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    public class DimensionWizardStepViewModelBase : StepViewModelBase
    {
        /// <summary>
        /// The navigation flags start true, so a step allows Next, Back and Skip until it clears
        /// them.
        /// </summary>
        private bool _canGoNext = true;
        private bool _canGoBack = true;
        private bool _canBeSkipped = true;
        private Visibility _wizardButtonsVisible = Visibility.Visible;
        private bool _showLog = false;
        private bool _showInfoColumn = false;
        private bool _isExecuting = false;
        /// <summary>
        /// Starts null. MarkFollowingStepsFinished needs it assigned, while
        /// CurrentInstanceTargetMode falls back when it is missing.
        /// </summary>
        private Wizard.DimensionWizardMainWindowViewModel _parent = null;

        /// <summary>
        /// Filled by MEF composition. AllowRecomposition lets the container replace the logger
        /// after the first import.
        /// </summary>
        [Import("LoggerService", AllowRecomposition = true)]
        public LoggerService LoggerService { get; set; }

        public Wizard.DimensionWizardMainWindowViewModel Parent
        {
            get => _parent;
            set
            {
                _parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }

        /// <summary>
        /// Falls back to Dwh when no parent or instance is attached yet.
        /// </summary>
        public InstanceTargetMode CurrentInstanceTargetMode
        {
            get => Parent != null && Parent.Instance != null ? Parent.Instance.InstanceTargetMode : InstanceTargetMode.Dwh;
        }

        public bool ViewIsActive { get; set; }

        /// <summary>
        /// Marks the steps after the given one finished and it and those before it unfinished.
        /// </summary>
        protected void MarkFollowingStepsFinished(int viewSequenceNumber)
        {
            // Parent must be set, because its WizardButtons are read without a null check. For
            // example, with viewSequenceNumber 2, buttons numbered 3 and 4 become finished, while
            // 1 and 2 become unfinished.
            foreach (WizardButton wizButton in Parent.WizardButtons)
                wizButton.IsFinished = wizButton.ViewSquenceNumber > viewSequenceNumber;
        }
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
                // ShowLog is set before the flag, so its notification fires first. After this
                // setter runs, both hold the same value.
                ShowLog = value;

                _isExecuting = value;
                OnPropertyChanged(nameof(IsExecuting));
            }
        }
    }
}
