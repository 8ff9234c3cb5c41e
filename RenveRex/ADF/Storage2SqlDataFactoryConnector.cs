/*
 * Turns warehouse load requests into Azure Data Factory pipelines of SQL Server stored-procedure
 * activities and runs them, in place of the SSIS packages that the ADFBase overrides are named
 * after. Each execute method collects BI4ActivityBase steps, passes them to CreateActivities,
 * wraps the result with CreateBI4Pipeline and returns what RunPipeline reports. Every activity
 * refers to the linked service named AzureHelpers.SQL_LINKED_SERVICE_NAME, which
 * CreateLinkedServices registers along with a blob storage service.
 */
using RenveRex.ADF.Model;
using RenveRex.Model;
using RenveRex.Model.General.SSIS;
using RenveRex.Model.Nav;
using RenveRex.SSIS.Model;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Microsoft.Azure.Management.DataFactory.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.ADF.Model.Models.BI4Activity;
using RenveRex.ADF.Model.Models.BI4LinkedServices;

namespace RenveRex.ADF
{
    public class Storage2SqlDataFactoryConnector : ADFBase
    {
        private const string containerRootUrl = "https://storage.example/d365fo-sql-tables-exported-from-on-prem";
        private const string sqlConnectionString = "Server=sql.example;Initial Catalog=BI4AX;Persist Security Info=False;User ID=<user>;Password=<password>;MultipleActiveResultSets=False;Encrypt=True;TrustServerCertificate=False;Connection Timeout=30;";

        public Storage2SqlDataFactoryConnector(RalreTo Instance, DatabaseDataSource DataSource, ILoggerService logger,
            AzureDataFactoryModel azureDataFactory) :
            base(Instance, DataSource, logger, azureDataFactory)
        {

        }

        /// <summary>
        /// Builds one pipeline, named after procedureName, from the entries of every module in the
        /// batch. All steps go into one flat list, but packageSteps restarts for each module, so
        /// dependencies only link steps within the same module.
        /// </summary>
        public override PackageExecutionResultInfo CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute(ProcessTarget ProcessTar, string procedureName, List<SSISModule> batch, string DWHServerName, string SSIsTargetDB, string InstancePath)
        {
            try
            {
                var steps = new List<BI4ActivityBase>();
                foreach (SSISModule moduleDef in batch)
                {
                    List<BI4ActivityBase> packageSteps = new List<BI4ActivityBase>();

                    foreach (var item in moduleDef.Modules)
                    {
                        // A colon at index 0 gives IndexOf 0, so that entry is kept; only a colon
                        // further in skips it.
                        if (item.IndexOf(':') > 0) continue;

                        // The activity name drops brackets and turns dots into underscores, while
                        // the unchanged entry is the procedure called: "[dbo].[LoadSales]" becomes
                        // activity "dbo_LoadSales".
                        steps.Add(new BI4SqlServerStoredProcedureActivity(item.Replace("[", "").Replace("]", "").Replace(".", "_"), item, AzureHelpers.SQL_LINKED_SERVICE_NAME));

                        packageSteps.Add(steps.Last());
                        if (packageSteps.Count > 1)
                        {
                            // The step added before the new one gets a dependency naming the new
                            // step; for entries A, B, C, A lists B, B lists C and C lists none.
                            packageSteps[packageSteps.Count - 2].Dependencies.Add(
                                new BI4ActivityDependency(packageSteps.Last().Name));
                        }
                    }
                }

                var childPipelines = CreateBI4Pipeline(procedureName, CreateActivities(steps));

                return RunPipeline(childPipelines);
            }
            catch (BI4Exception ex)
            {
                // Rebuilt with the same code, message, inner exception and method name, so callers
                // keep the original code rather than ERROR_1106.
                throw new BI4Exception(ex.Code, ex.Message, ex.InnerException, ex.MethodName);
            }
            catch (Exception ex)
            {
                var message = $"Package name {procedureName}{Environment.NewLine}{ex.Message}";
                // The inner exception passed on is ex.InnerException, not ex, so only the message
                // text of ex survives.
                throw new BI4Exception("ERROR_1106", message, ex.InnerException, "Storage2SqlDataFactoryConnector.CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute");
            }
        }
        /// <summary>
        /// Both the "Activity_" name and the pipeline name come from SubstringExecutionStepName of
        /// moduleName, while procudureName is the procedure actually executed.
        /// </summary>
        public override PackageExecutionResultInfo CreateSSISPackageSQLSingleTaskAndExecute(ProcessTarget ProcessTar, string procudureName, string moduleName, string DWHServerName, string SSISTargetDB, string InstancePath)
        {
            try
            {
                var realModuleName = SubstringExecutionStepName(moduleName);
                var steps = new List<BI4ActivityBase>();

                steps.Add(new BI4SqlServerStoredProcedureActivity("Activity_" + realModuleName, procudureName, AzureHelpers.SQL_LINKED_SERVICE_NAME));

                var activities = CreateActivities(steps);

                var childPipelines = CreateBI4Pipeline(realModuleName, activities);

                return RunPipeline(childPipelines);
            }
            catch (Exception ex)
            {
                var message = $"Package name {procudureName}{Environment.NewLine}{ex.Message}";

                // Every failure here, a BI4Exception included, becomes ERROR_1109, so an inner
                // error code survives only in the message text.
                throw new BI4Exception("ERROR_1109", message, ex.InnerException, "SSIS2017.CreateSSISPackageSQLSingleTaskAndExecute");
            }
        }

