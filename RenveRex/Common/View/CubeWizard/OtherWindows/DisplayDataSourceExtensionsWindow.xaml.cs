using RenveRex.Common.ViewModel.Wizard;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard.OtherWindows
{
    /// <summary>
    /// Extension modules of the data sources; a wizard reads the ticked ones when OK returns true.
    /// </summary>
    public partial class DisplayDataSourceExtensionsWindow : Window
    {
        public DisplayDataSourceExtensionsWindow(DisplayDataSourceExtensionsViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
