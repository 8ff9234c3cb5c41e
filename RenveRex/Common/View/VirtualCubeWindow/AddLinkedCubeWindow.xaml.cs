/*
 * Modal dialog that builds its own AddLinkedCubeViewModel from the selected virtual cube and the
 * existing cube objects. The add button has the view model add the linked cube and then closes
 * with true; cancel closes with false.
 */
using RenveRex.Common.ViewModel.VirtualCubeWizard;
using RenveRex.Mef;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.VirtualCubeWindow
{
    /// <summary>
    /// Interaction logic for AddLinkedCubeWindow.xaml
    /// </summary>
    public partial class AddLinkedCubeWindow : Window
    {
        public AddLinkedCubeViewModel ViewModel => DataContext as AddLinkedCubeViewModel;

        public AddLinkedCubeWindow(object selectedVirtualCube, object existingCubeObjects, Window owner = null)
        {
            InitializeComponent();

            DataContext = new AddLinkedCubeViewModel(selectedVirtualCube, existingCubeObjects);

            // A null owner fails the type test, so Owner stays unset.
            if (owner is Window)
                Owner = owner;
        }

        private void AddLinkedCubeButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.AddLinkedCubeToVirtualCube();
            // Set only after the add succeeds; an exception above leaves the dialog open.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
