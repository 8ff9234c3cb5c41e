using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Edits the custom SQL expression of a fact column; the caller reads CustomSqlExpression when
    /// the window is confirmed.
    /// </summary>
    public class ColumnSqlExpressionViewModel : ViewModelBase<ColumnSqlExpressionViewModel>
    {
        private string _customSqlExpression;
        public string CustomSqlExpression
        {
            get { return _customSqlExpression; }
            set
            {
                _customSqlExpression = value;
                OnPropertyChanged("CustomSqlExpression");
            }
        }

        public ColumnSqlExpressionViewModel(string existingSqlExpression)
        {
            CustomSqlExpression = existingSqlExpression;
        }
    }
}
