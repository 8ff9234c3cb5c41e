/*
 * A user control that shows one action result as a header with an icon and expandable text,
 * exposing each of these as a dependency property so the XAML can bind to it. Assigning Result
 * decides whether the button for opening the result's error log is shown, and clicking that button
 * opens the log file with the system's default program.
 */
using RenveRex.Utility.FileManager;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenveRex.Utility.ActionResultReporting
{
    /// <summary>
    /// Interaction logic for ActionResultExpander.xaml
    /// </summary>
    public partial class ActionResultExpander : UserControl
    {
        public static DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(ActionResultExpander));
        public static DependencyProperty ExpandedContentTextProperty = DependencyProperty.Register("ExpandedContentText", typeof(string), typeof(ActionResultExpander));
        public static DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(ActionResultExpander));
        public static DependencyProperty HeaderIconProperty = DependencyProperty.Register("HeaderIcon", typeof(ImageSource), typeof(ActionResultExpander));
        /// <summary>
        /// Holds Visible or Collapsed; the Result setter writes it, so callers normally set Result
        /// rather than this property.
        /// </summary>
        public static DependencyProperty OpenErrorLogButtonVisibilityProperty = DependencyProperty.Register("OpenErrorLogButtonVisibility", typeof(Visibility), typeof(ActionResultExpander));

        #region Properties
        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public string ExpandedContentText
        {
            get => (string)GetValue(ExpandedContentTextProperty);
            set => SetValue(ExpandedContentTextProperty, value);
        }

        /// <summary>
        /// Hides UIElement.IsEnabled with a separately registered property, so setting it here does
        /// not change whether the control itself accepts input.
        /// </summary>
        public new bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public ImageSource HeaderIcon
        {
            get => (ImageSource)GetValue(HeaderIconProperty);
            set => SetValue(HeaderIconProperty, value);
        }

        public Visibility OpenErrorLogButtonVisibility
        {
            get => (Visibility)GetValue(OpenErrorLogButtonVisibilityProperty);
            set => SetValue(OpenErrorLogButtonVisibilityProperty, value);
        }


        private IActionResult _result = null;
        public IActionResult Result
        {
            get => _result;
            set
            {
                _result = value;

                // The log button appears only when a result is present and has a non-empty
                // ErrorLogPath; a null result or an empty path collapses it, so the click handler
                // is reachable only with a path.
                if (_result != null && !string.IsNullOrEmpty(_result.ErrorLogPath))
                    OpenErrorLogButtonVisibility = Visibility.Visible;
                else
                    OpenErrorLogButtonVisibility = Visibility.Collapsed;
            }
        }
        #endregion

        public ActionResultExpander()
        {
            InitializeComponent();
            Header = "default header";
            ExpandedContentText = "default error text";
            IsEnabled = false;
            // The resource is looked up after InitializeComponent because the control's Resources
            // are only populated once its XAML has loaded.
            HeaderIcon = (ImageSource)Resources["okCheckGreen"];
        }

        private void ViewDetailedLog_ButtonClicked(object sender, RoutedEventArgs e)
        {
            // The FileHelper is built with a null argument here, and only its method for opening a
            // file with the default program is used.
            FileHelper fileHelper = new FileHelper(null);
            fileHelper.OpenFileWithDefaultProgram(Result.ErrorLogPath);
        }
    }
}
