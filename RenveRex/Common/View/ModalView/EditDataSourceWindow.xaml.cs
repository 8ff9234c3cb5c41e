/*
 * Code-behind for the data source editing dialog: it takes its view model through the ViewModel
 * setter, closes itself when the view model raises CloseWindow, and copies the password box into
 * the model's credentials.
 */
using System.Windows;
using System.Windows.Controls;
using RenveRex.Common.ViewModel.ModalViewModel;

namespace RenveRex.Common.View.ModalView
{
    /// <summary>
    /// Interaction logic for EditDataSourceWindow.xaml
    /// </summary>
    public partial class EditDataSourceWindow : Window
    {
        public EditDataSourceWindow()
        {
            InitializeComponent();
        }

        public EditDataSourceWindowViewModel ViewModel
        {
            get { return this.DataContext as EditDataSourceWindowViewModel; }
            set 
            {
                this.DataContext = value;
                value.CloseWindow += new EditDataSourceWindowViewModel.CloseWindowEvent(this.CloseMe);
            }
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // WPF's PasswordBox.Password cannot be data-bound, so each change is pushed into the
            // credentials by hand.
            ViewModel.DatabaseDataSource.Credentials.Password = passwordBox.Password;
        }

        private void CloseMe(bool isOK)
        {
            // DialogResult carries isOK back to the ShowDialog caller.
            this.DialogResult = isOK;
            this.Close();
        }

       
    }
}
