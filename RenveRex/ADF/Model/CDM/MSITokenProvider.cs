/*
 * Supplies bearer tokens to the Common Data Model library's network layer through managed
 * identity. GetToken waits synchronously on an AzureServiceTokenProvider request for the stored
 * resource and tenant, then prefixes the token with "Bearer ".
 */
using System.Threading.Tasks;
using Microsoft.CommonDataModel.ObjectModel.Utilities.Network;
using Microsoft.Azure.Services.AppAuthentication;


namespace RenveRex.ADF.Model.CDM
{
    internal class MSITokenProvider : TokenProvider
    {
        private string Resource;
        private string Tenant;

        public MSITokenProvider(string resource, string tenant)
        {
            Resource = resource;
            Tenant = tenant;
        }

        public string GetToken()
        {
            // Blocks on the async call, so a failed request surfaces here as an
            // AggregateException.
            string accessToken = GetAccessTokenAsync().Result;
            return "Bearer " + accessToken;
        }

        private async Task<string> GetAccessTokenAsync()
        {
            AzureServiceTokenProvider tokenProvider = new AzureServiceTokenProvider();
            return await tokenProvider.GetAccessTokenAsync(Resource,Tenant);
        }

    }
}
