using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.DevelopmentWizard
{
    [Export(typeof(IDevelopmentWizardView))]
    public partial class TablesColumnsStep : UserControl, IDevelopmentWizardView
    {
        /// <summary>
        /// MEF hands in the view model locator when it composes the step, which gives the step its view model.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DevelopmentWizard.TablesColumnsStepViewModel>(); } }

        public TablesColumnsStep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null unless DataContext implements IDevelopmentWizardViewModel, even when it
        /// implements IWizardViewModel.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            get { return this.DataContext as IDevelopmentWizardViewModel; }
        }

        /// <summary>
        /// Handling the request keeps the list box from scrolling when a child takes focus.
        /// </summary>
        private void tablesListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
