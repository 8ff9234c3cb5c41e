using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Picks the languages whose wizard translations are written to an XML file.
    /// </summary>
    public partial class ExportWizardTranslationsWindow : Window
    {
        public ExportWizardTranslationsWindow(CustomizationDatabaseCore database, Window owner = null)
        {
            InitializeComponent();
            DataContext = new ExportWizardTranslationsViewModel(database);
            if (owner != null)
                Owner = owner;
        }
    }
}
