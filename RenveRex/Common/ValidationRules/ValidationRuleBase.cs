/*
 * Base class for the application's WPF validation rules. It adds a failure Message, empty by
 * default, and a CanValidate switch, true by default, that each rule checks first; both are plain
 * CLR properties, so XAML can set them but not bind them.
 */
using System.Globalization;
using System.Windows.Controls;

namespace RenveRex.Common.ValidationRules
{
    public abstract class ValidationRuleBase : ValidationRule
    {
        private string _message = string.Empty;
        private bool _canValidate = true;

        public abstract override ValidationResult Validate(object value, CultureInfo cultureInfo);

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public bool CanValidate
        {
            get { return _canValidate; }
            set { _canValidate = value; }
        }
    }
}
