/*
 * Lays out a bordered box, and the border colour is the only difference between the subclasses
 * here. The content is one stack: the close button, the title and the description, then any lines
 * a subclass appends through AddLine, in the order it calls it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RenveRex.Common.View.Controls
{
    /// <summary>
    /// Message box shown inside a window: a title, a description and a close button that runs
    /// CloseCommand. ErrorPanel, WarningPanel, InfoPanel and SuccessPanel differ in colour.
    /// </summary>
    public class MessagePanel : UserControl
    {
        /// <summary>
        /// Protected so that subclasses can reach the stack that AddLine fills.
        /// </summary>
        protected readonly StackPanel body = new StackPanel { Margin = new Thickness(8) };
        private readonly TextBlock title = new TextBlock { FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };
        private readonly TextBlock description = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private readonly Button closeButton = new Button { Content = "Close", HorizontalAlignment = HorizontalAlignment.Right, Padding = new Thickness(8, 1, 8, 1) };

        public MessagePanel(Brush color)
        {
            body.Children.Add(closeButton);
            body.Children.Add(title);
            body.Children.Add(description);
            Content = new Border { BorderBrush = color, BorderThickness = new Thickness(2), Child = body };
        }

        public string Title { get { return title.Text; } set { title.Text = value; } }

        public string Description { get { return description.Text; } set { description.Text = value; } }

        /// <summary>
        /// This passes straight through to the close button, and the panel adds no click handling
        /// of its own, so only the command decides what closing does.
        /// </summary>
        public ICommand CloseCommand { get { return closeButton.Command; } set { closeButton.Command = value; } }

        protected TextBlock AddLine()
        {
            // A top margin of 4 separates each added line from the text above it.
            TextBlock line = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 4, 0, 0) };
            body.Children.Add(line);
            return line;
        }
    }

    public class WarningPanel : MessagePanel
    {
        public WarningPanel() : base(Brushes.Orange) { }
    }

    public class InfoPanel : MessagePanel
    {
        public InfoPanel() : base(Brushes.SteelBlue) { }
    }

    public class SuccessPanel : MessagePanel
    {
        public SuccessPanel() : base(Brushes.Green) { }
    }
}
