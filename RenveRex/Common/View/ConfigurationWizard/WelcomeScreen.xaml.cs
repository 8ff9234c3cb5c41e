/*
 * Wizard step view, exported through MEF as IInstanceWizardView, for a dashed value typed across
 * the four text boxes tb1 to tb4. Pasting a longer string into tb1 strips the dashes and spreads
 * it over the boxes in groups of four. Typing into a full box carries the character and focus to
 * the next box, and emptying a box sends focus back to the previous one. Both of those handlers
 * depend on the ordered box list, which is built only when the control raises Loaded. Links
 * clicked in the embedded browser open outside it instead of navigating inside it.
 */
using RenveRex.Common.ViewModel.ConfigurationWizard;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenveRex.Common.View.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for WelcomeScreen.xaml
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IInstanceWizardView))]
    public partial class WelcomeScreen : UserControl, IInstanceWizardView
    {
        /// <summary>
        /// Boxes in order tb1 to tb4; a box's index in this list decides which box gets focus next.
        /// Stays null until Loaded fires.
        /// </summary>
        List<TextBox> pwTextBoxes;

        /// <summary>
        /// MEF hands in the view model locator when it composes the step, which gives the step its view model.
        /// </summary>
        [System.ComponentModel.Composition.Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<WelcomeStepViewModel>(); } }

        public WelcomeScreen()
        {
            InitializeComponent();

            // Global events when pasting into textbox
            DataObject.AddPastingHandler(tb1, OnPaste);
            DataObject.AddPastingHandler(tb2, OnPaste);
            DataObject.AddPastingHandler(tb3, OnPaste);
            DataObject.AddPastingHandler(tb4, OnPaste);

            // The focus-moving handlers need pwTextBoxes, which is filled only in this Loaded
            // handler.
            this.Loaded += WelcomeScreen_Loaded;
        }

        private void WelcomeScreen_Loaded(object sender, RoutedEventArgs e)
        {
            pwTextBoxes = new List<TextBox>(4) { tb1, tb2, tb3, tb4 };
        }

        #region ViewModel Properties

        public IWizardViewModel ViewModel
        {
            get { return DataContext as IWizardViewModel; }
        }

        #endregion

        #region Paste Pasted item

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null) return; // Apparently is not a textbox
            // With autoConvert true, data that can be converted to text also counts as text.
            var isText = e.SourceDataObject.GetDataPresent(DataFormats.Text, true);
            if (!isText) return; // Isn't text, return as won't be the correct format
            var text = e.SourceDataObject.GetData(DataFormats.Text) as string;

            // Check if pasted text is longer than 4 (presuming that dashes inserted as format)
            if (text.Length > 4)
            {
                // Check if sender is Textbox 1 as this is the entry point
                if ((sender as TextBox).Name == "tb1")
                {
                    // Remove any dashes
                    text = text.Replace("-", "");

                    // Split text into 4 groups
                    int remainder = 0;
                    // Example: pasting ABCD-EFGH-IJ gives ABCDEFGHIJ, length 10, so full is 2 and
                    // remainder is 2; tb1 gets ABCD, tb2 gets EFGH and tb3 gets IJ.
                    remainder = (text.Length % 4);
                    int full = text.Length / 4;

                    // Only the boxes that receive a group are assigned, and the other boxes keep
                    // their text. When full is above 4, that is 20 or more characters after the
                    // dashes are removed, no branch matches and no box is assigned.
                    if (full == 1)
                    {
                        tb1.Text = text.Substring(0, 4);
                        if (remainder > 0) tb2.Text = text.Substring(4, remainder);
                    }
                    else if (full == 2)
                    {
                        tb1.Text = text.Substring(0, 4);
                        tb2.Text = text.Substring(4, 4);
                        if (remainder > 0) tb3.Text = text.Substring(8, remainder);
                    }
                    else if (full == 3)
                    {
                        tb1.Text = text.Substring(0, 4);
                        tb2.Text = text.Substring(4, 4);
                        tb3.Text = text.Substring(8, 4);
                        if (remainder > 0) tb4.Text = text.Substring(12, remainder);
                    }
                    else if (full == 4)
                    {
                        // Lengths 16 to 19 all land here; any remainder after the sixteenth
                        // character is not placed in a box.
                        tb1.Text = text.Substring(0, 4);
                        tb2.Text = text.Substring(4, 4);
                        tb3.Text = text.Substring(8, 4);
                        tb4.Text = text.Substring(12, 4);
                    }
                }
            }


        }


        #endregion

        private void WebBrowser_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            if (((WebBrowser)sender).Source != null)
            {
                // Once the browser already has a Source, each further navigation, such as a
                // clicked link, is handed to Process.Start to open with the system's handler for
                // that URI, then cancelled in the control. The first navigation, while Source is
                // still null, goes ahead.
                System.Diagnostics.Process.Start(e.Uri.ToString());
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Acts only when the box is already at MaxLength. The typed character is put in front of
        /// the next box's text, and the event is marked handled so the full box does not receive
        /// it. Example: with tb1 full, typing X gives tb2 the text X followed by its old text. In
        /// tb4, the last box, the index check fails and the input is left alone.
        /// </summary>
        private void tb1_TextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox.MaxLength == (sender as TextBox).Text.Length)
            {
                // Move focus into next box as it hits max
                TextBox currentBox = pwTextBoxes.FirstOrDefault(x => x == (sender as TextBox));
                int index = pwTextBoxes.IndexOf(currentBox);
                if (index < pwTextBoxes.Count - 1)
                {
                    TextBox targretBox = pwTextBoxes[index + 1];

                    targretBox.Text = e.Text + targretBox.Text;

                    // Caret and focus are set on the inner TextBox named licenseTextBox inside the
                    // target box, found with UIHelpers.FindChild, with the caret placed after the
                    // target's text.
                    var textBoxBackingEntry = (TextBox)UIHelpers.FindChild<TextBox>(targretBox, "licenseTextBox");
                    textBoxBackingEntry.SelectionStart = targretBox.Text.Length;
                    textBoxBackingEntry.SelectionLength = 0;
                    textBoxBackingEntry.Focus();

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Reacts only when a change removed characters and left this box empty or whitespace, then
        /// moves focus to the end of the previous box. tb1, at index 0, has no previous box, so
        /// nothing happens there.
        /// </summary>
        private void tb2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Changes.First().RemovedLength > 0)
            {
                if (string.IsNullOrWhiteSpace((sender as TextBox).Text))
                {
                    // Move focus into previous box as this one has been emptied
                    TextBox currentBox = sender as TextBox;
                    int index = pwTextBoxes.IndexOf(currentBox);
                    if (index > 0)
                    {
                        var targretBox = pwTextBoxes[index - 1];
                        var textBoxBackingEntry = (TextBox)UIHelpers.FindChild<TextBox>(targretBox, "licenseTextBox");
                        textBoxBackingEntry.SelectionStart = targretBox.Text.Length;
                        textBoxBackingEntry.SelectionLength = 0;
                        textBoxBackingEntry.Focus();
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the element that actually received focus, e.OriginalSource, to the view model;
        /// the cast expects DataContext to be a WelcomeStepViewModel.
        /// </summary>
        private void tb1_GotFocus(object sender, RoutedEventArgs e)
        {
            (ViewModel as WelcomeStepViewModel).GotFocus(e.OriginalSource as UIElement);
        }

        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Each time the scroll viewer loads, the server ID field is cleared and shown.
            this.txtServerID.Text = System.String.Empty;
            this.txtServerID.Visibility = Visibility.Visible;
        }
    }
}