        /// <summary>
        /// With no try block, failures from building or running the pipeline reach the caller
        /// unwrapped.
        /// </summary>
        public override PackageExecutionResultInfo CreateSSISPackagesSQLTaskAndExecute(ProcessTarget processTargetEnum, string procedureName, string moduleName, List<SSISPackage> tableName, string DWHServerName, string SSISTargetDB, string _InstancePath)
        {
            var steps = new List<BI4ActivityBase>();

            foreach (SSISPackage item in tableName)
            {
                // Only Stage and DataWarehouse add steps; any other target, or an empty tableName,
                // passes an empty step list on.
                switch (processTargetEnum)
                {
                    case ProcessTarget.Stage:
                        var parameters = new Dictionary<string, BI4SqlServerStoredProcedureParameter>();
                        // In Stage every package calls the same procedureName and only TableList
                        // differs, quoted so that "Sales" is sent as 'Sales'.
                        parameters.Add("TableList", new BI4SqlServerStoredProcedureParameter("'" + item.SQLText.ScriptName + "'", AzureHelpers.DB_SP_STRING_TYPE_NAME));
                        steps.Add(new BI4SqlServerStoredProcedureActivity("Activity_" + item.SQLText.ScriptName, procedureName, AzureHelpers.SQL_LINKED_SERVICE_NAME, parameters));

                        break;

                    case ProcessTarget.DataWarehouse:
                        // In DataWarehouse the script name is itself the procedure, named the same
                        // way as in the group method.
                        steps.Add(new BI4SqlServerStoredProcedureActivity("Activity_" + item.SQLText.ScriptName.Replace("[", "").Replace("]", "").Replace(".", "_"), item.SQLText.ScriptName, AzureHelpers.SQL_LINKED_SERVICE_NAME));
                        break;
                }
            }

            var activities = CreateActivities(steps);
            var childPipelines = CreateBI4Pipeline(moduleName, activities);

            return RunPipeline(childPipelines);
        }

        /// <summary>Analysis Services databases are processed through SSIS, not through a data factory pipeline.</summary>
        public override PackageExecutionResultInfo CreateSSISPackagesSSASTaskAndExecute(string packageName, object _database, string DWHServerName, string SSISTargetDB, string _InstancePath, bool ProcessArchive)
        {
            throw new BI4Exception("ERROR_1108", $"Package name {packageName}{Environment.NewLine}Analysis Services processing does not run through Azure Data Factory.", null, "Storage2SqlDataFactoryConnector.CreateSSISPackagesSSASTaskAndExecute");
        }

        public void CreateLinkedServices()
        {
            CreateLinkedServices(GetLinkedServices());
        }

        private List<BI4LinkedServiceModel> GetLinkedServices()
        {
            // Built from the data source's data factory account name and blob key, with the
            // endpoint suffix fixed to core.windows.net.
            string storageConnString = $"DefaultEndpointsProtocol=https;AccountName={DataSource.ADF.ADFAccountName};AccountKey={DataSource.ADF.ADFBlobKey};EndpointSuffix=core.windows.net";

            var result = new List<BI4LinkedServiceModel>();

            // The SQL linked service reaches the instance's warehouse database through the
            // integration runtime configured for the data factory.
            string dwhConnString = Instance.WarehouseDataSource.GetConnectionString(true, false);
            // SQL_LINKED_SERVICE_NAME is the name every stored-procedure activity in this
            // connector refers to.
            result.Add(new BI4SqlServerLinkedServiceModel(AzureHelpers.SQL_LINKED_SERVICE_NAME, dwhConnString, DataSource.ADF.ADFIntegrationRuntime));
            
            result.Add(new BI4StorageLinkedServiceModel(AzureHelpers.STORAGE_LINKED_SERVICE_NAME, storageConnString));

            return result;
        }
    }
}
