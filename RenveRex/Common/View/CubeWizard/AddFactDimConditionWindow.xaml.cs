/*
 * Dialog code-behind for adding a fact-to-dimension condition to a relation, using two editable
 * combo boxes that search fact and dimension columns. Every text change in either box goes to the
 * view model. Typing or Backspace hands a filter to a DeferredAction with a 400 ms delay, and that
 * deferred filter also decides whether the drop-down opens. Escape clears a box and filters at
 * once without touching the drop-down. Confirming calls AddFactDimConditionToRelation before
 * closing with a true result.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RenveRex.Common.View.CubeWizard
{
    public partial class AddFactDimConditionWindow : Window
    {
        private DeferredAction deferredActionDimCol;
        private DeferredAction deferredActionFactCol;

        public AddFactDimConditionViewModel ViewModel { get { return DataContext as AddFactDimConditionViewModel; } }

        public AddFactDimConditionWindow(FactObjectCore factObject, ICubeDimBase dimActionItem, InstanceTargetMode instanceMode, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddFactDimConditionViewModel(factObject, dimActionItem, instanceMode);

            // ComboBox has no TextChanged event of its own. The routed
            // TextBoxBase.TextChangedEvent bubbles up from the editable box's inner text box, so
            // it is attached here with AddHandler.
            FactColumn_ComboBox.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(FactColumn_ComboBox_TextChanged));
            DimColumn_ComboBox.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(DimColumn_ComboBox_TextChanged));

            // Runs after DataContext is set, because the initial filters call ViewModel.
            InitDeferredActions();
            if (owner != null)
                Owner = owner;
        }

        private void FactColumn_ComboBox_TextChanged(object sender, RoutedEventArgs e)
        {
            // The handler is attached on a ComboBox, so sender is expected to be one. The check
            // skips the call otherwise.
            var comboBox = sender as ComboBox;
            if (comboBox != null)
                ViewModel.FactColumnTextChanged(comboBox.Text);
        }

        private void DimColumn_ComboBox_TextChanged(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
                ViewModel.DimColumnTextChanged(comboBox.Text);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void AddConditionButton_Click(object sender, RoutedEventArgs e)
        {
            // The condition is added before DialogResult closes the modal window.
            ViewModel.AddFactDimConditionToRelation();
            DialogResult = true;
        }

        #region Search

        private readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(400);

        private void InitDeferredActions()
        {
            if (deferredActionDimCol == null)
                deferredActionDimCol = DeferredAction.Create(() => ApplyDimColFilter(true));

            if (deferredActionFactCol == null)
                deferredActionFactCol = DeferredAction.Create(() => ApplyFactColFilter(true));

            ResetFactColumnComboBoxSelection();
            ApplyFactColFilter();
            ResetDimColumnComboBoxSelection();
            ApplyDimColFilter();
        }

        private void ResetDimColumnComboBoxSelection()
        {
            DimColumn_ComboBox.SelectedIndex = -1;
            DimColumn_ComboBox.Text = string.Empty;
            DimColumn_ComboBox.IsDropDownOpen = false;
        }

        private void ResetFactColumnComboBoxSelection()
        {
            FactColumn_ComboBox.SelectedIndex = -1;
            FactColumn_ComboBox.Text = string.Empty;
            FactColumn_ComboBox.IsDropDownOpen = false;
        }

        private void SetFactDropDownOpen()
        {
            int result;
            // Text that parses as a whole number, such as 42, keeps the list closed. Any other
            // text, such as amount or an empty box, opens it.
            if (int.TryParse(FactColumn_ComboBox.Text, out result))
                FactColumn_ComboBox.IsDropDownOpen = false;
            else
                FactColumn_ComboBox.IsDropDownOpen = true;
        }

        private void SetDimDropDownOpen()
        {
            int result;
            if (int.TryParse(DimColumn_ComboBox.Text, out result))
                DimColumn_ComboBox.IsDropDownOpen = false;
            else
                DimColumn_ComboBox.IsDropDownOpen = true;
        }

        /// <summary>
        /// Public, unlike the custom-condition window's filters. With setDropDown true, the
        /// drop-down is set from the current text before filtering on its lowercased form.
        /// </summary>
        public void ApplyDimColFilter(bool setDropDown = false)
        {
            if (setDropDown)
                SetDimDropDownOpen();

            ViewModel.FilterDimColumns(DimColumn_ComboBox.Text.ToLowerInvariant());
        }

        private void DimColumn_ComboBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Unlike the custom-condition window, typing does not open the drop-down here. The
            // deferred filter decides that once the typed character has reached Text.
            DimColumn_ComboBox.SelectedIndex = -1;
            this.deferredActionDimCol.Defer(searchDelay);
        }

        private void DimColumn_ComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Backspace raises no text input, so KeyUp defers the filter. Escape empties the box
            // and filters immediately with setDropDown false.
            if (e.Key == Key.Back)
            {
                DimColumn_ComboBox.SelectedIndex = -1;
                this.deferredActionDimCol.Defer(searchDelay);
            }
            else if (e.Key == Key.Escape)
            {
                ResetDimColumnComboBoxSelection();
                ApplyDimColFilter(false);
            }
        }

        public void ApplyFactColFilter(bool setDropDown = false)
        {
            if (setDropDown)
                SetFactDropDownOpen();

            ViewModel.FilterFactColumns(FactColumn_ComboBox.Text.ToLowerInvariant());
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
                ApplyFactColFilter(false);
            }
        }

        private void FactColumn_ComboBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            FactColumn_ComboBox.SelectedIndex = -1;
            this.deferredActionFactCol.Defer(searchDelay);
        }

        #endregion
    }
}
