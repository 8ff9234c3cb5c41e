/*
 * Progress control built in code: a wrapping message, a 0 to 100 bar and Pause and Cancel buttons,
 * starting collapsed and marked closed. SetProperties wires the button commands and SetLogger
 * subscribes the control to a logger's message and percentage events, dropping any earlier logger
 * first. Every UI change goes through Dispatcher.Invoke, so these methods can be called from any
 * thread.
 */
using System.Windows;
using System.Windows.Controls;
using RenveRex.Model.Interface;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Common.View.ModalView
{
    /// <summary>
    /// Progress shown inside a window: the message and percentage the logger posts, with pause and
    /// cancel buttons for the commands given to SetProperties.
    /// </summary>
    public class ProgressView2 : UserControl, IProgressView
    {
        private readonly TextBlock message = new TextBlock { TextWrapping = TextWrapping.Wrap };
        /// <summary>
        /// SetProgress writes the value straight to the bar, which coerces it into 0 to 100, so a
        /// value of 150 shows as full.
        /// </summary>
        private readonly ProgressBar progressBar = new ProgressBar { Height = 18, Minimum = 0, Maximum = 100 };
        public Button pauseBtn = new Button { Content = "Pause", Margin = new Thickness(2), Padding = new Thickness(8, 1, 8, 1) };
        public Button cancelBtn = new Button { Content = "Cancel", Margin = new Thickness(2), Padding = new Thickness(8, 1, 8, 1) };
        private LoggerService logger;

        public ProgressView2()
        {
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(pauseBtn);
            buttons.Children.Add(cancelBtn);
            StackPanel body = new StackPanel { Margin = new Thickness(8) };
            body.Children.Add(message);
            body.Children.Add(progressBar);
            body.Children.Add(buttons);
            Content = body;
            Visibility = Visibility.Collapsed;
            // IsClosed starts true because nothing has been shown yet; ShowProgress clears it.
            IsClosed = true;
        }

        public bool IsClosed { get; set; }

        /// <summary>
        /// Sets the button commands (a button without a command is hidden) and follows the
        /// logger's progress messages.
        /// </summary>
        public void SetProperties(DelegateCommand cancelCommand, DelegateCommand pauseCommand, LoggerService loggerService)
        {
            Dispatcher.Invoke(() =>
            {
                cancelBtn.Command = cancelCommand;
                pauseBtn.Command = pauseCommand;
                cancelBtn.Visibility = cancelCommand != null ? Visibility.Visible : Visibility.Collapsed;
                pauseBtn.Visibility = pauseCommand != null ? Visibility.Visible : Visibility.Collapsed;
            });
            SetLogger(loggerService);
        }

        public void SetLogger(LoggerService loggerService)
        {
            // Unsubscribing the old logger first means switching loggers, or setting the same one
            // twice, leaves each handler attached once; a null argument just detaches.
            if (logger != null)
            {
                logger.UpdateProgressMessage -= SetMessage;
                logger.UpdateProgressPercentage -= SetProgress;
            }
            logger = loggerService;
            if (logger != null)
            {
                logger.UpdateProgressMessage += SetMessage;
                logger.UpdateProgressPercentage += SetProgress;
            }
        }

        public void SetLoggerService(LoggerService loggerService)
        {
            SetLogger(loggerService);
        }

        public void SetMessage(string text)
        {
            Dispatcher.Invoke(() => message.Text = text);
        }

        public void SetProgress(double progress)
        {
            Dispatcher.Invoke(() => progressBar.Value = progress);
        }

        public void ShowProgress()
        {
            // IsClosed changes at once on the calling thread, while the reset and showing are
            // marshalled to the UI thread.
            IsClosed = false;
            Dispatcher.Invoke(() =>
            {
                // Clears the previous run so a new one starts with empty text and a bar at 0.
                message.Text = string.Empty;
                progressBar.Value = 0;
                Visibility = Visibility.Visible;
            });
        }

        public void CloseProgress()
        {
            // CloseProgress marks the view closed and hides it; HideProgress alone only collapses
            // it and leaves IsClosed as it was.
            IsClosed = true;
            HideProgress();
        }

        public void HideProgress()
        {
            Dispatcher.Invoke(() => Visibility = Visibility.Collapsed);
        }
    }
}
