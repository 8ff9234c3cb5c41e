using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for AXConnectorConnection.xaml
    /// </summary>
    public partial class AXConnectorConnection : UserControl
    {
        /// <summary>
        /// Builds only the XAML tree; the businessConnector content host starts empty.
        /// </summary>
        public AXConnectorConnection()
        {
            InitializeComponent();
        }
    }
}
