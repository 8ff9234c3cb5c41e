/*
 * Keeps a wizard's start and cancel buttons in step with the state of a run. Each change goes
 * through Dispatcher.Invoke, so callers on worker threads can use these methods. The expected
 * order is SetRunAction to bind the start command, ExecutionStarted when a run begins,
 * CancelRequested if the user stops it, and ExecutionEnded to return to the idle state.
 */
using RenveRex.Utility;
using System.Windows.Controls;

namespace RenveRex.Common.View.Other
{
    /// <summary>
    /// Interaction logic for WizardExecutionPanel.xaml
    /// </summary>
    public partial class WizardExecutionPanel : UserControl
    {
        public WizardExecutionPanel()
        {
            InitializeComponent();
        }

        public void ExecutionStarted()
        {
            this.Dispatcher.Invoke(() => {
                startBtn.IsEnabled = false;
                cancelBtn.IsEnabled = true;
            });
        }

        public void ExecutionEnded()
        {
            this.Dispatcher.Invoke(() => {
                startBtn.IsEnabled = true;
                cancelBtn.IsEnabled = false;
                // Restores the caption that CancelRequested replaced, so the next run shows the
                // normal label.
                cancelBtn.Content = "Cancel";
            });
        }

        public void CancelRequested()
        {
            this.Dispatcher.Invoke(() => {
                startBtn.IsEnabled = false;
                cancelBtn.Content = "Canceling";
            });
        }

        public void SetRunAction(DelegateCommand command)
        {
            this.Dispatcher.Invoke(() => {
                startBtn.Command = command;
            });
        }
    }
}
