/*
 * Hosts the markup-defined columns user control and builds its content from that markup when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RenveRex.Common.View {
    /// <summary>
    /// Interaction logic for CRMTablesColumnsView.xaml
    /// </summary>
    public partial class CRMTablesColumnsView : System.Windows.Controls.UserControl {
        
        public CRMTablesColumnsView() {
            this.InitializeComponent();
        }
    }
}
