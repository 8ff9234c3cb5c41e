/*
 * Configuration type built on AXServicesConfig whose validity check accepts every state by
 * returning true.
 */
using AXServerConnector.Model.Services;

namespace AXServerConnector.Model.FO
{
    public class AXFOConfig : AXServicesConfig
    {
        public AXFOConfig() : base()
        { }

        /// <returns>State of the config</returns>
        public override bool IsConfigValid()
        {
            return true;
        }
    }
}
