/*
 * Requires text with no leading or trailing whitespace: " a" and "a " fail, while "a b" and the
 * empty string pass.
 */
using System.Globalization;
using System.Windows.Controls;

namespace RenveRex.Common.ValidationRules
{
    public class IsStringTrimmedValidationRule : ValidationRuleBase
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            //odbaciti sve koji nisu string true
            if (this.CanValidate)
            {
                if (value is string)
                {
                    if ((value as string).Trim() != (value as string))
                        return new ValidationResult(false, Message);

                    return new ValidationResult(true, null);
                }
            }
            else
            {
                return new ValidationResult(true, null);
            }

            // Any non-string value, including null, fails while CanValidate is true.
            return new ValidationResult(false, Message);
        }
    }
}
