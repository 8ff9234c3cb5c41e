/*
 * Writes a German (LCID 1031) translation file where the localization provider reads it. It then
 * checks that the file-per-language manager applies the file to a cube and a dimension built in
 * memory, and that exporting the translated objects gives the same captions back, keyed by
 * TransKey. Other tests check the rename list produced when translating with renames on. They also
 * check the English captions the export takes from a 1033 translation and from MDX script
 * calculation names. xUnit creates a new class instance for each test, so the file is rewritten
 * before each test and deleted after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AnalysisServices;
using RenveRex.Localization;
using RenveRex.Localization.FilePerLanguageImpl;
using RenveRex.Utility;
using Xunit;

namespace RenveRex.Tests.Localization
{
    public class TranslationImportExportTests : IDisposable
    {
        // LocalizationFileResourceProvider reads <program folder>/Localization/translations/<lcid>.xml.
        readonly string folder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(FilePerLanguageLocaleManager).Assembly.CodeBase).LocalPath), "Localization", "translations");

        public TranslationImportExportTests()
        {
            // The folder may not exist next to the test assembly, so it is created before the file
            // is written.
            Directory.CreateDirectory(folder);
            // TransPath names the kind of object and TransKey its bracketed path; the measure
            // entry is written inline because it also sets a DisplayFolder, which Entry cannot
            // add.
            File.WriteAllText(Path.Combine(folder, "1031.xml"), "<Translations>" +
                Entry("Cube", "[Sales]", "Verkauf") + Entry("Cube.Dimension", "[Sales].[Date]", "Datum") +
                Entry("Cube.MeasureGroup", "[Sales].[Orders]", "Auftraege") +
                "<Translation TransPath=\"Cube.MeasureGroup.Measure\" TransKey=\"[Sales].[Orders].[Amount]\"><Caption>Betrag</Caption><DisplayFolder>Werte</DisplayFolder></Translation>" +
                Entry("Dimension", "[Date]", "Datum") + Entry("Dimension.Attribute", "[Date].[Year]", "Jahr") +
                Entry("Dimension.Hierarchy", "[Date].[Calendar]", "Kalender") + Entry("Dimension.Hierarchy.Level", "[Date].[Calendar].[Year]", "Jahr") +
                "</Translations>");
        }

        public void Dispose() => File.Delete(Path.Combine(folder, "1031.xml"));

        /// <summary>
        /// Captions are inserted without XML escaping, so they must not contain markup characters.
        /// </summary>
        static string Entry(string path, string key, string caption) =>
            $"<Translation TransPath=\"{path}\" TransKey=\"{key}\"><Caption>{caption}</Caption></Translation>";

        /// <summary>
        /// Exports the translated object for LCID 1031 and maps each TransKey to its caption;
        /// ToDictionary throws if the export yields the same key twice.
        /// </summary>
        static Dictionary<string, string> Captions(FilePerLanguageLocaleManager manager, ProcessableMajorObject translated) =>
            manager.ExportAnalyticalObjectTranslations(new GeneralProcessableObjectHolder { AnalyticalObject = translated }, 1031)
                .ToDictionary(s => s.TransKey, s => s.Caption);

        /// <summary>
        /// Builds the cube whose names match the file's cube keys: [Sales], [Sales].[Date],
        /// [Sales].[Orders] and [Sales].[Orders].[Amount].
        /// </summary>
        static Cube SalesCube()
        {
            var cube = new Cube("Sales", "Sales");
            cube.Dimensions.Add(new CubeDimension("Date", "Date"));
            var orders = new MeasureGroup("Orders", "Orders");
            orders.Measures.Add(new Measure("Amount", "Amount"));
            cube.MeasureGroups.Add(orders);
            return cube;
        }

        [Fact]
        public void TranslationFileIsAddedToCubeAndDimensionAndExportedBackWithTheSameCaptions()
        {
            var cube = SalesCube();
            var dimension = new Dimension("Date", "Date");
            dimension.Attributes.Add(new DimensionAttribute("Year", "Year"));
            var calendar = new Hierarchy("Calendar", "Calendar");
            calendar.Levels.Add(new Level("Year", "Year"));
            dimension.Hierarchies.Add(calendar);

            var manager = (FilePerLanguageLocaleManager)LocalizationManagerFactory.GetFilePerLanguageLocaleManager(null);
            var translatedCube = manager.GetTranslatedAnalyticalObject(new GeneralProcessableObjectHolder { AnalyticalObject = cube }, "", null, "1031", false, out List<ScriptTranslation> _);
            var translatedDimension = manager.GetTranslatedAnalyticalObject(new GeneralProcessableObjectHolder { AnalyticalObject = dimension }, "", null, "1031", false, out List<ScriptTranslation> _);

            var cubeCaptions = Captions(manager, translatedCube);
            Assert.Equal("Verkauf", cubeCaptions["[Sales]"]);
            Assert.Equal("Auftraege", cubeCaptions["[Sales].[Orders]"]);
            Assert.Equal("Betrag", cubeCaptions["[Sales].[Orders].[Amount]"]);
            // The cube passed in is checked to have gained no translations of its own.
            Assert.Empty(cube.Translations);

            var dimensionCaptions = Captions(manager, translatedDimension);
            // The attribute and the level share the caption Jahr but have different keys, so the
            // dictionary holds both.
            Assert.Equal(new[] { "Datum", "Jahr", "Kalender", "Jahr" }, new[] { "[Date]", "[Date].[Year]", "[Date].[Calendar]", "[Date].[Calendar].[Year]" }.Select(k => dimensionCaptions[k]));
        }

        [Fact]
        public void TranslatingRenamesTheCubeObjectsAndReportsEachRenameForTheScriptTranslators()
        {
            var manager = (FilePerLanguageLocaleManager)LocalizationManagerFactory.GetFilePerLanguageLocaleManager(null);

            // With the flag set to true, the result's names are replaced by the captions, and each
            // rename comes back in renames as [old]=[new].
            var translated = (Cube)manager.GetTranslatedAnalyticalObject(new GeneralProcessableObjectHolder { AnalyticalObject = SalesCube() }, "", null, "1031", true, out List<ScriptTranslation> renames);

            Assert.Equal("Verkauf", translated.Name);
            var amount = translated.MeasureGroups["Orders"].Measures["Amount"];
            Assert.Equal("Betrag", amount.Name);
            Assert.Equal("Werte", amount.DisplayFolder);
            Assert.Contains(renames, r => r.Type == ScriptTranslationType.Measure && r.Translation == "[Amount]=[Betrag]");
            Assert.Contains(renames, r => r.Type == ScriptTranslationType.Dimension && r.Translation == "[Date]=[Datum]");
        }

        [Fact]
        public void ExportedMeasureCarriesItsEnglishCaption()
        {
            var cube = SalesCube();
            // Only the 1033 translation feeds CaptionEnglish; the file's 1031 caption for this
            // measure does not change it.
            cube.MeasureGroups["Orders"].Measures["Amount"].Translations.Add(1033, "Sales Amount");
            var manager = (FilePerLanguageLocaleManager)LocalizationManagerFactory.GetFilePerLanguageLocaleManager(null);

            var exported = manager.ExportAnalyticalObjectTranslations(new GeneralProcessableObjectHolder { AnalyticalObject = cube }, 1031);

            Assert.Equal("Sales Amount", exported.Single(s => s.TransKey == "[Sales].[Orders].[Amount]").CaptionEnglish);
        }

        [Fact]
        public void ExportedCalculationsOfAScriptCarryTheirNamesAsEnglishCaptions()
        {
            var cube = SalesCube();
            var script = cube.MdxScripts.Add("MdxScript");
            script.CalculationProperties.Add("[Measures].[Margin]");
            script.CalculationProperties.Add("[Top 10]");
            var manager = (FilePerLanguageLocaleManager)LocalizationManagerFactory.GetFilePerLanguageLocaleManager(null);

            var exported = manager.ExportAnalyticalObjectTranslations(new GeneralProcessableObjectHolder { AnalyticalObject = cube }, 1031);

            // Each calculation's English caption is its last bracketed name without the brackets:
            // [Measures].[Margin] gives Margin and [Top 10] gives Top 10, in the order they were
            // added.
            Assert.Equal(new[] { "Margin", "Top 10" }, exported.Where(s => s.TransPath == "Cube.MdxScript.CalculationProperty").Select(s => s.CaptionEnglish));
        }
    }
}
