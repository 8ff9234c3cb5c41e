/*
 * Modal dialog for creating or editing a datamart process flow, built like the data source dialog
 * but without a password field. The owner-only constructor starts a blank view model, and the
 * other loads the given PbiDatamartProcessFlow. Save and Add both close with true and Cancel
 * closes with false, leaving the caller to act on ViewModel.
 */
using RenveRex.Common.ViewModel.PbiProcessFlow;
using RenveRex.Model.General.PBI;
using System.Windows;

namespace RenveRex.Common.View.PbiProcessFlow
{
    /// <summary>
    /// Interaction logic for AddOrEditPbiProcessFlowSourceWindow.xaml
    /// </summary>
    public partial class AddOrEditPbiProcessFlowSourceWindow : Window
    {
        /// <summary>
        /// Cast with as, so it yields null if DataContext holds another type.
        /// </summary>
        public AddOrEditPbiProcessFlowSourceViewModel ViewModel => DataContext as AddOrEditPbiProcessFlowSourceViewModel;

        public AddOrEditPbiProcessFlowSourceWindow(Window owner)
        {
            InitializeComponent();
            this.Owner = owner;
            DataContext = new AddOrEditPbiProcessFlowSourceViewModel();
        }

        public AddOrEditPbiProcessFlowSourceWindow(PbiDatamartProcessFlow pbiDmProcessFlow, Window owner)
        {
            InitializeComponent();
            this.Owner = owner;
            DataContext = new AddOrEditPbiProcessFlowSourceViewModel(pbiDmProcessFlow);
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {

            // Nothing is saved here; this only ends the ShowDialog call with true.
            this.DialogResult = true;
        }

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
