/*
 * Applies a queued set of DAX measures to one tabular measure group, then refreshes that group's
 * table. AddObjectsToUpdate stores the group and the measures. ExecuteUpdateNow then runs
 * UpdateMeasures (rebuild, save scripts and configurations, reload the process execution plan,
 * push the measures through the tabular connector) and then ProcessMeasures. Both steps read the
 * shared SelectedMeasureGroupObject and MeasureObjects, so AddObjectsToUpdate must be called
 * first, and ClearObjectsToUpdate resets them between runs.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Data.Wizard;
using RenveRex.Tasking;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Service.Customization
{
    [Export(typeof(IUpdateMeasuresService))]
    public class UpdateMeasuresService : WizardUpdateServiceBase, IUpdateMeasuresService
    {
        #region Properties
        /// <summary>
        /// Replaced, not accumulated, on each AddObjectsToUpdate call, so only the last selected
        /// group is updated; it is null after ClearObjectsToUpdate.
        /// </summary>
        private TabularMeasureGroupObject SelectedMeasureGroupObject { get; set; }
        /// <summary>
        /// Grows across AddObjectsToUpdate calls until cleared: two calls adding 2 and 3 measures
        /// leave 5, and all 5 go to the last selected group.
        /// </summary>
        private List<DaxMeasureObject> MeasureObjects { get; set; } = new List<DaxMeasureObject>();
        #endregion

        [ImportingConstructor]
        public UpdateMeasuresService(IGlobal app, ILoggerService logger, IConnector connector,
            ICustomizationService customizationService, IProcessService processService, IWizardDataSources wizardDataSources) : base(logger, app, connector, customizationService, processService, wizardDataSources)
        {
        }

        public override void ExecuteUpdateNow(object param)
        {
            // Runs only for tabular and Power BI (XMLA endpoint) targets with at least one queued measure;
            // any other target mode, or an empty list, makes the whole update a no-op.
            if ((this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint) && MeasureObjects.Any())
            {
                // A null param gets a fresh token; any other non-token object makes the cast throw
                // InvalidCastException.
                BI4CancellationToken token = param == null ? new BI4CancellationToken() : (BI4CancellationToken)param;
                Logger.LogInfo("INFO_WIZ_30", true);
                UpdateMeasures(token);
                Logger.LogInfo("INFO_WIZ_31", true);
                // Runs only if UpdateMeasures returned without throwing, so a failed or cancelled
                // update skips the table refresh.
                ProcessMeasures(token);
                Logger.LogInfo("INFO_WIZ_32", true);
            }
        }

        public override void ClearObjectsToUpdate()
        {
            SelectedMeasureGroupObject = null;
            MeasureObjects.Clear();
        }

        public void AddObjectsToUpdate(TabularMeasureGroupObject selectedMgObj, List<DaxMeasureObject> measures)
        {
            SelectedMeasureGroupObject = selectedMgObj;
            // List.AddRange throws ArgumentNullException when measures is null, leaving the group
            // already replaced.
            MeasureObjects.AddRange(measures);
        }

        private void UpdateMeasures(BI4CancellationToken cancellationToken)
        {
            List<IMeasureGroupObject> measureGroups = new List<IMeasureGroupObject>();
            // Rebuild and SaveScriptsAndConfigurations take collections, so the single selected
            // group is wrapped in a one-element list, with null passed where dimensions would go.
            measureGroups.Add(SelectedMeasureGroupObject);

            Rebuild(measureGroups, null);

            SaveScriptsAndConfigurations(measureGroups, (List<IDimensionObject>)null, cancellationToken);

            // Comes after the save step, so the reload sees the scripts and configurations just
            // written.
            WizardDataSources.ReloadSelectedProcessExecutionPlan();

            UpdateAnalyticalModel(cancellationToken);
        }

        private void UpdateAnalyticalModel(BI4CancellationToken cancellationToken)
        {
            try
            {
                // The using block disposes AnalysisConnector on exit, even on error;
                // ProcessMeasures later reconnects through the same object.
                using (AnalysisConnector)
                {
                    if (AnalysisConnector.ConnectToDatabase(string.Empty))
                    {
                        // Checked after connecting but before the measures are pushed, so
                        // cancellation here leaves the model unchanged.
                        cancellationToken.ThrowIfCancellationRequested();

                        Logger.LogInfo("INFO_107", true);
                        (AnalysisConnector as ITabularDatabaseConnector).UpdateDaxMeasuresOnFactTable(SelectedMeasureGroupObject, MeasureObjects);
                    }
                }
            }
            catch (OperationCanceledException oce)
            {
                // Cancellation is rethrown as is, so the generic catch below does not wrap it into
                // a WizardException.
                ExceptionExtension.PreserveStackTrace(oce);
                throw;
            }
            catch (AnalysisConnectorException ax)
            {
                // Connector failures keep their own code, message and method name.
                throw new WizardException(ax.Code, ax.Message, ax.InnerException, ax.MethodName);
            }
            catch (Exception ex)
            {
                // Any other failure is reported under code ERROR_W42, carrying the original
                // message and inner exception.
                throw new WizardException("ERROR_W42", ex.Message, ex.InnerException, "UpdateDimensionsService.UpdateAnalyticalModel");
            }
        }

        private void ProcessMeasures(BI4CancellationToken cancellationToken)
        {
            // If the connection fails, no refresh happens and no error is raised.
            if (AnalysisConnector.ConnectToDatabase(string.Empty))
            {
                Logger.LogInfo("INFO_67", true);

                List<string> measureNames = new List<string>();
                foreach (var measure in MeasureObjects)
                    if (!measureNames.Contains(measure.Measure.Name))
                        measureNames.Add(measure.Measure.Name);

                (AnalysisConnector as ITabularDatabaseConnector).ProcessTable(SelectedMeasureGroupObject.Table.Name, Microsoft.AnalysisServices.Tabular.RefreshType.Automatic);
                // Checked only after the refresh has completed, so it cannot stop the processing
                // itself.
                cancellationToken.ThrowIfCancellationRequested();
            }
        }
    }
}
