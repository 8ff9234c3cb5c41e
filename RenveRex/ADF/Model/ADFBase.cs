/*
 * Turns prepared activity and linked-service models into Azure Data Factory objects, runs
 * pipelines and gathers the results as SSIS-style execution logs. The constructor signs in with
 * the factory's tenant, application id and key, and builds the management client that every later
 * call uses with the factory's resource group and name. Callers register linked services, convert
 * activity models into SDK activities, publish them as a pipeline, then run pipelines by name.
 * Converting a copy activity also creates its blob and SQL datasets. Running polls each run until
 * it leaves the queued or in-progress state, signing in again when the token nears expiry, and
 * records every activity run as a task host, plus an error entry for failed ones.
 */
using Microsoft.Azure.Management.DataFactory;
using Microsoft.Azure.Management.DataFactory.Models;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.Rest;
using System;
using Microsoft.Azure.Management.Storage.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent;
using Microsoft.Azure.Management.ResourceManager.Fluent.Authentication;
using Microsoft.Azure.Management.ResourceManager.Fluent.Core;
using RenveRex.ADF.Model;
using RenveRex.ADF.Model.Models.BI4Activity;
using RenveRex.ADF.Model.Models.BI4LinkedServices;
using System.Collections.Generic;
using System.Linq;
using RenveRex.SSIS.Model;
using System.Threading;
using System.Data;
using RenveRex.Utility.TimeStatistics;
using System.Text;
using System.IO;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System.Windows.Forms;
using RenveRex.Model;
using RenveRex.Model.General.SSIS;


namespace RenveRex.ADF.Model
{
    /// <summary>Runs the SSIS steps as Azure Data Factory pipelines.</summary>
    public abstract class ADFBase : SSISBase
    {
        protected DatabaseDataSource DataSource { get; set; }
        /// <summary>
        /// Public, and rebuilt by every call to Authenticate, so code outside this class should
        /// read it again rather than keep an earlier instance across a long pipeline run.
        /// </summary>
        public DataFactoryManagementClient Client;
        /// <summary>
        /// Sign-in authority; the placeholder is filled with the factory's tenant id.
        /// </summary>
        private const string AUTHORITY_ADDRESS = "https://login.windows.net/{0}";
        /// <summary>
        /// Resource the access token is requested for, so the token only authorizes calls to the
        /// Azure management API.
        /// </summary>
        private const string TARGET_RESOURCE = "https://management.azure.com/";


        /// <summary>
        /// Token-based credentials shared by the Data Factory client and the storage client, and
        /// replaced on every sign-in.
        /// </summary>
        private ServiceClientCredentials _serviceClientCredentials;
        private DateTimeOffset _tokenExpiresOn;
        /// <summary>
        /// Supplies the tenant, application credentials, subscription, resource group and factory
        /// name used by every call.
        /// </summary>
        private AzureDataFactoryModel _azureDataFactory;

        #region Constructor

        public ADFBase(RenveRex.Model.RalreTo Instance, RenveRex.Model.DatabaseDataSource DataSource, ILoggerService _logger, AzureDataFactoryModel azureDataFactory) : base(Instance, _logger)
        {
            this.DataSource = DataSource;

            _azureDataFactory = azureDataFactory;

            // Must follow the assignment of _azureDataFactory, because Authenticate reads the
            // tenant and credentials from it; construction therefore blocks on the network.
            Authenticate();
        }

        #endregion Constructor

        #region Connection

        /// <summary>
        /// Uses the client-credentials flow (application id and key, no user), waits synchronously
        /// for the token, then rebuilds the client around it.
        /// </summary>
        private void Authenticate()
        {

            AuthenticationContext authenticationContext = new AuthenticationContext(string.Format(AUTHORITY_ADDRESS, _azureDataFactory.TenantID));
            ClientCredential clientCredential = new ClientCredential(_azureDataFactory.ApplicationId, _azureDataFactory.AuthenticationKey);
            // Blocking on Result means a rejected sign-in surfaces as an AggregateException here,
            // in the constructor or in the polling loop.
            AuthenticationResult result = authenticationContext.AcquireTokenAsync(TARGET_RESOURCE, clientCredential).Result;
            // The token's expiry is kept so that status polling signs in again shortly before it
            // passes.
            _tokenExpiresOn = result.ExpiresOn;
            _serviceClientCredentials = new TokenCredentials(result.AccessToken);
            // The client is created anew rather than updated, since its credentials are fixed when
            // it is constructed.
            CreateDFClient();
        }

