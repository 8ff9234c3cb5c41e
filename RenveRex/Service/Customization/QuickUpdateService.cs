/*
 * Runs a non-interactive update of chosen fact tables. It opens an instance file, checks the
 * license, reloads the wizard data sources, and then picks the tabular measure groups whose
 * generated ids appear in the requested list. Those groups are handed to the update-facts service
 * and run there. The steps must go in this order, because the measure groups are read from the
 * reloaded data sources. A failed open or a failed license check throws BI4Exception and stops the
 * run before anything is updated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenveRex.Tasking;
using RenveRex.Utility.LoggerService;
using System.ComponentModel.Composition;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Interface;
using RenveRex.Utility;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Interface.Services;

namespace RenveRex.Service.Customization
{
    [Export(typeof(RenveRex.Model.Interface.Services.IQuickUpdateService))]
    public class QuickUpdateService : ServiceBase, RenveRex.Model.Interface.Services.IQuickUpdateService
    {
        [Import(typeof(RenveRex.Model.Interface.Services.IUpdateFactsService))]
        private RenveRex.Model.Interface.Services.IUpdateFactsService _updateFactsSvc = null;

        [Import(typeof(RenveRex.Data.Wizard.IWizardDataSources))]
        private RenveRex.Data.Wizard.IWizardDataSources _wizardDataSources = null;

        [Import(typeof(RenveRex.Model.Interface.Services.ILicenseService))]
        private RenveRex.Model.Interface.Services.ILicenseService _licensingService = null;

        /// <summary>
        /// Filled only by MEF field import, not by the constructor; UpdateFacts calls it first.
        /// </summary>
        [Import(typeof(RenveRex.Model.IRalreToService))]
        private RenveRex.Model.IRalreToService _instanceService = null;

        [ImportingConstructor]
        public QuickUpdateService(RenveRex.Utility.LoggerService.ILoggerService logger,
            RenveRex.Model.IGlobal app,
            RenveRex.Model.Interface.Services.IUpdateFactsService updateFactsService,
            RenveRex.Data.Wizard.IWizardDataSources wizardDataSources,
            RenveRex.Model.Interface.Services.ILicenseService licensingService)
            : base(logger, app)
        {
            this._updateFactsSvc = updateFactsService;
            this._wizardDataSources = wizardDataSources;
            this._licensingService = licensingService;
        }

        public void UpdateFacts(string instanceFileLocation, List<string> factNames)
        {
            Logger.LogInfo("INFO_52", new string[] { $"Opening instance from file '{instanceFileLocation}'" });
            if (!this._instanceService.OpenInstance(instanceFileLocation, Path.GetDirectoryName(instanceFileLocation)))
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_186", $"Failed to open instance: '{instanceFileLocation}'!", null, "QuickUpdateService.OpenInstanceAutoExecution");

            Logger.LogInfo("INFO_52", new string[] { $"Checking license ..." });
            if (!this._licensingService.CheckLicenseValidity())
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_32", "License check failed!", null, "QuickUpdateService.OpenInstanceAutoExecution");

            Logger.LogInfo("INFO_52", new string[] { $"Reloading wizard data sources ..." });
            this._wizardDataSources.ReloadWizardDataSources(true);

            var factsToUpdate = new List<RenveRex.Model.CustomizationModuleRepository.Core.IMeasureGroupObject>();
            // Both foreach loops cast their items, so a cube or measure group of another type
            // throws InvalidCastException. A null factNames throws as soon as the first measure
            // group is checked.
            foreach (RenveRex.Model.CustomizationModuleRepository.Tabular.TabularCubeObject cube in this._wizardDataSources.DataSource.TabularDatabaseObject.CubeObjects)
            {
                foreach (RenveRex.Model.CustomizationModuleRepository.Tabular.TabularMeasureGroupObject factTable in cube.MeasureGroupObjects)
                {
                    // Names that match no generated id are silently ignored, and the second check
                    // lists a group only once. For example, a list holding one table's id and a
                    // misspelt name selects just that table.
                    if (factNames.Contains(factTable.GenerateNamedObjectId()) && !factsToUpdate.Contains(factTable))
                        factsToUpdate.Add(factTable);
                }
            }

            this._updateFactsSvc.AddFactsToUpdate(factsToUpdate);
            this._updateFactsSvc.SetDeployProcessOptions(false, true);

            this._updateFactsSvc.SetUpdateAreasType(true, true, true, true);
            // The mode comes from Instance.IsProcessTypeIncremental, which is read once to set the
            // service and again for the log text.
            this._updateFactsSvc.ProcessIncremental = this.Instance.IsProcessTypeIncremental;
            var processTypeStr = Instance.IsProcessTypeIncremental ? "Incremental" : "Full";
            Logger.LogInfo("INFO_52", new string[] { $"Executing update facts (mode: {processTypeStr}) ..." });

            // Passes null, so no caller-supplied cancellation token reaches this update.
            this._updateFactsSvc.ExecuteUpdateNow(null);
        }
    }
}
