/*
 * Backs a WPF user control that shows a title and a description, each held in a string dependency
 * property registered under the names MyTitleText and MyDescriptionText with UserControl as owner
 * type. The CLR wrappers only forward to GetValue and SetValue, and bindings set the values
 * without passing through them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace RenveRex.Common.View.Controls
{
    public partial class LicenseInformer : UserControl
    {

        public static DependencyProperty TitleTextProperty = DependencyProperty.Register("MyTitleText", typeof(string), typeof(UserControl));
        public static DependencyProperty DescriptionTextProperty = DependencyProperty.Register("MyDescriptionText", typeof(string), typeof(UserControl));

        public LicenseInformer()
        {
            InitializeComponent();
        }

        public string MyTitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        public string MyDescriptionText
        {
            get { return (string)GetValue(DescriptionTextProperty); }
            set { SetValue(DescriptionTextProperty, value); }
        }


    }
}