        private void CreateDFClient()
        {
            Client = new DataFactoryManagementClient(_serviceClientCredentials);
            Client.SubscriptionId = _azureDataFactory.SubscriptionId;
        }

        #endregion Connection

        #region LinkedService Creation


        /// <summary>
        /// Registers an Azure Storage linked service under the model's name; CreateOrUpdate
        /// replaces any existing linked service of that name in the factory.
        /// </summary>
        private void CreateStorageLinkedService(BI4StorageLinkedServiceModel bi4StorageLinkedService)
        {
            using (new StorageManagementClient(RestClient.Configure().WithEnvironment(AzureEnvironment.AzureGlobalCloud)
                          .WithCredentials(new AzureCredentials(_serviceClientCredentials, null, _azureDataFactory.TenantID, AzureEnvironment.AzureGlobalCloud)).Build()))
            {
                // The connection string is wrapped in the SDK's SecureString so it is sent as a
                // secret-typed value in the definition.
                LinkedServiceResource storageLinkedService = new LinkedServiceResource(
                    new AzureStorageLinkedService
                    {
                        ConnectionString =
                    new SecureString(bi4StorageLinkedService.StorageConnectionString)
                    });
                Client.LinkedServices
                    .CreateOrUpdate(_azureDataFactory.ResourceGroup, _azureDataFactory.Name,
                    bi4StorageLinkedService.Name,storageLinkedService);
            }
        }

        /// <summary>
        /// Registers a SQL Server linked service that connects through the integration runtime
        /// named in the model, again replacing any existing service of the same name.
        /// </summary>
        private void CreateSqlServerLinkedService(BI4SqlServerLinkedServiceModel linkedService)
        {
            var sqlServerLinkedService = new SqlServerLinkedService
            {
                ConnectionString = new SecureString(linkedService.ConnectionString),
                ConnectVia = new IntegrationRuntimeReference(linkedService.IntegrationRuntime)
            };
            LinkedServiceResource SqlLinkedService = new LinkedServiceResource(sqlServerLinkedService);

            // Create linked service
            Client.LinkedServices
                .CreateOrUpdate(_azureDataFactory.ResourceGroup, _azureDataFactory.Name,
                            linkedService.Name, SqlLinkedService);
        }

        /// <summary>
        /// Each model is dispatched by its runtime subtype; a model that is neither storage nor SQL
        /// Server, or a null entry, is skipped without error.
        /// </summary>
        public void CreateLinkedServices(List<BI4LinkedServiceModel> linkedServices)
        {
            foreach (var service in linkedServices)
            {
                var storageService = service as BI4StorageLinkedServiceModel;
                if (storageService != null) { CreateStorageLinkedService(storageService); continue; }

                var sqlService = service as BI4SqlServerLinkedServiceModel;
                if (sqlService != null) { CreateSqlServerLinkedService(sqlService); continue; }


            }
        }

        #endregion LinkedService Creation

        #region BICH Dataset Creation

        /// <summary>
        /// Defines a table dataset over a linked service referenced only by name, so that linked
        /// service is expected to be registered first through CreateLinkedServices.
        /// </summary>
        private void CreateBI4SqlDataset(string sqlDataSetName, string sqlTableName, string linkedServiceName)
        {
            AzureSqlTableDataset azureSqlTableDataset = new AzureSqlTableDataset
            {
                LinkedServiceName = new LinkedServiceReference { ReferenceName = linkedServiceName },
                TableName = sqlTableName
            };
            DatasetResource sqlBICHDataset = new DatasetResource(azureSqlTableDataset);
            Client.Datasets.CreateOrUpdate(_azureDataFactory.ResourceGroup, _azureDataFactory.Name, sqlDataSetName, sqlBICHDataset);
        }

