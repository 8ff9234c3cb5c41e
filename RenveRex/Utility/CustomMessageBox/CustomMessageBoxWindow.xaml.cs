/*
 * A modal message-box window that mirrors the standard MessageBox: the constructors set the
 * message and caption, then show the matching button set and, where requested, a system icon and a
 * group of radio-button options. Each button's click handler records its MessageBoxResult in
 * Result and closes the window, so callers read Result, GetSelectedOption or GetSpecialFormInput
 * once the window has closed. A special-form constructor instead reveals an extra options grid and
 * a fixed caption and message, and GetSpecialFormInput reads the window's boolean dependency
 * properties back as integer arrays.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing;

using System;
using System.Linq;
using System.Collections.Generic;

namespace RenveRex.Utility.CustomMessageBox
{
    /// <summary>
    /// Interaction logic for CustomMessageBoxWindow.xaml
    /// </summary>
    internal partial class CustomMessageBoxWindow : Window
    {
        #region PROPERTIES
        /// <summary>
        /// Caption maps straight onto the window's Title, and Message onto the text block's Text.
        /// </summary>
        internal string Caption { get { return Title; } set { Title = value; } }
        internal string Message { get { return TextBlock_Message.Text; } set { TextBlock_Message.Text = value; } }

        /// <summary>
        /// Setting a button text prefixes an underscore when none is present, so "Yes" becomes
        /// "_Yes" and Alt+Y triggers the button; the getter returns the stored content, underscore
        /// included.
        /// </summary>
        internal string OkButtonText { get { return Label_Ok.Content.ToString(); } set { Label_Ok.Content = value.TryAddKeyboardAccellerator(); } }
        internal string CancelButtonText { get { return Label_Cancel.Content.ToString(); } set { Label_Cancel.Content = value.TryAddKeyboardAccellerator(); } }
        internal string YesButtonText { get { return Label_Yes.Content.ToString(); } set { Label_Yes.Content = value.TryAddKeyboardAccellerator(); } }
        internal string NoButtonText { get { return Label_No.Content.ToString(); } set { Label_No.Content = value.TryAddKeyboardAccellerator(); } }

        /// <summary>
        /// Starts as MessageBoxResult.None, the enum's default, and stays so if the window is
        /// closed without any of the four buttons.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        /// <summary>
        /// Only UpdateFact, UpdateStage, UpdateDwh, UpdateAnalysis, DoDeploy and DoProcess are read
        /// by GetManageModelUpdateFactInput; the metadata defaults are what it returns if nothing
        /// changes them.
        /// </summary>
        public static readonly DependencyProperty UpdateFactProperty = DependencyProperty.Register("UpdateFact", typeof(bool), typeof(CustomMessageBoxWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty UpdateFactAndDimProperty = DependencyProperty.Register("UpdateFactAndDim", typeof(bool), typeof(CustomMessageBoxWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty DoDeployProperty = DependencyProperty.Register("DoDeploy", typeof(bool), typeof(CustomMessageBoxWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty DoProcessProperty = DependencyProperty.Register("DoProcess", typeof(bool), typeof(CustomMessageBoxWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty UpdateStageProperty = DependencyProperty.Register("UpdateStage", typeof(bool), typeof(CustomMessageBoxWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty UpdateDwhProperty = DependencyProperty.Register("UpdateDwh", typeof(bool), typeof(CustomMessageBoxWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty UpdateAnalysisProperty = DependencyProperty.Register("UpdateAnalysis", typeof(bool), typeof(CustomMessageBoxWindow), new PropertyMetadata(true));
        #region Project-specific
        public bool UpdateFact
        {
            get { return (bool)GetValue(UpdateFactProperty); }
            set { SetValue(UpdateFactProperty, value); }
        }
        public bool UpdateFactAndDim
        {
            get { return (bool)GetValue(UpdateFactAndDimProperty); }
            set { SetValue(UpdateFactAndDimProperty, value); }
        }
        public bool DoDeploy
        {
            get { return (bool)GetValue(DoDeployProperty); }
            set { SetValue(DoDeployProperty, value); }
        }
        public bool DoProcess
        {
            get { return (bool)GetValue(DoProcessProperty); }
            set { SetValue(DoProcessProperty, value); }
        }
        public bool UpdateStage
        {
            get { return (bool)GetValue(UpdateStageProperty); }
            set { SetValue(UpdateStageProperty, value); }
        }
        public bool UpdateDwh
        {
            get { return (bool)GetValue(UpdateDwhProperty); }
            set { SetValue(UpdateDwhProperty, value); }
        }
        public bool UpdateAnalysis
        {
            get { return (bool)GetValue(UpdateAnalysisProperty); }
            set { SetValue(UpdateAnalysisProperty, value); }
        }
        #endregion
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Creates a message box that displays a message and an OK button.
        /// </summary>
        /// <param name="message">A message to display</param>
        internal CustomMessageBoxWindow(string message)
        {
            InitializeComponent();

            Message = message;
            // Constructors that take no image collapse the image element so no empty icon space is
            // shown.
            Image_MessageBox.Visibility = Visibility.Collapsed;
            DisplayButtons(MessageBoxButton.OK);
        }

        /// <summary>
        /// Creates a message box that displays a message, caption and an OK button.
        /// </summary>
        /// <param name="message">A message to display</param>
        /// <param name="caption">A caption to display</param>
        internal CustomMessageBoxWindow(string message, string caption)
        {
            InitializeComponent();

            Message = message;
            Caption = caption;
            Image_MessageBox.Visibility = Visibility.Collapsed;
            DisplayButtons(MessageBoxButton.OK);
        }

        /// <summary>
        /// Creates a message box that displays a message, caption and the requested button/s.
        /// </summary>
        /// <param name="message">A message to display</param>
        /// <param name="caption">A caption to display</param>
        /// <param name="button">A button to display</param>
        internal CustomMessageBoxWindow(string message, string caption, MessageBoxButton button)
        {
            InitializeComponent();

            Message = message;
            Caption = caption;
            Image_MessageBox.Visibility = Visibility.Collapsed;
            DisplayButtons(button);
        }

        /// <summary>
        /// Creates a message box that displays a message, caption, the requested button/s, the requested image and requested optional radio buttons.
        /// </summary>
        /// <param name="message">A message to display</param>
        /// <param name="caption">A caption to display</param>
        /// <param name="button">A button to display</param>
        /// <param name="image">An image to display</param>
        /// <param name="options">An string array containing button strings for the user to choose one from.</param>
        internal CustomMessageBoxWindow(string message, string caption, MessageBoxButton button, MessageBoxImage image, string[] options)
        {
            InitializeComponent();

            Message = message;
            Caption = caption;
            // The options are added after the buttons and image, so an empty or null array leaves
            // the radio-button panel as the XAML defines it.
            DisplayButtons(button);
            DisplayImage(image);
            CreateOptions(options);
        }

        /// <summary>
        /// Creates a message box that displays a message, caption, an OK button and the requested image.
        /// </summary>
        /// <param name="message">A message to display</param>
        /// <param name="caption">A caption to display</param>
        /// <param name="image">An image to display</param>
        internal CustomMessageBoxWindow(string message, string caption, MessageBoxImage image)
        {
            InitializeComponent();

            Message = message;
            Caption = caption;
            DisplayImage(image);
            DisplayButtons(MessageBoxButton.OK);
        }

        /// <summary>
        /// Creates a message box that displays a message, caption, the requested button/s and the requested image.
        /// </summary>
        /// <param name="message">A message to display</param>
        /// <param name="caption">A caption to display</param>
        /// <param name="button">A button to display</param>
        /// <param name="image">An image to display</param>
        internal CustomMessageBoxWindow(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            InitializeComponent();

            Message = message;
            Caption = caption;
            // The image is collapsed first and DisplayImage then makes it visible again with the
            // chosen icon.
            Image_MessageBox.Visibility = Visibility.Collapsed;
            DisplayButtons(button);
            DisplayImage(image);
        }

        #region SPECIAL FORMS
        internal CustomMessageBoxWindow(SpecialForm formType, string message = null, string caption = null)
        {
            InitializeComponent();

            // The special form's default caption and message are set first, so a non-empty caption
            // or message passed here replaces them, while null or empty arguments keep the
            // defaults.
            DisplaySpecialForm(formType);

            if (!String.IsNullOrEmpty(caption))
            {
                Caption = caption;
            }
            if (!String.IsNullOrEmpty(message))
            {
                Message = message;
            }
        }
        #endregion

        #endregion
        #region OVERRIDES
        /// <summary>
        /// Override the OnSourceIntitalized function to prevent the icon from appearing.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }


        #endregion

        #region PRIVATE FUNCTIONS
        /// <summary>
        /// Adds optional radio buttons to the interface.
        /// </summary>
        /// <param name="options"></param>
        private void CreateOptions(string[] options)
        {
            // Each option becomes a radio button in one shared group, so only one can be checked;
            // the first one is then checked so that a selection always exists when options were
            // given.
            if (options != null && options.Count() > 0)
            {
                for (int i = 0; i < options.Length; i++)
                {
                    var option = new RadioButton();
                    option.Margin = new Thickness(5);
                    option.GroupName = "Options";
                    option.Content = options[i];
                    this.RadioButtonsPanel.Children.Add(option);
                }
                (this.RadioButtonsPanel.Children[0] as RadioButton).IsChecked = true;
                // The panel is shown only when at least one option was added.
                this.RadioButtonsPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns the zero-based index of the checked radio button in panel order, for example 2
        /// when the third option is chosen, or -1 when the panel has no checked option, as happens
        /// when no options were passed.
        /// </summary>
        public int GetSelectedOption()
        {
            for (int i = 0; i < RadioButtonsPanel.Children.Count; i++)
            {
                var option = RadioButtonsPanel.Children[i] as RadioButton;
                if (option.IsChecked == true)
                    return i;
            }
            return -1;
        }

        #region SPECIAL FORMS
        /// <summary>
        /// Returns null for any form type other than ManageModelUpdateFact.
        /// </summary>
        internal IEnumerable<int[]> GetSpecialFormInput(SpecialForm formType)
        {
            switch (formType)
            {
                case SpecialForm.ManageModelUpdateFact:
                    return GetManageModelUpdateFactInput();
            }
            return null;
        }
        /// <summary>
        /// Builds three arrays in a fixed order: first [0] when UpdateFact is true or [1]
        /// otherwise; then flags for stage, DWH and analysis; then flags for deploy and process,
        /// each element 1 when its property is true and 0 otherwise. With the default property
        /// values this gives [0], [0,1,1] and [1,1].
        /// </summary>
        private IEnumerable<int[]> GetManageModelUpdateFactInput()
        {
            var result = new List<int[]>();

            if (UpdateFact)
                result.Add(new int[] { 0 });
            else
                result.Add(new int[] { 1 });

            // New int arrays start at zero, so only the true properties need to be written.
            int[] update_areas = new int[3];
            if (UpdateStage) update_areas[0] = 1;
            if (UpdateDwh) update_areas[1] = 1;
            if (UpdateAnalysis) update_areas[2] = 1;
            result.Add(update_areas);

            int[] deploy_process = new int[2];
            if (DoDeploy) deploy_process[0] = 1;
            if (DoProcess) deploy_process[1] = 1;
            result.Add(deploy_process);

            // The list always holds exactly three arrays, whatever the property values.
            return result;
        }
        #endregion
        #endregion

        #region WINDOW CONTENT

        #region DISPLAY METHODS
        /// <summary>
        /// Displays the correct buttons depending on the passed input.
        /// </summary>
        /// <param name="button"></param>
        private void DisplayButtons(MessageBoxButton button)
        {
            // Each case shows its buttons and collapses the rest, so calling this again, as
            // DisplaySpecialForm does, fully replaces an earlier button set; focus goes to OK or
            // Yes, the first button of each set.
            switch (button)
            {
                case MessageBoxButton.OK:
                    {
                        this.Button_OK.Visibility = Visibility.Visible;
                        this.Button_OK.Focus();
                        this.Button_Cancel.Visibility = Visibility.Collapsed;
                        this.Button_Yes.Visibility = Visibility.Collapsed;
                        this.Button_No.Visibility = Visibility.Collapsed;
                    }; break;
                case MessageBoxButton.OKCancel:
                    {
                        this.Button_OK.Visibility = Visibility.Visible;
                        this.Button_OK.Focus();
                        this.Button_Cancel.Visibility = Visibility.Visible;
                        this.Button_Yes.Visibility = Visibility.Collapsed;
                        this.Button_No.Visibility = Visibility.Collapsed;
                    }; break;
                case MessageBoxButton.YesNo:
                    {
                        this.Button_Yes.Visibility = Visibility.Visible;
                        this.Button_Yes.Focus();
                        this.Button_No.Visibility = Visibility.Visible;
                        this.Button_OK.Visibility = Visibility.Collapsed;
                        this.Button_Cancel.Visibility = Visibility.Collapsed;
                    }; break;
                case MessageBoxButton.YesNoCancel:
                    {
                        this.Button_Yes.Visibility = Visibility.Visible;
                        this.Button_Yes.Focus();
                        this.Button_No.Visibility = Visibility.Visible;
                        this.Button_Cancel.Visibility = Visibility.Visible;
                        this.Button_OK.Visibility = Visibility.Collapsed;
                    }; break;
                // Any value outside the four listed sets falls back to showing OK alone.
                default:
                    {
                        this.Button_OK.Visibility = Visibility.Visible;
                        this.Button_OK.Focus();
                        this.Button_Yes.Visibility = Visibility.Collapsed;
                        this.Button_No.Visibility = Visibility.Collapsed;
                        this.Button_Cancel.Visibility = Visibility.Collapsed;
                    };break;
            }
        }
        /// <summary>
        /// Displays the correct image depending on the requested image type.
        /// </summary>
        /// <param name="image"></param>
        private void DisplayImage(MessageBoxImage image)
        {
            // MessageBoxImage.Error and Stop share the value of Hand, and Exclamation shares the
            // value of Warning, so those requests reach the Hand and Warning cases.
            Icon icon;
            switch (image)
            {
                case MessageBoxImage.Warning:
                    icon = SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Hand:
                    icon = SystemIcons.Hand;
                    break;
                case MessageBoxImage.Information:
                    icon = SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    icon = SystemIcons.Question;
                    break;
                // None, and Asterisk, which shares Information's value, end up with the
                // Information icon, so calling this always makes an icon visible.
                default:
                    icon = SystemIcons.Information;
                    break;
            }

            // The System.Drawing icon is converted to a WPF ImageSource by the ToImageSource
            // extension method.
            this.Image_MessageBox.Source = icon.ToImageSource();
            this.Image_MessageBox.Visibility = Visibility.Visible;
        }

        #region SPECIAL FORMS
        /// <summary>
        /// Displays the form specified by the user.
        /// </summary>
        /// <param name="formType"></param>
        private void DisplaySpecialForm(SpecialForm formType)
        {
            switch (formType)
            {
                // Caption and Message are set here and may be overwritten by the constructor
                // afterwards; the OK and Cancel buttons replace whatever set was shown before.
                case SpecialForm.ManageModelUpdateFact:
                    {
                        this.ManageModelUpdateFact_optionsGrid.Visibility = Visibility.Visible;
                        Caption = "Update fact";
                        Message = "Select solution areas to update:";
                        DisplayButtons(MessageBoxButton.OKCancel);
                    }
                    break;
            }
            return;
        }
        #endregion

        #endregion

        #region BUTTONS CLICKED
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // The result is stored before Close so it can be read once the window has closed.
            this.Result = MessageBoxResult.OK;
            this.Close();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Cancel;
            this.Close();
        }

        private void Button_Yes_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Yes;
            this.Close();
        }

        private void Button_No_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.No;
            this.Close();
        }

        #endregion

        #endregion
    }
}
