/*
 * Manages Azure Container Instances container groups through Azure Resource Manager, signing in
 * with a client-secret credential built from a tenant ID, client ID and secret. The constructor
 * stores its configuration in a static field, and every static method except
 * RunSelectedTablesContainer reads it, so an instance must be built before those calls, and
 * building another replaces the settings for all callers. Each operation lists a subscription's
 * resource groups, fetches each one and looks for a container group by name. Async SDK calls are
 * blocked on synchronously, and caught exceptions are thrown again to the caller.
 */
using Azure;
using Azure.Identity;
using Azure.ResourceManager;
using Azure.ResourceManager.ContainerInstance;
using Azure.ResourceManager.ContainerInstance.Models;
using Azure.ResourceManager.Resources;
using RenveRex.Model.General.Database;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RenveRex.Azure
{
    public class ACIClass
    {
        /// <summary>
        /// Shared by all instances and static methods, it holds whichever configuration was passed
        /// to the constructor most recently.
        /// </summary>
        static DatabaseACI _aci;
        /// <summary>
        /// The constructor's only effect is to overwrite the shared configuration; if null is
        /// passed, later static calls fail with a NullReferenceException when they read the tenant
        /// ID.
        /// </summary>
        public ACIClass(DatabaseACI ACIConfig)
        {
            ACIConfigAll = ACIConfig;
        }

        static DatabaseACI ACIConfigAll { get { return _aci; } set { _aci = value; } }

        /// <summary>
        /// Collects the data of every container group in every subscription the credential can
        /// list, one resource group at a time. For example, two subscriptions, each with three
        /// resource groups holding one container group apiece, give a list of six items, and no
        /// container groups at all give an empty list.
        /// </summary>
        public static List<ContainerGroupData> GetContainersAllSubscriptions()
        {
            try
            {
                List<ContainerGroupData> ListOfContainers = new List<ContainerGroupData>();
                ArmClient armClient = new ArmClient(new ClientSecretCredential(ACIConfigAll.TenantID, ACIConfigAll.ClientID, ACIConfigAll.ClientSecret));
                var subscriptions = armClient.GetSubscriptions().GetAll();
                foreach (SubscriptionResource subscription in subscriptions)
                {
                    ResourceGroupCollection resourceGroupCollection = subscription.GetResourceGroups();
                    var allGroups = resourceGroupCollection.GetAll();
                    foreach (var item in allGroups)
                    {
                        // Each resource group is fetched again by name, which adds one request per
                        // group before its container groups are listed.
                        var groupResult = resourceGroupCollection.GetAsync(item.Data.Name).ConfigureAwait(false).GetAwaiter().GetResult();
                        var containers = groupResult.Value.GetContainerGroups();
                        foreach (var containerGroup in containers)
                        {
                            ListOfContainers.Add(containerGroup.Data);
                        }
                    }
                }
                return ListOfContainers;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the configuration passed in rather than the shared one: SelectedContainers holds
        /// one serialized container, and AllContainersIDs supplies the subscription for that
        /// container's name. If no entry matches, selectedSubs is null and reading its
        /// SubscriptionID throws.
        /// </summary>
        public static void RunSelectedTablesContainer(DatabaseACI ACI)
        {
            try
            {
                var selectedContainer = JsonConvert.DeserializeObject<ContainerInstanceContainer>(ACI.SelectedContainers);
                // The same Name is later compared with container group names, so the selected
                // container must share its name with the group that holds it.
                var selectedSubs = ACI.AllContainersIDs.Where(x => x.ContainerName == selectedContainer.Name).FirstOrDefault();
                string subscriptionID = selectedSubs.SubscriptionID;

                ArmClient armClient = new ArmClient(new ClientSecretCredential(ACI.TenantID, ACI.ClientID, ACI.ClientSecret));
                var subResult = armClient.GetSubscriptions().GetAsync(subscriptionID).ConfigureAwait(false).GetAwaiter().GetResult();
                ResourceGroupCollection resourceGroupCollection = subResult.Value.GetResourceGroups();
                var allGroups = resourceGroupCollection.GetAll();
                foreach (var item in allGroups)
                {
                    var groupResult = resourceGroupCollection.GetAsync(item.Data.Name).ConfigureAwait(false).GetAwaiter().GetResult();
                    var containers = groupResult.Value.GetContainerGroups();
                    var foundContainer = containers.Any(x => x.Data.Name == selectedContainer.Name);
                    if (foundContainer)
                    {
                        ContainerGroupResource foundItem = containers.FirstOrDefault(x => x.Data.Name == selectedContainer.Name);

                        // Writes the group back with its own current data, then starts it and
                        // waits until the start operation completes before polling begins.
                        var container = containers.CreateOrUpdate(WaitUntil.Completed, foundItem.Data.Name, foundItem.Data);
                        var operation = container.Value.Start(WaitUntil.Completed);

                        Response<ContainerGroupResource> instanceResult = containers.Get(container.Value.Data.Name);
                        // Polls with no timeout or attempt limit; it only leaves on "Finished",
                        // "Terminated" or a group whose provisioning "Failed", so a container that
                        // stays in any other state keeps the caller blocked here.
                        while (true)
                        {
                            // Fetches fresh group data on each pass, because instanceResult itself
                            // is never refreshed.
                            var newinstanceView = instanceResult.Value.Get();
                            string state = string.Empty;
                            // Only the first container in the group is checked. While its instance
                            // view is missing, the group's provisioning state is used instead, so
                            // a group whose provisioning reports "Failed" ends the loop with an
                            // error.
                            if (newinstanceView.Value.Data.Containers[0].InstanceView != null)
                                state = newinstanceView.Value.Data.Containers[0].InstanceView.CurrentState.State;
                            else
                                state = newinstanceView.Value.Data.ProvisioningState;

                            if (state == "Finished")
                            {
                                break;
                            }
                            else if (state == "Terminated" || state == "Failed")
                            {
                                // A terminated container counts as success only when the group
                                // provisioned successfully, and a failed group ends here as an
                                // error. Otherwise the user is shown a dialog
                                // and the exception still propagates to the caller.
                                if (newinstanceView.Value.Data.ProvisioningState != "Succeeded")
                                {
                                    MessageBox.Show("Error in docker", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    // This throw is caught by the method's own catch and thrown
                                    // again from there.
                                    throw new Exception("Error in docker");
                                }
                                break;
                            }
                            // Waits 3000 ms between polls, so a run lasting about 60 seconds takes
                            // roughly 20 polls.
                            System.Threading.Thread.Sleep(3000);
                        }
                        // Stops the search after the first resource group with a matching name. If
                        // no group in the subscription matches, the method returns without
                        // starting anything.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlike RunSelectedTablesContainer, it does not stop after a match: every resource group
        /// in the subscription that holds a group with this name is overwritten with the passed
        /// data and started. It returns once each start completes, without waiting for the
        /// containers to finish.
        /// </summary>
        public static void StartContainer(ContainerGroupData container)
        {
            try
            {
                ArmClient armClient = new ArmClient(new ClientSecretCredential(ACIConfigAll.TenantID, ACIConfigAll.ClientID, ACIConfigAll.ClientSecret));
                // The subscription comes from container.Id, so the data must carry a resource ID,
                // as data returned by the service does.
                var subResult = armClient.GetSubscriptions().GetAsync(container.Id.SubscriptionId).ConfigureAwait(false).GetAwaiter().GetResult();
                ResourceGroupCollection resourceGroupCollection = subResult.Value.GetResourceGroups();
                var allGroups = resourceGroupCollection.GetAll();
                foreach (var item in allGroups)
                {
                    var groupResult = resourceGroupCollection.GetAsync(item.Data.Name).ConfigureAwait(false).GetAwaiter().GetResult();
                    var containers = groupResult.Value.GetContainerGroups();
                    var foundContainer = containers.Any(x => x.Data.Name == container.Name);
                    if (foundContainer)
                    {
                        // The caller's object is what gets written, so any values it holds replace
                        // the service's copy; calling RefreshContainer first keeps it in step with
                        // the service.
                        var containerResult = containers.CreateOrUpdate(WaitUntil.Completed, container.Name, container);
                        var operation = containerResult.Value.Start(WaitUntil.Completed);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Searches the same way as StartContainer and acts on every matching resource group: it
        /// writes the passed data back and then stops the group.
        /// </summary>
        public static void StopContainer(ContainerGroupData container)
        {
            try
            {
                ArmClient armClient = new ArmClient(new ClientSecretCredential(ACIConfigAll.TenantID, ACIConfigAll.ClientID, ACIConfigAll.ClientSecret));
                var subResult = armClient.GetSubscriptions().GetAsync(container.Id.SubscriptionId).ConfigureAwait(false).GetAwaiter().GetResult();
                ResourceGroupCollection resourceGroupCollection = subResult.Value.GetResourceGroups();
                var allGroups = resourceGroupCollection.GetAll();
                foreach (var item in allGroups)
                {
                    var groupResult = resourceGroupCollection.GetAsync(item.Data.Name).ConfigureAwait(false).GetAwaiter().GetResult();
                    var containers = groupResult.Value.GetContainerGroups();
                    var foundContainer = containers.Any(x => x.Data.Name == container.Name);
                    if (foundContainer)
                    {
                        var containerResult = containers.CreateOrUpdate(WaitUntil.Completed, container.Name, container);
                        var operation = containerResult.Value.Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Reads the service's current data for the named group from the first matching resource
        /// group, without writing anything.
        /// </summary>
        public static ContainerGroupData RefreshContainer(ContainerGroupData container)
        {
            try
            {
                ArmClient armClient = new ArmClient(new ClientSecretCredential(ACIConfigAll.TenantID, ACIConfigAll.ClientID, ACIConfigAll.ClientSecret));
                var subResult = armClient.GetSubscriptions().GetAsync(container.Id.SubscriptionId).ConfigureAwait(false).GetAwaiter().GetResult();
                ResourceGroupCollection resourceGroupCollection = subResult.Value.GetResourceGroups();
                var allGroups = resourceGroupCollection.GetAll();
                foreach (var item in allGroups)
                {
                    var groupResult = resourceGroupCollection.GetAsync(item.Data.Name).ConfigureAwait(false).GetAwaiter().GetResult();
                    var containers = groupResult.Value.GetContainerGroups();
                    var foundContainer = containers.Any(x => x.Data.Name == container.Name);
                    if (foundContainer)
                    {
                        // Returns the data the service currently reports, not the object
                        // passed in.
                        var containerResult = containers.Get(container.Name);
                        return containerResult.Value.Data;
                    }
                }
                // With no match, the input comes back unchanged, so the caller cannot tell a
                // refreshed result from an unfound one.
                return container;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the log text of the container in the first resource group whose container group
        /// has this name.
        /// </summary>
        public static string GetContainerLog(ContainerGroupData container)
        {
            try
            {
                ArmClient armClient = new ArmClient(new ClientSecretCredential(ACIConfigAll.TenantID, ACIConfigAll.ClientID, ACIConfigAll.ClientSecret));
                var subResult = armClient.GetSubscriptions().GetAsync(container.Id.SubscriptionId).ConfigureAwait(false).GetAwaiter().GetResult();
                ResourceGroupCollection resourceGroupCollection = subResult.Value.GetResourceGroups();
                var allGroups = resourceGroupCollection.GetAll();
                foreach (var item in allGroups)
                {
                    var groupResult = resourceGroupCollection.GetAsync(item.Data.Name).ConfigureAwait(false).GetAwaiter().GetResult();
                    var containers = groupResult.Value.GetContainerGroups();
                    var foundContainer = containers.Any(x => x.Data.Name == container.Name);
                    if (foundContainer)
                    {
                        // Reads, without writing the group, the logs of the container whose name
                        // equals the group's name.
                        var containerResult = containers.Get(container.Name);
                        return containerResult.Value.GetContainerLogs(container.Name).Value.Content;
                    }
                }
                // An empty string means no group matched; it cannot be told apart from a container
                // whose log is empty.
                return "";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
