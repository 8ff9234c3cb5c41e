using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Names a new other field of a fact; the field is added when the dialog is confirmed.
    /// </summary>
    public partial class AddOtherDwhColumnWindow : Window
    {
        public AddOtherDwhColumnViewModel ViewModel => DataContext as AddOtherDwhColumnViewModel;

        public AddOtherDwhColumnWindow(FactObjectCore factObject, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddOtherDwhColumnViewModel(factObject);
            if (owner != null)
                Owner = owner;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.AddOtherDwhColumn();
            DialogResult = true;
        }
    }
}