        /// <summary>
        /// Describes a blob file by folder, file name, text format and column structure, which
        /// gives the copy activity the layout of its source.
        /// </summary>
        private void CreateBI4BlobDataset(string blobDataSetName, string linkedServiceName, string folderName,string fileName, DatasetStorageFormat storageFormat, List<DatasetDataElement> structure)
        {

            AzureBlobDataset azureBlobDataset = new AzureBlobDataset
            {
                LinkedServiceName = new LinkedServiceReference { ReferenceName = linkedServiceName },
                FolderPath = folderName,
                FileName = fileName,
                Format = storageFormat,
                Structure = structure,
               

            };
            DatasetResource azureBlob = new DatasetResource(azureBlobDataset);
            Client.Datasets.CreateOrUpdate(_azureDataFactory.ResourceGroup, _azureDataFactory.Name, blobDataSetName, azureBlob);

        }

        #endregion

        /// <summary>
        /// Create ADF activities and set dependecies between them
        /// </summary>
        /// <param name="bi4Activities"></param>
        /// <returns></returns>
        public List<Activity> CreateActivities(List<BI4ActivityBase> bi4Activities)
        {
            // Activities are built in input order, and only the if-condition case reads or changes
            // the list built so far.
            List<Activity> activities = new List<Activity>();
            foreach (var bi4Activity in bi4Activities)
            {
                // A type with no case here is not converted and does not appear in the returned
                // list.
                switch (bi4Activity.Type)
                {
                    case BI4ActivityType.STORED_PROCEDURE:
                        activities.Add(CreateBI4StoredProcedureActivity(bi4Activity));
                        break;
                    case BI4ActivityType.COPY:
                        activities.Add(CreateBI4CopyActivity(bi4Activity));
                        break;
                    case BI4ActivityType.WEB:
                        activities.Add(CreateBI4WebActivity(bi4Activity));
                        break;
                    case BI4ActivityType.IF_CONDITION:
                        // The branch activities are taken from the activities already built, so
                        // they must come before the if-condition in the input list. Names not yet
                        // built are silently left out, and the chosen activities are removed from
                        // the top-level list.
                        activities.Add(CreateBI4IfConditionActivity(bi4Activity, activities));
                        break;
                    case BI4ActivityType.USQL:
                        activities.Add(CreateBI4USqlActivity(bi4Activity));
                        break;
                }
            }
            return activities;
        }

        private CustomActivity CreateBI4CustomActivity(BI4ActivityBase bi4Activity)
        {
            // The cast yields null for any other subtype, so the property reads below would throw
            // NullReferenceException; the same holds for each converter in this class.
            var customActivity = bi4Activity as BI4CustomActivity;
            return new CustomActivity
            {
                FolderPath = customActivity.FolderPath,
                ExtendedProperties = customActivity.ExtendedProperties,
                Command = customActivity.Command,
                Name = customActivity.Name,
                DependsOn = GetActivityDependencies(bi4Activity)
            };
        }

        private DataLakeAnalyticsUSQLActivity CreateBI4USqlActivity(BI4ActivityBase bi4Activity)
        {
            var uSqlActivity = bi4Activity as BI4USqlActivity;
            return new DataLakeAnalyticsUSQLActivity
            {
                DependsOn = GetActivityDependencies(bi4Activity)
            };
        }

        /// <summary>
        /// Builds a branch activity whose true and false lists are selected by name from the
        /// activities already converted.
        /// </summary>
        private IfConditionActivity CreateBI4IfConditionActivity(BI4ActivityBase bi4Activity, List<Activity> activities)
        {
            var ifConditionActivity = bi4Activity as BI4IfConditionActivity;
            var ifconditionAct = new IfConditionActivity
            {
                Expression = new Expression(ifConditionActivity.Expression),
                Name = ifConditionActivity.Name,
                IfFalseActivities = activities.Where(item => ifConditionActivity.IfFalseActivities.Contains(item.Name)).ToList(),
                IfTrueActivities = activities.Where(item => ifConditionActivity.IfTrueActivities.Contains(item.Name)).ToList(),
                DependsOn = GetActivityDependencies(bi4Activity)
            };
            // Example: with built list [A, B, C], true names [A] and false names [C], the branches
            // get A and C, and the list is left as [B] before the if-condition itself is added.
            activities.RemoveAll(item => ifconditionAct.IfTrueActivities.Contains(item) || ifconditionAct.IfFalseActivities.Contains(item));
            return ifconditionAct;
        }

