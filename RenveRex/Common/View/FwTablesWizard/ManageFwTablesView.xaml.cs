using RenveRex.Common.ViewModel.FwTablesWizard;
using RenveRex.Model.Interface.Wizard;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using RenveRex.Data.Common;
using System.Data.SqlClient;
using RenveRex.Tasking;
using RenveRex.Model.UI;

namespace RenveRex.Common.View.FwTablesWizard
{
    /// <summary>
    /// Interaction logic for ManageFwTablesView.xaml
    /// </summary>
    [Export(typeof(IFwTablesWizardView))]
    public partial class ManageFwTablesView : UserControl, IFwTablesWizardView
    {
        /// <summary>
        /// MEF needs this parameterless constructor to create the exported IFwTablesWizardView.
        /// </summary>
        public ManageFwTablesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null unless the DataContext implements IWizardViewModel.
        /// </summary>
        public IWizardViewModel ViewModel => this.DataContext as IWizardViewModel;

        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model, whose Parent the wizard's SetStartup sets.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<ManageFwTablesViewModel>(); } }
    }
}
