/*
 * Wizard step exported through MEF as an IDevelopmentWizardView. Composition sets its DataContext
 * to a ModulesViewModel taken from the locator, and ViewModel hands that to the wizard. The
 * code-behind adds only two UI behaviours: double-clicking a tree node's text puts that node into
 * edit mode, and the list ignores bring-into-view requests.
 */
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Model.UI.TreeView;
using RenveRex.Common.Controls.TreeListView.Tree;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace RenveRex.Common.View.DevelopmentWizard
{
    [Export(typeof(IDevelopmentWizardView))]
    public partial class ModulesView : UserControl, IDevelopmentWizardView
    {
        /// <summary>
        /// MEF hands in the view model locator when it composes the step, which gives the step its view model.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DevelopmentWizard.ModulesViewModel>(); } }

        public ModulesView()
        {
            InitializeComponent();
        }

        public IWizardViewModel ViewModel
        {
            get { return this.DataContext as IWizardViewModel; }
        }

        /// <summary>
        /// Only a double click counts, and only when the TextBlock's Tag holds a TreeListViewNode;
        /// other clicks leave the event unhandled.
        /// </summary>
        private void Block_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if ((sender as TextBlock).Tag is TreeListViewNode)
                {
                    ((sender as TextBlock).Tag as TreeListViewNode).IsInEditMode = true;
                }
            }
        }

        /// <summary>
        /// Marking the request handled stops the list from scrolling itself to whichever item asked
        /// to be shown.
        /// </summary>
        private void tablesListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
