/*
 * Runs a dialog that creates or edits a distinct-count measure group, passing the managing objects
 * to its view model. Edits to the name refresh the view model's buttons, and a change in the
 * associated group or source column rechecks the object's state. Apply closes the dialog only when
 * the view model accepts it.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for DistinctCountMeasureGroupView.xaml
    /// </summary>
    public partial class DistinctCountMeasureGroupView : Window
    {
        public DistinctCountMeasureGroupViewModel ViewModel
        {
            get
            {
                return DataContext as DistinctCountMeasureGroupViewModel;
            }
        }

        public DistinctCountMeasureGroupView(object cubeObjectManaging, Window owner = null)
        {
            InitializeComponent();

            DataContext = new DistinctCountMeasureGroupViewModel(cubeObjectManaging);

            if (owner != null)
                Owner = owner;
        }

        /// <summary>
        /// Edit variant: takes the existing measure group's managing object, and its dialog offers
        /// no Cancel button.
        /// </summary>
        public DistinctCountMeasureGroupView(object cubeObjectManaging, object distinctCountMeasureGroupManaging, Window owner = null)
        {
            InitializeComponent();

            // Hidden rather than collapsed, so the button keeps its layout space.
            CancelButton.Visibility = Visibility.Hidden;

            DataContext = new DistinctCountMeasureGroupViewModel(cubeObjectManaging, distinctCountMeasureGroupManaging);

            if (owner != null)
                Owner = owner;
        }
        
        private void DistinctCountMeasureGroupName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke in the name box triggers a refresh, so the buttons track the current
            // name.
            ViewModel.RefreshButtons();
        }

        private void AssociatedMeasureGroupTextBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.CheckDistinctCountMeasureGroupObjectState();
        }

        private void SourceColumnComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.CheckDistinctCountMeasureGroupObjectState();
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            // When Apply returns false, DialogResult stays unset and the window remains open for
            // corrections.
            if (ViewModel.Apply())
                DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting false closes the dialog and signals the caller that nothing was applied.
            DialogResult = false;
        }
    }
}
