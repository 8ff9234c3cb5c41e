using RenveRex.Model.Dynamics.AX;

namespace RenveRex.Model.Interface
{
    /// <summary>
    /// Connector of a Dynamics AX source database: reads the table structure, languages and companies of an
    /// AX data source, and the fiscal years its data covers.
    /// </summary>
    public interface IAXDatabaseConnector : IDynamicsDatabaseConnector
    {
        int StartYear { get; set; }
        int NumberOfYears { get; set; }
        void ReadAndCacheDynamicsStructure(RalreTo Instance, AXDataSource ds);
        void ReadDynamicsStructure(RalreTo Instance, AXDataSource ds);
    }
}
