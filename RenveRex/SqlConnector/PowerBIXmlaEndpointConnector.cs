/*
 * Connects to a Power BI XMLA endpoint and pushes tabular model changes to it. ConnectToServer
 * creates the server object if it is missing, gets an access token for client-secret credentials,
 * connects, and reads server properties. The other methods then work on AnalysisDatabase.
 * CreateDatabase adds a database only when none with that name exists. The update and deploy
 * methods edit AnalysisDatabase.Model in memory, then send the whole database as a TMSL
 * createOrReplace script through ExecuteTmsl.
 */
using RenveRex.AccessToken;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Core;
using Microsoft.AnalysisServices.Tabular;
using Database = Microsoft.AnalysisServices.Tabular.Database;

namespace RenveRex.SqlConnector
{
    public class PowerBIXmlaEndpointConnector : TabularDatabaseConnector
    {
        #region Constructors
        public PowerBIXmlaEndpointConnector(RalreTo instance, ILoggerService loggerService) : base(instance, loggerService) { }
        #endregion
        protected override bool CreateDatabase(string databaseName)
        {
            try
            {
                // If a database with this name already exists, nothing is created or changed and
                // the method still returns true.
                if (AnalysisServer.Databases.FindByName(databaseName) is null)
                {
                    int compatibilityLevel = GetDbCompatibilityLevel();
                    // The compatibility level is raised to at least 1500. A server value of 1200
                    // becomes 1500, while 1600 stays 1600.
                    Microsoft.AnalysisServices.Tabular.Database newDatabase = new Microsoft.AnalysisServices.Tabular.Database
                    {
                        Name = databaseName, ID = databaseName,
                        CompatibilityLevel = (compatibilityLevel < 1500) ? 1500 : compatibilityLevel,
                        StorageEngineUsed = StorageEngineUsed.TabularMetadata,
                        Model = new Microsoft.AnalysisServices.Tabular.Model {DefaultPowerBIDataSourceVersion = PowerBIDataSourceVersion.PowerBI_V3}
                    };
                    // The new database is registered first, so the AnalysisDatabase used by Update
                    // below refers to this object.
                    SetAnalysisDatabase(newDatabase);
                    AnalysisServer.Databases.Add(newDatabase);
                    // ExpandFull sends the database together with its full model definition to the
                    // server.
                    AnalysisDatabase.Update(UpdateOptions.ExpandFull);
                }
                return true;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                var message = ex.Message4BI();
                throw new AnalysisConnectorException("ERROR_97", message, ex, "PowerBIXmlaEndpointConnector.CreateAnalysisDatabase");
            }
            catch (AnalysisConnectorException ex)
            {
                var message = ex.Message4BI();
                throw new AnalysisConnectorException("ERROR_97", message, ex, "PowerBIXmlaEndpointConnector.CreateAnalysisDatabase");
            }
            catch (Exception ex)
            {
                // A user cancellation maps to ERROR_162 and every other failure to ERROR_97. An
                // AnalysisConnectorException raised inside the try is wrapped again, not rethrown
                // as is.
                string message = ex.Message4BI();
                if (ex.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", message, ex, "PowerBIXmlaEndpointConnector.CreateAnalysisDatabase");
                else
                    throw new AnalysisConnectorException("ERROR_97", message, ex, "PowerBIXmlaEndpointConnector.CreateAnalysisDatabase");
            }
        }
        public override bool ConnectToServer()
        {
            bool connect = false;
            try
            {
                // A server object released by Disconnect is created again first. When already
                // connected, the token and connect steps are skipped and the method returns true.
                if (AnalysisServerCore == null) Init();
                if (!AnalysisServerCore.Connected)
                {
                    // A missing server name makes the method return false instead of throwing.
                    if (String.IsNullOrEmpty(((DatabaseDataSource)DataSource).ServerInstanceName))
                        return false;
                    #region Check AccessToken
                    // Only client-secret credentials fetch a token here. Other authentication
                    // types connect with the connection string alone.
                    if (((DatabaseDataSource)DataSource).Credentials.AuthenticationType == AuthenticationType.ClientSecret)
                    {
                        string scope = "analysis.windows.net/powerbi/api";
                        GetAccessToken accessTokenUtils = new GetAccessToken(((DatabaseDataSource)DataSource).Credentials.ClientID, ((DatabaseDataSource)DataSource).Credentials.TenantID,
                                                                                ((DatabaseDataSource)DataSource).Credentials.SecretKey, scope);
                        GetTokenResult resultMessage = null;
                        // The async token call runs on the thread pool and is waited on
                        // synchronously, so the whole method stays blocking.
                        Task<GetTokenResult> getTokenTask = Task.Run(async () => await accessTokenUtils.GetTokenWithSecretKey(((DatabaseDataSource)DataSource).AccessToken));
                        resultMessage = getTokenTask.GetAwaiter().GetResult();
                        // A token failure is thrown as a plain Exception. The generic catch below
                        // turns it into ERROR_94 carrying the raw message.
                        if (resultMessage.IsError) throw new Exception(resultMessage.ErrorMessage);
                        ((DatabaseDataSource)DataSource).AccessToken.AccessToken = resultMessage.AccessToken;
                    }
                    #endregion
                    // The connection string is built with showCredentialsPassword set to false.
                    AnalysisServerCore.Connect(DataSource.GetAnalysisConnectionString(showCredentialsPassword: false));
                    ReadServerProperties();
                }
                connect = true;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                throw new AnalysisConnectorException("ERROR_94", ex.Message4BI(), ex, "PowerBIXmlaEndpointConnector.ConnectToServer");
            }
            catch (Exception ex)
            {
                // For failures that are not cancellations, ex.Message is used rather than
                // Message4BI.
                if (ex.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", ex.Message4BI(), ex, "PowerBIXmlaEndpointConnector.ConnectToServer");
                else
                    throw new AnalysisConnectorException("ERROR_94", ex.Message, ex, "PowerBIXmlaEndpointConnector.ConnectToServer");
            }
            return connect;
        }
        public override void UpdateDimensions(IEnumerable<TabularDimensionObject> dimensions)
        {
            // Dimensions are applied with rebuildDim false, unlike UpdateFacts. Translations and
            // role references are cleaned only after every dimension has been applied to the
            // model.
            foreach (TabularDimensionObject dimension in dimensions)
                dimension.ApplyToModel(AnalysisDatabase.Model, rebuildDim: false, isPbiXmla: true);
            TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(AnalysisDatabase.Model);
            foreach (ModelRole role in AnalysisDatabase.Model.Roles)
                TabularUtils.RebuildModelRoleReferences(role, AnalysisDatabase.Model);
            // The finally block reloads the database object from the server whether or not the
            // script succeeded.
            try
            {
                // createOrReplace sends the entire database definition, not just the changed
                // dimensions.
                string jsonCmd = JsonScripter.ScriptCreateOrReplace(AnalysisDatabase, allowOverwrite: false);
                ExecuteTmsl(jsonCmd);
            }
            catch (Exception ex) { throw ex; }
            finally { if (AnalysisDatabase != null) AnalysisDatabase.Refresh(true); }
        }
        public override void UpdateFacts(IEnumerable<TabularMeasureGroupObject> facts, IEnumerable<TabularDimensionObject> dimensions)
        {
            // Here dimensions are applied with rebuildDim true before any fact-table work.
            foreach (TabularDimensionObject dimension in dimensions)
                dimension.ApplyToModel(AnalysisDatabase.Model, rebuildDim: true, isPbiXmla: true);
            foreach (TabularMeasureGroupObject fact in facts)
                fact.RemoveMesGroupWizardObjectsOnModelTable(AnalysisDatabase.Model);
            // All removals happen before translation cleanup, so the cleanup runs on the final set
            // of objects.
            RemoveRemovedRelationshipsOnModel();
            TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(AnalysisDatabase.Model);
            foreach (TabularMeasureGroupObject fact in facts)
                fact.ApplyToRelatedTableOnModelPbiXmla(AnalysisDatabase.Model);
            // Role references are rebuilt last, once every table change is in place.
            foreach (ModelRole role in AnalysisDatabase.Model.Roles)
                TabularUtils.RebuildModelRoleReferences(role, AnalysisDatabase.Model);
            try
            {
                string jsonCmd = JsonScripter.ScriptCreateOrReplace(AnalysisDatabase, allowOverwrite: false);
                ExecuteTmsl(jsonCmd);
            }
            catch (Exception ex) { throw ex; }
            finally { if (AnalysisDatabase != null) AnalysisDatabase.Refresh(true); }
        }
        public override void DeployPartitions(IEnumerable<TabularMeasureGroupObject> facts)
        {
            foreach (TabularMeasureGroupObject fact in facts)
            {
                Table existingFactTable = TabularUtils.GetExistingFactTable(AnalysisDatabase.Model, fact);
                // A fact with no existing table in the model is skipped silently, and its
                // partitions are not rebuilt.
                if (!(existingFactTable is null)) fact.RebuildPartitionsPbiXmla(existingFactTable);
            }
            // Unlike the update methods, no refresh follows the script, so the local object keeps
            // its in-memory edits even if execution fails.
            try
            {
                string jsonCmd = JsonScripter.ScriptCreateOrReplace(AnalysisDatabase, allowOverwrite: false);
                ExecuteTmsl(jsonCmd);
            }
            catch (Exception ex) { throw ex; }
        }
    }
}
