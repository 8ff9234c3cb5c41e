/*
 * Backs a WPF user control with a title and a description string, in the same pattern as
 * LicenseInformer but registered under the names MyTitleTextM and MyDescriptionTextM. Registering
 * the same name twice for the same owner type throws, and both controls register on UserControl,
 * so the M suffix keeps these names from clashing with the single-line informer's.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace RenveRex.Common.View.Controls
{
    public partial class MultiLineLicenseInformer : UserControl
    {

        public static DependencyProperty TitleTextPropertyM = DependencyProperty.Register("MyTitleTextM", typeof(string), typeof(UserControl));
        public static DependencyProperty DescriptionTextPropertyM = DependencyProperty.Register("MyDescriptionTextM", typeof(string), typeof(UserControl));

        public MultiLineLicenseInformer()
        {
            InitializeComponent();
        }

        public string MyTitleTextM
        {
            get { return (string)GetValue(TitleTextPropertyM); }
            set { SetValue(TitleTextPropertyM, value); }
        }

        public string MyDescriptionTextM
        {
            get { return (string)GetValue(DescriptionTextPropertyM); }
            set { SetValue(DescriptionTextPropertyM, value); }
        }


    }
}
