/*
 * Code-behind for a modal WPF dialog that edits a calculated member. Each constructor creates a
 * ManageCalculatedMemberViewModel as the DataContext, and the event handlers pass UI changes on to
 * it. The two-argument constructor starts a new member. The overload that also takes an existing
 * member hides Cancel and locks the base properties. Apply and Cancel set DialogResult, which
 * closes the dialog. Changing the member type resizes rows of the properties grid.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model.Enums;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for ManageCalculatedMemberWindow.xaml
    /// </summary>
    public partial class ManageCalculatedMemberWindow : Window
    {
        /// <summary>
        /// Yields null if DataContext holds anything other than this view model, and the handlers
        /// below use it without a check.
        /// </summary>
        public ManageCalculatedMemberViewModel ViewModel
        {
            get
            {
                return this.DataContext as ManageCalculatedMemberViewModel;
            }
        }

        public ManageCalculatedMemberWindow(object cubeObjectManaging, Window owner = null)
        {
            this.InitializeComponent();
            this.DataContext = new ManageCalculatedMemberViewModel(cubeObjectManaging);
            this.InitializeComboBoxButtonForAddingDisplayFolders();
            if (owner != null)
                Owner = owner;
        }

        public ManageCalculatedMemberWindow(object cubeObjectManaging, object calculatedMemberObjectManaging, Window owner)
        {
            this.InitializeComponent();
            // Hiding Cancel and clearing IsCancel also stops Escape from closing the dialog
            // through that button.
            this.CancelButton.Visibility = Visibility.Hidden;
            this.CancelButton.IsCancel = false;

            // Disabling the grid disables every control inside it, so the base properties of an
            // existing member stay read-only.
            this.BasePropertiesGrid.IsEnabled = false;

            this.DataContext = new ManageCalculatedMemberViewModel(cubeObjectManaging, calculatedMemberObjectManaging);
            this.InitializeComboBoxButtonForAddingDisplayFolders();
            if (owner != null)
                Owner = owner;
        }


        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void CalculationReferenceName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.ViewModel.RefreshButtons();
        }

        private void AddDisplayFolderButon_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.OnAddNewDisplayFolder(this);
        }

        private void InitializeComboBoxButtonForAddingDisplayFolders()
        {
            // The template's named parts exist only after the template is applied, so FindName
            // below needs this call first.
            this.DisplayFolderComboBox.ApplyTemplate();
            var dataTemplate = DisplayFolderComboBox.Template;
            // The combo box template must hold a Button named "MyButton" for the cast and the
            // lines after it to succeed.
            var button = (System.Windows.Controls.Button)dataTemplate.FindName("MyButton", DisplayFolderComboBox);
            button.Visibility = Visibility.Visible;
            button.Content = "Add New";
            button.Click += this.AddDisplayFolderButon_Click;
        }

        private void CalculatedMemberType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The handler can run before PropertiesGrid is assigned, and without this guard the
            // row changes would fail.
            if (this.PropertiesGrid != null && sender != null)
            {
                var cbx = (System.Windows.Controls.ComboBox)sender;
                // Unboxing cast, so the combo box items must be CalculatedObjectType values.
                var selectedCalcType = (CalculatedObjectType)cbx.SelectedItem;
                if(selectedCalcType == CalculatedObjectType.Measure)
                {
                    // For Measure, rows 1 and 2 split the star space 2:4, so row 1 gets one third
                    // and row 2 two thirds.
                    this.PropertiesGrid.RowDefinitions[1].Height = new GridLength(2, GridUnitType.Star);
                    this.PropertiesGrid.RowDefinitions[2].Height = new GridLength(4, GridUnitType.Star);
                }
                else
                {
                    // Any other type gives row 1 all the star space and collapses row 2 to zero
                    // height.
                    this.PropertiesGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                    this.PropertiesGrid.RowDefinitions[2].Height = new GridLength(0);
                }
            }
        }

        /// <summary>
        /// SourceUpdated fires after the binding has written the new value to the source, so the
        /// view model reads the updated type.
        /// </summary>
        private void CalculatedMemberType_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            this.ViewModel.OnChangedCalculatedMemberType();
        }

        private void AssociatedMeasureGroupTextBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.ViewModel.OnAsociatedMeasureGroupChanged();
        }
    }
}
