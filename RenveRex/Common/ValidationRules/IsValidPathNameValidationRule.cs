/*
 * Passes string values to StringExtension.IsValidPathName and fails with Message when it returns
 * false.
 */
using RenveRex.Utility;
using System.Globalization;
using System.Windows.Controls;

namespace RenveRex.Common.ValidationRules
{
    public class IsValidPathNameValidationRule : ValidationRuleBase
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Unlike most of the other rules, a non-string value passes here, and with CanValidate
            // false every value fails with Message.
            if (this.CanValidate)
            {
                //odbaciti sve koji nisu string true
                if (value is string)
                {
                    string text = (string)value;
                    if (!StringExtension.IsValidPathName(text))
                        return new ValidationResult(false, Message);

                    return new ValidationResult(true, null);
                }
                else
                    return new ValidationResult(true, null);
            }
            else
                return new ValidationResult(false, Message);
        }
    }
}
