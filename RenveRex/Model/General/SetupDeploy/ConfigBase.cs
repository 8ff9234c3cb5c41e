/*
 * Base for the deployment section settings, each of which carries a Keep flag.
 */
namespace RenveRex.Model.General.SetupDeploy
{
    public abstract class ConfigBase
    {
        public bool Keep { get; set; }

        protected ConfigBase()
        {
        }
    }
}
