/*
 * The first test builds WriteBackService and QuickUpdateService on recorders, fills their imports
 * through MEF, and shows each of the three updates opening the instance and asking the licence
 * once, then throwing ERROR_32 before any update service or the wizard is called. The second test
 * sets the private instance service by reflection, grants the licence and answers the wizard's
 * DataSource with a real repository, so the measure reaches a measure group object. Recorders
 * answer every bool method with their constructor argument, which is how the instance opens and
 * the licence refuses or grants.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.General;
using RenveRex.Model.Interface.Services;
using RenveRex.Service.Customization;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.Updates
{
    /// <summary>
    /// The unattended updates (RenveRex.exe inst AutoWriteBack file.json, inst QuickUpdate "F1;F2"):
    /// App hands what it read to WriteBackService and QuickUpdateService, which open the instance and
    /// check the licence before they touch the model. The services work on IGlobal, which Mono cannot
    /// stand in for (it names WPF's Window), so the app is left null; the licence refuses.
    /// </summary>
    public class WriteBackTests
    {
        /// <summary>
        /// Newtonsoft matches property names case-insensitively by default, so the lowercase keys
        /// fill WriteBackData's members; the calculation group is a TMSL createOrReplace command.
        /// </summary>
        private const string Json = @"{
  ""MeasureGroups"": [ { ""tableName"": ""Sales"", ""Measures"": [ { ""Name"": ""Margin"", ""Expression"": ""SUM(Sales[Margin])"", ""DisplayFolder"": ""KPI"" } ] } ],
  ""CalculationGroups"": [ { ""createOrReplace"": { ""object"": { ""database"": ""BI4"", ""table"": ""Time Intelligence"" },
    ""table"": { ""name"": ""Time Intelligence"", ""calculationGroup"": { ""precedence"": 9, ""calculationItems"": [ { ""name"": ""YTD"", ""expression"": ""TOTALYTD(SELECTEDMEASURE(), 'Date'[Date])"" } ] } } } } ]
}";

        [Fact]
        public void WriteBackAndQuickUpdateOpenTheInstanceAndStopAtTheRefusedLicence()
        {
            WriteBackData data = JsonConvert.DeserializeObject<WriteBackData>(Json);
            var logger = new Recorder<ILoggerService>().Instance;
            // Constructed with true, every bool-returning call on the instance service succeeds.
            var instances = new Recorder<IRalreToService>(true);
            // Constructed with false, every bool-returning licence check refuses.
            var licence = new Recorder<ILicenseService>(false);
            var measures = new Recorder<IUpdateMeasuresService>();
            var calcGroups = new Recorder<IUpdateDimCalcGroupsService>();
            var facts = new Recorder<IUpdateFactsService>();
            var wizard = new Recorder<IWizardDataSources>();
            var writeBack = new WriteBackService(logger, null, measures.Instance, wizard.Instance, licence.Instance, calcGroups.Instance);
            var quickUpdate = new QuickUpdateService(logger, null, facts.Instance, wizard.Instance, licence.Instance);
            // ComposeExportedValue infers its contract from the static type of Instance, which is
            // the interface, so the exports match imports declared on those interfaces.
            var container = new CompositionContainer();
            container.ComposeExportedValue(instances.Instance);
            container.ComposeExportedValue(licence.Instance);
            container.ComposeExportedValue(measures.Instance);
            container.ComposeExportedValue(calcGroups.Instance);
            container.ComposeExportedValue(facts.Instance);
            container.ComposeExportedValue(wizard.Instance);
            container.SatisfyImportsOnce(writeBack);
            container.SatisfyImportsOnce(quickUpdate);

            Assert.Equal("SUM(Sales[Margin])", data.MeasureGroups.Single().Measures.Single().Expression);
            Assert.Equal("ERROR_32", Assert.Throws<BI4Exception>(() => writeBack.UpdateMeasures(@"C:\BI\Demo.bi4ax", data.MeasureGroups)).Code);
            Assert.Equal("Time Intelligence", data.CalculationGroups.Single().createOrReplace.@object.table);
            Assert.Equal("ERROR_32", Assert.Throws<BI4Exception>(() => writeBack.UpdateCalculationGroups(@"C:\BI\Demo.bi4ax", data.CalculationGroups)).Code);
            Assert.Equal("ERROR_32", Assert.Throws<BI4Exception>(() => quickUpdate.UpdateFacts(@"C:\BI\Demo.bi4ax", new[] { "FactSales" }.ToList())).Code);

            // One open per update, each with the instance path as its first argument.
            Assert.Equal(3, instances.Calls.Count(c => c.MethodName == nameof(IRalreToService.OpenInstance) && (string)c.Args[0] == @"C:\BI\Demo.bi4ax"));
            // Counts every call on the licence recorder, so each update made exactly one licence
            // call.
            Assert.Equal(3, licence.Calls.Count);
            Assert.Empty(measures.Calls);
            Assert.Empty(calcGroups.Calls);
            Assert.Empty(facts.Calls);
            Assert.Empty(wizard.Calls);
        }

        // AutoWriteBack with a valid licence: a group's measures go to the cube that holds its
        // table, whatever that cube is named.
        [Fact]
        public void MeasuresAreWrittenToTheCubeHoldingTheirTable()
        {
            // The cube is named "Finance" and the measure group "Sales", so only the group name
            // can match the tableName below.
            var database = RenveRex.Tests.Tabular.TabularRepositoryTests.Database();
            var cube = new TabularCubeObject(database, database.CustomizationDataSource.AvailableLanguages) { BI4Name = "Finance" };
            database.AddCubeObject(cube);
            var sales = new TabularMeasureGroupObject(cube) { BI4Name = "Sales" };
            cube.AddMeasureGroupObject(sales);
            var wizard = new Recorder<IWizardDataSources>();
            // Answers are looked up by method name, and a property read arrives as its getter, so
            // this makes the wizard's DataSource property return the repository's data source.
            wizard.Answers["get_DataSource"] = database.CustomizationDataSource;
            var measures = new Recorder<IUpdateMeasuresService>();
            var writeBack = new WriteBackService(new Recorder<ILoggerService>().Instance, null, measures.Instance, wizard.Instance, new Recorder<ILicenseService>(true).Instance, null);
            // Without a MEF container the private _instanceService field would stay unset; the
            // recorder built with true lets the open succeed.
            typeof(WriteBackService).GetField("_instanceService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(writeBack, new Recorder<IRalreToService>(true).Instance);

            writeBack.UpdateMeasures(@"C:\BI\Demo.bi4ax", new[] { new MeasureGroup { tableName = "Sales", Measures = new[] { new Measure { Name = "Margin", Expression = "SUM(Sales[Margin])" } }.ToList() } }.ToList());

            // The first argument of AddObjectsToUpdate is the group object found by table name.
            Assert.Same(sales, measures.Calls.Single(c => c.MethodName == nameof(IUpdateMeasuresService.AddObjectsToUpdate)).Args[0]);
            Assert.Equal("SUM(Sales[Margin])", sales.DaxMeasureObjects.Single(m => m.BI4Name == "Margin").Expression);
        }
    }
}
