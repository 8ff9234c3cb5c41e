/*
 * Detail window for one log message, whose content is built in code once the window loads. By then
 * the DataContext must be a LoggerDetailsWindowViewModel, and the runtime type of its
 * CurrentMessage picks which panel goes into contentGrid. The window can be dragged from any point
 * and is closed by its button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using RenveRex.Common.ViewModel.ModalViewModel;
using RenveRex.Utility.LoggerService;
using RenveRex.Common.View.Controls;

namespace RenveRex.Common.View.ModalView
{
    public partial class LoggerDetailsWindow : Window
    {
        public LoggerDetailsWindow()
        {
            InitializeComponent();
            this.Loaded += LoggerDetailsWindow_Loaded;
        }

        /// <summary>
        /// Errors get an ErrorPanel filled from the whole message. Warnings get a WarningPanel and
        /// info messages an InfoPanel titled "Information", and both show only MainMessage. A
        /// message of any other type leaves contentGrid without a panel.
        /// </summary>
        private void LoggerDetailsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if ((this.DataContext as LoggerDetailsWindowViewModel).CurrentMessage is LogErrorMessage)
            { 
                LogErrorMessage error = (this.DataContext as LoggerDetailsWindowViewModel).CurrentMessage as LogErrorMessage;
                DetailErrorMessage detailError = error.DetailMessage as DetailErrorMessage;

                ErrorPanel errorPanel = new ErrorPanel();
                errorPanel.SetErrorInfo(error);
                this.contentGrid.Children.Add(errorPanel);
            }
            else if ((this.DataContext as LoggerDetailsWindowViewModel).CurrentMessage is LogWarningMessage)
            {
                LogWarningMessage warning = (this.DataContext as LoggerDetailsWindowViewModel).CurrentMessage as LogWarningMessage;
                DetailWarningMessage detailwarning = warning.DetailMessage as DetailWarningMessage;

                WarningPanel warningPanel = new WarningPanel();
                warningPanel.Description = warning.MainMessage;
                this.contentGrid.Children.Add(warningPanel);
            }
            else if ((this.DataContext as LoggerDetailsWindowViewModel).CurrentMessage is LogInfoMessage)
            {
                LogInfoMessage info = (this.DataContext as LoggerDetailsWindowViewModel).CurrentMessage as LogInfoMessage;
                DetailMessage detailInfo = info.DetailMessage;

                InfoPanel warningPanel = new InfoPanel();
                warningPanel.Description = info.MainMessage;
                warningPanel.Title = "Information";
                this.contentGrid.Children.Add(warningPanel);
            }
        }

        private void LoggerDetailsWindow_DocumentCreated(FlowDocument doc)
        {
        }

        
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, which holds inside this handler; it lets
            // the user move the window by dragging its content.
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult.
            this.Close();
        }
    }
}
