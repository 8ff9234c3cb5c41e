/*
 * Backs a WPF user control for one column entry: a title string, a checked flag, and a command
 * plus parameter for the checkbox, all kept as dependency properties whose CLR wrappers only
 * forward to GetValue and SetValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace RenveRex.Common.View.Controls
{
    public partial class TablesColumnsColumn : UserControl
    {

        public static DependencyProperty ColumnTitleProperty = DependencyProperty.Register("ColumnTitleText", typeof(string), typeof(UserControl));
        /// <summary>
        /// Registered on UserControl, so a second registration of the name IsChecked for that owner
        /// would throw; with no metadata the value defaults to false.
        /// </summary>
        public static DependencyProperty CheckBoxIsSelectedProperty = DependencyProperty.Register("IsChecked", typeof(Boolean), typeof(UserControl));
        /// <summary>
        /// Typed as Utility.DelegateCommand rather than ICommand, so only that command type can be
        /// assigned or bound here.
        /// </summary>
        public static readonly DependencyProperty CheckBoxCommandProperty = DependencyProperty.Register("CheckBoxCommand", typeof(Utility.DelegateCommand), typeof(TablesColumnsColumn));
        public static readonly DependencyProperty CheckBoxCommandParameterProperty = DependencyProperty.Register("CheckBoxCommandParameter", typeof(object), typeof(UserControl), new PropertyMetadata(null));


        public TablesColumnsColumn()
        {
            InitializeComponent();
        }

        public string ColumnTitleText
        {
            get { return (string)GetValue(ColumnTitleProperty); }
            set { SetValue(ColumnTitleProperty, value); }
        }

        public bool IsChecked
        {
            get { return (Boolean)GetValue(CheckBoxIsSelectedProperty); }
            set { SetValue(CheckBoxIsSelectedProperty, value); }
        }

        public Utility.DelegateCommand CheckBoxCommand
        {
            get { return (Utility.DelegateCommand)GetValue(CheckBoxCommandProperty); }
            set { SetValue(CheckBoxCommandProperty, value); }
        }

        public object CheckBoxCommandParameter
        {
            get { return GetValue(CheckBoxCommandParameterProperty); }
            set { SetValue(CheckBoxCommandParameterProperty, value); }
        }
    }
}
