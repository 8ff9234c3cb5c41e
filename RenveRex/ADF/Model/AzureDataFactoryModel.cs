/*
 * Holds the settings that address one Azure Data Factory: the factory name, region and resource
 * group, the subscription and tenant, an application id with its authentication key, and the
 * customer's name and email.
 */
using System;

namespace RenveRex.ADF.Model
{
    public class AzureDataFactoryModel
    {
        public string CustomerName { get; set; }
        public string CustomerEmail { get; set; }
        public string ApplicationId { get; set; }
        public string AuthenticationKey { get; set; }
        public string ResourceGroup { get; set; }
        public string Region { get; set; }
        public string Name { get; set; }
        public string TenantID { get; set; }
        public string SubscriptionId { get; set; }

        /// <summary>
        /// All nine parameters are strings, and their order differs from the property order, so a
        /// swapped argument still compiles. Each value is copied as given, with no check for null
        /// or empty.
        /// </summary>
        public AzureDataFactoryModel(
            string CustomerName,
            string CustomerEmail,
            string Name,
            string ApplicationId,
            string AuthenticationKey,
            string SubscriptionId,
            string TenantID,
            string ResourceGroup,
            string Region)
        {
            this.CustomerName = CustomerName;
            this.CustomerEmail = CustomerEmail;
            this.Name = Name;
            this.Region = Region;
            this.ResourceGroup = ResourceGroup;
            this.ApplicationId = ApplicationId;
            this.AuthenticationKey = AuthenticationKey;
            this.SubscriptionId = SubscriptionId;
            this.TenantID = TenantID;
        }
    }
}
