/*
 * Shows a progress window whose message, percent text and bar can be updated from any thread. Each
 * public method passes its work to the window's Dispatcher with Invoke at DataBind priority, so
 * the caller waits until the UI thread has run it. An owner set through SetOwner gets focus back
 * when the window is shown, closed or closing.
 */
using System.Windows;
using System.ComponentModel;

namespace RenveRex.Common
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : Window
    {
        public ProgressView()
        {
            InitializeComponent();
            // The bar runs from 0 to 100, and SetMyPercent also uses this Maximum as the top of
            // the values it accepts.
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
        }

        public System.Windows.Controls.ProgressBar ProgressBar { get => progressBar; set => progressBar = value; }

        /// <summary>
        /// A value of -1, the default, changes only the message; any other value also moves the bar
        /// and rewrites the percent text.
        /// </summary>
        public void SetMessage(string msg, int value=-1)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Action)(() => SetMyMessage(msg,value)));
        }

        public void SetPercent(int value)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Action)(() => SetMyPercent(value)));
        }

        private void SetMyPercent(int value)
        {
            // Values outside 0..Maximum are dropped, so 150 leaves the old text in place; only the
            // percent text changes here, the bar stays where it was.
            if (value < 0 || value > (int)progressBar.Maximum)
            {
                return;
            }
            txtDialogPercent.Text = value.ToString() + " %";
        }

        private void SetMyMessage(string msg, int value)
        {
            txtDialogMessage.Text = msg;
            if (value != -1)
            {
                progressBar.Value = value;
                txtDialogPercent.Text = value.ToString() + " %";
            }
        }

        public void SetOwner(Window window)
        {
            // A null window is ignored, so an owner that is already set is kept.
            if (window!=null)
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Action)(() => SetMyOwner(window)));
        }

        private void SetMyOwner(Window window)
        {
            this.Owner = window;
        }

        public void ShowWindow()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Action)(() => ShowMe()) );
        }

        public void CloseWindow()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Action)(() => CloseMe()));
        }

        public void ShowMe()
        {
            this.Show();
            if (this.Owner != null)
            {
                this.Owner.Focus();
            }
        }

        private void CloseMe()
        {
            if (this.Owner != null)
            {
                this.Owner.Focus();
            }
            // Clears the message; passing -1 leaves the bar and the percent text at their last
            // values.
            this.SetMessage("", -1);
            this.Owner = null;
            this.Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.Owner != null)
            {
                this.Owner.Focus();
            }
        }
    }
}
