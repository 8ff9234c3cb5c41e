/*
 * Shows a modal dialog that adds a language to a translation object through a view model built
 * around that object. Add performs the change and only then closes with true, while Cancel closes
 * with false and leaves the object untouched by this window.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for NewLanguageWindow.xaml
    /// </summary>
    public partial class NewLanguageWindow : Window
    {
        public NewLanguageViewModel ViewModel
        {
            get { return DataContext as NewLanguageViewModel; }
        }

        public NewLanguageWindow(IWizTranslationObject modelComponentObject, Window owner = null)
        {
            InitializeComponent();

            DataContext = new NewLanguageViewModel(modelComponentObject);

            if (owner != null)
                Owner = owner;
        }

        private void AddLanguageButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs before closing, so the caller sees the language already added when ShowDialog
            // returns true.
            ViewModel.AddNewLanguage();

            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
