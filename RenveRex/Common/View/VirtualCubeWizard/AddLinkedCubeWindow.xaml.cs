/*
 * Modal dialog that builds its own view model from the selected virtual cube and the existing cube
 * objects. On confirm it asks that view model to add the linked cube, then closes with a true
 * result.
 */
using RenveRex.Common.ViewModel.VirtualCubeWizard;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.VirtualCubeWizard
{
    /// <summary>
    /// Interaction logic for AddLinkedCubeWindow.xaml
    /// </summary>
    public partial class AddLinkedCubeWindow : Window
    {

        public AddLinkedCubeViewModel ViewModel => this.DataContext as AddLinkedCubeViewModel;
        public AddLinkedCubeWindow(object selectedVirtualCube, object existingCubeObjects, Window owner = null)
        {
            InitializeComponent();
            this.DataContext = new AddLinkedCubeViewModel(selectedVirtualCube, existingCubeObjects);

            // Owner is set only when one is passed, so the dialog can also be created without a
            // parent window.
            if (owner != null) this.Owner = owner;
        }

        private void AddLinkedCubeButton_Click(object sender, RoutedEventArgs e)
        {
            // If this call throws, the next line is skipped and the dialog stays open.
            this.ViewModel.AddLinkedCubeToVirtualCube();
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
