/*
 * Code-behind for a dialog that edits an expression string. Its MeasureSqlExpressionViewModel is
 * built either from an expression type or from the tabular model's tables. OK and Cancel only set
 * DialogResult, and the Generate DAX button has the view model insert text at the text box caret.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using Microsoft.AnalysisServices.Tabular;
using System.Collections.Generic;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for MeasureSqlExpressionWindow.xaml
    /// </summary>
    public partial class MeasureSqlExpressionWindow : Window
    {
        public MeasureSqlExpressionViewModel ViewModel => DataContext as MeasureSqlExpressionViewModel;

        public MeasureSqlExpressionWindow(string existingSqlExpression, MeasureExpressionType type, Window owner = null)
        {
            InitializeComponent();
            DataContext = new MeasureSqlExpressionViewModel(existingSqlExpression, type);

            if (owner != null)
                Owner = owner;
        }

        public MeasureSqlExpressionWindow(string existingSqlExpression, IEnumerable<Table> modelTables, Window owner = null)
        {
            InitializeComponent();
            DataContext = new MeasureSqlExpressionViewModel(existingSqlExpression, modelTables);

            if (owner != null)
                Owner = owner;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void GenerateDax_Click(object sender, RoutedEventArgs e)
        {
            // The caret index is read before the view model changes the text, and the caret is
            // then moved past the insertion. For example, caret 10 with 25 characters inserted
            // leaves it at 35. Focus returns to the box so typing continues there.
            int startIndex = ExpressionTextBox.CaretIndex;
            ViewModel.InsertDaxExpression(startIndex, out var insertedLength);
            ExpressionTextBox.CaretIndex = startIndex + insertedLength;
            ExpressionTextBox.Focus();
        }
    }
}
