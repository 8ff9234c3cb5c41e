/*
 * Dialog that adds conditions to a table relation through an AddConditionsViewModel built from the
 * two objects passed in. Each change to the text of either editable column combo box is sent to
 * the view model, and the add button applies the conditions before closing with a true result.
 */
namespace RenveRex.Common.View.CubeWizard
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using ViewModel.CubeWizard;

    public partial class AddConditionWindow : Window
    {
        #region Public properties
        /// <summary>
        /// データコンテキスト
        /// </summary>
        public AddConditionsViewModel ViewModel
        {
            get
            {
                return DataContext as AddConditionsViewModel;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AddConditionWindow(object stageTable, object tableRelation, Window owner = null)
        {
            InitializeComponent();
            // The view model is set before the text handlers are attached, so ViewModel is
            // available when they run.
            this.DataContext = new AddConditionsViewModel(stageTable, tableRelation);
            // A combo box has no text changed event of its own, so the handler listens for the
            // routed event bubbling up from its editable text box; sender is the combo box the
            // handler was added to.
            this.TableColumn_ComboBox.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(TableColumn_ComboBox_TextChanged));
            this.RelatedTableColumn_ComboBox.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(RelatedTableColumn_ComboBox_TextChanged));
            if (owner != null) this.Owner = owner;
        }

        private void TableColumn_ComboBox_TextChanged(object sender, RoutedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb != null)
                this.ViewModel.SetSelectedColumn_TextChanged(cb.Text);
        }

        private void RelatedTableColumn_ComboBox_TextChanged(object sender, RoutedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb != null)
                this.ViewModel.SetSelectedRelatedColumn_TextChanged(cb.Text);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void AddConditionsButton_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.AddConditionsToRelation();
            DialogResult = true;
        }
        #endregion
    }
}
