using AXServerConnector.AX7;
using AXServerConnector.Model.FO;

namespace AXServerConnector.AXFO26
{
    /// <summary>
    /// Finance and Operations source whose data is exported to storage (data lake / Synapse);
    /// its metadata and dimensions come through the same services as AX 7.
    /// </summary>
    public class AXFO26StorageConnector : AX7ServiceConnector
    {
        public AXFO26StorageConnector(AXFOConfig configuration) : base(configuration, null)
        { }
    }
}
