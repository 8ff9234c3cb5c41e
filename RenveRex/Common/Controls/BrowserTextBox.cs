/*
 * Combines a text box and a browse button into one control whose Text property binds two-way by
 * default. Each keystroke goes straight into Text, and a button click becomes the bubbling
 * ButtonClicked event, so a handler on this control or any ancestor can pick a path and write it
 * back into Text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RenveRex.Common.Controls
{
    /// <summary>
    /// Text box with a browse button; ButtonClicked lets the owner pick a path and set Text.
    /// </summary>
    public class BrowserTextBox : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(BrowserTextBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly RoutedEvent ButtonClickedEvent = EventManager.RegisterRoutedEvent("ButtonClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BrowserTextBox));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public event RoutedEventHandler ButtonClicked
        {
            add { AddHandler(ButtonClickedEvent, value); }
            remove { RemoveHandler(ButtonClickedEvent, value); }
        }

        public BrowserTextBox()
        {
            TextBox box = new TextBox();
            // PropertyChanged pushes each keystroke into Text, whereas a text box by default only
            // updates its source when it loses focus.
            box.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Button browse = new Button { Content = "...", Width = 24 };
            browse.Click += (s, e) => RaiseEvent(new RoutedEventArgs(ButtonClickedEvent, this));
            DockPanel panel = new DockPanel();
            // The button is docked right and added first, so the box, added last, fills the rest
            // of the row.
            DockPanel.SetDock(browse, Dock.Right);
            panel.Children.Add(browse);
            panel.Children.Add(box);
            Content = panel;
        }
    }
}
