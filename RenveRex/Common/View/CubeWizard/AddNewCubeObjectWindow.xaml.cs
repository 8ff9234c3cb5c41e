using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using System.Collections.Generic;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Adds a new cube to the database; the dialog stays open while the name is refused.
    /// </summary>
    public partial class AddNewCubeObjectWindow : Window
    {
        public AddNewCubeObjectViewModel ViewModel => DataContext as AddNewCubeObjectViewModel;

        public AddNewCubeObjectWindow(object database, InstanceTargetMode targetMode, List<int> availableLanguages, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddNewCubeObjectViewModel(database, availableLanguages);
            if (owner != null)
                Owner = owner;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.AddCubeObject())
                DialogResult = true;
        }
    }
}
