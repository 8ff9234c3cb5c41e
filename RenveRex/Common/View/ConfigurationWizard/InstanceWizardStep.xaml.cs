using System.Windows.Controls;
using RenveRex.Common.ViewModel;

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

        /// <summary>
        /// The database name typed here also names the snapshot, system and analysis databases.
        /// </summary>
        private void DatabaseNameBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            (DataContext as InstanceWindowViewModel)?.SqlDatabaseChangeTextCommand.Execute(e);
        }
    }
}
