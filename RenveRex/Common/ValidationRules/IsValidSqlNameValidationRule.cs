/*
 * Validates a name through the IsDBAnalysisValidName string extension and fails with Message when
 * it returns false.
 */
using RenveRex.Utility;
using System.Globalization;
using System.Windows.Controls;

namespace RenveRex.Common.ValidationRules
{
    public class IsValidSqlNameValidationRule : ValidationRuleBase
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (this.CanValidate)
            {
                //odbaciti sve koji nisu string true
                if (value is string)
                {
                    string text = value as string;
                    if (!text.IsDBAnalysisValidName())
                        return new ValidationResult(false, Message);

                    return new ValidationResult(true, null);
                }
            }
            else
            {
                return new ValidationResult(true, null);
            }

            // Non-string values, null included, fail while CanValidate is true; with it false,
            // every value passes.
            return new ValidationResult(false, Message);
        }
    }
}
