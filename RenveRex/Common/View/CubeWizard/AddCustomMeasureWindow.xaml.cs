/*
 * Dialog code-behind for adding a custom measure to a measure group. The view model is built from
 * the group and the type string, and every text change asks it to refresh its button properties.
 * Confirming calls OnAdd before closing with a true result.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    public partial class AddCustomMeasureWindow : Window
    {
        public AddCustomMeasureViewModel ViewModel { get { return DataContext as AddCustomMeasureViewModel; } }

        public AddCustomMeasureWindow(IMeasureGroupObject measureGroup, string type, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddCustomMeasureViewModel(measureGroup, type);
            if (owner != null)
                Owner = owner;
        }

        private void AddCustomMeasureButton_Click(object sender, RoutedEventArgs e)
        {
            // OnAdd runs before DialogResult is set, because setting it closes a modal window.
            ViewModel.OnAdd();
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.RefreshButtonProperties();
        }
    }
}
