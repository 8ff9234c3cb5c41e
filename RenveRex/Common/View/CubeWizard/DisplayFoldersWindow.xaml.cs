/*
 * Window over a view model built from the cube object and target mode; both buttons call straight
 * into that view model and the window never sets a dialog result, so nothing waits for OK before
 * the cube changes.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Lists the display folders of a cube; removing and translating act on the cube at once.
    /// </summary>
    public partial class DisplayFoldersWindow : Window
    {
        public DisplayFoldersViewModel ViewModel => DataContext as DisplayFoldersViewModel;

        public DisplayFoldersWindow(ICubeObject cubeObject, InstanceTargetMode instanceTargetMode, Window owner = null)
        {
            InitializeComponent();
            DataContext = new DisplayFoldersViewModel(cubeObject, instanceTargetMode);
            if (owner != null)
                Owner = owner;
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.RemoveDisplayFolder();
        }

        private void TranslationsButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes this window along so the view model has it when it shows the translations.
            ViewModel.ShowDisplayFolderTranslations(this);
        }
    }
}
