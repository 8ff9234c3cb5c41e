using System;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Service.Tabular;
using Xunit;

namespace RenveRex.Tests.Services
{
    public class TabularProcessPartitionsTests
    {
        // The model's process (TabularComposer) queues the current month's partition of every
        // fact whose last partitions are processed, also when the facts name their partitions alike.
        [Fact]
        public void FactsWithPartitionsNamedByMonthEachQueueTheirOwn()
        {
            var model = new Microsoft.AnalysisServices.Tabular.Model();
            foreach (var name in new[] { "Sales", "Purchase" })
            {
                var table = new Table { Name = name };
                table.Partitions.Add(new Partition { Name = DateTime.Now.ToString("yyyyMM"), State = ObjectState.Ready });
                model.Tables.Add(table);
            }
            var settings = model.Tables.Select(t => new TabularFactTablePartition { Name = t.Name, IsActive = true, DateColumnName = "DateID", ProcessLastPartitionsNo = 1 });

            var objects = new TabularComposer(null).CollectObjectsToProcess(model, settings);

            Assert.Equal(model.Tables.Select(t => t.Partitions.Single()), objects);
        }
    }
}
