using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.Controls
{
    /// <summary>
    /// Busy indicator laid over a settings page; hidden until the page makes it visible.
    /// </summary>
    public class ProgressCircle : UserControl
    {
        public ProgressCircle()
        {
            Content = new ProgressBar { IsIndeterminate = true, Width = 120, Height = 12, VerticalAlignment = VerticalAlignment.Center };
            Visibility = Visibility.Collapsed;
        }
    }
}
