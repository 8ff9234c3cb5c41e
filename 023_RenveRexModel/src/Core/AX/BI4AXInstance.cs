using System.Xml.Serialization;

namespace RenveRex.Model.AX
{
    /// <summary>
    /// Instance over Dynamics AX / Finance and Operations sources, whose data sources are
    /// AXDatabaseDataSources.
    /// </summary>
    [XmlInclude(typeof(AXDatabaseDataSource))]
    public class BI4AXInstance : RalreTo
    {
    }
}
