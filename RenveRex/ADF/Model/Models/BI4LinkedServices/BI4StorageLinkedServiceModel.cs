/*
 * Storage linked service model holding a connection string. Its one constructor leaves
 * IntegrationRuntime empty.
 */
namespace RenveRex.ADF.Model.Models.BI4LinkedServices
{
    public class BI4StorageLinkedServiceModel : BI4LinkedServiceModel
    {
        public string StorageConnectionString { get; set; }

        public BI4StorageLinkedServiceModel(string Name, string StorageConnectionString) : base(Name)
        {
            this.StorageConnectionString = StorageConnectionString;
        }
        
    }
}
