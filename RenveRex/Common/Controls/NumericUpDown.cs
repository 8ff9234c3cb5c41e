/*
 * Holds an integer Value that binds two-way by default, shown in a text box beside + and - repeat
 * buttons; each click, repeated while a button is held, moves Value by one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace RenveRex.Common.Controls
{
    /// <summary>
    /// Whole-number box with buttons that add or take one.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public NumericUpDown()
        {
            TextBox box = new TextBox { MinWidth = 60 };
            // The binding converts text to int, so text that does not parse leaves Value
            // unchanged, and with the text box's default trigger a typed number only reaches Value
            // when the box loses focus.
            box.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = this, Mode = BindingMode.TwoWay });
            RepeatButton up = new RepeatButton { Content = "+", Width = 18 };
            RepeatButton down = new RepeatButton { Content = "-", Width = 18 };
            up.Click += (s, e) => Value++;
            down.Click += (s, e) => Value--;
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(box);
            panel.Children.Add(up);
            panel.Children.Add(down);
            Content = panel;
        }
    }
}
