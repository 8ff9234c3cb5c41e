/*
 * Adds columns to DummyTablesColumns one table-and-column pair at a time and checks that repeats
 * are dropped per table.
 */
using System.Linq;
using RenveRex.Model.General;
using RenveRex.Model.Modules.TablesColumns;
using Xunit;

namespace RenveRex.Tests.Model
{
    /// <summary>
    /// A dummy column is kept once per table, whichever columns of that table came before it.
    /// </summary>
    public class DummyTablesColumnsTests
    {
        [Fact]
        public void AColumnAddedAgainAfterAnotherColumnOfItsTableIsKeptOnce()
        {
            var dummies = new DummyTablesColumns();

            // Name comes a second time after No, so the check must look past the table's earlier
            // column.
            foreach (string column in new[] { "No", "Name", "Name" })
                dummies.AddDummyColumn(ColumnOf("CUSTOMER", column));

            Assert.Equal(new[] { "No", "Name" }, dummies.Columns.Select(x => x.Columns.Single().ColumnNameStage));
        }

        /// <summary>
        /// Wraps a single column in its own table structure, the shape AddDummyColumn receives.
        /// </summary>
        private static TableStructure ColumnOf(string table, string column)
        {
            var dummy = new TableStructure { TableNameStage = table };
            dummy.Columns.Add(new ColumnStructure { ColumnNameStage = column });
            return dummy;
        }
    }
}
