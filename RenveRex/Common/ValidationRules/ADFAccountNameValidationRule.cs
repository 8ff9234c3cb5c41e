/*
 * Validates an account name as lowercase ASCII letters and digits only.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace RenveRex.Common.ValidationRules
{
    public class ADFAccountNameValidationRule : ValidationRuleBase
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // "abc123" passes, while "Abc" and "a-b" fail; an empty string is never tested against
            // the pattern and passes.
            Regex regex = new Regex("^[a-z0-9]*$"); //regex => samo mala slova i brojevi

            if (this.CanValidate)
            {

                if (value is string)
                {
                    if (!String.IsNullOrEmpty((string)value))
                    {
                        if (!regex.IsMatch((string)value))
                            return new ValidationResult(false, Message);
                    }

                    return new ValidationResult(true, null);
                }
            }
            else
            {
                return new ValidationResult(true, null);
            }

            // Non-string values, including null, fail while CanValidate is true.
            return new ValidationResult(false, Message);
        }
    }
}
