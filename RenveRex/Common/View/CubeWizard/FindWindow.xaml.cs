/*
 * Code-behind for a dialog whose constructor takes either a list of source tables or a list of
 * source columns and binds a FindWindowViewModel built from that list as the DataContext. OK
 * closes the dialog with a true result only when the view model's OKCommand returns true, so a
 * false return keeps the window open; Cancel closes it with false.
 */
using System.Windows;
using System.Collections.Generic;
using RenveRex.Common.ViewModel.CubeWizard;
using System.Windows.Controls;
using RenveRex.Model.CustomizationModuleRepository;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for FindWindow.xaml
    /// </summary>
    public partial class FindWindow : Window
    {
        public FindWindow(List<SourceTable> tables)
        {
            InitializeComponent();
            this.DataContext = new FindWindowViewModel(tables);
        }
        public FindWindow(List<SourceColumn> columns)
        {
            InitializeComponent();
            this.DataContext = new FindWindowViewModel(columns);
        }
        public FindWindowViewModel ViewModel { get { return this.DataContext as FindWindowViewModel; } }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.OKCommand())
                this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
