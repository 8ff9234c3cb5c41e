/*
 * Hosts the markup-defined global dimension configuration user control and builds its content from
 * that markup when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RenveRex.Common.View {
    /// <summary>
    /// Interaction logic for GlobalDimensionConfigurationView.xaml
    /// </summary>
    public partial class GlobalDimensionConfigurationView : System.Windows.Controls.UserControl {
        
        public GlobalDimensionConfigurationView() {
            this.InitializeComponent();
        }
    }
}
