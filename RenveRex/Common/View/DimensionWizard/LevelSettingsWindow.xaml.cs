/*
 * Dialog for one hierarchy level's settings; OK applies them through the view model and then
 * closes with true.
 */
using RenveRex.Common.ViewModel.DimensionWizard;
using RenveRex.Model.CustomizationModuleRepository;
using System.Windows;

namespace RenveRex.Common.View.DimensionWizard
{
    public partial class LevelSettingsWindow : Window
    {
        public LevelSettingsWindowViewModel ViewModel { get { return DataContext as LevelSettingsWindowViewModel; } }

        public LevelSettingsWindow(DimensionHierarchyLevelObject level, Window owner = null)
        {
            InitializeComponent();
            DataContext = new LevelSettingsWindowViewModel(level);
            if (owner != null)
                Owner = owner;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Must run before DialogResult is set, as setting it closes the window.
            ViewModel.OnApplySettings();
            DialogResult = true;
        }
    }
}
