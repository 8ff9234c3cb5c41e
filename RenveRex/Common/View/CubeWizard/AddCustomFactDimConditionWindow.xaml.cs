/*
 * Dialog code-behind for writing a condition expression between fact and dimension columns. Each
 * Add button has the view model insert a column at the text box caret, then moves the caret past
 * the insert. Both editable combo boxes work as searches: typing or Backspace hands the filter to
 * a DeferredAction with a 400 ms delay, and Escape clears the box and filters at once. The view
 * model does all filtering, using the combo text in lowercase.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenveRex.Common.View.CubeWizard
{
    public partial class AddCustomFactDimConditionWindow : Window
    {
        /// <summary>
        /// Created once in InitDeferredActions. Each wraps one column filter, so keystrokes go
        /// through Defer instead of filtering directly.
        /// </summary>
        private DeferredAction deferredActionDimCol;
        private DeferredAction deferredActionFactCol;

        /// <summary>
        /// Reads the view model back from DataContext. It yields null if DataContext holds another
        /// type, and every handler below would then throw.
        /// </summary>
        public AddCustomFactDimConditionViewModel ViewModel 
        { 
            get 
            { 
                return DataContext as AddCustomFactDimConditionViewModel; 
            } 
        }

        public AddCustomFactDimConditionWindow(FactObjectCore factObject, ICubeDimCustom dimActionItem, InstanceTargetMode instanceTarget, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddCustomFactDimConditionViewModel(factObject, dimActionItem, instanceTarget);

            // Must follow the DataContext assignment, because the initial filters call ViewModel.
            InitDeferredActions();
            if (owner != null)
                Owner = owner;
        }

        public AddCustomFactDimConditionWindow(FactObjectCore factObject, ICubeDimCustom dimActionItem, string expression, InstanceTargetMode instanceTarget, Window owner = null)
        {
            InitializeComponent();
            // When an existing expression is passed in, the confirm button reads Apply and the
            // expression goes to the view model.
            AddConditionButton.Content = "Apply";
            DataContext = new AddCustomFactDimConditionViewModel(factObject, dimActionItem, expression, instanceTarget);

            InitDeferredActions();
            if (owner != null)
                Owner = owner;
        }


        #region Events
        private void AddDimensionColumnButton_Click(object sender, RoutedEventArgs e)
        {
            // The caret is read before the view model changes the text, and the returned index is
            // added to it. With caret 10 and index 7, the caret ends at 17. Focus gives input back
            // to the expression box after the button took it.
            int caretIndex = ExpressionTextBox.CaretIndex;
            int index;
            ViewModel.AddDimColumn(caretIndex, out index);
            ExpressionTextBox.CaretIndex = caretIndex + index;
            ExpressionTextBox.Focus();
        }

        private void AddFactColumnButton_Click(object sender, RoutedEventArgs e)
        {
            int caretIndex = ExpressionTextBox.CaretIndex;
            int index;
            ViewModel.AddFactColumn(caretIndex, out index);
            ExpressionTextBox.CaretIndex = caretIndex + index;
            ExpressionTextBox.Focus();
        }

        private void AddConditionButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes a modally shown window with a true result. No view-model method runs here,
            // unlike AddFactDimConditionWindow.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region Search

        private readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(400);

        private void InitDeferredActions()
        {
            // The null checks stop the actions being recreated if this runs again. Each lambda
            // reads the combo text only when it fires.
            if (deferredActionDimCol == null)
                deferredActionDimCol = DeferredAction.Create(() => ApplyDimColFilter());

            if (deferredActionFactCol == null)
                deferredActionFactCol = DeferredAction.Create(() => ApplyFactColFilter());

            // Starts both boxes empty and closed, then runs each filter once with an empty string.
            ResetFactColumnComboBoxSelection();
            ApplyFactColFilter();
            ResetDimColumnComboBoxSelection();
            ApplyDimColFilter();
        }

        private void ApplyDimColFilter()
        {
            // Lowercased with the invariant culture, so typing Sales filters with sales.
            ViewModel.FilterDimColumns(DimColumn_ComboBox.Text.ToLowerInvariant());
        }

        /// <summary>
        /// PreviewTextInput fires before the typed character reaches Text, so the filter is
        /// deferred rather than run here. The selection is dropped and the list opens while the
        /// user types.
        /// </summary>
        private void DimColumn_ComboBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            DimColumn_ComboBox.SelectedIndex = -1;
            DimColumn_ComboBox.IsDropDownOpen = true;
            this.deferredActionDimCol.Defer(searchDelay);
        }

        private void DimColumn_ComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Backspace raises no text input, so KeyUp refilters after the deletion. Escape
            // empties the box and filters with no delay.
            if (e.Key == Key.Back)
            {
                DimColumn_ComboBox.SelectedIndex = -1;
                this.deferredActionDimCol.Defer(searchDelay);
            }
            else if (e.Key == Key.Escape)
            {
                ResetDimColumnComboBoxSelection();
                ApplyDimColFilter();
            }
        }

        private void ResetDimColumnComboBoxSelection()
        {
            DimColumn_ComboBox.SelectedIndex = -1;
            DimColumn_ComboBox.Text = string.Empty;
            DimColumn_ComboBox.IsDropDownOpen = false;
        }

        private void ApplyFactColFilter()
        {
            ViewModel.FilterFactColumns(FactColumn_ComboBox.Text.ToLowerInvariant());
        }

        private void FactColumn_ComboBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            FactColumn_ComboBox.SelectedIndex = -1;
            FactColumn_ComboBox.IsDropDownOpen = true;
            this.deferredActionFactCol.Defer(searchDelay);
        }

        private void ResetFactColumnComboBoxSelection()
        {
            FactColumn_ComboBox.SelectedIndex = -1;
            FactColumn_ComboBox.Text = string.Empty;
            FactColumn_ComboBox.IsDropDownOpen = false;
        }

        private void FactColumn_ComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                FactColumn_ComboBox.SelectedIndex = -1;
                this.deferredActionFactCol.Defer(searchDelay);
            }
            else if (e.Key == Key.Escape)
            {
                ResetFactColumnComboBoxSelection();
                ApplyFactColFilter();
            }
        }

        #endregion
    }
}
