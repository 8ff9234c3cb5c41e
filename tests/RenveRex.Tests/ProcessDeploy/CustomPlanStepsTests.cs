using System;
using System.IO;
using System.Linq;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Model.Nav;
using RenveRex.Module.Classes.Base;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.Tests.CustRepo;
using RenveRex.Tests.Updates;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// The scans that turn an instance's folders into process plan steps: the warehouse scripts the cube
    /// wizard saves for a fact become fact steps under the names the wizard's process step looks for; the
    /// SSIS process flow tab's packages (0 Setup\SSIS\Custom\plan) are kept by its Load custom process
    /// flow, which drops the custom steps whose scripts are gone, and the SSIS run batches each package
    /// as its file under the instance folder; a package the tab adds under a module type is a step of that type.
    /// </summary>
    public class CustomPlanStepsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexPlanSteps_" + Guid.NewGuid().ToString("N"));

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

        [Fact]
        public void ThePlanFolderPackagesRunAsPackageFilesOnceAndATabAddedPackageSurvivesTheReload()
        {
            // The plan folder as the folder helper names it (0 Setup\SSIS\Custom), which is the tab's path on Windows.
            string custom = FileHelper.GetFolderByModuleType(InstanceFolderType.SSIS, "");
            string planFolder = Path.Combine(folder, custom, "Nightly");
            Directory.CreateDirectory(planFolder);
            File.WriteAllText(Path.Combine(planFolder, "Load.dtsx"), "<Executable />");
            File.WriteAllText(Path.Combine(planFolder, "Extra.dtsx"), "<Executable />");
            var plan = new ProcessExecutionPlan { PlanId = "Nightly" };
            plan.AddNewSSISStep(Path.Combine(custom, "Nightly", "Load.dtsx"),
                new ScriptType { ModuleType = "Dimension", ScriptName = "Load.dtsx" }, "Dimension", EModuleType.SSIS.ToString(), SqlType.SSIS, DBType.Dwh, true);
            plan.AddDimensionSteps(new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> { { Path.Combine(folder, "Gone.sql"), new System.Collections.Generic.List<string> { "[dim].[Gone]" } } });

            var fileHelper = new FileHelper(null);
            plan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.Dimensions, folder), EModuleType.Dimension);
            plan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.CustomizationSSISPackages, folder, "Nightly"), EModuleType.SSIS);
            plan.AddSSISSteps(fileHelper.GetCustomProcedures(InstanceFolderType.CustomizationSSISPackages, folder, "Nightly"));

            var ssis = new RenveRex.SSIS2022.SSIS2022(new BI4NavInstance { InstancePath = folder }, new Recorder<ILoggerService>().Instance);
            var batches = ssis.SSISCreateFileBatch(plan.Steps, plan.Steps.Select(s => s.ModuleID).Distinct().ToList());
            Assert.Equal(new[] { Path.Combine(planFolder, "Load.dtsx"), Path.Combine(planFolder, "Extra.dtsx") }, batches.SelectMany(b => b.Modules));
        }

        [Fact]
        public void APackageTheTabAddsUnderAModuleTypeIsAStepOfThatType()
        {
            var myType = new ModuleTypeModel { OrderID = 1, ModuleName = "MyType", IsCustom = true };
            var plan = new ProcessExecutionPlan { PlanId = "Nightly" };
            plan.ModuleTypes.Add(myType);
            // As the tab's Add custom SSIS packages adds it under the selected module type.
            var step = plan.AddNewSSISStep(Path.Combine("0 Setup", "SSIS", "Custom", "Nightly", "Load.dtsx"),
                new ScriptType { ModuleType = "MyType", ScriptName = "Load.dtsx" }, "MyType", EModuleType.SSIS.ToString(), SqlType.SSIS, DBType.Dwh, true);

            Assert.Same(myType, step.ModuleType);
            Assert.Single(plan.ModuleTypes);
        }
    }
}
