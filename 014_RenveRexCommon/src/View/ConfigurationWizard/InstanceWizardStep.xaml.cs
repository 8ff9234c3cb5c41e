using System.Windows.Controls;

namespace RenveRex.Common.View.ConfigurationWizard
{
    /// <summary>
    /// Instance settings the instance window edits; its DataContext is the InstanceWindowViewModel.
    /// </summary>
    public partial class InstanceWizardStep : UserControl
    {
        public InstanceWizardStep()
        {
            InitializeComponent();
        }
    }
}
