/*
 * Dialog for a custom attribute that picks the view model constructor by the kind of dimension it
 * is given, and on Add only closes with true without adding anything itself.
 */
using RenveRex.Common.ViewModel.DimensionWizard;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    public partial class AddCustomAttributeWindow : Window
    {
        /// <summary>
        /// The caller adds the attribute to the dimension through this after a true result.
        /// </summary>
        public AddCustomAttributeViewModel ViewModel { get { return DataContext as AddCustomAttributeViewModel; } }

        public AddCustomAttributeWindow(IDimensionObject dimensionObject, Window owner = null)
        {
            InitializeComponent();
            // A tabular dimension gets the tabular constructor; any other is cast with as, so a
            // dimension of neither type reaches the other constructor as null.
            DataContext = dimensionObject is TabularDimensionObject tabularDimension
                ? new AddCustomAttributeViewModel(tabularDimension)
                : new AddCustomAttributeViewModel(dimensionObject as DimensionObject);
            if (owner != null)
                Owner = owner;
        }

        private void AttributeNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null-conditional because a text change can be raised while the markup loads, before
            // DataContext is set.
            ViewModel?.CustomAttributeNameChanged();
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
