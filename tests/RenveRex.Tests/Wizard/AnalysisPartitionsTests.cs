/*
 * Tests the analysis partitions tab view model, composed with MEF over a recorded
 * IWizardDataSources. One test builds a cube by hand and checks that adding partitions stops at
 * Current, Intermediate and Archive, and that a removed kind is refilled with OrderIDs 1 to 3. The
 * others open the tab over the wizard sources. They check that a deployed Analysis Services cube
 * is offered with its measure groups, and that each partition's query filters the chosen column by
 * its own From/To range.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.General.AnalysisDatabase.Partition;
using RenveRex.Tests.CustRepo;
using RenveRex.Tests.Updates;
using Xunit;

namespace RenveRex.Tests.Wizard
{
    /// <summary>
    /// The analysis partitions tab writes the partitions the deploy and the SSIS merge read from
    /// the instance: Current, Intermediate and Archive, in that order.
    /// </summary>
    public class AnalysisPartitionsTests
    {
        [Fact]
        public void AddedPartitionsAreTheKindsTheDeployAndMergeLookUpInTheirOrder()
        {
            var instance = new RalreTo();
            var measureGroup = new CustomAnalysisMeasureGroup { MGId = "Sales", FactName = "Sales" };
            var cube = new CustomAnalysisCubePartition { CubeId = "Finance" };
            cube.MeasureGroups.Add(measureGroup);
            instance.BI4CubePartitions.Add(cube);
            var wizard = new Recorder<IWizardDataSources>();
            // The view model gets the instance through the recorder's Instance getter, so it lists
            // the hand-built cube.
            wizard.Answers["get_Instance"] = instance;
            var vm = new ManageAnalysisPartitionsViewModel();
            // The container exports only the recorder's proxy, and the view model's imports are
            // satisfied from it once.
            var container = new CompositionContainer();
            container.ComposeExportedValue(wizard.Instance);
            container.SatisfyImportsOnce(vm);
            vm.SelectedCube = vm.Cubes.Single();
            vm.SelectedMeasureGroup = vm.MeasureGroups.Single();

            // There are four adds but only three partition kinds, so the fourth add must leave the
            // list unchanged.
            for (int i = 0; i < 4; i++)
                vm.AddPartitionCommand.Execute();
            Assert.Equal(new[] { "Current", "Intermediate", "Archive" }, measureGroup.Partitions.Select(p => p.PartitionID));

            // Removing the middle partition and adding again must put Intermediate back in second
            // place, with the OrderIDs renumbered 1, 2, 3.
            vm.SelectedPartition = measureGroup.Partitions[1];
            vm.RemovePartitionCommand.Execute();
            vm.AddPartitionCommand.Execute();
            Assert.Equal(new[] { "Current", "Intermediate", "Archive" }, measureGroup.Partitions.Select(p => p.PartitionID));
            Assert.Equal(new[] { 1, 2, 3 }, measureGroup.Partitions.Select(p => p.OrderID));
        }

        /// <summary>The tab composed over the program's wizard sources, as the wizard window opens it.</summary>
        static ManageAnalysisPartitionsViewModel OpenTab(DataSource4Customization dataSource, out Recorder<IWizardDataSources> wizard)
        {
            wizard = new Recorder<IWizardDataSources>();
            // Both getters answer from the same DataSource4Customization, so the tab's edits land
            // in dataSource.Instance, where the last test reads the queries back.
            wizard.Answers["get_Instance"] = dataSource.Instance;
            wizard.Answers["get_DataSource"] = dataSource;
            var vm = new ManageAnalysisPartitionsViewModel();
            var container = new CompositionContainer();
            container.ComposeExportedValue(wizard.Instance);
            container.SatisfyImportsOnce(vm);
            return vm;
        }

        [Fact]
        public void ADeployedCubeIsOfferedWithItsMeasureGroups()
        {
            // An Analysis Services database with one cube holding one measure group, given to the
            // shared wizard-source helper as the deployed server.
            var server = new Microsoft.AnalysisServices.Database("RenveRexCubes");
            server.Cubes.Add("Finance").MeasureGroups.Add("GL Entry");
            var dataSource = RenveRex.Tests.CubeWizard.CubeWizardTests.WizardSources(Path.Combine(Path.GetTempPath(), "RenveRexAnalysisPartitionsDeployed"), server);
            var vm = OpenTab(dataSource, out var wizard);

            vm.SelectedAvailableCube = vm.AvailableCubes.Single();
            vm.AddCubeCommand.Execute();

            Assert.Equal("GL Entry", vm.MeasureGroups.Single().MGId);
        }

        [Fact]
        public void OpenedTabOffersTheWizardCubesAndGivesEachPartitionItsKindsQueryOverTheColumnAndRange()
        {
            var fact = FactScriptsTests.SalesFact(Path.Combine(Path.GetTempPath(), "RenveRexAnalysisPartitions"), out var dataSource);
            var vm = OpenTab(dataSource, out var wizard);

            // Activating the tab must reload the wizard sources exactly once.
            vm.IsActive = true;
            Assert.Single(wizard.Calls, c => c.MethodName == "ReloadWizardDataSources");
            vm.SelectedAvailableCube = vm.AvailableCubes.Single();
            vm.AddCubeCommand.Execute();
            vm.SelectedMeasureGroup = vm.MeasureGroups.Single();
            for (int i = 0; i < 3; i++)
                vm.AddPartitionCommand.Execute();
            var partitions = vm.Partitions;
            // Current gets only a lower bound, Intermediate gets both bounds and Archive gets only
            // an upper bound. The column is set last and must still reach all three queries.
            vm.SelectedPartition = partitions[0];
            vm.From = 20240101;
            vm.SelectedPartition = partitions[1];
            vm.From = 20230101;
            vm.To = 20240101;
            vm.SelectedPartition = partitions[2];
            vm.To = 20230101;
            vm.ColumnName = "DateKey";

            // Each expected query filters DateKey by its own range. For example, Intermediate with
            // From 20230101 and To 20240101 gives "WHERE DateKey >= 20230101 AND DateKey <
            // 20240101".
            string table = "SELECT * FROM [fact].[" + fact.FactObject.DWHTableName + "] WHERE DateKey ";
            Assert.Equal(new[] { table + ">= 20240101", table + ">= 20230101 AND DateKey < 20240101", table + "< 20230101" },
                         dataSource.Instance.BI4CubePartitions.Single().MeasureGroups.Single(m => m.MGId == fact.ID).Partitions.Select(p => p.PartitionQuery));
        }
    }
}
