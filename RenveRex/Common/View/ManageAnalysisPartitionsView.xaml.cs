/*
 * Builds only the control tree declared in its XAML; the constructor holds no further logic, so
 * behaviour comes from the markup and its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Common.ViewModel.Wizard;
using static RenveRex.Common.ViewModel.Wizard.ManageAnalysisPartitionsViewModel;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for ManageAnalysisPartitionsView.xaml
    /// </summary>
public partial class ManageAnalysisPartitionsView : UserControl
    {
        public ManageAnalysisPartitionsView()
        {

            InitializeComponent();

        }
    }
}
