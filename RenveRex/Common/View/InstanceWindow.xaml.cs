/*
 * Dialog window whose behaviour is driven by an InstanceWindowViewModel. The view model must be
 * assigned through the InstanceWindowViewModel property before the window loads, because Loaded
 * reads it both from DataContext and from the backing field. On Loaded the window runs the view
 * model's form validation setup and subscribes to its CloseWindow event, whose argument becomes
 * the DialogResult; Unloaded removes that subscription. The other handlers fill a collation list
 * from the server, put a chosen folder into a browse box, and switch the username validation on or
 * off.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Common.ViewModel.ModalViewModel;
using RenveRex.Model.Interface;
using RenveRex.Utility.Exceptions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for InstanceWindow.xaml
    /// </summary>
    public partial class InstanceWindow : Window
    {
        /// <summary>
        /// Stays null until the InstanceWindowViewModel setter runs.
        /// </summary>
        private InstanceWindowViewModel _instanceWindowViewModel = null;
        public InstanceWindow(bool isEditing)
        {
            InitializeComponent();
        }

        public InstanceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter also makes the view model the DataContext of the window and of
        /// editInstance_userControl, so both bind against the same object.
        /// </summary>
        public InstanceWindowViewModel InstanceWindowViewModel
        {
            get
            {
                return _instanceWindowViewModel;
            }
            set
            {
                _instanceWindowViewModel = value;
                this.DataContext = value;
                editInstance_userControl.DataContext = value;
            }
        }
        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog; the empty catch absorbs the
        /// exception WPF raises when the window was not opened as a dialog.
        /// </summary>
        public void CloseMeOK(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = true;
            }
            catch { }
        }
        public void CloseMeCancel(object sender, EventArgs e)
        {
            this.DialogResult = false;
        }
       
        private void TabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void TabItemOptions_GotFocus(object sender, RoutedEventArgs e)
        {

        }
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The box is refilled only when GetServerProperties returns true; on false, or on
                // a ConnectorException, it keeps whatever items it had before.
                if (InstanceWindowViewModel.GetServerProperties())
                    editInstance_userControl.collationBox.ItemsSource = InstanceWindowViewModel.DatawarehouseConnector.CollationCollection;
            }
            catch (ConnectorException)
            {
                
            }
        }
        /// <summary>
        /// Raised by the view model; assigning DialogResult closes the dialog with res as its
        /// result.
        /// </summary>
        private void _instanceWindowViewModel_CloseWindow(object sender, bool res)
        {
            this.DialogResult = res;
        }
        private void InstanceWindow_loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as InstanceWindowViewModel).InitFormValidationProperties(e);
            // Subscribing here and unsubscribing in Unloaded ties the handler to the time the
            // window is loaded.
            _instanceWindowViewModel.CloseWindow += this._instanceWindowViewModel_CloseWindow;
        }
        private void InstanceWindow_unloaded(object sender, RoutedEventArgs e)
        {
            _instanceWindowViewModel.CloseWindow -= this._instanceWindowViewModel_CloseWindow;
        }

        private void DatabaseLogFileLocationBox_ButtonClicked(object sender, RoutedEventArgs e)
        {
            string path = WindowSelectedPath();
            // An empty path means the dialog was cancelled, so the box keeps its current text.
            if (path != string.Empty)
            {
                ((Common.Controls.BrowserTextBox)sender).Text = path;
            }
        }

        private void DatabaseFileLocationBox_ButtonClicked(object sender, RoutedEventArgs e)
        {
            string path = WindowSelectedPath();
            if (path != string.Empty)
            {
                ((Common.Controls.BrowserTextBox)sender).Text = path;
            }

        }

        /// <summary>
        /// Opens a WinForms folder browser rooted at My Computer with a new-folder button and
        /// returns the chosen path, or an empty string for any result other than OK.
        /// </summary>
        private string WindowSelectedPath(string rootFolder = "")
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.ShowNewFolderButton = true;
            fbd.RootFolder = System.Environment.SpecialFolder.MyComputer;
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                return fbd.SelectedPath;
            }
            else
            {
                return string.Empty;
            }
        }

        private void usernameBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue carries the new IsEnabled state of the box.
            if ((bool)e.NewValue)
            {
                // The first validation rule on the Text binding is cast to
                // IsNullOrWhitespaceValidationRule and switched on while the box is enabled.
                var binding = (sender as TextBox).GetBindingExpression(TextBox.TextProperty);

                if (binding != null)
                {
                    ((binding.ParentBinding.ValidationRules.FirstOrDefault()) as
                        RenveRex.Common.ValidationRules.IsNullOrWhitespaceValidationRule).CanValidate = true;
                    // Pushing the current text to the source again reruns validation, so the error
                    // shows at once when the box is enabled and clears when it is disabled.
                    binding.UpdateSource();
                }
            }
            else
            {
                var binding = (sender as TextBox).GetBindingExpression(TextBox.TextProperty);

                if (binding != null)
                {
                    ((binding.ParentBinding.ValidationRules.FirstOrDefault()) as
                        RenveRex.Common.ValidationRules.IsNullOrWhitespaceValidationRule).CanValidate = false;
                    binding.UpdateSource();
                }

            }
        }
    }
}
