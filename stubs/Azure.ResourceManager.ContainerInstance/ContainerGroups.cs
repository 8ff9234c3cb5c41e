// Stand-in for Azure.ResourceManager.ContainerInstance, which no package registry serves here: the
// container groups of a resource group, read, written, started and stopped through the Azure Resource
// Manager REST API (Microsoft.ContainerInstance/containerGroups) with the served ArmClient's pipeline.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core;
using Azure.Core.Pipeline;
using Azure.ResourceManager.ContainerInstance.Models;
using Azure.ResourceManager.Resources;
using Newtonsoft.Json.Linq;

namespace Azure.ResourceManager.ContainerInstance
{
    public static class ContainerInstanceExtensions
    {
        public static ContainerGroupCollection GetContainerGroups(this ResourceGroupResource resourceGroupResource)
        {
            return resourceGroupResource.GetCachedClient(client => new ContainerGroupCollection(client, resourceGroupResource.Id));
        }
    }

    /// <summary>Sends the REST calls; a call ARM answers with an error status throws its RequestFailedException.</summary>
    internal static class ArmRest
    {
        internal const string ApiVersion = "2023-05-01";

        internal static Response Send(HttpPipeline pipeline, RequestMethod method, Uri uri, JObject body = null)
        {
            var message = pipeline.CreateMessage();
            message.Request.Method = method;
            message.Request.Uri.Reset(uri);
            message.Request.Headers.Add("Accept", "application/json");
            if (body != null)
            {
                message.Request.Headers.Add("Content-Type", "application/json");
                message.Request.Content = RequestContent.Create(BinaryData.FromString(body.ToString()));
            }
            pipeline.Send(message, CancellationToken.None);
            if (message.Response.IsError) throw new RequestFailedException(message.Response);
            return message.Response;
        }

        internal static JObject Json(Response response)
        {
            var text = response.Content.ToString();
            return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        }

        /// <summary>Waits on ARM's Azure-AsyncOperation (or Location) address until the operation has ended.</summary>
        internal static void WaitForCompletion(HttpPipeline pipeline, Response response, WaitUntil waitUntil)
        {
            string poll, retryAfter;
            if (waitUntil != WaitUntil.Completed) return;
            if (!response.Headers.TryGetValue("Azure-AsyncOperation", out poll) && (response.Status != 202 || !response.Headers.TryGetValue("Location", out poll))) return;
            while (true)
            {
                int seconds;
                if (!response.Headers.TryGetValue("Retry-After", out retryAfter) || !int.TryParse(retryAfter, out seconds)) seconds = 5;
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
                response = Send(pipeline, RequestMethod.Get, new Uri(poll));
                if (response.Status == 202) continue;
                var status = (string)Json(response)["status"];
                if (status == null || status == "Succeeded") return;
                if (status == "Failed" || status == "Canceled") throw new RequestFailedException(response);
            }
        }
    }

    public class ContainerGroupCollection : ArmCollection, IEnumerable<ContainerGroupResource>
    {
        protected ContainerGroupCollection() { }

        internal ContainerGroupCollection(ArmClient client, ResourceIdentifier id) : base(client, id) { }

        private Uri GroupsUri(string name = null)
        {
            return new Uri(Endpoint, Id + "/providers/Microsoft.ContainerInstance/containerGroups"
                + (name != null ? "/" + Uri.EscapeDataString(name) : string.Empty) + "?api-version=" + ArmRest.ApiVersion);
        }

