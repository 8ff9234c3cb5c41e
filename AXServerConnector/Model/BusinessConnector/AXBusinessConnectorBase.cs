/*
 * Abstract connector base whose configuration property returns the inherited config, typed as
 * AXBusinessConnectorConfig.
 */
namespace AXServerConnector.Model.BusinessConnector
{
    public abstract class AXBusinessConnectorBase : AXConnectorBase
    {
        public AXBusinessConnectorBase()
        { }

        public AXBusinessConnectorBase(AXBusinessConnectorConfig configuration) : base(configuration)
        { }


        protected AXBusinessConnectorConfig configuration
        {
            get
            {
                // The as cast yields null when config holds another type.
                return config as AXBusinessConnectorConfig;
            }
        }
    }

}
