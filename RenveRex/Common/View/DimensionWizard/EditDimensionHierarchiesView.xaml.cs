using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Last dimension wizard step: the dimension's hierarchies and their levels.
    /// </summary>
    [Export(typeof(IDimensionWizardView))]
    public partial class EditDimensionHierarchiesView : UserControl, IDimensionWizardView
    {
        public IWizardViewModel ViewModel => DataContext as IWizardViewModel;

        /// <summary>
        /// The step starts on the multidimensional view model; the wizard's SetStartup swaps it for
        /// the instance's mode.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DimensionWizard.EditDimensionHierarchiesViewModel>(); } }

        public EditDimensionHierarchiesView()
        {
            InitializeComponent();
        }
    }
}
