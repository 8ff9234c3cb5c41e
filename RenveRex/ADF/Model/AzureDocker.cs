/*
 * Creates, stops and later runs an Azure Container Instances group named after an instance, using
 * the Azure fluent management library. GetAzureCredentials gets a token through AccessKey and
 * returns a client bound to one subscription; both public container methods call it again on every
 * use. CreateContainerGroup turns Instance.Name into a group name, deletes any group with that
 * name, defines a new one and leaves it stopped. StartContainerGroup finds the group by the same
 * derived name, starts it and blocks until it reaches a final state, so it needs
 * CreateContainerGroup to have run first.
 */
using RenveRex.Model;
using RenveRex.Model.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Azure.Management.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent.Core;
using Microsoft.Azure.Management.ResourceManager.Fluent.Core.ChildResource.Definition;
using Microsoft.Azure.Management.ContainerInstance.Fluent;
using Microsoft.Azure.Management.ContainerInstance.Fluent.Models;
using Microsoft.Azure.Management.ResourceManager.Fluent.Authentication;
using Microsoft.Azure.Management.ResourceManager.Fluent;
using Microsoft.Rest;
using System.Net.Http;
using Newtonsoft.Json;


namespace RenveRex.ADF.Model
{
    /// <summary>
    /// Static helpers that keep no state between calls; every container operation begins by
    /// fetching a new token.
    /// </summary>
    public class AzureDocker
    {
        /// <summary>
        /// Rebuilds the group from scratch rather than updating it, so calling it twice for one
        /// instance replaces the group.
        /// </summary>
        public static void CreateContainerGroup(IDataWarehouseConnector dwhConnector, RalreTo Instance, DatabaseDataSource ds)
        {
            var azure = GetAzureCredentials();

            // Key passed to BI4Encryption to encrypt the connection string before it goes into the
            // container environment.
            string console = "<ENCRYPTION_KEY>";
            // Storage connection string built from the data source's ADF account name and key,
            // with the ADF container name added after the EndpointSuffix part and one extra
            // character between them.
            string dataconnstring = "DefaultEndpointsProtocol=https;AccountName=" + ds.ADF.ADFAccountName + ";AccountKey=" + ds.ADF.ADFBlobKey + ";EndpointSuffix=core.windows.net˛"+ds.ADF.ADFContainerName;


            Dictionary<string, string> paramlist = new Dictionary<string, string>();
            // Only the encrypted string reaches the container, as its connectionString environment
            // variable.
            paramlist.Add("connectionString", BI4Encryption.EncryptString(dataconnstring, console));
     
            // Derives the group, container and DNS name, e.g. "My_Instance 1" lowercases to
            // "my_instance 1", then becomes "my-instance 1", then "my-instance1";
            // StartContainerGroup repeats this exactly, so the two must stay in step.
            string ContainerName = Instance.Name.ToLower();
            ContainerName = ContainerName.Replace("_", "-").Replace(" ","");

            // Every group in the subscription is listed, and any with the same name is deleted;
            // Wait blocks until the delete finishes so Create below meets no name clash.
            foreach (var existingGroup in azure.ContainerGroups.List())
            {
                if (existingGroup.Name == ContainerName)
                {
                    azure.ContainerGroups.DeleteByIdAsync(existingGroup.Id).Wait();

                }
            }

            // One Linux container that shares the group's name, public TCP port 80, 1 CPU core and
            // 8 GB memory, with DNS prefix equal to the name; restart policy Never keeps a
            // finished container from being restarted.
            azure.ContainerGroups.Define(ContainerName)
                .WithRegion(Region.EuropeWest)
                .WithExistingResourceGroup("azure-docker")
                .WithLinux()
                .WithPrivateImageRegistry("index.docker.io", "registry-user", "<REGISTRY_PASSWORD>")
                .WithoutVolume()
                     .DefineContainerInstance(ContainerName)
                        .WithImage("registry-user/cloud-image")
                        .WithExternalTcpPort(80)
                        .WithCpuCoreCount(1.0)
                        .WithMemorySizeInGB(8)
                        .WithEnvironmentVariables(paramlist)
                        .Attach()
                .WithDnsPrefix(ContainerName)
                .WithRestartPolicy(ContainerGroupRestartPolicy.Never)
                .Create();

            // Reads the new group back by name and refreshes it for a current State; First throws
            // if no group of that name is listed.
            IContainerGroup containerGroup = azure.ContainerGroups.List().Where(x => x.Name == ContainerName).First();
            containerGroup.Refresh();

            // The comparison ignores case; any state other than stopped leads to a stop, so the
            // container stays idle until StartContainerGroup is called.
            if (containerGroup.State.ToUpper() != "STOPPED")
                //Stop Container Group
                containerGroup.Stop();

        }
        /// <summary>
        /// Posts an OAuth2 password grant for the Azure management resource to the tenant's token
        /// endpoint, blocking on the send and the read, and returns the top-level access_token
        /// field of the JSON reply.
        /// </summary>
        public static string AccessKey(string AadTenantId, string ClientSecret, string ClientId,string BCUsername, string BCPassword)
        {
            Uri authEndpoint = new Uri("https://login.microsoftonline.com/" + AadTenantId + "/oauth2/token");
            var loginUrl = authEndpoint.AbsoluteUri;

            var requestMessage = new HttpRequestMessage(HttpMethod.Post, loginUrl);
            requestMessage.Content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password",
                ["client_id"] = ClientId,
                ["client_secret"] = ClientSecret,
                ["resource"] = "https://management.core.windows.net/",
                ["username"] = BCUsername,
                ["password"] = BCPassword
            });

