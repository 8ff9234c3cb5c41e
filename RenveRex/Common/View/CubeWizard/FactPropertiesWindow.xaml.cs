using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Load options of a fact; they are written back to the fact only on OK.
    /// </summary>
    public partial class FactPropertiesWindow : Window
    {
        public FactPropertiesWindowViewModel ViewModel => DataContext as FactPropertiesWindowViewModel;

        public FactPropertiesWindow(IMeasureGroupObject measureGroupObject, Window owner = null)
        {
            InitializeComponent();
            DataContext = new FactPropertiesWindowViewModel(measureGroupObject);
            if (owner != null)
                Owner = owner;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ApplyFactProperties();
            DialogResult = true;
        }
    }
}
