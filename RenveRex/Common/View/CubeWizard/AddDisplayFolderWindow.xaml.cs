using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Adds a display folder to a cube or measure group; the dialog stays open while the name is
    /// refused.
    /// </summary>
    public partial class AddDisplayFolderWindow : Window
    {
        public AddDisplayFolderViewModel ViewModel => DataContext as AddDisplayFolderViewModel;

        public AddDisplayFolderWindow(IWizDisplayFoldersParentObject parent, InstanceTargetMode targetMode, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddDisplayFolderViewModel(parent);
            if (owner != null)
                Owner = owner;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.AddDisplayFolder())
                DialogResult = true;
        }
    }
}
