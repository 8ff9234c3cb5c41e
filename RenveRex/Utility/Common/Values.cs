/*
 * Exposes the SSIS configuration file name as a fixed static value.
 */
namespace RenveRex.Utility.Common
{
    public class Values
	{
        public static string SSISConfigurationFileName
        {
            get
            {
                return "SSISConfiguration.txt";
            }
        }
	}
}
