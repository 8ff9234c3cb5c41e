/*
 * One column of a table from the model, as built by CRMDataSource.GetTablesFromJson. Only
 * IsSelected and IsNotNull raise OnPropertyChanged, so a bound view sees changes to those two but
 * not to the plain properties.
 */
namespace RenveRex.Model.Dynamics.AX
{
    public class CRMFields : ModelBase<CRMFields>
    {
        public string FieldName { get; set; }
        public string FieldType { get; set; }
        public string FieldTypeWhole { get; set; }
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }
        public int DataSourceFieldID { get; set; }

        private bool _isNotNull = false;
        public bool IsNotNull
        {
            get { return _isNotNull; }
            set { _isNotNull = value; OnPropertyChanged("IsNotNull"); }
        }
    }
}
