using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Fourth dimension wizard step: the dimension's attributes.
    /// </summary>
    [Export(typeof(IDimensionWizardView))]
    public partial class EditDimensionAttributesView : UserControl, IDimensionWizardView
    {
        public IWizardViewModel ViewModel => DataContext as IWizardViewModel;

        /// <summary>
        /// The step starts on the multidimensional view model; the wizard's SetStartup swaps it for
        /// the instance's mode.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DimensionWizard.EditDimensionAttributesViewModel>(); } }

        public EditDimensionAttributesView()
        {
            InitializeComponent();
        }
    }
}
