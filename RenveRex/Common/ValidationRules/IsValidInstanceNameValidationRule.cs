/*
 * Rejects an instance name that matches an existing subdirectory of the current working directory.
 */
using System.Globalization;
using System.IO;
using System.Windows.Controls;

namespace RenveRex.Common.ValidationRules
{
    public class IsValidInstanceNameValidationRule : ValidationRuleBase
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (this.CanValidate)
            {
                //odbaciti sve koji nisu string true
                if (value is string)
                {
                    try
                    {
                        // The value is used as a search pattern, so wildcards match too: "*" fails
                        // whenever any subdirectory exists. A name the file system rejects with
                        // ArgumentException or IOException also counts as invalid.
                        if (Directory.GetDirectories(Directory.GetCurrentDirectory(), (string)value).Length != 0)
                            return new ValidationResult(false, Message);
                    }
                    catch (System.ArgumentException)
                    {
                        return new ValidationResult(false, Message);
                    }
                    catch (IOException)
                    {
                        return new ValidationResult(false, Message);
                    }
                    return new ValidationResult(true, null);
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
