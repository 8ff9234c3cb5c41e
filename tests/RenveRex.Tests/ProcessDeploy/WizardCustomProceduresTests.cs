using System;
using System.IO;
using System.Linq;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Tests.CustRepo;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// The warehouse scripts the cube wizard saves for a fact are found by the scan that turns
    /// custom procedures into process plan steps, under the names the wizard's process step looks
    /// for.
    /// </summary>
    public class WizardCustomProceduresTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexWizardProcs_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedWizardFactScriptsBecomeFactStepsOfThePlan()
        {
            var measureGroup = FactScriptsTests.SalesFact(folder, out _);
            measureGroup.FactObject.Stage.MainTable.GetColumnByName("Amount").Use = true;
            measureGroup.FactObject.RebuildFact();

            FileHelper.SaveWizardCubeScripts(folder, measureGroup.ParentCubeObject, InstanceTargetMode.Dwh);
            var fileHelper = new FileHelper(null);
            var plan = new ProcessExecutionPlan();
            plan.AddFactSteps(fileHelper.GetCustomProcedures(InstanceFolderType.BIPFacts, folder, ""));

            var factSteps = plan.Steps.Where(s => s.ModuleType.ModuleName == EModuleType.Fact.ToString()).Select(s => s.SqlText.ScriptName).ToList();
            Assert.Contains(measureGroup.FactObject.GetTruncateProcedureNameQ(), factSteps);
            Assert.Contains(measureGroup.FactObject.GetLoadProcedureNameQ(), factSteps);
            // The warehouse deploy runs the same scripts, so the procedures of those steps exist.
            Assert.Contains(fileHelper.LoadCustomModuleScriptsOld(InstanceFolderType.Fact, folder), x => x.Name == measureGroup.FactObject.GetLoadProcedureNameQ());
        }
    }
}
