using RenveRex.Data;
using RenveRex.Model;
using Xunit;

namespace RenveRex.Tests.Tabs
{
    /// <summary>
    /// The companies step (Deploy tab › Companies) writes its changes to the warehouse's setup tables:
    /// an unchecked company leaves setup.Company with its setup.Dimension rows, and the saved
    /// dimensions are found again under the company's id.
    /// </summary>
    public class CompaniesScriptsTests
    {
        [Fact]
        public void RemovedCompanyTakesItsDimensionsFirstAndItsNameIsPassedAsAParameter()
        {
            string delete = DatabaseSqlScripts.DeleteCompany("3", "O'Neil Ltd");

            int dimensions = delete.IndexOf("DELETE D FROM [setup].[Dimension]");
            int company = delete.IndexOf("DELETE FROM [setup].[Company]");
            Assert.True(dimensions >= 0 && company > dimensions);
            Assert.Contains("C.[DataSourceID] = @DataSourceID AND C.[CompanyName] = @CompanyName", delete);
            Assert.EndsWith("@DataSourceID = N'3', @CompanyName = N'O''Neil Ltd';", delete);
            Assert.EndsWith("@DataSourceID = N'3', @CompanyName = N'O''Neil Ltd';",
                DatabaseSqlScripts.GetCompanyID(3, new Company { Name = "O'Neil Ltd" }));
        }

        [Fact]
        public void SavedDimensionsKeepTheGlobalDimensionRows()
        {
            // The framework deploy writes the global dimensions into setup.Dimension as rows of no
            // company; the step's Save replaces only the company rows.
            Assert.DoesNotContain("INTO [setup].[Dimension] ([CompanyID]", DatabaseSqlScripts.InsertDimension("Department", "1", "1"));
            Assert.Equal("DELETE FROM [setup].[Dimension] WHERE [CompanyID] IS NOT NULL", DatabaseSqlScripts.ResetDimensions());
        }
    }
}
