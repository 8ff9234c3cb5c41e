/*
 * Switches between two sets of visible columns in the details grid, driven by the IsTableChanged
 * event of the TableColumnsViewViewModel held in DataContext. The constructor hides columns 1, 2,
 * 4 and 7. Loaded subscribes to the event. Each event either shows column 5 and hides those four
 * (true), or does the reverse (false).
 */
using RenveRex.Common.ViewModel;
using RenveRex.Interface;
using RenveRex.Model;
using RenveRex.Model.Entities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for TablesColumnsView.xaml
    /// </summary>
    public partial class TablesColumnsView : UserControl
    {
        public TablesColumnsView()
        {
            InitializeComponent();

            // Columns are addressed by position, so reordering columns in the XAML changes which
            // ones these indexes hide or show.
            this.DetailsDataGrid.Columns[1].Visibility = Visibility.Hidden;
            this.DetailsDataGrid.Columns[2].Visibility = Visibility.Hidden;
            this.DetailsDataGrid.Columns[4].Visibility = Visibility.Hidden;
            this.DetailsDataGrid.Columns[7].Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Runs on every Loaded with no matching unsubscribe, so each load adds one more
        /// subscription; repeats only reapply the same visibilities. A DataContext of another type
        /// makes the cast null and throws here.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as TableColumnsViewViewModel).IsTableChanged += TablesColumnsView_IsTableChanged;
        }

        private void TablesColumnsView_IsTableChanged(bool value)
        {
            if (value)
            {
                this.DetailsDataGrid.Columns[5].Visibility = Visibility.Visible;

                DetailsDataGrid.Columns[1].Visibility = Visibility.Hidden;
                DetailsDataGrid.Columns[2].Visibility = Visibility.Hidden;
                DetailsDataGrid.Columns[4].Visibility = Visibility.Hidden;
                DetailsDataGrid.Columns[7].Visibility = Visibility.Hidden;
            }
            else
            {
                DetailsDataGrid.Columns[5].Visibility = Visibility.Hidden;

                DetailsDataGrid.Columns[1].Visibility = Visibility.Visible;
                DetailsDataGrid.Columns[2].Visibility = Visibility.Visible;
                DetailsDataGrid.Columns[4].Visibility = Visibility.Visible;
                DetailsDataGrid.Columns[7].Visibility = Visibility.Visible;
            }
        }
    }
}
