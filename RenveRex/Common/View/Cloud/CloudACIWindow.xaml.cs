/*
 * Code-behind for a window whose DataContext holds a CloudACIWindowViewModel; it loads the XAML
 * and exposes that data context through a typed property.
 */
using RenveRex.Common.ViewModel.ModalViewModel;
using RenveRex.Model.UI;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.Cloud
{
    /// <summary>
    /// Interaction logic for CloudACIWindow.xaml
    /// </summary>
    public partial class CloudACIWindow : Window
    {
        public CloudACIWindow()
        {
            InitializeComponent();
        }

        #region ViewModel
        public CloudACIWindowViewModel ViewModel
        {
            // Returns null when DataContext is unset or holds another type, because the cast uses
            // as.
            get { return (DataContext as CloudACIWindowViewModel); }
            set { DataContext = value; }
        }
        #endregion
    }
}
