/*
 * Code-behind for a modal WPF dialog that adds or edits an external data source. The constructor
 * with only an owner builds an empty view model, and the one given an ExternalDataSource builds
 * the view model from it. Save and Add both end the dialog with DialogResult true, and Cancel ends
 * it with false.
 */
using RenveRex.Common.ViewModel.External;
using RenveRex.Model.General.External;
using System.Windows;

namespace RenveRex.Common.View.External
{
    /// <summary>
    /// Interaction logic for AddOrEditExternalDataSourceWindow.xaml
    /// </summary>
    public partial class AddOrEditExternalDataSourceWindow : Window
    {
        /// <summary>
        /// Yields null if DataContext was replaced by another type.
        /// </summary>
        public AddOrEditExternalDataSourceViewModel ViewModel { get => this.DataContext as AddOrEditExternalDataSourceViewModel; }

        public AddOrEditExternalDataSourceWindow(Window owner)
        {
            InitializeComponent();
            this.Owner = owner;
            this.DataContext = new AddOrEditExternalDataSourceViewModel();
        }

        public AddOrEditExternalDataSourceWindow(ExternalDataSource externalDataSource, Window owner)
        {
            InitializeComponent();
            this.Owner = owner;
            this.DataContext = new AddOrEditExternalDataSourceViewModel(externalDataSource);
        }


        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Ends the dialog exactly as Save does, so DialogResult alone does not say which button
        /// was pressed.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
