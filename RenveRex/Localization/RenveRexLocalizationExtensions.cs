/*
 * Adds FormatedWith, a string.Format wrapper that takes string arguments.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Microsoft.AnalysisServices;

namespace RenveRex.Localization
{
    public static class RenveRexLocalizationExtensions
    {
        public static string FormatedWith(this string template, params string[] arguments)
        {
            // Up to four arguments go to the matching string.Format overloads and more are passed
            // as the array, with the same output either way. For example,
            // "{0}-{1}".FormatedWith("a", "b") gives "a-b", and a placeholder index beyond the
            // argument count throws FormatException.
            switch (arguments.Length)
            {
                case 0:
                    return string.Format(template);
                case 1:
                    return string.Format(template, arguments[0]);
                case 2:
                    return string.Format(template, arguments[0], arguments[1]);
                case 3:
                    return string.Format(template, arguments[0], arguments[1], arguments[2]);
                case 4:
                    return string.Format(template, arguments[0], arguments[1], arguments[2], arguments[3]);
                default:
                    return string.Format(template, arguments);
            }
        }
    }
}
