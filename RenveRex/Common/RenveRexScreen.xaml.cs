/*
 * Runs a window that binds to its own properties by making itself the DataContext, and it raises
 * PropertyChanged when Year is assigned. Showing and hiding go through the Dispatcher, so they can
 * be called from any thread. Closing only hides the window, so it can be shown again later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace RenveRex.Common
{
    /// <summary>
    /// Interaction logic for RenveRexScreen.xaml
    /// </summary>
    public partial class RenveRexScreen : Window, INotifyPropertyChanged 
    {
        /// <summary>
        /// Has no change notification, so it must be set before DataContext is assigned, as the
        /// constructor does, or bindings would not see the value.
        /// </summary>
        public string RenveRexVersion { get; set; }
        public string Year
        {
            get
            {
                return year;
            }
            set
            {
                year = value;
                OnPropertyChanged("Year");
            }
        }
        /// <summary>
        /// Starts as the current year when the window is created.
        /// </summary>
        string year = DateTime.Now.Year.ToString();

        public RenveRexScreen(string RenveRexVersion)
        {
            InitializeComponent();
            // Assigned before the DataContext so the first binding pass already reads the version.
            this.RenveRexVersion = RenveRexVersion;
            this.DataContext = this;
        }


        public void ShowWindow()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Action)(() => ShowMe()));
        }

        public void CloseWindow()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Action)(() => CloseMe()));
        }

        private void ShowMe()
        {
            this.Visibility = Visibility.Visible;
        }

        private void CloseMe()
        {
            // Hiding keeps the window object alive, so ShowWindow can make it visible again.
            this.Visibility = Visibility.Hidden;
        }

        public void SetText(string msg)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Action)(() => SetMyText(msg)));
        }

        private void SetMyText(string msg)
        {
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole application, not only this window.
            Application.Current.Shutdown();
        }

        private void button1_Click_1(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
