namespace RenveRex.Model
{
    /// <summary>
    /// Database types for data warehouse destination
    /// </summary>
    public enum DwhServerType
    {
        /// <summary>
        /// SQL Server on-premise
        /// </summary>
        OnPremise = 0,
        /// <summary>
        /// Azure SQL Database (Platform as a Service)
        /// </summary>
        AzureSqlDatabase = 1,
        /// <summary>
        /// Azure SQL Managed instance (Platform as a Service)
        /// </summary>
        AzureSqlManagedInstance = 2,
        /// <summary>
        /// Microsoft Fabric Warehouse
        /// </summary>
        Fabric = 3
    }
}
