/*
 * Records deployment metadata on SQL objects as database extended properties, and cancels running
 * database commands, for deployment services derived from this abstract class.
 * AddExtendedProperties classifies the script text through SqlScriptHelper, passes over scripts
 * classified as Other, rejects those classified as Error, and then writes nine properties one
 * after another against the object's schema, type and name. Any failed write throws at once, so
 * properties written before it stay on the object. CancelDatabaseExecution asks the warehouse and
 * snapshot connectors to stop whatever command each is running.
 */
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Utility.Exceptions;
using System;
using System.Net.Sockets;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System.Data.SqlClient;
using RenveRex.Data.Module;
using RenveRex.Service.Base;
using RenveRex.Model.Modules.Base;
using RenveRex.SqlConnector.Smo;
using AXServerConnector;
using RenveRex.Model.Modules.Script;

namespace RenveRex.Service.Deployment
{
    /// <summary>
    /// Adds no state of its own; connectors, settings, logging and the module repository all come
    /// through the base constructor.
    /// </summary>
    public abstract class DeploymentBase : ExecutionBase, IExecutionDeploy
    {
        /// <summary>
        /// Passes every dependency to the base class unchanged.
        /// </summary>
        public DeploymentBase(IConnector Connector, IGlobal global, ILoggerService logger, IModuleRepository moduleRepository)
            : base(Connector, global, logger, moduleRepository)
        {
        }

        #region deploy and SQL implementing

        /// <summary>
        /// Never returns false: the result is true either when the script is passed over or when
        /// all nine writes succeed, and every failure ends in an exception instead.
        /// </summary>
        internal bool AddExtendedProperties(ScriptObject script, IRelationalConnector connector)
        {
            // The classification comes only from the raw script text, so the schema, object type
            // and name used below are whatever the helper parses out of it.
            SqlScriptInfo scriptInfo = SqlScriptHelper.GetScriptInfo(script.Script);
            
            // Scripts classified as Other get no properties and count as success, so deployment
            // carries on for them.
            if (scriptInfo != null && scriptInfo.Type == SqlScriptType.Other)
            {
                return true;
            }
            if (scriptInfo != null && scriptInfo.Type == SqlScriptType.Error)
            {
                // The whole script text goes into the message so the rejected script can be found
                // in the log.
                throw new BI4Exception("ERROR_247", "Script type error! " + Environment.NewLine + " " + script.Script, null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }

            // Each write passes the property name and value, the level "Schema" with the parsed
            // schema, then the object type's enum name and the object name; for a script parsed as
            // schema dbo with name X, all nine properties attach to dbo.X.
            if (!connector.ExecuteSqlScript(DatabaseSqlScripts.GetAddExtendedPropertyScript("BI4Product", script.BI4Product, "Schema", scriptInfo.Schema, scriptInfo.Type.ToString(), scriptInfo.Name), true))
            {
                // Every property failure shares the code ERROR_247; only the detail text tells
                // which property failed.
                throw new ConnectorException("ERROR_247", "Prop name: BI4Product", null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }
            if (!connector.ExecuteSqlScript(DatabaseSqlScripts.GetAddExtendedPropertyScript("BI4ObjectVersion", script.BI4ObjectVersion, "Schema", scriptInfo.Schema, scriptInfo.Type.ToString(), scriptInfo.Name), true))
            {
                throw new ConnectorException("ERROR_247", "Prop name: BI4ObjectVersion", null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }
            if (!connector.ExecuteSqlScript(DatabaseSqlScripts.GetAddExtendedPropertyScript("BI4Module", script.BI4Module, "Schema", scriptInfo.Schema, scriptInfo.Type.ToString(), scriptInfo.Name), true))
            {
                throw new ConnectorException("ERROR_247", "Prop name: BI4Module", null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }
            if (!connector.ExecuteSqlScript(DatabaseSqlScripts.GetAddExtendedPropertyScript("RenveRexVersion", script.RenveRexVersion, "Schema", scriptInfo.Schema, scriptInfo.Type.ToString(), scriptInfo.Name), true))
            {
                throw new ConnectorException("ERROR_247", "Prop name: RenveRexVersion", null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }
            if (!connector.ExecuteSqlScript(DatabaseSqlScripts.GetAddExtendedPropertyScript("LanvoTorSourceVersion", script.LanvoTorSourceVersion, "Schema", scriptInfo.Schema, scriptInfo.Type.ToString(), scriptInfo.Name), true))
            {
                throw new ConnectorException("ERROR_247", "Prop name: LanvoTorSourceVersion", null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }
            if (!connector.ExecuteSqlScript(DatabaseSqlScripts.GetAddExtendedPropertyScript("SqlVersion", script.SqlVersion, "Schema", scriptInfo.Schema, scriptInfo.Type.ToString(), scriptInfo.Name), true))
            {
                throw new ConnectorException("ERROR_247", "Prop name: SqlVersion", null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }
            if (!connector.ExecuteSqlScript(DatabaseSqlScripts.GetAddExtendedPropertyScript("SqlType", script.SqlType, "Schema", scriptInfo.Schema, scriptInfo.Type.ToString(), scriptInfo.Name), true))
            {
                throw new ConnectorException("ERROR_247", "Prop name: SqlType", null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }
            if (!connector.ExecuteSqlScript(DatabaseSqlScripts.GetAddExtendedPropertyScript("ProcessFlowPriority", script.ProcessFlowPriority, "Schema", scriptInfo.Schema, scriptInfo.Type.ToString(), scriptInfo.Name), true))
            {
                throw new ConnectorException("ERROR_247", "Prop name: ProcessFlowPriority", null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }
            if (!connector.ExecuteSqlScript(DatabaseSqlScripts.GetAddExtendedPropertyScript("DeploymentFlowPriority", script.DeploymentFlowPriority, "Schema", scriptInfo.Schema, scriptInfo.Type.ToString(), scriptInfo.Name), true))
            {
                throw new ConnectorException("ERROR_247", "Prop name: DeploymentFlowPriority", null, $"{nameof(DeploymentBase)}.{nameof(AddExtendedProperties)}");
            }
            // Reached only after all nine writes report success.
            return true;
        }

        /// <summary>
        /// Gives callers a way to stop the database work of a deployment that is under way.
        /// </summary>
        public void CancelDatabaseExecution()
        {
            // The warehouse command is cancelled first; if this call throws, the snapshot
            // connector is not reached.
            DataWarehouseConnector.CancelCurrentCommand();
            SnapshotConnector.CancelCurrentCommand();
        }
        #endregion deploy ad SQL implementing
    }
}
