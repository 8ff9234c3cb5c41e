/*
 * Modal dialog that asks whether to deploy and whether to process, exposing both choices as
 * bindable flags on the window itself. The caller reads Deploy and Process after OK sets
 * DialogResult to true.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace RenveRex.Common.View.PartitionsWizard
{
    /// <summary>
    /// Interaction logic for UpdatePartitionsView.xaml
    /// </summary>
    public partial class UpdatePartitionsView : Window, INotifyPropertyChanged
    {

        public UpdatePartitionsView()
        {
            InitializeComponent();
            // Binds the XAML to this window's own Deploy and Process properties rather than to a
            // separate view model.
            this.DataContext = this;
        }


        public bool Deploy
        {
            get { return _deploy; }
            set
            {
                _deploy = value;
                OnPropertyChanged("Deploy");
            }
        }
        /// <summary>
        /// Both options start checked, so pressing OK without changes means deploy and process.
        /// </summary>
        private bool _deploy = true;


        public bool Process
        {
            get { return _process; }
            set
            {
                _process = value;
                OnPropertyChanged("Process");
            }
        }
        private bool _process = true;




        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return this value.
            this.DialogResult = true;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
