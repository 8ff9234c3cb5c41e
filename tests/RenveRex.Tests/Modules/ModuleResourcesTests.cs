/*
 * Reads module XML resources along the path module loading takes: the resource loader, the string
 * XML serializer, then version selection. Each test checks that a kind of module file yields its
 * object: deployment and process flows, table lists, multidimensional and tabular analysis
 * objects, translations and framework translation options. A namespace with no module reads as an
 * empty string.
 */
using Microsoft.AnalysisServices;
using RenveRex.Data.Module;
using RenveRex.Localization.LegacyModuleImpl;
using RenveRex.Model.Modules.Base;
using RenveRex.Model.Modules.Cube;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Model.Modules.Dimension;
using RenveRex.Model.Modules.ProcessFlow;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.Modules.Translations;
using RenveRex.Module.Classes.Base;
using RenveRex.Module.Classes.Tabular;
using RenveRex.Module.Classes.Translations;
using RenveRex.Utility.Resource;
using RenveRex.Utility.Serialization;
using Xunit;

namespace RenveRex.Tests.Modules
{
    /// <summary>
    /// The module classes hold System.Windows.Media fields, which Mono cannot load, so these tests
    /// read a module's files from RenveRex.Module.dll the way ModuleCore does, through the loader,
    /// the serializer and the versioning beneath it.
    /// </summary>
    public class ModuleResourcesTests
    {
        private static T Load<T>(string moduleNamespace, string file) where T : ObjectXml
        {
            // Looks up the named XML file as a resource under the module's namespace prefix, with
            // this test class's type as the loader's type argument.
            string xml = new BI4ResourceLoader().LoadXmlStringResource(file, typeof(ModuleResourcesTests), moduleNamespace);
            var document = StringXmlSerializer.DeserializeFromString<ObjectsXml>(xml, null, false);
            // Versioning picks the module data for RenveRex 3.0 with source version 6.2. The
            // as-cast gives null when the data is of another type, so a mismatch fails the test's
            // assertion instead of throwing.
            return new ModuleVersioning(document, new DataVersion { RenveRexVersion = "3.0", DataSourceVersion = "6.2" }).GetModuleDataByVersion() as T;
        }

        [Fact]
        public void AModuleReadsItsFlowsTablesAnalysisObjectsAndTranslations()
        {
            Assert.NotNull(Load<DeploymentFlowObject>("RenveRex.Module.AX.Dimensions.Currency.", "DeploymentFlow.xml").DeploymentFlow.DeployUdm);
            Assert.NotNull(Load<ProcessFlow>("RenveRex.Module.Nav.Cubes.Framework.", "ProcessFlow.xml").ProcessFlowObject);
            Assert.NotNull(Load<TablesColumns>("RenveRex.Module.Nav.Dimensions.Currency.", "TablesColumns.xml").Tables);
            // Dimension and Cube are the Microsoft.AnalysisServices multidimensional types. The
            // tabular date file instead yields a Tabular Table.
            Assert.IsType<Dimension>(Load<BI4Dimension>("RenveRex.Module.AX.Dimensions.Currency.", "Currency.xml").AnalyticalObject);
            Assert.IsType<Cube>(Load<BI4Cube>("RenveRex.Module.Nav.Cubes.Framework.", "CubeFramework.xml").AnalyticalObject);
            Assert.IsType<Microsoft.AnalysisServices.Tabular.Table>(Load<BI4TabDimension>("RenveRex.Module.Nav.Dimensions.Date.", "TabularDate.xml").AnalyticalObject);
            Assert.NotNull(Load<BI4DimensionTranslation>("RenveRex.Module.Nav.Dimensions.Currency.", "Translation.xml").Dimension);
        }

        [Fact]
        public void TheFrameworkTranslationOptionsHoldOneTableWithNoColumns()
        {
            // The stage deploy's translation step (DeployStageWorker.InsertTranslationOptionsToDB)
            // takes the type of the first table of each file and walks every table's columns.
            foreach (string file in new[] { "setup.TranslationOptions.xml", "setup.TranslationOptionsCustom.xml" })
                Assert.Empty(Assert.Single(Load<TranslationOptions>("RenveRex.Module.Framework.", file).Tables).Column);
        }

        [Fact]
        public void ANameNoModuleHasReadsAsNoResource()
        {
            // An unknown module namespace gives an empty string rather than an exception.
            Assert.Equal("", new BI4ResourceLoader().LoadXmlStringResource("DeploymentFlow.xml", typeof(ModuleResourcesTests), "RenveRex.Module.Nav.Dimensions.NoSuchModule."));
        }
    }
}
