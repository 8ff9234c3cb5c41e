/*
 * Wizard step, exported through MEF as an ICubeWizardView, where the user picks and edits the
 * fields to load. The imported locator sets the DataContext, and the handlers cast it to
 * SelectFieldsViewModelCore and forward menu, check box, combo box and button events to it.
 * Filtering from the text box goes through a DeferredAction with a 400 ms delay instead of running
 * on each keystroke.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    [Export(typeof(ICubeWizardView))]
    public partial class SelectFieldsView : UserControl, ICubeWizardView
    {
        public IWizardViewModel ViewModel => this.DataContext as IWizardViewModel;

        /// <summary>
        /// Delay passed to the deferred filter action on every change of the filter text.
        /// </summary>
        private readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(400);
        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model, which the wizard's SetStartup reads and swaps for the instance's mode.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.CubeWizard.SelectFieldsViewModel>(); } }

        public SelectFieldsView()
        {
            InitializeComponent();
        }
        private void tablesListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true; // cancel auto-scroll
        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as RenveRex.Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).RefreshColumnsViewSourceCollection();
        }
        /// <summary>
        /// Both a field's use check box and its object type combo box send the same edit
        /// notification to the view model.
        /// </summary>
        private void FieldUse_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as RenveRex.Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).OnFieldEdited();
        }

        private void FieldObjectType_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (ViewModel as RenveRex.Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).OnFieldEdited();
        }

        private void FieldsFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The DeferredAction is created on the first keystroke and reused afterwards, so every
            // later keystroke calls Defer on the same instance with searchDelay.
            if (deferredAction == null)
            {
                deferredAction = DeferredAction.Create(() => ApplyFilterCriteria());
            }
            deferredAction.Defer(searchDelay);
        }

        private void ApplyFilterCriteria()
        {
            (this.DataContext as Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).FilterFields();
        }

        /// <summary>
        /// Toggling a filter check box filters at once, without the delay used for typed text.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).FilterFields();
        }

        private void CustomSqlExpressionButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).ShowFieldCustomSqlExpression();
        }

        private void PreviewSourceScriptButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).OnPreviewSourceScript();
        }

        /// <summary>
        /// Adding, removing and editing the expression of other columns pass nothing from the
        /// sender, so each acts on the view model's own current state.
        /// </summary>
        private void AddOtherField_Button_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).AddNewOtherColumn();
        }

        private void RemoveOtherField_Button_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).RemoveOtherColumn();
        }

        private void OtherFieldCustomSqlExpressionButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as Common.ViewModel.CubeWizard.Core.SelectFieldsViewModelCore).ShowOtherColumnSqlExpression();
        }

        public void OnSelected()
        {
        }

        /// <summary>
        /// Null until the first filter keystroke, then kept so later keystrokes reuse the same
        /// deferred action.
        /// </summary>
        DeferredAction deferredAction;
    }
}