        private WebActivity CreateBI4WebActivity(BI4ActivityBase bi4Activity)
        {
            // The web call always uses POST with Basic authentication built from the model's user
            // name and password.
            var webActivity = bi4Activity as BI4WebActivity;
            return new WebActivity
            {
                Authentication = new WebActivityAuthentication
                {
                    Username = webActivity.Username,
                    Password = new SecureString(webActivity.Password),
                    Type = "Basic"
                },
                Url = webActivity.Url,
                Method = "POST",
                Name = webActivity.Name,
                DependsOn = GetActivityDependencies(bi4Activity)
            };
        }
        private SqlServerStoredProcedureActivity CreateBI4StoredProcedureActivity(BI4ActivityBase bi4Activity)
        {
            var storedProcActivity = bi4Activity as BI4SqlServerStoredProcedureActivity;
            // Each model parameter is copied into the SDK type; Dictionary.Add throws
            // ArgumentException if a key repeats.
            Dictionary<string, StoredProcedureParameter> storedProcedureParameters = new Dictionary<string, StoredProcedureParameter>();
            foreach (var item in storedProcActivity.StoredProcedureParameters)
            {
                storedProcedureParameters.Add(item.Key, new StoredProcedureParameter(item.Value.Value, item.Value.Type));
            }
            return new SqlServerStoredProcedureActivity
            {
                Name = AzureHelpers.GetValidAdfString(bi4Activity.Name),
                StoredProcedureName = storedProcActivity.StoredProcedureName,
                LinkedServiceName = new LinkedServiceReference(storedProcActivity.LinkedServiceName),
                StoredProcedureParameters = storedProcedureParameters,
                DependsOn = GetActivityDependencies(bi4Activity)
            };
        }

