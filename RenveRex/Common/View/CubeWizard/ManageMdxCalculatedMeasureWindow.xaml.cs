/*
 * Code-behind for a dialog that creates or edits an MDX calculated measure. Each constructor
 * builds a ManageMdxCalculatedMeasureViewModel as the DataContext and then wires an "Add New"
 * button inside the display folder combo box's template. UI events are forwarded to that view
 * model. The two-object overload opens an existing calculated member, with the base properties
 * locked and Cancel hidden. Apply and Cancel only set DialogResult.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model.Enums;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for ManageMdxCalculatedMeasureWindow.xaml
    /// </summary>
    public partial class ManageMdxCalculatedMeasureWindow : Window
    {
        /// <summary>
        /// Null when DataContext is not this view model type; every handler that calls the view
        /// model relies on the constructor having set DataContext first.
        /// </summary>
        public ManageMdxCalculatedMeasureViewModel ViewModel => DataContext as ManageMdxCalculatedMeasureViewModel;

        public ManageMdxCalculatedMeasureWindow(object cubeObjectManaging, Window owner = null)
        {
            InitializeComponent();
            DataContext = new ManageMdxCalculatedMeasureViewModel(cubeObjectManaging);
            // Runs after InitializeComponent and after DataContext is set, so the combo box
            // already exists when its template is searched.
            InitializeComboBoxButtonForAddingDisplayFolders();

            if (owner != null)
                Owner = owner;
        }

        public ManageMdxCalculatedMeasureWindow(object cubeObjectManaging, object calculatedMemberObjectManaging, Window owner)
        {
            InitializeComponent();
            // When editing an existing member, Cancel is hidden and no longer answers the Esc key,
            // and the base-property grid is disabled so those fields cannot be changed.
            CancelButton.Visibility = Visibility.Hidden;
            CancelButton.IsCancel = false;
            BasePropertiesGrid.IsEnabled = false;
            DataContext = new ManageMdxCalculatedMeasureViewModel(cubeObjectManaging, calculatedMemberObjectManaging);
            InitializeComboBoxButtonForAddingDisplayFolders();

            if (owner != null)
                Owner = owner;
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void CalculationReferenceName_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.RefreshButtons();
        }

        private void AddDisplayFolderButon_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnAddNewDisplayFolder(this);
        }

        private void InitializeComboBoxButtonForAddingDisplayFolders()
        {
            // ApplyTemplate builds the template's elements now, because FindName on the template
            // finds nothing before it is applied; the template must contain an element named
            // MyButton or the next lines throw.
            DisplayFolderComboBox.ApplyTemplate();
            ControlTemplate ct = DisplayFolderComboBox.Template;
            Button myButton = (Button)ct.FindName("MyButton", DisplayFolderComboBox);
            myButton.Visibility = Visibility.Visible;
            myButton.Content = "Add New";

            myButton.Click += new RoutedEventHandler(AddDisplayFolderButon_Click);
        }

        private void CalculatedMemberType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before PropertiesGrid is
            // assigned, so the handler does nothing until both are available.
            if (PropertiesGrid != null && sender != null)
            {
                ComboBox comboBox = (ComboBox)sender;
                CalculatedObjectType selectedObjectType = (CalculatedObjectType)comboBox.SelectedItem;
                // A calculated measure splits rows 1 and 2 in a 2:4 star ratio, giving row 2 two
                // thirds of the space; any other type gives row 1 all the star space and collapses
                // row 2 to zero height.
                if (selectedObjectType == CalculatedObjectType.CalculatedMeasure)
                {
                    PropertiesGrid.RowDefinitions[1].Height = new GridLength(2, GridUnitType.Star);
                    PropertiesGrid.RowDefinitions[2].Height = new GridLength(4, GridUnitType.Star);
                }
                else
                {
                    PropertiesGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                    PropertiesGrid.RowDefinitions[2].Height = new GridLength(0);
                }
            }
        }

        /// <summary>
        /// SourceUpdated fires after the binding has written the new type to the source, so the
        /// view model already sees the changed value.
        /// </summary>
        private void CalculatedMemberType_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            this.ViewModel.OnChangedCalculatedMemberType();
        }

        private void AssociatedMeasureGroupTextBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ViewModel.OnAsociatedMeasureGroupChanged();
        }
    }
}
