/*
 * Virtual cube wizard step, exported through MEF as IVirtualCubeWizardView. Its data context is
 * set when composition assigns the imported view model locator. The event handlers forward text
 * changes and button clicks to methods on the ManageVirtualCubeViewModel held in DataContext. The
 * view passes no data of its own with these calls.
 */
using RenveRex.Model.Interface.Wizard;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Common.ViewModel.VirtualCubeWizard;
using RenveRex.Tasking;
using RenveRex.Model.UI;

namespace RenveRex.Common.View.VirtualCubeWizard
{
    /// <summary>
    /// Interaction logic for ManageVirtualCubeView.xaml
    /// </summary>
    [Export(typeof(IVirtualCubeWizardView))]
    public partial class ManageVirtualCubeView : UserControl, IVirtualCubeWizardView
    {

        /// <summary>
        /// Returns null when DataContext is not an IWizardViewModel.
        /// </summary>
        public IWizardViewModel ViewModel => this.DataContext as IWizardViewModel;
        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model, which the wizard's SetStartup reads.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.VirtualCubeWizard.ManageVirtualCubeViewModel>(); } }

        public ManageVirtualCubeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every text change, not just a committed edit, makes the view model refresh its selected
        /// virtual cube.
        /// </summary>
        private void VirtualCubeNameBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            (this.DataContext as ManageVirtualCubeViewModel).RefreshSelectedVirtualCube();
        }

        private void Button_NewVirtualCube_Click(object sender, RoutedEventArgs e)
        {

            (this.DataContext as ManageVirtualCubeViewModel).NewVirtualCube();
        }

        /// <summary>
        /// These calls take no arguments, so whatever linked cube they add or delete comes from the
        /// view model's own state.
        /// </summary>
        private void Button_AddLinkedCube_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ManageVirtualCubeViewModel).AddLinkedCube();
        }


        private void Button_DeleteLinkedCube_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ManageVirtualCubeViewModel).DeleteLinkedCube();
        }
    }
}