        public virtual ArmOperation<ContainerGroupResource> CreateOrUpdate(WaitUntil waitUntil, string containerGroupName, ContainerGroupData data, CancellationToken cancellationToken = default)
        {
            // The cancellation token is not passed to the PUT or to the polling, unlike the
            // library, where it cancels the requests.
            var response = ArmRest.Send(Pipeline, RequestMethod.Put, GroupsUri(containerGroupName), data.ToRequest());
            ArmRest.WaitForCompletion(Pipeline, response, waitUntil);
            // With WaitUntil.Started the group comes from the PUT's reply, yet the returned
            // operation reports HasCompleted true and UpdateStatus only gives back that reply; the
            // library's operation can be polled until ARM finishes.
            var group = waitUntil == WaitUntil.Completed ? Get(containerGroupName, cancellationToken).Value
                : new ContainerGroupResource(Client, new ContainerGroupData(ArmRest.Json(response)));
            return new CompletedArmOperation<ContainerGroupResource>(group, response);
        }

        public virtual Task<ArmOperation<ContainerGroupResource>> CreateOrUpdateAsync(WaitUntil waitUntil, string containerGroupName, ContainerGroupData data, CancellationToken cancellationToken = default)
        {
            return Task.Run(() => CreateOrUpdate(waitUntil, containerGroupName, data, cancellationToken));
        }

        public virtual Response<ContainerGroupResource> Get(string containerGroupName, CancellationToken cancellationToken = default)
        {
            var response = ArmRest.Send(Pipeline, RequestMethod.Get, GroupsUri(containerGroupName));
            return Response.FromValue(new ContainerGroupResource(Client, new ContainerGroupData(ArmRest.Json(response))), response);
        }

