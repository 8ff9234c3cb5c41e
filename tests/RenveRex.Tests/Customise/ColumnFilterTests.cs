/*
 * With empty search text and the selected-only flag set, FilterMergedClumns returns a predicate
 * that accepts a selected column and rejects an unselected one.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Model;
using Xunit;

namespace RenveRex.Tests.Customise
{
    public class ColumnFilterTests
    {
        [Fact]
        public void OnlySelectedColumnsShowsOnlySelectedColumnsWhenTheSearchIsEmpty()
        {
            var filter = UIFilters.FilterMergedClumns("", true);

            Assert.NotNull(filter);
            Assert.True(filter(new MergedColumn { ColumnNameStage = "No_", IsSelected = true }));
            Assert.False(filter(new MergedColumn { ColumnNameStage = "Name", IsSelected = false }));
        }
    }
}
