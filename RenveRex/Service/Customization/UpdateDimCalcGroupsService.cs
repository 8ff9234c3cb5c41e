/*
 * Sends queued calculation-group objects to a tabular Analysis Services database and then fully
 * refreshes the tables of those being created. Callers queue objects with AddDimCalcGroupToUpdate
 * and then call ExecuteUpdateNow, which rebuilds every object, applies them all through the
 * connector, and processes the affected tables, logging each stage. Both database steps turn
 * failures into WizardException, while cancellation passes through unchanged.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Service.Customization
{
    [Export(typeof(IUpdateDimCalcGroupsService))]
    public class UpdateDimCalcGroupsService : WizardUpdateServiceBase, IUpdateDimCalcGroupsService
    {
        /// <summary>
        /// Emptied only by ClearObjectsToUpdate, so a second run without clearing resends the same
        /// objects.
        /// </summary>
        private List<TabularDimCalcGroupObject> DimCalcGroups { get; set; } = new List<TabularDimCalcGroupObject>();

        [ImportingConstructor]
        public UpdateDimCalcGroupsService(ILoggerService logger, IGlobal app, IConnector connector, ICustomizationService customizationService, IProcessService processService, IWizardDataSources wizardDataSources)
            : base(logger, app, connector, customizationService, processService, wizardDataSources)
        {
        }

        public override void ClearObjectsToUpdate()
        {
            this.DimCalcGroups.Clear();
        }

        public void AddDimCalcGroupToUpdate(TabularDimCalcGroupObject dimCalcGroupObject)
        {
            this.DimCalcGroups.Add(dimCalcGroupObject);
        }

        public override void ExecuteUpdateNow(object param)
        {
            BI4CancellationToken ct;
            // Any non-null param must be a BI4CancellationToken, or the cast throws
            // InvalidCastException.
            if (param == null)
                ct = new BI4CancellationToken();
            else
                ct = (BI4CancellationToken)param;

            // With nothing queued, the call does nothing and logs nothing.
            if (DimCalcGroups.Any())
            {

                Logger.LogInfo("INFO_WIZ_50", true);
                // Every object is rebuilt before the single UpdateDimCalcGroups call that sends
                // them all.
                this.DimCalcGroups.ForEach(x => x.Rebuild());
                this.ExecuteCommand();

                Logger.LogInfo("INFO_WIZ_51", true);
                this.Process();

                Logger.LogInfo("INFO_WIZ_52", true);
            }
        }

        private void ExecuteCommand()
        {
            try
            {
                // The using disposes the connector fetched on entry; the property reads inside
                // return that cached instance as long as the analysis data source is unchanged.
                using (AnalysisConnector)
                {
                    // If the connection attempt returns false, the update is skipped without an
                    // error, and Process still runs afterwards.
                    if (AnalysisConnector.ConnectToDatabase(""))
                    {
                        if (AnalysisConnector.AnalysisDatabaseCore != null)
                            AnalysisConnector.AnalysisDatabaseCore.Refresh(true);

                        (AnalysisConnector as ITabularDatabaseConnector).UpdateDimCalcGroups(this.DimCalcGroups);
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                // throw; rethrows the original, so cancellation reaches the caller as
                // OperationCanceledException and not as a WizardException.
                ExceptionExtension.PreserveStackTrace(e);
                throw;
            }
            catch (AnalysisConnectorException e)
            {
                // Keeps the connector's code and method name, but passes on only its inner
                // exception, not the AnalysisConnectorException itself.
                throw new WizardException(e.Code, e.Message, e.InnerException, e.MethodName);
            }
            catch (Exception e)
            {
                throw new WizardException("ERROR_W46", e.Message, e.InnerException, "UpdateDimCalcGroupsService.ExecuteCommand");
            }
        }

        private void Process()
        {
            try
            {
                // Where is lazy, so it is evaluated twice, once by Any and once by foreach.
                // Objects with any other command type are sent by ExecuteCommand, but their tables
                // are not refreshed.
                var dimCalcGroups = this.DimCalcGroups.Where(x => x.CommandType == TmslScriptCommandType.Create || x.CommandType == TmslScriptCommandType.CreateOrReplace);
                if (dimCalcGroups.Any())
                {
                    using (AnalysisConnector)
                    {
                        if (AnalysisConnector.ConnectToDatabase(""))
                        {
                            Logger.LogInfo("INFO_67_2", true);
                            List<string> tableNames = new List<string>();
                            foreach (var dimCalcGroup in dimCalcGroups)
                            {
                                // One name per object, with no de-duplication, so two objects on
                                // one table list that table twice.
                                tableNames.Add(dimCalcGroup.Table.Name);
                            }
                            (AnalysisConnector as ITabularDatabaseConnector).ProcessTables(tableNames, RefreshType.Full);
                        }
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                ExceptionExtension.PreserveStackTrace(e);
                throw;
            }
            catch (AnalysisConnectorException e)
            {
                throw new WizardException(e.Code, e.Message, e.InnerException, e.MethodName);
            }
            catch (Exception e)
            {
                throw new WizardException("ERROR_W47", e.Message, e.InnerException, "UpdateDimCalcGroupsService.Process");
            }
        }
    }
}
