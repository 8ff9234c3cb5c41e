using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Common.View.Controls
{
    /// <summary>
    /// Error message panel: the code as title, the message, and the detail, reason and resolution
    /// of a logged error.
    /// </summary>
    public class ErrorPanel : MessagePanel
    {
        private readonly TextBlock detailMessage;
        private readonly TextBlock reason;
        private readonly TextBlock resolution;

        public ErrorPanel() : base(Brushes.Red)
        {
            detailMessage = AddLine();
            reason = AddLine();
            resolution = AddLine();
        }

        public string ErrorCode { get { return Title; } set { Title = value; } }

        public string DetailMessage { get { return detailMessage.Text; } set { detailMessage.Text = value; } }

        public string Reason { get { return reason.Text; } set { reason.Text = value; } }

        public string Resolution { get { return resolution.Text; } set { resolution.Text = value; } }

        /// <summary>
        /// Fills the panel from a logged error; reason and resolution come with an error detail.
        /// </summary>
        public void SetErrorInfo(LogErrorMessage message)
        {
            Dispatcher.Invoke(() =>
            {
                ErrorCode = message.Code;
                Description = message.MainMessage;
                DetailMessage = message.DetailMessage != null ? message.DetailMessage.DetailExceptionMessage : null;
                DetailErrorMessage detail = message.DetailMessage as DetailErrorMessage;
                Reason = detail != null ? detail.Reason : null;
                Resolution = detail != null ? detail.Resolution : null;
            });
        }

        public void Show()
        {
            Dispatcher.Invoke(() => Visibility = Visibility.Visible);
        }
    }
}
