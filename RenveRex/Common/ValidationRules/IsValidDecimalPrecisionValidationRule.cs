/*
 * Checks a precision pair written as two comma-separated integers, where the first must be larger
 * than the second.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace RenveRex.Common.ValidationRules
{
    public class IsValidDecimalPrecisionValidationRule : ValidationRuleBase
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (this.CanValidate)
            {
                //prazan string nije validan
                if (value is string)
                {
                    if (String.IsNullOrWhiteSpace((string)value))
                        return new ValidationResult(false, Message);
                    
                    string test = value.ToString();
                    // Empty parts are dropped, so "18,,2" still yields two numbers; each part is
                    // trimmed before parsing.
                    string[] numbers = test.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (numbers.Length == 2)
                    {
                        int major, minor;
                        if (int.TryParse(numbers[0].Trim(), out major) && int.TryParse(numbers[1].Trim(), out minor))
                        {
                            // "18,2" passes because 18 > 2, while "2,18", "10,10", "18" and
                            // "18,2,1" all fail.
                            if (major > minor)
                                return new ValidationResult(true, null);
                        }
                    }
                }
            }
            else
            {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, Message);
        }
    }
}
