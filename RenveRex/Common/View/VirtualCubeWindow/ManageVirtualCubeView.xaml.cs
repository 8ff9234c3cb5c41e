/*
 * Wizard step view exported through MEF as IVirtualCubeWizardView, whose handlers forward text and
 * button events directly to the view model. ViewModel exposes DataContext through the general
 * IWizardViewModel interface, but the handlers cast to ManageVirtualCubeViewModel. A DataContext
 * of any other type therefore makes each handler throw a NullReferenceException.
 */
using RenveRex.Common.ViewModel.VirtualCubeWizard;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.VirtualCubeWindow
{
    /// <summary>
    /// Interaction logic for ManageVirtualCubeView.xaml
    /// </summary>
    [Export(typeof(IVirtualCubeWizardView))]
    public partial class ManageVirtualCubeView : UserControl, IVirtualCubeWizardView
    {
        public IWizardViewModel ViewModel => DataContext as IWizardViewModel;

        public ManageVirtualCubeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// TextChanged fires on every edit, so the selected cube is refreshed as each character of
        /// the name is typed.
        /// </summary>
        private void VirtualCubeNameBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            (DataContext as ManageVirtualCubeViewModel).RefreshSelectedVirtualCube();
        }

        private void Button_NewVirtualCube_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageVirtualCubeViewModel).NewVirtualCube();
        }

        private void Button_AddLinkedCube_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageVirtualCubeViewModel).AddLinkedCube();
        }

        private void Button_DeleteLinkedCube_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageVirtualCubeViewModel).DeleteLinkedCube();
        }
    }
}
