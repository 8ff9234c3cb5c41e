/*
 * Rejects text that is null, empty or only whitespace, so "  " fails while " a " passes.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace RenveRex.Common.ValidationRules
{
    public class IsNullOrWhitespaceValidationRule : ValidationRuleBase
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (this.CanValidate)
            {
                //odbaciti sve koji nisu string true
                if (value is string)
                {
                    if (String.IsNullOrWhiteSpace((string)value))
                        return new ValidationResult(false, Message);

                    return new ValidationResult(true, null);
                }
            }
            else
            {
                return new ValidationResult(true, null);
            }

            // While CanValidate is true, null and other non-string values fail here; with it
            // false, every value passes.
            return new ValidationResult(false, Message);
        }
    }
}
