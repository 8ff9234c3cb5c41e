using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Model.UI.TreeView;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace RenveRex.Common.View.DevelopmentWizard
{
    [Export(typeof(IDevelopmentWizardView))]
    public partial class ModulesView : UserControl, IDevelopmentWizardView
    {
        public ModulesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null whenever DataContext is not an IWizardViewModel.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            get { return this.DataContext as IWizardViewModel; }
        }

        /// <summary>
        /// On a double click, the TextBlock whose Tag holds a TreeListViewNode switches that node
        /// into edit mode. Single clicks and other Tag values do nothing.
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
        /// Marking the request handled stops the list box from scrolling to bring a focused element
        /// into view.
        /// </summary>
        private void tablesListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
