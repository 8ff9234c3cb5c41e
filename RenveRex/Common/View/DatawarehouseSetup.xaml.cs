/*
 * Code-behind for a WPF user control whose content is defined entirely in its XAML markup.
 */
using RenveRex.Common.Controls;
using RenveRex.Common.ViewModel;
using RenveRex.Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for DatawarehouseSetup.xaml
    /// </summary>
    public partial class DatawarehouseSetup : UserControl
    {
        public DatawarehouseSetup()
        {
            // Builds the XAML content, so none of its elements exist before this call.
            InitializeComponent();
        }

    }
}
