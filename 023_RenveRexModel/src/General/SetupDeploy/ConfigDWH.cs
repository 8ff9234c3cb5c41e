namespace RenveRex.Model.General.SetupDeploy
{
    /// <summary>
    /// Deployment settings for the data-warehouse part.
    /// </summary>
    public class ConfigDWH : ConfigBase
    {
        public ConfigDWH()
        {
        }
    }
}
