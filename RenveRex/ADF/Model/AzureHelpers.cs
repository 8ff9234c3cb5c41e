/*
 * Static helpers for Azure Data Factory and Blob storage. CreatePipeline splits an activity list
 * into numbered pipelines and creates each one through the management client. The blob methods
 * take a path of the form container/blob name: GetContainer and GetBlobRef split it at the first
 * slash, BlobExists and CreateBlob build on them, and WriteAllText combines them.
 * GetContainerSasToken issues a container token from the connection string format that
 * GetStorageConnectionString builds.
 */
using Microsoft.Azure.Management.DataFactory;
using Microsoft.Azure.Management.DataFactory.Models;
using Microsoft.Azure.Storage.Blob;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.ADF.Model
{
    public class AzureHelpers
    {

        public const string SQL_LINKED_SERVICE_NAME = "bi4SqlDbLinkedService";
        public const string STORAGE_LINKED_SERVICE_NAME = "bi4StorageLinkedService";
        public const string DB_EXTERNAL_DS_NAME = "bi4EntityStoreStorage";
        public const string DB_EXTERNAL_DS_CREDENTIALS = "bi4StorageCredential";
        public const string DB_INIT_STAGE_SP_NAME = "[dbo].[StageLoadInitAzure]";
        public const string DB_LOAD_STAGE_SP_NAME = "[dbo].[StageLoadAzure]";
        public const string DB_SP_STRING_TYPE_NAME = "String";
        public const string DB_SP_INT_TYPE_NAME = "Integer";
        /// <summary>
        /// This is the split point for CreatePipeline. The first pipeline is flushed at index 39,
        /// so it holds up to 40 activities, while each later one holds up to 39.
        /// </summary>
        public const int MAX_ACTIVITIES_IN_PIPELINE = 39;

       

        /// <summary>
        /// Divides the activities into several pipelines if necessary
        /// </summary>
        public static List<string> CreatePipeline(DataFactoryManagementClient client, string pipelineName, List<Activity> activities, string resourceGroup, string dataFactoryName, int parallelCopies)
        {

            // Returns the created pipeline names in order. An empty activity list creates nothing
            // and returns an empty list.
            List<string> result = new List<string>();

            var activityList = new List<Activity>();

            //Create an ADF pipeline the contains all cal activities,
            //if the activities are more than 40, divide into several ADF Pipelines
            for (int i = 0; i < activities.Count; i++)
            {
                activityList.Add(activities[i]);

                // Index 0 of a longer list only starts the batch. A single activity is flushed at
                // once, and its name gets suffix 0, since ceiling(0/39) is 0.
                if (i > 0 || activities.Count == 1)
                {
                    // Flushes at each multiple of 39 and at the last activity. With 85 activities,
                    // i=39 flushes 0..39 as name_1, i=78 flushes 40..78 as name_2, and i=84
                    // flushes 79..84 as name_3, because ceiling(84/39) is 3.
                    if (i % MAX_ACTIVITIES_IN_PIPELINE == 0 || i == activities.Count - 1)
                    {
                        PipelineResource pplResource = new PipelineResource
                        {
                            Activities = activityList
                        };
                        var index = Math.Ceiling(Convert.ToDouble(i) / Convert.ToDouble(MAX_ACTIVITIES_IN_PIPELINE));
                        var method = string.Format("{0}_{1}", pipelineName, index);
                        
                        client.Pipelines.CreateOrUpdate(resourceGroup, dataFactoryName, method, pplResource);
                        // The pipeline resource holds this same list object, so it is cleared only
                        // after CreateOrUpdate has sent it. The next batch then refills it.
                        activityList.Clear();
                        result.Add(method);
                    }
                }

            }

            return result;
        }


        #region sas token

        /// <summary>
        /// Builds an HTTPS account-key connection string with the core.windows.net suffix. Neither
        /// argument is checked or escaped.
        /// </summary>
        public static string GetStorageConnectionString(string storageAccountName, string storageAccountKey)
        {
            return $"DefaultEndpointsProtocol=https;AccountName={storageAccountName};AccountKey={storageAccountKey};EndpointSuffix=core.windows.net";
        }

        public static void WriteAllText(string storageConnectionString, string path, string content, bool overwrite = false)
        {
            try
            {

                // Writes when no blob exists at the path or overwrite is set, and otherwise leaves
                // an existing one untouched. Any failure is rethrown wrapped with the path.
                if (overwrite || !BlobExists(storageConnectionString, path))
                    CreateBlob(storageConnectionString, path, content, overwrite);
            }
            catch (Exception ex)
            {
                throw new Exception($"WriteAllText exception for path {path}", ex);
            }
        }

        /// <summary>
        /// Returns the blob reference as fetched from the server. It returns null when the
        /// container does not exist or the lookup throws a StorageException.
        /// </summary>
        private static ICloudBlob GetBlobRef(String storageConnectionString, String path)
        {
            try
            {
                CloudBlobContainer container = GetContainer(storageConnectionString, path);
                // Keeps only the text after the first slash as the blob name. For example,
                // reports/sub/a.csv gives container reports and blob sub/a.csv. With no slash, the
                // whole path serves as both names.
                if (path.IndexOf('/') > -1)
                    path = path.Substring(path.IndexOf('/') + 1);

                return container.Exists() ? container.GetBlobReferenceFromServer(path) : null;

            }
            catch (Microsoft.Azure.Storage.StorageException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false when GetBlobRef yields null, and otherwise asks the service. Other errors
        /// are rethrown wrapped with the path.
        /// </summary>
        private static Boolean BlobExists(String storageConnectionString, String path)
        {
            try
            {
                ICloudBlob blob = GetBlobRef(storageConnectionString, path);
                return blob == null ? false : blob.Exists();
            }
            catch (Exception ex)
            {
                throw new Exception($"FileExists exception for path {path}", ex);
            }
        }

        /// <summary>
        /// Creates the container if it is missing. Then it returns without writing when the blob
        /// exists and overwrite is false.
        /// </summary>
        private static void CreateBlob(String storageConnectionString, String path, String content, bool overwrite = false)
        {
            try
            {
                CloudBlockBlob blob = null;
                CloudBlobContainer container = GetContainer(storageConnectionString, path);


                if (!container.Exists())
                    container.Create();

                if (BlobExists(storageConnectionString, path) && !overwrite)
                    return;


                // IndexOf returns -1 when there is no slash, so Substring(0) keeps the whole path,
                // matching GetBlobRef.
                path = path.Substring(path.IndexOf('/') + 1);
                blob = container.GetBlockBlobReference(path);
                (blob as CloudBlockBlob).UploadText(content);

            }
            catch (Exception ex)
            {
                throw new Exception($"CreateFile exception for path {path}", ex);
            }
        }

        /// <summary>
        /// Uses the part before the first slash, or the whole path, as the container name. It only
        /// builds a reference and does not contact the service.
        /// </summary>
        private static CloudBlobContainer GetContainer(String storageConnectionString, String path)
        {
            CloudBlobClient blobClient = GetBlobClient(storageConnectionString);
            if (path.IndexOf('/') > -1)
                path = path.Substring(0, path.IndexOf('/'));

            return blobClient.GetContainerReference(path);
        }

        /// <summary>
        /// Returns null when the connection string cannot be parsed or client creation throws a
        /// StorageException. In that case it writes a console message instead of throwing.
        /// </summary>
        private static CloudBlobClient GetBlobClient(String storageConnectionString)
        {
            Microsoft.Azure.Storage.CloudStorageAccount storageAccount = null;
            CloudBlobClient blobClient = null;

            if (Microsoft.Azure.Storage.CloudStorageAccount.TryParse(storageConnectionString, out storageAccount))
            {
                try
                {
                    blobClient = storageAccount.CreateCloudBlobClient();
                }
                catch (Microsoft.Azure.Storage.StorageException ex)
                {
                    Console.WriteLine("Error returned from the service: {0}", ex.Message);
                }
            }
            else
            {
                Console.WriteLine("A connection string has not been defined in the system environment variables. " +
                    "Add a environment variable named 'storageconnectionstring' with your storage " +
                    "connection string as a value.");
            }
            return blobClient;
        }



        /// <summary>
        /// With no stored policy name, an ad hoc policy uses the given permissions and expiry. With
        /// a name, both come from the container's stored access policy, and validTo and permissions
        /// go unused.
        /// </summary>
        public static String GetContainerSasToken(String storageConnectionString, String containerName, DateTime validTo,
            Microsoft.Azure.Storage.Blob.SharedAccessBlobPermissions permissions, String storedPolicyName = null)
        {
            CloudBlobClient blobClient = GetBlobClient(storageConnectionString);
            CloudBlobContainer container = blobClient.GetContainerReference(containerName);
            var sas = String.Empty;


            if (storedPolicyName == null)
            {
                // The start is set five minutes in the past, so a service clock running slightly
                // behind still accepts the token.
                Microsoft.Azure.Storage.Blob.SharedAccessBlobPolicy adHocSAS = new Microsoft.Azure.Storage.Blob.SharedAccessBlobPolicy()
                {
                    SharedAccessStartTime = DateTime.UtcNow.AddMinutes(-5),
                    SharedAccessExpiryTime = validTo,
                    Permissions = permissions,
                };

                sas = container.GetSharedAccessSignature(adHocSAS);
            }
            else
            {
                sas = container.GetSharedAccessSignature(null, storedPolicyName);
            }

            // GetSharedAccessSignature returns the query string with a leading '?', which is
            // dropped here.
            return sas.Substring(1);
        }

        /// <summary>
        /// Replaces each of &lt; &gt; % \ ? / with an underscore, so a/b?c becomes a_b_c. A null
        /// input throws.
        /// </summary>
        public static string GetValidAdfString(string input)
        {
            return input.Replace('<', '_').Replace('>', '_').Replace('%', '_')
                .Replace('\\', '_').Replace('?', '_').Replace('/', '_');
        }
        #endregion
    }
}
