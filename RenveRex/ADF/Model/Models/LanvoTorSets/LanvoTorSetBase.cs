namespace RenveRex.ADF.Model.Models.LanvoTorSets
{
    
    /// <summary>
    /// Name and linked-service name shared by the blob and SQL datasets.
    /// </summary>
    public class LanvoTorSetBase {
        public string Name { get; set; }
        public string LinkedServiceName { get; set; }

        public LanvoTorSetBase(string Name, string LinkedServiceName)
        {
            this.Name = Name;
            this.LinkedServiceName = LinkedServiceName;
        }

    }
}
