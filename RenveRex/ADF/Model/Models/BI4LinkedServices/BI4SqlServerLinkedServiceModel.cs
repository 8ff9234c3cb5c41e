/*
 * SQL Server linked service model holding a connection string.
 */
namespace RenveRex.ADF.Model.Models.BI4LinkedServices
{
    public class BI4SqlServerLinkedServiceModel : BI4LinkedServiceModel
    {
        public string ConnectionString { get; set; }
        public BI4SqlServerLinkedServiceModel(string Name, string ConnectionString) : base(Name)
        {
            this.ConnectionString = ConnectionString;
        }
        /// <summary>
        /// Only this overload sets an integration runtime; the other leaves it empty.
        /// </summary>
        public BI4SqlServerLinkedServiceModel(string Name, string ConnectionString, string IntegrationRuntime) : base(Name, IntegrationRuntime)
        {
            this.ConnectionString = ConnectionString;
        }
    }
}
