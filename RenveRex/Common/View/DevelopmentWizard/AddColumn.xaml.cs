/*
 * Code-behind for a control that creates its own AddColumnViewModel and reports the outcome
 * through that view model's added event. OK fires the event with true only when OKCommand returns
 * true, and Cancel fires it with false.
 */
using System.Windows;
using System.Windows.Controls;
using RenveRex.Common.ViewModel.DevelopmentWizard;

namespace RenveRex.Common.View.DevelopmentWizard
{
    /// <summary>
    /// Interaction logic for AddColumn.xaml
    /// </summary>
    public partial class AddColumn : UserControl
    {

        public AddColumn()
        {
            InitializeComponent();
            DataContext = new AddColumnViewModel();
        }

        public AddColumnViewModel ViewModel
        {
            get { return DataContext as AddColumnViewModel; }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if(ViewModel.OKCommand()) ViewModel.FireAddedEvent(true);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
           ViewModel.FireAddedEvent(false);
        }

    }


}
