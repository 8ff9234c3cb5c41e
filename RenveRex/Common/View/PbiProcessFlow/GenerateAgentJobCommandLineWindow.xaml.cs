/*
 * Window whose view model produces an agent job command line, either from scratch or from the
 * given PbiDatamartProcessFlow. The code-behind only chooses the view model and sets the owner,
 * and it wires no event handlers.
 */
using RenveRex.Common.ViewModel.PbiProcessFlow;
using RenveRex.Model.General.PBI;
using System.Windows;

namespace RenveRex.Common.View.PbiProcessFlow
{
    /// <summary>
    /// Interaction logic for GenerateAgentJobCommandLineWindow.xaml
    /// </summary>
    public partial class GenerateAgentJobCommandLineWindow : Window
    {
        /// <summary>
        /// Null if DataContext is not this view model type.
        /// </summary>
        public GenerateAgentJobCommandLineViewModel ViewModel => DataContext as GenerateAgentJobCommandLineViewModel;

        public GenerateAgentJobCommandLineWindow(Window owner)
        {
            InitializeComponent();
            this.Owner = owner;
            DataContext = new GenerateAgentJobCommandLineViewModel();
        }

        public GenerateAgentJobCommandLineWindow(PbiDatamartProcessFlow pbiDatamartProcessFlow, Window owner)
        {
            InitializeComponent();
            // An owned window stays above its owner and is minimized and closed along with it.
            Owner = owner;
            DataContext = new GenerateAgentJobCommandLineViewModel(pbiDatamartProcessFlow);
        }
    }
}
