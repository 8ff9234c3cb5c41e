using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace RenveRex.Common.View.DevelopmentWizard
{
    [Export(typeof(IDevelopmentWizardView))]
    public partial class RelationsStep : UserControl, IDevelopmentWizardView
    {
        /// <summary>
        /// MEF hands in the view model locator when it composes the step, which gives the step its view model.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DevelopmentWizard.RelationsStepViewModel>(); } }

        public RelationsStep()
            : base()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Null until the wizard supplies a DataContext implementing IWizardViewModel; the MEF
        /// export makes this a wizard step.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            get { return this.DataContext as IWizardViewModel; }
        }
    }
}
