/*
 * Loads a two-batch dimension view script, adds an attribute built from two templated column
 * expressions, and checks the script rebuilt around it.
 */
using System;
using RenveRex.Data;
using RenveRex.Model.General.DevelopmentWizard;
using Xunit;

namespace RenveRex.Tests.DevelopmentWizard
{
    public class TemplatedColumnTests
    {
        [Fact]
        public void ATemplatedAttributeJoinsTwoColumnsIntoTheDimensionView()
        {
            var dimension = new CustomDimension();
            // The script's batches are split on GO lines with \r\n endings, and the load returns
            // true when the view is parsed.
            Assert.True(dimension.LoadViewStatement("IF OBJECT_ID('dim.CustomerView') IS NOT NULL DROP VIEW dim.CustomerView\r\nGO\r\n" +
                "CREATE VIEW dim.CustomerView AS SELECT c.No AS CustomerNo FROM stage.Customer c"));

            // as the templated-column dialog builds "No - Name" under the alias the user typed
            string sql = DatabaseSqlScripts.GetTemplatedColumnString("c.No", "N/A") + " + " +
                DatabaseSqlScripts.GetTemplatedSecondColumnString("c.Name", "");
            // The attribute joins the select list after its last column as "NoAndName =
            // expression". For example, an empty c.No becomes NULL through NULLIF and so shows
            // N'N/A', and an empty c.Name drops the " - " part.
            Assert.NotNull(dimension.AddBuildAttribute("NoAndName", sql));

            // the script's other statements come back in order, the batch separator as GO
            Assert.Equal("IF OBJECT_ID('dim.CustomerView') IS NOT NULL DROP VIEW dim.CustomerView" + Environment.NewLine + "GO" + Environment.NewLine +
                "CREATE VIEW dim.CustomerView AS SELECT c.No AS CustomerNo, " +
                "NoAndName = ISNULL(NULLIF(c.No, ''), N'N/A') + ISNULL(N' - ' + NULLIF(c.Name, ''), N'') FROM stage.Customer c",
                dimension.GetViewRebuiltScript());
        }
    }
}
