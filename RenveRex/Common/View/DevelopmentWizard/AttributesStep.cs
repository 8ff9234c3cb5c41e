using System.ComponentModel.Composition;
using System.Windows.Controls;
using RenveRex.Common.Controls.TreeListView.Tree;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;

namespace RenveRex.Common.View.DevelopmentWizard
{
    /// <summary>
    /// Interaction logic for AttributesStep.xaml
    /// </summary>
    [Export(typeof(IDevelopmentWizardView))]
    public partial class AttributesStep : UserControl, IDevelopmentWizardView
    {
        /// <summary>
        /// MEF hands in the view model locator when it composes the step, which gives the step its view model.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DevelopmentWizard.AttributesStepViewModel>(); } }

        public AttributesStep()
        {
            InitializeComponent();
        }

        #region IDevelopmentWizardView Members

        /// <summary>
        /// Exposed as IWizardViewModel but cast from DataContext as IDevelopmentWizardViewModel;
        /// null when the DataContext is of another type.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            get { return this.DataContext as IDevelopmentWizardViewModel; }
        }

        #endregion
    }
}
