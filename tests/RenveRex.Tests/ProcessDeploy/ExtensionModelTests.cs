using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// The extension models (.bim) the tabular deployment appends to the instance's model
    /// (DeployAnalysisWorker, TabularUtils.AppendModel).
    /// </summary>
    public class ExtensionModelTests
    {
        private static Table Table(string name, params string[] columns)
        {
            var table = new Table { Name = name };
            foreach (string column in columns)
                table.Columns.Add(new DataColumn { Name = column });
            return table;
        }

        [Fact]
        public void ExtensionTablesJoinTheModelAndTheirRelationshipsPointAtTheModelsColumns()
        {
            var model = new Microsoft.AnalysisServices.Tabular.Model();
            model.Tables.Add(Table("Customer", "CustomerKey"));
            var extension = new Microsoft.AnalysisServices.Tabular.Model();
            extension.Tables.Add(Table("Customer", "CustomerKey", "Extra"));
            extension.Tables.Add(Table("Visits", "CustomerKey", "Count"));
            extension.Relationships.Add(new SingleColumnRelationship { Name = "Visits_Customer", FromColumn = extension.Tables["Visits"].Columns["CustomerKey"], ToColumn = extension.Tables["Customer"].Columns["CustomerKey"] });

            model.AppendModel(extension);

            Assert.Equal(new[] { "Customer", "Visits" }, model.Tables.Select(t => t.Name));
            Assert.Single(model.Tables["Customer"].Columns);
            var relationship = (SingleColumnRelationship)model.Relationships.Single();
            Assert.Same(model.Tables["Customer"].Columns["CustomerKey"], relationship.ToColumn);
            Assert.Same(model.Tables["Visits"], relationship.FromTable);
        }
    }
}