        private CopyActivity CreateBI4CopyActivity(BI4ActivityBase bi4Activity)
        {
            var copyActivity = bi4Activity as BI4CopyActivity;
            // Building this activity already writes to the factory: the blob source dataset and
            // the SQL sink dataset are created or overwritten here, before any pipeline exists.
            CreateBI4BlobDataset(copyActivity.Blob.Name, copyActivity.Blob.LinkedServiceName, copyActivity.Blob.FolderName, copyActivity.Blob.FileName, 
                copyActivity.Blob.FileTextFormat, copyActivity.Blob.DataSetElements);
            var blobInputs = new List<DatasetReference>()
                    {
                        new DatasetReference
                        {
                            ReferenceName = copyActivity.Blob.Name
                        }
                    };
            CreateBI4SqlDataset(copyActivity.Sql.Name, copyActivity.Sql.SqlTableName, copyActivity.Sql.LinkedServiceName);
            var sqlOutputs = new List<DatasetReference>()
            {
                new DatasetReference
                {
                    ReferenceName = copyActivity.Sql.Name
                }
            };
            // Copies from the blob dataset to the SQL table, with the datasets linked only by the
            // names just registered.
            return new CopyActivity
            {
                Name = bi4Activity.Name,
                Inputs = blobInputs,
                Outputs = sqlOutputs,
                Source = new BlobSource(),
                Sink = new SqlSink(),
                DependsOn = GetActivityDependencies(bi4Activity)
            };
        }
        /// <summary>
        /// Create pipeline with the given activities
        /// </summary>
        /// <param name="pipelineName"></param>
        /// <param name="activities"></param>
        /// <returns></returns>
        public List<string> CreateBI4Pipeline(string pipelineName, List<Activity> activities)
        {
            // Publishing is delegated to AzureHelpers with this factory's resource group and name,
            // and the list it returns is handed back unchanged.
            return AzureHelpers.CreatePipeline(Client, pipelineName, activities, _azureDataFactory.ResourceGroup, _azureDataFactory.Name, 0);
        }
        /// <summary>
        /// Run all pipelines by their name and save the results into formed SSIS log
        /// </summary>
        /// <param name="pipelineNames"></param>
        /// <returns></returns>
        public PackageExecutionResultInfo RunPipeline(List<string> pipelineNames)
        {
            // A single result object collects task hosts and errors from every pipeline in the
            // list.
            PackageExecutionResultInfo logs = new PackageExecutionResultInfo();
            // Pipelines run one after another; the next one starts only after the previous one
            // reaches a status other than queued or in progress.
            foreach (var pipelineName in pipelineNames)
            {
                Console.WriteLine("Creating pipeline run...");
                // Recorded before the run is requested so that the activity-run query below can
                // build its time window from it.
                DateTime runStartUtc = DateTime.UtcNow;
                // Waits synchronously for the start request; the returned run id is what every
                // status and activity query below uses.
                CreateRunResponse runResponse = Client.Pipelines.CreateRunWithHttpMessagesAsync(_azureDataFactory.ResourceGroup, _azureDataFactory.Name, pipelineName).Result.Body;
                Console.WriteLine("Pipeline run ID: " + runResponse.RunId);

                // Check the pipeline run status until it is no longer in progress or queued
                Console.WriteLine("Checking pipeline run status...");
                PipelineRun pipelineRun;
                while (true)
                {
                    // Example: with a token expiring at 12:00, a poll at 11:56 sees 12:01 >= 12:00
                    // and signs in again, which also replaces Client before the Get call.
                    if (DateTimeOffset.UtcNow.AddMinutes(5) >= _tokenExpiresOn)
                        Authenticate();
                    pipelineRun = Client.PipelineRuns.Get(_azureDataFactory.ResourceGroup, _azureDataFactory.Name, runResponse.RunId);
                    Console.WriteLine("Status: " + pipelineRun.Status);
                    // Waits five seconds between polls; any other status, such as success, failure
                    // or cancellation, ends the loop and moves on to the activity query.
                    if (pipelineRun.Status == "InProgress" || pipelineRun.Status == "Queued")
                        System.Threading.Thread.Sleep(5000);
                    else
                        break;
                }

                // Check the copy activity run details
                Console.WriteLine("Checking copy activity run details...");
                // Only activity runs that fall inside a window from ten minutes before the run was
                // started to ten minutes after the current UTC time are returned.
                var activityRuns = Client.ActivityRuns.QueryByPipelineRun(
                        _azureDataFactory.ResourceGroup, _azureDataFactory.Name, runResponse.RunId, new RunFilterParameters(
                        runStartUtc.AddMinutes(-10), DateTime.UtcNow.AddMinutes(10)));
                foreach (var run in activityRuns.Value)
                {
                    // A missing start or end time becomes DateTime.MinValue and a missing duration
                    // becomes int.MinValue; the success flag is true for every status except
                    // Failed.
                    logs.SSISTaskHosts.Add(new Bi4TaskHost(run.ActivityRunStart.HasValue? run.ActivityRunStart.Value : DateTime.MinValue
                            , run.ActivityRunEnd.HasValue ? run.ActivityRunEnd.Value : DateTime.MinValue
                            , run.ActivityName
                            , run.DurationInMs.HasValue? run.DurationInMs.Value : int.MinValue
                            , run.PipelineName
                            , run.Status != "Failed"
                            ));
                    if (run.Status == "Failed")
                    {
                        // A failed activity also adds an error entry carrying the pipeline name,
                        // the activity name and the error object's string form.
                        logs.SSISExecErrors.Add(new BI4DtsError(run.PipelineName, run.Error.ToString(), run.ActivityName));
                    }
                }
            }
            return logs;
        }

        /// <summary>
        /// Converts each dependency into its activity name plus the string form of each condition;
        /// an activity with no dependencies gets an empty list rather than null.
        /// </summary>
        private List<ActivityDependency> GetActivityDependencies(BI4ActivityBase bi4Activity)
        {
            List<ActivityDependency> activityDependencyList = new List<ActivityDependency>();
            foreach (var bi4Dependency in bi4Activity.Dependencies)
            {
                var dependency = new ActivityDependency();
                dependency.Activity = bi4Dependency.DependencyName;
                dependency.DependencyConditions = new List<string>();
                foreach (var bi4Condition in bi4Dependency.Conditions)
                {
                    dependency.DependencyConditions.Add(bi4Condition.ToString());
                }
                activityDependencyList.Add(dependency);
            }
            return activityDependencyList;
        }
    }
}
