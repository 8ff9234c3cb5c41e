/*
 * Control for defining a templated column. It creates its own TemplatedColumnViewModel and reports
 * the outcome through that view model's added event.
 */
using RenveRex.Common.ViewModel.DevelopmentWizard;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenveRex.Common.View.DevelopmentWizard
{
	/// <summary>
	/// Interaction logic for TemplatedColumn.xaml
	/// </summary>
	public partial class TemplatedColumn : UserControl
	{
		public TemplatedColumn()
		{
			this.InitializeComponent();
			DataContext = new TemplatedColumnViewModel();
		}

		public TemplatedColumnViewModel ViewModel
        {
            get { return DataContext as TemplatedColumnViewModel; }
        }

        /// <summary>
        /// The added event fires with true only when OKCommand returns true; a false result fires
        /// nothing.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.OKCommand()) ViewModel.FireAddedEvent(true);
        }

        /// <summary>
        /// Cancel always fires the event with false, without calling OKCommand.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.FireAddedEvent(false);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }
	}
}
