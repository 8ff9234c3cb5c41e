/*
 * A modal window that builds its own UpdateSelectionViewModel from the given update type, tells
 * that view model when the window has loaded, and closes with a true or false dialog result from
 * its OK and Cancel buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

namespace RenveRex.Common.View.CommonWizard
{
    /// <summary>
    /// Interaction logic for UpdateSelectionView.xaml
    /// </summary>
    public partial class UpdateSelectionView : Window
    {
        public UpdateSelectionViewModel ViewModel
        {
            get { return DataContext as UpdateSelectionViewModel; }
        }

        public UpdateSelectionView(Window owner, UpdateType updateType)
        {
            Owner = owner;
            // The owner and data context are set before InitializeComponent, so the XAML's
            // bindings find the view model as soon as they are created.
            this.DataContext = new UpdateSelectionViewModel(updateType);

            InitializeComponent();
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return this value; Cancel below does the same with false.
            DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.OnLoaded();
        }
    }
}
