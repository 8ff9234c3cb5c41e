/*
 * Deployment settings for the stage section, carrying only the inherited Keep flag.
 */
namespace RenveRex.Model.General.SetupDeploy
{
    public class ConfigStage : ConfigBase
    {
        public ConfigStage()
        {
        }
    }
}
