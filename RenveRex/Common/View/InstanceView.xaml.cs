/*
 * Code-behind for the Instance user control; its only behaviour is the constructor loading the
 * layout defined in its XAML.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Model.Entities;
using RenveRex.Model.Interface;
using RenveRex.Utility;
using RenveRex.Utility.Helpers;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for Instance.xaml
    /// </summary>
    public partial class Instance : UserControl
    {
        public Instance()
        {
            InitializeComponent();
        }
    }
}
