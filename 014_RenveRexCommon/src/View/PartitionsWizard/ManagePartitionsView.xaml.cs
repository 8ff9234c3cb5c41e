using RenveRex.Common.ViewModel.PartitionsWizard;
using RenveRex.Model.General;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using CC = RenveRex.Common.Constants;

namespace RenveRex.Common.View.PartitionsWizard
{
    [Export(typeof(IPartitionsWizardView))]
    public partial class ManagePartitionsView : UserControl, IPartitionsWizardView
    {
        public ManagePartitionsView() => InitializeComponent();
        
        /// <summary>
        /// Null unless DataContext is a ManagePartitionsViewModel; exposed to the wizard through
        /// the view interface.
        /// </summary>
        public IWizardViewModel ViewModel => this.DataContext as ManagePartitionsViewModel;
    }
}
