/*
 * Hosts a dialog for building a where-condition expression, with a column combo box whose text
 * filters the view model's column list and a button that inserts the selected column at the
 * expression box caret. Typing or Backspace hands a 400 ms delay to one shared deferred action
 * that reruns the filter, while Escape clears the box and filters at once. Each constructor
 * assigns the view model before calling InitDeferredAction, because the filter reads ViewModel and
 * would fail while DataContext is unset.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel.CubeWizard;
using System;
using System.Windows;
using System.Windows.Input;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for AddWhereConditionWindow.xaml
    /// </summary>
    public partial class AddWhereConditionWindow : Window
    {
        /// <summary>
        /// Created once and reused by every keystroke handler, so all of them go through the same
        /// filter action.
        /// </summary>
        private DeferredAction deferredAction;

        /// <summary>
        /// Delay passed to Defer on each typed character or Backspace.
        /// </summary>
        private readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(400);

        public AddWhereConditionViewModel ViewModel
        {
            get { return DataContext as AddWhereConditionViewModel; }
        }

        public AddWhereConditionWindow(object dwhObject, Window owner = null)
        {
            InitializeComponent();

            DataContext = new AddWhereConditionViewModel(dwhObject);

            InitDeferredAction();

            if (owner != null)
                Owner = owner;
        }

        /// <summary>
        /// Edit variant: loads an existing expression into the view model and relabels the confirm
        /// button.
        /// </summary>
        public AddWhereConditionWindow(object dwhObject, string expression, Window owner = null)
        {
            InitializeComponent();

            AddConditionButton.Content = "Apply";

            DataContext = new AddWhereConditionViewModel(dwhObject, expression);

            InitDeferredAction();

            if (owner != null)
                Owner = owner;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void AddConditionButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Starts with an empty, closed combo box and an unfiltered column list, because the filter
        /// then runs with an empty string.
        /// </summary>
        private void InitDeferredAction()
        {
            if (deferredAction == null)
                deferredAction = DeferredAction.Create(() => ApplyColFilter());

            ResetColumnComboBoxSelection();
            ApplyColFilter();
        }

        private void ApplyColFilter()
        {
            // Text is lowered before filtering, so "CustName" reaches FilterColumns as "custname".
            ViewModel.FilterColumns(Column_ComboBox.Text.ToLowerInvariant());
        }

        private void ResetColumnComboBoxSelection()
        {
            Column_ComboBox.SelectedIndex = -1;
            Column_ComboBox.Text = string.Empty;
            Column_ComboBox.IsDropDownOpen = false;
        }

        private void AddColumnButton_Click(object sender, RoutedEventArgs e)
        {
            int caretPosition = ExpressionTextBox.CaretIndex;

            int additionalCaretPosition;

            ViewModel.AddColumn(caretPosition, out additionalCaretPosition);

            // The view model reports how far the inserted text moves the caret, so a caret at 5
            // with an offset of 8 lands at 13.
            ExpressionTextBox.CaretIndex = caretPosition + additionalCaretPosition;

            ExpressionTextBox.Focus();
        }

        private void Column_ComboBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Clearing the selection keeps the typed text from snapping to an item, and opening
            // the drop-down shows the filtered matches.
            Column_ComboBox.SelectedIndex = -1;
            Column_ComboBox.IsDropDownOpen = true;

            deferredAction.Defer(searchDelay);
        }

        private void Column_ComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Backspace does not raise PreviewTextInput, so deletions request the filter here.
            if (e.Key == Key.Back)
            {
                Column_ComboBox.SelectedIndex = -1;

                deferredAction.Defer(searchDelay);
            }
            else if (e.Key == Key.Escape)
            {
                // Escape skips the delay: the text is cleared and the full list is restored
                // immediately.
                ResetColumnComboBoxSelection();

                ApplyColFilter();
            }
        }
    }
}
