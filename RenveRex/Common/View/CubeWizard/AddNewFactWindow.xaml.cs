/*
 * Dialog for a new fact: it builds its view model from the parent cube object and target mode,
 * asks that view model to refresh its buttons on every edit of the name, and on Add only sets a
 * true result, adding nothing itself.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Names a new fact of the cube; the caller adds it when the dialog returns true.
    /// </summary>
    public partial class AddNewFactWindow : Window
    {
        public AddNewFactWindowViewModel ViewModel => DataContext as AddNewFactWindowViewModel;

        public AddNewFactWindow(InstanceTargetMode instanceTargetMode, object parentCubeObject, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddNewFactWindowViewModel(parentCubeObject, instanceTargetMode);
            if (owner != null)
                Owner = owner;
        }

        private void NameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The null check covers a text change raised while InitializeComponent runs, before
            // the constructor has assigned DataContext.
            ViewModel?.RefreshButtonProperties();
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
