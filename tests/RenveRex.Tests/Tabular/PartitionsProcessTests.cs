/*
 * Checks which objects TabularComposer.CollectObjectsToProcess picks from each fact's partition
 * settings. It also checks that a wizard fact's table gives the app area of its cube's partitions,
 * that a generated Power BI partition writes valid M, and that processing skips a measure group
 * with no fact table. Each test builds its model in memory; the settings are passed as
 * TabularFactTablePartition values.
 */
using System;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Service.Tabular;
using Microsoft.AnalysisServices.Tabular;
using Xunit;

namespace RenveRex.Tests.Tabular
{
    /// <summary>
    /// Partitions wizard, "process selected partitions" (UpdateFactsService.ProcessPartitions), and
    /// the model's process (TabularComposer): the facts' partition settings choose what is refreshed.
    /// </summary>
    public class PartitionsProcessTests
    {
        [Fact]
        public void ActiveFactRefreshesItsLastMonthsAndUnloadedPartitionsInactiveFactItsTable()
        {
            var model = new Microsoft.AnalysisServices.Tabular.Model();
            var sales = new Table { Name = "Sales" };
            model.Tables.Add(sales);
            model.Tables.Add(new Table { Name = "Purchase" });
            // This partition is NoData and outside the months processed, yet the test expects it
            // to be refreshed because it holds no data.
            sales.Partitions.Add(new Partition { Name = "20190101_Sales_20190131", State = ObjectState.NoData });
            // Builds four Ready partitions, one per month from three months back to the current
            // one, each named yyyyMM01_Sales.
            for (int month = 3; month >= 0; month--)
            {
                var start = DateTime.Now.AddMonths(-month);
                sales.Partitions.Add(new Partition { Name = start.ToString("yyyyMM") + "01_Sales", State = ObjectState.Ready });
            }
            // Sales is active and processes its last 2 partitions; Purchase is inactive, so only
            // its whole table is expected.
            var settings = new[]
            {
                new TabularFactTablePartition { Name = "Sales", IsActive = true, DateColumnName = "DateID", ProcessLastPartitionsNo = 2 },
                new TabularFactTablePartition { Name = "Purchase", IsActive = false, ProcessLastPartitionsNo = 2 },
            };

            var objects = new TabularComposer(null).CollectObjectsToProcess(model, settings);

            // The unloaded partition comes first, then the current and previous months, newest
            // first, then the Purchase table. The Ready partitions two and three months back are
            // left out.
            Assert.Equal(new[] { "20190101_Sales_20190131", DateTime.Now.ToString("yyyyMM") + "01_Sales",
                                 DateTime.Now.AddMonths(-1).ToString("yyyyMM") + "01_Sales", "Purchase" },
                         objects.Select(x => x.Name));
        }

        [Fact]
        public void AWizardFactsModelTableFindsItsCubesPartitionSettings()
        {
            // The process (TabularComposer) finds a fact table's settings by the table's
            // application area and the cube partitions' AppArea.
            var database = TabularRepositoryTests.Database();
            var cube = new TabularCubeObject(database, database.CustomizationDataSource.AvailableLanguages) { BI4Name = "Sales Analysis" };
            database.AddCubeObject(cube);
            var fact = new TabularMeasureGroupObject(cube) { BI4Name = "Sales Line" };
            cube.AddMeasureGroupObject(fact);

            // After this call the fact table's app area must equal that of a cube partition whose
            // Id is the cube's generated named id.
            fact.SetAnalyticalObjectAnnotation();

            Assert.Equal(new TabularCubePartition { Id = cube.GenerateNamedObjectId() }.AppArea, fact.Table.GetFactAppArea());
        }

        [Fact]
        public void APowerBiPartitionWithNoDatesEndsItsLastStepWithoutAComma()
        {
            var model = new Microsoft.AnalysisServices.Tabular.Model();
            var sales = new Table { Name = "Sales" };
            model.Tables.Add(sales);
            sales.Columns.Add(new DataColumn { Name = "Amount", SourceColumn = "Amount" });

            // With DateID as the date column and no start or end dates, the M expression has no
            // date filter step.
            sales.GeneratePbiPartition("DateID", null, null);

            var m = ((MPartitionSource)sales.Partitions.Single().Source).Expression;
            // The last step, [Data], is followed directly by the "in" line, so no trailing comma
            // is left before it.
            Assert.Contains("[Data]" + Environment.NewLine + "in" + Environment.NewLine, m);
        }

        // A measure group whose fact table is not in the deployed model is skipped, not an error.
        [Fact]
        public void MeasureGroupWithoutAFactTableInTheModelIsNotProcessed()
        {
            var database = TabularRepositoryTests.Database();
            var fact = new TabularMeasureGroupObject(new TabularCubeObject(database, database.CustomizationDataSource.AvailableLanguages)) { BI4Name = "Sales Line" };
            // The deployed database has an empty model, so the fact's table cannot be found in it.
            var connector = new TabularRolesArchiveTests.DeployedDatabase(new RenveRex.Model.Nav.BI4NavInstance(), new Database("Demo") { Model = new Microsoft.AnalysisServices.Tabular.Model() });
            connector.ConnectToDatabase();

            // Record.Exception returns null when the call throws nothing.
            Assert.Null(Record.Exception(() => connector.ProcessMeasureGroups(new[] { fact })));
        }
    }
}
