/*
 * Keeps the wizard log service given to its constructor and exposes it through a read-only
 * property, so the same log stays attached for the whole life of the instance.
 */
using System.Windows;
using RenveRex.Interface;
using RenveRex.Module.Classes;
using RenveRex.Utility;

using RenveRex.Model.CustomizationModuleRepository.Scripts;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility.LoggerService.WizardLog;

namespace RenveRex.Model.CustomizationModuleRepository.Generator.Tabular
{
    public class TabularWizGenerator
    {
        public IBI4LogService WizardLog { get; }

        public TabularWizGenerator(IBI4LogService wizardLog)
        {
            // Stored without a null check, so WizardLog is whatever the caller passed.
            WizardLog = wizardLog;
        }

        public void RebuildAllCubes(CustomizationTabularDatabase tabularDatabase)
        {

        }

        public void GenerateAllCubesScripts(CustomizationTabularDatabase tabularDatabase)
        {
            
        }
    }
}
