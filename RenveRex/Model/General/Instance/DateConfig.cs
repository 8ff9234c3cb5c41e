/*
 * Holds whether US date format is used, raising a change notification on every assignment.
 */
namespace RenveRex.Model.General.Instance
{
    public class DateConfig : ModelBase<DateConfig>
    {
        private bool _useUSDateFormat = false;
        public bool UseUSDateFormat { get => _useUSDateFormat; set { _useUSDateFormat = value; OnPropertyChanged(nameof(UseUSDateFormat)); } }
    }
}
