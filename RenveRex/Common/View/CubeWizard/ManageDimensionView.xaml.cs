/*
 * Code-behind for a cube wizard step that manages cube dimensions; it is exported through MEF as
 * an ICubeWizardView, and its DataContext is filled when MEF injects the view model locator. It
 * holds no state of its own: each handler forwards a UI event to the view model, often with the
 * index of the selected dimension tab. Most handlers cast to ManageDimensionViewModelCore, while
 * the many-to-many ones cast to the concrete ManageDimensionViewModel.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    [Export(typeof(ICubeWizardView))]
    public partial class ManageDimensionView : UserControl, ICubeWizardView
    {
        /// <summary>
        /// Read from DataContext on every access, so it follows whatever the locator or the wizard
        /// last assigned; it is null when DataContext is not an IWizardViewModel.
        /// </summary>
        public IWizardViewModel ViewModel => DataContext as IWizardViewModel;
        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model, which the wizard's SetStartup reads and swaps for the instance's mode.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.CubeWizard.ManageDimensionViewModel>(); } }


        public ManageDimensionView()
        {
            // Builds the XAML tree, including DimensionsTabControl and ActionItemsCustomGrid,
            // which the handlers read; the MEF property import runs only after construction, so
            // there is no DataContext yet at this point.
            InitializeComponent();
        }

        /// <summary>
        /// Sends the filter text together with the selected tab index, so the call is tied to
        /// whichever tab is open while the user types.
        /// </summary>
        private void DimensionFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Assumes this handler is wired only to a TextBox.
            TextBox txtBox = sender as TextBox;

            (ViewModel as ManageDimensionViewModelCore).OnCubeDimensionFilterTextChanged(txtBox.Text,DimensionsTabControl.SelectedIndex);
        }

        /// <summary>
        /// Selection changes of the grids and combo boxes inside the tabs bubble up to here too.
        /// </summary>
        private void DimensionsTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without this check, picking a row or combo value inside a tab would also call
            // OnTabControlIndexChanged, even though the tab index has not changed.
            if (e.OriginalSource == DimensionsTabControl)
                (ViewModel as ManageDimensionViewModelCore).OnTabControlIndexChanged(DimensionsTabControl.SelectedIndex);
        }

        /// <summary>
        /// Only the tab index is passed here, not the new text.
        /// </summary>
        private void CubeDimensionName_TextChanged(object sender, TextChangedEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnCubeDimensionRenamed(DimensionsTabControl.SelectedIndex);
        }

        private void CubeDimensionTranslations_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnShowCubeDimensionObjectTranslations();
        }

        /// <summary>
        /// SourceUpdated is raised after the binding has written the new value to its source, so
        /// the view model already sees the chosen action when it is notified.
        /// </summary>
        private void DimensionActionFromFieldComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnActionItemFromOptionFieldActionChanged();
        }

        private void DimensionActionFromTablesUnionActionComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnActionItemFromTablesUnionActionChanged();
        }

        private void DimensionActionFromRelationComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnActionItemFromRelationActionChanged();
        }

        private void ActionFromFieldExistingDimensionsComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnActionItemFromOptionFieldExistingDimensionChanged();
        }

        private void ActionFromTablesUnionExistingDimensionsComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnActionItemFromTablesUnionExistingDimensionChanged();
        }

        private void ActionFromRelationExistingDimensionsComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnActionItemFromRelationExistingDimensionChanged();
        }

        private void ActionItemCustomExistingDimensionsComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnActionItemCustomExistingDimensionChanged();
        }

        /// <summary>
        /// Like the other tab-specific calls, the selected tab index decides which tab the
        /// selection applies to.
        /// </summary>
        private void SelectCubeDimensionButton_Click(object sender, RoutedEventArgs e)
        {

            (ViewModel as ManageDimensionViewModelCore).OnSelectCubeDimension(DimensionsTabControl.SelectedIndex);
        }

        private void AddCustomDimensionButton_Click(object sender, RoutedEventArgs e)
        {

            (ViewModel as ManageDimensionViewModelCore).AddActionItemCustom();

            // SelectedItem is bound to SelectedDimensionActionItemCustom; scroll only when the view model
            // left a selection, since ScrollIntoView needs an item.
            if (ActionItemsCustomGrid.SelectedItem != null)
                ActionItemsCustomGrid.ScrollIntoView(ActionItemsCustomGrid.SelectedItem);
        }

        /// <summary>
        /// Unlike adding an item, deleting one does not scroll the grid afterwards.
        /// </summary>
        private void DeleteCustomDimensionButton_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).DeleteActionItemCustom();
        }

        /// <summary>
        /// From here on the handlers cast to ManageDimensionViewModel itself, not to the Core base,
        /// so they depend on DataContext being that class, which is what the locator import
        /// provides.
        /// </summary>
        private void ActionItemManyToManyExistingDimensionsComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (ViewModel as ManageDimensionViewModel).OnActionItemManyToManyExistingDimensionChanged();
        }

        private void AddManyToManyDimensionButton_Click(object sender, RoutedEventArgs e)
        {

            (ViewModel as ManageDimensionViewModel).AddActionItemManyToMany();
        }

        private void DeleteManyToManyDimensionButton_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ManageDimensionViewModel).DeleteActionItemManyToMany();
        }

        /// <summary>
        /// Creating the many-to-many dimension is left entirely to the view model; the view passes
        /// no arguments.
        /// </summary>
        private void CreateManyToManyDimensionButton_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ManageDimensionViewModel).OnCreateDimensionManyToMany();
        }

        private void ActionItemManyToManyIntermediateMeasGroup_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (ViewModel as ManageDimensionViewModel).OnIntermediateMeasureGroupObjectChanged();
        }

        /// <summary>
        /// Unlike the other filter handler, this one passes neither the text nor a tab index.
        /// </summary>
        private void SelectedCubeDimensionsFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            (ViewModel as ManageDimensionViewModelCore).OnCubeDimensionsSelectedFilterTextChanged();
        }

        /// <summary>
        /// Part of ICubeWizardView; it is empty, so selecting this step does no work in the view.
        /// </summary>
        public void OnSelected()
        {

        }
    }
}
