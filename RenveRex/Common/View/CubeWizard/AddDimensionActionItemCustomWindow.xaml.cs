/*
 * Dialog code-behind for adding a custom dimension to a selected measure group. It builds the view
 * model from the group, the dimensions already present and the instance target mode. Its buttons
 * make no view-model call and only set DialogResult: true to add, false to cancel.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Collections.Generic;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    public partial class AddDimensionActionItemCustomWindow : Window
    {
        public AddDimensionActionItemCustomViewModel ViewModel { get { return DataContext as AddDimensionActionItemCustomViewModel; } }

        public AddDimensionActionItemCustomWindow(IMeasureGroupObject selectedMeasureGroupObject, IEnumerable<IDimensionObject> existingDimensions, InstanceTargetMode instanceTargetMode, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddDimensionActionItemCustomViewModel(selectedMeasureGroupObject, existingDimensions, instanceTargetMode);
            if (owner != null)
                Owner = owner;
        }

        private void AddCustomDimensionButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
