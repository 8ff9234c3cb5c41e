using System;
using System.IO;
using System.Linq;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Model.Nav;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.Tests.Updates;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// The SSIS process flow tab copies a chosen .dtsx into the plan's folder (0 Setup\SSIS\Custom\plan)
    /// and adds it under the selected module type; its Load custom process flow drops the custom steps
    /// whose scripts are gone and adds the folders' scripts and packages; the SSIS run batches the plan's
    /// steps, a custom package as its file under the instance folder.
    /// </summary>
    public class SsisPlanPackagesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexSsisPlan_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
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
    }
}