            HttpClient _httpClient = new HttpClient();
            var responseMessage = _httpClient.SendAsync(requestMessage).Result;
            // The body is parsed the same way whatever the HTTP status code.
            dynamic content = responseMessage.Content.ReadAsStringAsync().Result;
            dynamic myJObject = JsonConvert.DeserializeObject(content);
            return myJObject.access_token;
        }
        /// <summary>
        /// Returns only after the group reaches Succeeded, Failed or Stopped, so the caller waits
        /// for the whole container run.
        /// </summary>
        public static void StartContainerGroup(RalreTo Instance)
        {
            var azure = GetAzureCredentials();

            // Same name derivation as CreateContainerGroup; if the two differ, First below throws.
            string ContainerName = Instance.Name.ToLower();
            ContainerName = ContainerName.Replace("_", "-").Replace(" ", "");


            IContainerGroup containerGroup = azure.ContainerGroups.List().Where(x => x.Name == ContainerName).First();
            containerGroup.Refresh();

            // The start call is waited on, so a failed start request surfaces here.
            if (containerGroup.State != "Running")
                containerGroup.Manager.Inner.ContainerGroups.StartAsync(containerGroup.ResourceGroupName, containerGroup.Name).GetAwaiter().GetResult();

            // Refreshes after the start so the loop sees the new state rather than the one read
            // before starting.
            containerGroup.Refresh();

            bool Again = true;
            var container = containerGroup.Containers.Values.Where(x => x.Name == ContainerName).First();

            // Polls with no delay or time limit until the group state reads "Succeeded", "Failed"
            // or "Stopped".
            while (Again)
            {
                // The state is tested before the refresh, so one more refresh runs after a final
                // state is seen.
                if (containerGroup.State == "Succeeded" || containerGroup.State == "Failed" || containerGroup.State == "Stopped")
                    Again = false;

                containerGroup.Refresh();
            }
        }
        /// <summary>
        /// Gets a token with the decrypted username and password, wraps it for the fluent SDK and
        /// builds a REST client with basic HTTP logging, then binds it to one tenant and
        /// subscription.
        /// </summary>
        public static IAzure GetAzureCredentials()
        {
            var AccessToken = AccessKey("<AAD_TENANT_ID>", "<CLIENT_SECRET>", "<CLIENT_ID>", BI4Encryption.DecryptString("<ENCRYPTED_USERNAME>", "<ENCRYPTION_KEY>"), BI4Encryption.DecryptString("<ENCRYPTED_PASSWORD>", "<ENCRYPTION_KEY>"));

            TokenCredentials credential = new TokenCredentials(AccessToken);
            // The same token serves as both the management and the graph credential.
            Microsoft.Azure.Management.ResourceManager.Fluent.Authentication.AzureCredentials credentials = new AzureCredentials(credential, credential, "<AAD_TENANT_ID>", AzureEnvironment.AzureGlobalCloud);

            RestClient restClient = RestClient
               .Configure()
               .WithEnvironment(AzureEnvironment.AzureGlobalCloud)
               .WithLogLevel(HttpLoggingDelegatingHandler.Level.BASIC)
               .WithCredentials(credentials)
               .Build();

            return Microsoft.Azure.Management.Fluent.Azure
                .Authenticate(restClient, "<AAD_TENANT_ID>")
                .WithSubscription("<SUBSCRIPTION_ID>");


        }
    }
}
