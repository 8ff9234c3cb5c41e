/*
 * Code-behind that lets the companies view model reach the control's popup.
 */
using RenveRex.Common.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for CompaniesView.xaml
    /// </summary>
    public partial class CompaniesView : UserControl
    {
        public CompaniesView()
            : base()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Runs on Loaded, once popup1 exists, and assumes DataContext is already a
		/// CompaniesViewViewModel.
		/// </summary>
		private void CompaniesViewV_Loaded(object sender, RoutedEventArgs e)
		{
			(DataContext as CompaniesViewViewModel).Popup = popup1;
		}
	}
}