        public IEnumerator<ContainerGroupResource> GetEnumerator()
        {
            var uri = GroupsUri();
            while (uri != null)
            {
                var page = ArmRest.Json(ArmRest.Send(Pipeline, RequestMethod.Get, uri));
                foreach (JObject item in (page["value"] as JArray) ?? new JArray())
                    yield return new ContainerGroupResource(Client, new ContainerGroupData(item));
                var next = (string)page["nextLink"];
                uri = string.IsNullOrEmpty(next) ? null : new Uri(next);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ContainerGroupResource : ArmResource
    {
        protected ContainerGroupResource() { }

        internal ContainerGroupResource(ArmClient client, ContainerGroupData data) : base(client, data.Id)
        {
            Data = data;
        }

        public virtual ContainerGroupData Data { get; }

        private Uri GroupUri(string action = null)
        {
            return new Uri(Endpoint, Id + (action != null ? "/" + action : string.Empty) + "?api-version=" + ArmRest.ApiVersion);
        }

        public virtual Response<ContainerGroupResource> Get(CancellationToken cancellationToken = default)
        {
            var response = ArmRest.Send(Pipeline, RequestMethod.Get, GroupUri());
            return Response.FromValue(new ContainerGroupResource(Client, new ContainerGroupData(ArmRest.Json(response))), response);
        }

        public virtual ArmOperation Start(WaitUntil waitUntil, CancellationToken cancellationToken = default)
        {
            var response = ArmRest.Send(Pipeline, RequestMethod.Post, GroupUri("start"));
            ArmRest.WaitForCompletion(Pipeline, response, waitUntil);
            return new CompletedArmOperation(response);
        }

        public virtual Response Stop(CancellationToken cancellationToken = default)
        {
            return ArmRest.Send(Pipeline, RequestMethod.Post, GroupUri("stop"));
        }

        public virtual Response<ContainerLogs> GetContainerLogs(string containerName, int? tail = null, bool? timestamps = null, CancellationToken cancellationToken = default)
        {
            // Here tail and timestamps are ignored and the token is unused; the library sends tail
            // and timestamps as query parameters of the logs request.
            var response = ArmRest.Send(Pipeline, RequestMethod.Get, GroupUri("containers/" + Uri.EscapeDataString(containerName) + "/logs"));
            return Response.FromValue(new ContainerLogs { Content = (string)ArmRest.Json(response)["content"] }, response);
        }
    }

    /// <summary>A container group as ARM describes it; it is sent back whole when written.</summary>
    public class ContainerGroupData
    {
        private readonly JObject json;

        /// <summary>
        /// The constructor is internal, so group data comes only from an ARM reply; the library
        /// also offers a public constructor taking a location, the containers and the operating
        /// system type.
        /// </summary>
        internal ContainerGroupData(JObject json)
        {
            this.json = json;
            Id = new ResourceIdentifier((string)json["id"]);
            Name = (string)json["name"];
            ProvisioningState = (string)json.SelectToken("properties.provisioningState");
            Containers = ((json.SelectToken("properties.containers") as JArray) ?? new JArray())
                .OfType<JObject>().Select(ContainerInstanceContainer.FromJson).ToList();
        }

        public ResourceIdentifier Id { get; }
        public string Name { get; }
        public string ProvisioningState { get; }
        /// <summary>
        /// Editing this list or its containers does not change what CreateOrUpdate sends, because
        /// ToRequest copies the JSON read from ARM; in the library, edits to the model are
        /// serialized into the request.
        /// </summary>
        public IList<ContainerInstanceContainer> Containers { get; }

        /// <summary>The definition without what only ARM sets (ids, states and instance views).</summary>
        internal JObject ToRequest()
        {
            var request = (JObject)json.DeepClone();
            foreach (var readOnly in request.SelectTokens("$..instanceView").Concat(request.SelectTokens("properties.provisioningState")).ToList())
                readOnly.Parent.Remove();
            return request;
        }
    }

    internal class CompletedArmOperation : ArmOperation
    {
        private readonly Response response;
        internal CompletedArmOperation(Response response) { this.response = response; }
        public override string Id { get { return string.Empty; } }
        public override bool HasCompleted { get { return true; } }
        public override Response GetRawResponse() { return response; }
        public override Response UpdateStatus(CancellationToken cancellationToken = default) { return response; }
        public override ValueTask<Response> UpdateStatusAsync(CancellationToken cancellationToken = default) { return new ValueTask<Response>(response); }
    }

    internal class CompletedArmOperation<T> : ArmOperation<T>
    {
        private readonly Response response;
        internal CompletedArmOperation(T value, Response response) { Value = value; this.response = response; }
        public override string Id { get { return string.Empty; } }
        public override T Value { get; }
        public override bool HasValue { get { return true; } }
        public override bool HasCompleted { get { return true; } }
        public override Response GetRawResponse() { return response; }
        public override Response UpdateStatus(CancellationToken cancellationToken = default) { return response; }
        public override ValueTask<Response> UpdateStatusAsync(CancellationToken cancellationToken = default) { return new ValueTask<Response>(response); }
    }
}

namespace Azure.ResourceManager.ContainerInstance.Models
{
    /// <summary>
    /// Only the name, the environment variables and the instance view's current state are read; the
    /// library's model has many more properties, such as the image, resources and ports.
    /// </summary>
    public class ContainerInstanceContainer
    {
        public string Name { get; set; }
        public IList<ContainerEnvironmentVariable> EnvironmentVariables { get; set; } = new List<ContainerEnvironmentVariable>();
        public ContainerInstanceView InstanceView { get; set; }

        internal static ContainerInstanceContainer FromJson(JObject json)
        {
            var state = (string)json.SelectToken("properties.instanceView.currentState.state");
            return new ContainerInstanceContainer
            {
                Name = (string)json["name"],
                EnvironmentVariables = ((json.SelectToken("properties.environmentVariables") as JArray) ?? new JArray())
                    .Select(v => new ContainerEnvironmentVariable { Name = (string)v["name"], Value = (string)v["value"] }).ToList(),
                InstanceView = json.SelectToken("properties.instanceView") == null ? null
                    : new ContainerInstanceView { CurrentState = new ContainerState { State = state } }
            };
        }
    }

    public class ContainerEnvironmentVariable
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class ContainerInstanceView
    {
        public ContainerState CurrentState { get; set; }
    }

    public class ContainerState
    {
        public string State { get; set; }
    }

    public class ContainerLogs
    {
        public string Content { get; set; }
    }
}
