/*
 * WPF user control that, on loading, passes its popup1 element to its ProcessFlowViewModel data
 * context.
 */
using RenveRex.Common.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{

    /// <summary>
    /// Interaction logic for ProcessFlowView.xaml
    /// </summary>
    public partial class ProcessFlowView : UserControl
    {
        public ProcessFlowView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A DataContext of any other type makes the as-cast null, so the assignment throws.
        /// </summary>
        private void processFlowView_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as ProcessFlowViewModel).Popup = popup1;
        }
    }
}
