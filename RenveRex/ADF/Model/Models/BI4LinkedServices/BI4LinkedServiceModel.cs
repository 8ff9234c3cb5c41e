/*
 * Base linked service model: a name and an integration runtime name.
 */
using Microsoft.Azure.Management.DataFactory.Models;

namespace RenveRex.ADF.Model.Models.BI4LinkedServices
{
    
    public class BI4LinkedServiceModel
    {
        public string Name { get; set; }
        public string IntegrationRuntime { get; set; }
        /// <summary>
        /// Chains with an empty string, so IntegrationRuntime is empty rather than null when none
        /// is given.
        /// </summary>
        public BI4LinkedServiceModel(string Name) : this(Name, string.Empty)
        {
        }

        public BI4LinkedServiceModel(string Name, string IntegrationRuntime)
        {
            this.Name = Name;
            this.IntegrationRuntime = IntegrationRuntime;
        }
    }
}
