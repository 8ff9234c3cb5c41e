/*
 * Base for dataset models: a name plus the name of the linked service the dataset uses.
 */
namespace RenveRex.ADF.Model.Models.DataSets
{
    
    public class DataSetBase {
        public string Name { get; set; }
        public string LinkedServiceName { get; set; }

        public DataSetBase(string Name, string LinkedServiceName)
        {
            this.Name = Name;
            this.LinkedServiceName = LinkedServiceName;
        }

    }
}
