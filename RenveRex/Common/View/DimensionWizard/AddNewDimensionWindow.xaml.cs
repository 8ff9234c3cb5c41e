/*
 * Dialog for a new dimension of a database: name and type edits are pushed to the view model as
 * they happen, and Add closes the dialog only when the view model reports that the dimension was
 * added.
 */
using RenveRex.Common.ViewModel.DimensionWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    public partial class AddNewDimensionWindow : Window
    {
        public AddNewDimensionWindowViewModel ViewModel { get { return DataContext as AddNewDimensionWindowViewModel; } }

        public AddNewDimensionWindow(IDatabaseObject dimParentObject, InstanceTargetMode targetMode, List<int> availableLanguages, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddNewDimensionWindowViewModel(dimParentObject, targetMode, availableLanguages);
            if (owner != null)
                Owner = owner;
        }

        private void DimensionNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel?.OnDimensionNameChanged();
        }

        private void DimensionTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null-conditional like the name handler, since a selection change can be raised
            // before DataContext is set.
            ViewModel?.DimensionTypeSelectionChangedCommand.Execute();
        }

        /// <summary>
        /// The new dimension joins its database here; the dialog closes with true only when it did.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // On false DialogResult is left unset, so the window stays open with its input.
            if (ViewModel.AddDimension())
                DialogResult = true;
        }
    }
}
