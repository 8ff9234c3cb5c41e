/*
 * Deployment settings for the analysis section, carrying only the inherited Keep flag.
 */
namespace RenveRex.Model.General.SetupDeploy
{
    public class ConfigAnalysis : ConfigBase
    {
        public ConfigAnalysis()
        {
        }
    }
}
