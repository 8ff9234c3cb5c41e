using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Interaction logic for SelectDimensionFieldsView.xaml
    /// </summary>
    [Export(typeof(IDimensionWizardView))]
    public partial class SelectDimensionFieldsView : UserControl, IDimensionWizardView
    {
        /// <summary>
        /// View model of this wizard step.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            // Null when the DataContext is unset or not an IWizardViewModel. The class is exported
            // through MEF as an IDimensionWizardView step.
            get => this.DataContext as IWizardViewModel;
        }

        /// <summary>

        /// The step starts on the view model both instance modes share.

        /// </summary>

        [Import(typeof(RenveRex.Model.IViewModelLocator))]

        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DimensionWizard.Core.SelectDimensionFieldsViewModelCore>(); } }


        public SelectDimensionFieldsView()
        {
            InitializeComponent();
        }
    }
}
