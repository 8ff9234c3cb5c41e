/*
 * Drives a Power BI XMLA endpoint through the inherited tabular connector, using the
 * AnalysisServerCore, AnalysisServer and AnalysisDatabase state held by the base class.
 * ConnectToServer connects once and reads server properties, and CreateDatabase adds a database
 * only when none of that name exists yet. UpdateDimensions, UpdateFacts and DeployPartitions first
 * edit the in-memory Model. They then script the whole database as a TMSL createOrReplace command
 * and send it with ExecuteTmsl. Connection and creation errors are rethrown as
 * AnalysisConnectorException with an error code, and ERROR_162 marks failures recognised as a user
 * cancel.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;

namespace RenveRex.SqlConnector.Smo.Database.Analysis
{
    public class PowerBIXmlaEndpointConnector : TabularDatabaseConnector
    {
        #region Constructors

        public PowerBIXmlaEndpointConnector(RalreTo instance, ILoggerService loggerService) : base(instance, loggerService)
        {
        }

        #endregion

        #region Methods
        #region Non-Public

        protected override bool CreateDatabase(string databaseName)
        {
            try
            {
                // An existing database of that name is left unchanged, and the method still
                // returns true.
                if (AnalysisServer.Databases.FindByName(databaseName) is null)
                {
                    var compatibilityLevel = GetDbCompatibilityLevel();

                    var db = new Microsoft.AnalysisServices.Tabular.Database
                    {
                        Name = databaseName,
                        ID = databaseName,
                        CompatibilityLevel = compatibilityLevel < 1500 ? 1500 : compatibilityLevel,
                        StorageEngineUsed = Microsoft.AnalysisServices.StorageEngineUsed.TabularMetadata,
                    };

                    var dbModel = new Microsoft.AnalysisServices.Tabular.Model
                    {
                        DefaultPowerBIDataSourceVersion = PowerBIDataSourceVersion.PowerBI_V3
                    };  

                    db.Model = dbModel;

                    // This runs before Update so that AnalysisDatabase refers to the new database.
                    // Update with ExpandFull then sends it and its model to the server.
                    SetAnalysisDatabase(db);

                    AnalysisServer.Databases.Add(db);
                    AnalysisDatabase.Update(Microsoft.AnalysisServices.UpdateOptions.ExpandFull);
                }
                return true;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                // All three catch blocks use ERROR_97 unless a user cancel is detected. An
                // AnalysisConnectorException from inside is wrapped again in a new one.
                var message = ex.Message4BI();
                throw new AnalysisConnectorException("ERROR_97", message, ex, "PowerBIXmlaEndpointConnector.CreateAnalysisDatabase");
            }
            catch (AnalysisConnectorException ex_pi)
            {
                var message = ex_pi.Message4BI();
                throw new AnalysisConnectorException("ERROR_97", message, ex_pi, "PowerBIXmlaEndpointConnector.CreateAnalysisDatabase");
            }
            catch (Exception ex)
            {
                var message = ex.Message4BI();
                // A cancellation by the user is reported with ERROR_162 instead of ERROR_97.
                if(ex.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", message, ex, "PowerBIXmlaEndpointConnector.CreateAnalysisDatabase");
                else
                    throw new AnalysisConnectorException("ERROR_97", message, ex, "PowerBIXmlaEndpointConnector.CreateAnalysisDatabase");
            }
        }
        #endregion Non-Public
        #region Public

        public override bool ConnectToServer()
        {
            try
            {
                //check if already connected else connect
                if (!AnalysisServerCore.Connected)
                {
                    //check if we have the instance name to perform a connection
                    if (string.IsNullOrEmpty(DataSource.ServerInstanceName))
                        return false;

                    AnalysisServerCore.Connect(DataSource.GetAnalysisConnectionString(false));
                    // Server properties are read only right after a new connection is made.
                    ReadServerProperties();
                }

                return true;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                var message = ex.Message4BI();
                throw new AnalysisConnectorException("ERROR_94", message, ex, "PowerBIXmlaEndpointConnector.ConnectToServer");
            }
            catch (Exception ex)
            {
                if(ex.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", ex.Message4BI(), ex, "PowerBIXmlaEndpointConnector.ConnectToServer");
                else
                    throw new AnalysisConnectorException("ERROR_94", ex.Message, ex, "PowerBIXmlaEndpointConnector.ConnectToServer");
            }
        }

        public override void UpdateDimensions(IEnumerable<TabularDimensionObject> dimensions)
        {
            // Dimensions are applied before the cleanup, so translations and role references are
            // rebuilt against the final set of objects.
            foreach (var dimension in dimensions)
                dimension.ApplyToModel(AnalysisDatabase.Model, false, true);

            TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(AnalysisDatabase.Model);
            foreach (var role in AnalysisDatabase.Model.Roles)
                TabularUtils.RebuildModelRoleReferences(role, AnalysisDatabase.Model);

            try
            {
                // The whole database definition is scripted and replaced on the server, not only
                // the changed objects.
                ExecuteTmsl(JsonScripter.ScriptCreateOrReplace(AnalysisDatabase));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Refresh(true) reloads the local database object from the server whether or not
                // the script succeeded.
                if (AnalysisDatabase != null)
                    AnalysisDatabase.Refresh(true);
            }
        }

        public override void UpdateFacts(IEnumerable<TabularMeasureGroupObject> facts, IEnumerable<TabularDimensionObject> dimensions)
        {
            // Dimensions are applied first. Then wizard objects are removed from the measure
            // groups' tables and removed relationships are dropped. Only after that are
            // translations cleaned and measure groups applied to their related tables, so the
            // roles are rebuilt last over the finished model.
            foreach (var dimension in dimensions)
                dimension.ApplyToModel(AnalysisDatabase.Model, true, true);

            foreach (var mesGroup in facts)
                mesGroup.RemoveMesGroupWizardObjectsOnModelTable(AnalysisDatabase.Model);

            RemoveRemovedRelationshipsOnModel();

            TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(AnalysisDatabase.Model);

            foreach (var mesGroup in facts)
                mesGroup.ApplyToRelatedTableOnModelPbiXmla(AnalysisDatabase.Model);

            foreach (var role in AnalysisDatabase.Model.Roles)
                TabularUtils.RebuildModelRoleReferences(role, AnalysisDatabase.Model);

            try
            {
                ExecuteTmsl(JsonScripter.ScriptCreateOrReplace(AnalysisDatabase));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (AnalysisDatabase != null)
                    AnalysisDatabase.Refresh(true);
            }
        }

        public override void DeployPartitions(IEnumerable<TabularMeasureGroupObject> facts)
        {
            foreach (var mesGroup in facts)
            {
                // A measure group whose fact table is not found in the model is skipped, and none
                // of its partitions are rebuilt.
                var existingTable = TabularUtils.GetExistingFactTable(AnalysisDatabase.Model, mesGroup);
                if (existingTable != null)
                    mesGroup.RebuildPartitionsPbiXmla(existingTable);
            }

            try
            {
                // Unlike the two update methods, this one does not refresh the local database
                // afterwards.
                ExecuteTmsl(JsonScripter.ScriptCreateOrReplace(AnalysisDatabase));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion Public
        #endregion Methods
    }
}
