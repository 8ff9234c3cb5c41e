/*
 * Switches the height of the third row of maingrid between filling the remaining space and fitting
 * its content, following whether the Expander that raised the event is open or collapsed.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for DeployView.xaml
    /// </summary>
    public partial class DeployView : UserControl
    {
        public DeployView()
        {
            InitializeComponent();
        }
        private void CubesDimsGrid_Expanded(object sender, RoutedEventArgs e)
        {

            if ((sender as Expander).IsExpanded)
            {
                // Si se expande, 
                maingrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
            }
            else if (!(sender as Expander).IsExpanded)
            {
                // Auto shrinks the row to its content, so the space the star row took is given
                // back to the other rows.
                maingrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
            }
        }
    }
}
