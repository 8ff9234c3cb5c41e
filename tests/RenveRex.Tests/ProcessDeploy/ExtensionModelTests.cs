/*
 * Checks the tabular AppendModel extension and the multidimensional cube merge in
 * XmlUtil.MergeXmls. The Table helper builds bare tables from column names for the model test.
 * MergeCubes wraps two fragments in the same Sales cube element under the Analysis Services engine
 * namespace and merges the first fragment into the second. It then loads the resulting stream as
 * an XmlDocument, so the cube tests can inspect child nodes by name.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// The extension models (.bim) the tabular deployment appends to the instance's model
    /// (DeployAnalysisWorker, TabularUtils.AppendModel), and the multidimensional merge cubes it
    /// merges into their cube (DeployAnalysisWorker.MergeCubeModules, XmlUtil.MergeXmls).
    /// </summary>
    public class ExtensionModelTests
    {
        /// <summary>
        /// Each column is a plain DataColumn with only a name, which is all that AppendModel's name
        /// matching needs here.
        /// </summary>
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
            // The relationship refers to the extension's own column objects, not the model's.
            extension.Relationships.Add(new SingleColumnRelationship { Name = "Visits_Customer", FromColumn = extension.Tables["Visits"].Columns["CustomerKey"], ToColumn = extension.Tables["Customer"].Columns["CustomerKey"] });

            model.AppendModel(extension);

            // Customer already exists in the model, so it is not added again; Visits is appended
            // after it.
            Assert.Equal(new[] { "Customer", "Visits" }, model.Tables.Select(t => t.Name));
            // The extension's Extra column is not copied into the existing Customer table, which
            // keeps only its one column.
            Assert.Single(model.Tables["Customer"].Columns);
            var relationship = (SingleColumnRelationship)model.Relationships.Single();
            // Reference identity shows that the appended relationship is rebound from the
            // extension's column to the model's column of the same name.
            Assert.Same(model.Tables["Customer"].Columns["CustomerKey"], relationship.ToColumn);
            Assert.Same(model.Tables["Visits"], relationship.FromTable);
        }

        private static XmlDocument MergeCubes(string cubeFrom, string cubeTo)
        {
            // The head is left unclosed so that each fragment can be closed with its own </Cube>;
            // the default namespace leaves node names unprefixed for the assertions.
            string head = "<Cube xmlns=\"http://schemas.microsoft.com/analysisservices/2003/engine\"><ID>Sales</ID><Name>Sales</Name>";
            Stream merged = new XmlUtil((head + cubeFrom + "</Cube>").ToMemoryStream(), (head + cubeTo + "</Cube>").ToMemoryStream()).MergeXmls();
            // Rewinding makes Load start at the beginning, whatever position MergeXmls leaves the
            // stream in.
            merged.Position = 0;
            var document = new XmlDocument();
            document.Load(merged);
            return document;
        }

        [Fact]
        public void AnElementTheCubeLacksIsMergedUnderItsParent()
        {
            // Here the first fragment, the one merged in, has Latency, and the target cube lacks
            // it.
            XmlDocument cube = MergeCubes("<ProactiveCaching><SilenceInterval>-PT1S</SilenceInterval><Latency>-PT1S</Latency></ProactiveCaching>",
                                          "<ProactiveCaching><SilenceInterval>-PT1S</SilenceInterval></ProactiveCaching>");

            // ProactiveCaching exists on both sides and stays a single child; it is not
            // duplicated.
            Assert.Equal(new[] { "ID", "Name", "ProactiveCaching" }, cube.DocumentElement.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
            Assert.Equal("-PT1S", cube.DocumentElement["ProactiveCaching"]["Latency"].InnerText);
        }

        [Fact]
        public void AMergedCalculatedMemberReplacesOnlyTheMemberOfItsOwnName()
        {
            // The {0} placeholder is the member name and {1} is its value; the format string has
            // no other braces.
            string script = "<MdxScripts><MdxScript><ID>MdxScript</ID><Name>MdxScript</Name><Commands><Command><Text>CALCULATE;\nCREATE MEMBER CURRENTCUBE.[Measures].[{0}] AS {1};</Text></Command></Commands></MdxScript></MdxScripts>";
            // The merged-in script defines ASP LY as 2 and the target defines ASP as 1; ASP is a
            // prefix of ASP LY.
            XmlDocument cube = MergeCubes(string.Format(script, "ASP LY", "2"), string.Format(script, "ASP", "1"));

            // InnerText joins the text of every Command, so both members are found wherever the
            // merge places them.
            string commands = cube.DocumentElement["MdxScripts"]["MdxScript"]["Commands"].InnerText;
            Assert.Contains("CREATE MEMBER CURRENTCUBE.[Measures].[ASP] AS 1;", commands);
            Assert.Contains("CREATE MEMBER CURRENTCUBE.[Measures].[ASP LY] AS 2;", commands);
        }
    }
}
