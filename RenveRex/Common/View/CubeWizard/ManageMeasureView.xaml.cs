/*
 * A WPF user control for the cube wizard's measure step, exported through MEF as an
 * ICubeWizardView. Its handlers turn clicks and text changes into calls on the view model held in
 * DataContext. Each handler casts that view model to the concrete type that owns the action:
 * ManageMeasureViewModelCore for base and custom measures, ManageTabularMeasureViewModel for DAX
 * measures, and ManageMeasureViewModel for extended measures and for removing a base measure's
 * folder. The three filter boxes do not filter in their handlers; they pass the work to a
 * DeferredAction with a shared 400 ms delay, and it sends lowercased text to the view model. The
 * display folder combo boxes reveal a button in their template and wire it to the add-folder
 * handlers.
 */
namespace RenveRex.Common.View.CubeWizard
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using ViewModel.CubeWizard.Core;
    using ViewModel.CubeWizard.Tabular;
    using ViewModel.CubeWizard;
    using Model.Interface.Wizard;
    using RenveRex.Common.Controls.TreeListView.Tree;
    using Model.UI;
    using Model.UI.TreeView;
    using Common.HelpClasses;
    using RenveRex.Common.HelpClasses;

    #region[View]
    /// <summary>
    /// Interaction logic for ManageMeasureView.xaml
    /// </summary>
    [Export(typeof(ICubeWizardView))]
    public partial class ManageMeasureView : UserControl, ICubeWizardView
    {
        #region[Public properties]
        /// <summary>
        /// This returns null when DataContext is not an IWizardViewModel, and handlers that cast it
        /// again with as call straight through the result.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            get
            {
                return DataContext as IWizardViewModel;
            }
        }
        #endregion

        #region[Private members]
        /// <summary>
        /// This single delay is shared by all three filter boxes and is set once in the
        /// constructor.
        /// </summary>
        private readonly TimeSpan _searchDelay;

        /// <summary>
        /// Each filter box has its own deferred action, created on its first text change, so typing
        /// in one box does not reschedule the filter of another.
        /// </summary>
        private DeferredAction _deferredActionBaseMeasure;
        private DeferredAction _deferredActionCustomMeasure;
        private DeferredAction _deferredActionDaxMeasure;
        #endregion

        #region[CONSTRUCTOR]
        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model, which the wizard's SetStartup reads and swaps for the instance's mode.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.CubeWizard.ManageMeasureViewModel>(); } }


        /// <summary>
        /// Default constructor
        /// </summary>
        public ManageMeasureView()
        {
            // This is the 400 ms value that every Defer call below uses.
            _searchDelay = TimeSpan.FromMilliseconds(400);
            InitializeComponent();
        }
        #endregion

        #region[EventHandler methods]
        #region[Base measure]
        /// <summary>
        /// When double clicking on text block
        /// switches to text box for single edit
        /// </summary>
        /// <param name="sender">TextBlock</param>
        /// <param name="e"></param>
        private void Block_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click (ClickCount 2) turns on edit mode, and single clicks do nothing
            // here.
            if (e.ClickCount == 2)
            {
                var textBox = sender as TextBlock;
                // The block's Tag carries its tree node, and a Tag of any other type leaves the
                // click ignored.
                if (textBox.Tag is TreeListViewNode)
                {
                    (textBox.Tag as TreeListViewNode).IsInEditMode = true;
                }
            }
        }

        private void BaseMeasuresFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The action is created once and reused, so later keystrokes call Defer on the same
            // instance instead of building a new action each time.
            if (_deferredActionBaseMeasure == null)
                _deferredActionBaseMeasure = DeferredAction.Create(() => ApplyBaseMeasureFilterCriteria());
            _deferredActionBaseMeasure.Defer(_searchDelay);
        }

        private void ApplyBaseMeasureFilterCriteria()
        {
            // The text is read when the deferred action runs, not when the key was pressed, and is
            // lowercased with the invariant culture, so "SALES" reaches the view model as "sales".
            var searchText = BaseMeasuresFilterText.Text.ToLowerInvariant();
            (this.ViewModel as ManageMeasureViewModelCore).OnBaseMeasureFilterTextChanged(searchText);
        }

        /// <summary>
        /// No text is passed, so the view model works only from its own state.
        /// </summary>
        private void MeasureBI4Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            (DataContext as ManageMeasureViewModelCore).OnMeasureNameTextBoxTextChanged();
        }

        /// <summary>
        /// This handler is also subscribed to the template button in
        /// BaseMeasureDisplayFolderComboBox_Initialized.
        /// </summary>
        private void BaseMeasureAddDisplayFolderButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageMeasureViewModelCore).OnAddNewDisplayFolder();
        }

        /// <summary>
        /// Unlike the add-folder handler, this one casts to the concrete ManageMeasureViewModel,
        /// not to the Core type.
        /// </summary>
        private void RemoveDisplayFolderOnBaseMeasure_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageMeasureViewModel).RemoveDisplayFolderOnBaseMeasure();
        }
        #endregion

        #region[Custom measure]
        private void CustomMeasuresFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_deferredActionCustomMeasure == null)
                _deferredActionCustomMeasure = DeferredAction.Create(() => ApplyCustomMeasureFilterCriteria());
            _deferredActionCustomMeasure.Defer(_searchDelay);
        }

        private void ApplyCustomMeasureFilterCriteria()
        {
            var searchText = CustomMeasuresFilterText.Text.ToLowerInvariant();
            (this.ViewModel as ManageMeasureViewModelCore).OnCustomMeasureFilterTextChanged(searchText);
        }

        /// <summary>
        /// Add custom measure
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCustomMeasureButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageMeasureViewModelCore).AddCustomMeasure();
            // After the add, the view scrolls the view model's selection into view, and it skips
            // scrolling when nothing is selected.
            if (CustomMeasureItems.SelectedItem != null)
                CustomMeasureItems.ScrollIntoView(CustomMeasureItems.SelectedItem);
        }

        private void RemoveCustomMeasureButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageMeasureViewModelCore).RemoveCustomMeasure();
        }

        private void CustomMeasureBI4Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            (DataContext as ManageMeasureViewModelCore).OnCustomMeasureNameChanged();
        }

        private void CustomSqlExpressionButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageMeasureViewModelCore).ShowCustomMeasureSqlExpression();
        }

        /// <summary>
        /// This handler is also subscribed to the template button in
        /// CustomMeasureDisplayFolderComboBox_Initialized.
        /// </summary>
        private void CustomMeasureAddDisplayFolderButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageMeasureViewModelCore).OnAddNewDisplayFolder();
        }

        private void RemoveDisplayFolderOnCustomMeasure_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageMeasureViewModelCore).RemoveDisplayFolderOnCustomMeasure();
        }
        #endregion

        #region[Dax measure]
        /// <summary>
        /// This uses the same deferral pattern as the base and custom filters, with its own action
        /// instance.
        /// </summary>
        private void DaxMeasuresFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_deferredActionDaxMeasure == null)
                _deferredActionDaxMeasure = DeferredAction.Create(() => ApplyDaxMeasureFilterCriteria());
            _deferredActionDaxMeasure.Defer(_searchDelay);
        }

        private void ApplyDaxMeasureFilterCriteria()
        {
            // The lowercased text goes to the tabular view model, so this filter needs a
            // ManageTabularMeasureViewModel in DataContext.
            var searchText = DaxMeasuresFilterText.Text.ToLowerInvariant();
            (this.ViewModel as ManageTabularMeasureViewModel).OnDaxMeasureFilterTextChanged(searchText);
        }

        /// <summary>
        /// Add DAX measure
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddDaxMeasureButton_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as ManageTabularMeasureViewModel).OnAddDaxMeasure();
            // As with custom measures, the new selection is scrolled into view only when one
            // exists.
            if (DaxMeasureItems.SelectedItem != null)
                DaxMeasureItems.ScrollIntoView(DaxMeasureItems.SelectedItem);
        }

        private void RemoveDaxMeasureButton_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as ManageTabularMeasureViewModel).OnRemoveDaxMeasure();
        }

        private void DaxMeasureBI4Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            (this.ViewModel as ManageTabularMeasureViewModel).OnDaxMeasureNameChanged();
        }

        private void DaxExpressionButton_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as ManageTabularMeasureViewModel).ShowDaxMeasureExpression();
        }

        #region Add display folder
        /// <summary>
        /// This makes the same Core call as the base and custom add-folder handlers.
        /// </summary>
        private void AddDisplayFolderButon_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ManageMeasureViewModelCore).OnAddNewDisplayFolder();
        }
        #endregion

        private void UpdateNowDax_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The sender's DataContext is the measure row the checkbox is bound to. IsChecked is a
            // bool? and is passed unchanged, so an indeterminate state reaches the view model as
            // null.
            var checkBox = sender as CheckBox;
            if (checkBox != null)
                (this.ViewModel as ManageTabularMeasureViewModel).OnDaxUpdateNowClicked(checkBox.DataContext,checkBox.IsChecked);
        }
        #endregion
        #endregion

        /// <summary>
        /// ApplyTemplate builds the template so that FindName can locate the "MyButton" part. The
        /// button is then shown, labelled "Add New" and wired to the base add-folder handler. Each
        /// Initialized event subscribes the handler once more.
        /// </summary>
        private void BaseMeasureDisplayFolderComboBox_Initialized(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            comboBox.ApplyTemplate();
            ControlTemplate ct = comboBox.Template;
            var button = (Button)ct.FindName("MyButton", comboBox);
            button.Visibility = Visibility.Visible;
            button.Content = "Add New";
            button.Click += BaseMeasureAddDisplayFolderButton_Click;
        }

        /// <summary>
        /// This matches the base version but wires the custom measure add-folder handler.
        /// </summary>
        private void CustomMeasureDisplayFolderComboBox_Initialized(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            comboBox.ApplyTemplate();
            ControlTemplate ct = comboBox.Template;
            var button = (Button)ct.FindName("MyButton", comboBox);
            button.Visibility = Visibility.Visible;
            button.Content = "Add New";
            button.Click += CustomMeasureAddDisplayFolderButton_Click;
        }

        /// <summary>
        /// This ICubeWizardView member does nothing when the step is selected.
        /// </summary>
        public void OnSelected()
        {
        }

        #region[Extended measure]
        /// <summary>
        /// The extended measure handlers cast the view model to ManageMeasureViewModel and throw if
        /// the DataContext is a different type.
        /// </summary>
        private void AddExtendedMeasure_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).AddExtendedMeasure();
        }

        /// <summary>
        /// Like the other extended measure actions, this passes nothing from the view, so the view
        /// model decides which measure is affected.
        /// </summary>
        private void DeleteExtendedMeasure_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).DeleteExtendedMeasure();
        }

        /// <summary>
        /// Duplicating takes no argument, so the view model's current selection decides which
        /// measure is copied.
        /// </summary>
        private void DuplicateMeasure_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).DuplicateMeasure();
        }

        private void DeleteDuplicateMeasure_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).DeleteDuplicateMeasure();
        }

        /// <summary>
        /// The translations view is opened entirely by the view model; this handler only forwards
        /// the click.
        /// </summary>
        private void ExtendedMeasureTranslations_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as ManageMeasureViewModel).ShowTranslations();
        }
        #endregion
    }
    #endregion
}
