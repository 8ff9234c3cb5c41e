/*
 * Code-behind for a cube wizard step exported through MEF as an ICubeWizardView, which exposes its
 * DataContext as the wizard view model and passes user actions on to it. A double-click on a
 * TextBlock whose Tag holds a TreeListViewNode puts that node into edit mode. Each of the five
 * button handlers casts the view model to ManageMeasureViewModel and calls one of its measure
 * operations.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI.TreeView;
using RenveRex.Model.UI;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for ManageMesaureView.xaml
    /// </summary>
    [Export(typeof(ICubeWizardView))]
    public partial class ManageMesaureView : UserControl, ICubeWizardView
    {
        public ManageMesaureView()
        {
            InitializeComponent();
        }

        #region ICubeWizardView Members

        public IWizardViewModel ViewModel
        {
            // The as cast yields null when the DataContext is of some other type.
            get { return this.DataContext as IWizardViewModel; }
        } 
        #endregion

        private void Block_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // ClickCount reaches 2 only on the second click of a double-click, so single clicks
            // leave the node unchanged.
            if (e.ClickCount == 2)
            {
                var node = sender as TextBlock;
                // The is check skips TextBlocks whose Tag is null or holds something other than a
                // tree node.
                if (node.Tag is TreeListViewNode)
                {
                    (node.Tag as TreeListViewNode).IsInEditMode = true;
                }
            }
        }

        /// <summary>
        /// Marking the request handled stops WPF from scrolling the list box to bring the
        /// requesting element into view.
        /// </summary>
        private void tablesListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Cancel the BringIntoView request.
            e.Handled = true;
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).AddExtendedMeasure();
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).DeleteExtendedMeasure();
        }

        private void Button_Click_2(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).DuplicateMeasure();
        }

        private void Button_Click_3(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).DeleteDuplicateMeasure();
        }

        private void Button_Click_4(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).ShowTranslations();
        }
    }
}
