/*
 * Shows a modal preview of a measure group's fact source, built by a view model from the measure
 * group, target mode and data source. Closing always reports false, and any change in the company
 * combo box tells the view model to react to the new selection.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for FactSourcePreviewWindow.xaml
    /// </summary>
    public partial class FactSourcePreviewWindow : Window
    {
        public FactSourcePreviewViewModel ViewModel
        {
            get { return DataContext as FactSourcePreviewViewModel; }
        }

        public FactSourcePreviewWindow(IMeasureGroupObject selectedMeasureGroupObject, InstanceTargetMode targetMode, object dataSource, Window owner = null)
        {
            InitializeComponent();

            DataContext = new FactSourcePreviewViewModel(selectedMeasureGroupObject, targetMode, dataSource);

            if (owner != null)
                Owner = owner;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // No confirm path exists, so the caller always receives false.
            DialogResult = false;
        }

        private void CompanyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The view model reads the selection itself, so no event data is passed on.
            ViewModel.OnCompanySelectionChanged();
        }
    }
}
