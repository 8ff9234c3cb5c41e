/*
 * Dialog for a calculation group of a database, opened either empty to create one or on a given
 * group; it refreshes the view model's buttons as the name changes and closes with true on Save.
 */
using RenveRex.Common.ViewModel.DimensionWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    public partial class AddNewDimensionCalculationGroupWindow : Window
    {
        /// <summary>
        /// The caller reads the group and its TMSL command from here after a true result.
        /// </summary>
        public AddNewDimensionCalculationGroupViewModel ViewModel { get { return DataContext as AddNewDimensionCalculationGroupViewModel; } }

        /// <summary>
        /// Creating form: forwards a null group to the full constructor.
        /// </summary>
        public AddNewDimensionCalculationGroupWindow(InstanceTargetMode targetMode, object parentDatabase, List<int> availableLanguages, Window owner = null)
            : this(targetMode, parentDatabase, availableLanguages, null, owner)
        {
        }

        public AddNewDimensionCalculationGroupWindow(InstanceTargetMode targetMode, object parentDatabase, List<int> availableLanguages, TabularDimCalcGroupObject calcGroup, Window owner = null)
        {
            InitializeComponent();
            // The view model receives the database, the languages and the group, which is null
            // when the shorter constructor was used.
            DataContext = new AddNewDimensionCalculationGroupViewModel(parentDatabase, availableLanguages, calcGroup);
            if (owner != null)
                Owner = owner;
        }

        private void CalcGroupNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null check covers text changes raised before the constructor sets DataContext.
            ViewModel?.RefreshButtonProperties();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
