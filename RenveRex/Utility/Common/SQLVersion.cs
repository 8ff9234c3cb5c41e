/*
 * Maps a version string to a number and to a three-digit code. Only the listed strings are
 * recognised; anything else gives 0.0 or an empty string.
 */
namespace RenveRex.Utility.Common
{
    public class SQLVersion
    {
        public static double GetSQLVersionDecimal(string _SQLVer)
        {
            switch (_SQLVer)
            {
                case "16.0": return 16.0;
                case "15.0": return 15.0;
                case "14.0": return 14.0;
                case "13.0": return 13.0;
                case "12.0": return 12.0;
                case "11.0": return 11.0;
                case "10.50": return 10.5;
                case "10.0": return 10.0;
                default: return 0.0;
            }
        }

        public static string GetSQLVersionString(string _SQLVer)
        {
            switch (_SQLVer)
            {
                case "16.0": return "160";
                case "15.0": return "150";
                case "14.0": return "140";
                case "13.0": return "130";
                case "12.0": return "120";
                case "11.0": return "110";
                // "10.50" and "10.0" give different numbers (10.5 and 10.0) but the same code,
                // "100".
                case "10.50": return "100";
                case "10.0": return "100";
                default: return "";
            }
        }
    }
}
