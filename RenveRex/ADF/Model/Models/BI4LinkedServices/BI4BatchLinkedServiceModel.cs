/*
 * Adds an account name and key to the base linked service model. The base constructor it uses
 * leaves IntegrationRuntime as an empty string.
 */
namespace RenveRex.ADF.Model.Models.BI4LinkedServices
{
    public class BI4BatchLinkedServiceModel :  BI4LinkedServiceModel
    {
        public string AccountName { get; set; }
        public string AccountKey { get; set; }


        public BI4BatchLinkedServiceModel(string Name, string AccountName, string AccountKey) : base(Name)
        {
            this.AccountKey = AccountKey;
            this.AccountName = AccountName;
        }
    }
}
