/*
 * WPF user control code-behind whose constructor just loads the layout defined in the matching
 * XAML.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for SetupDeployView.xaml
    /// </summary>
    public partial class SetupDeployView : UserControl
    {
        public SetupDeployView()
        {
            // Loading happens once per instance, here in the constructor.
            InitializeComponent();
        }
    }
}
