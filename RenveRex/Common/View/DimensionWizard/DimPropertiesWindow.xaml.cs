/*
 * Dialog over a view model built from a single-table dimension; a primary-key column click is
 * reported to the view model, and OK applies the properties before closing with true.
 */
using RenveRex.Common.ViewModel.DimensionWizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;

namespace RenveRex.Common.View.DimensionWizard
{
    public partial class DimPropertiesWindow : Window
    {
        public DimPropertiesWindowViewModel ViewModel { get { return DataContext as DimPropertiesWindowViewModel; } }

        public DimPropertiesWindow(DwhDimensionSingleTableCore dwhDim, Window owner = null)
        {
            InitializeComponent();
            DataContext = new DimPropertiesWindowViewModel(dwhDim);
            if (owner != null)
                Owner = owner;
        }

        private void PrimaryKeyColumn_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnPrimaryKeyColumnUpdated();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Applies before setting DialogResult, which closes the window at once.
            ViewModel.ApplyDimProperties();
            DialogResult = true;
        }
    }
}
