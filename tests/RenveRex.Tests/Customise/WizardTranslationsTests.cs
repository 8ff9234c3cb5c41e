/*
 * Two independent databases each get a "Customer" dimension. The source gains a caption for
 * language 1031, which ExportWizardTranslations collects for that language only. The result is
 * serialized to a UTF-8 XML string and deserialized again, as a file round trip would do.
 * ImportWizardTranslations then applies it to the target, whose dimension of the same name must
 * end up with that caption.
 */
using System.Collections.Generic;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Tests.Tabular;
using RenveRex.Utility.Serialization;
using Xunit;

namespace RenveRex.Tests.Customise
{
    /// <summary>
    /// The Customise tab's translations: the export window writes the wizard objects' captions of
    /// the chosen languages to XML, and Import translations reads such a file into the objects.
    /// </summary>
    public class WizardTranslationsTests
    {
        /// <summary>
        /// Each call builds a fresh database, so the source and target share no objects. Only the
        /// name "Customer" and the table connect their dimensions.
        /// </summary>
        private static CustomizationTabularDatabase WithCustomer(out TabularDimensionObject dim)
        {
            var database = TabularRepositoryTests.Database();
            dim = new TabularDimensionObject(database, CustObjType.BI4DimFromTable, database.CustomizationDataSource.AvailableLanguages, true) { BI4Name = "Customer" };
            dim.AddDimensionTable(TabularRepositoryTests.Customer(), null);
            database.AddDimensionObject(dim);
            return database;
        }

        [Fact]
        public void ExportedTranslationsAreImportedIntoTheObjectsOfTheSameName()
        {
            var source = WithCustomer(out TabularDimensionObject sourceDim);
            // The language is added to the dimension before its caption is edited.
            sourceDim.AddNewLanguage(1031);
            sourceDim.EditTranslationOnWizardImport(1031, "Kunde");
            string xml = StringXmlSerializer.SerializeToStringUft8<WizardTranslations>(source.ExportWizardTranslations(new List<int> { 1031 }), null);

            var target = WithCustomer(out TabularDimensionObject targetDim);
            target.ImportWizardTranslations(StringXmlSerializer.DeserializeFromString<WizardTranslations>(xml));

            Assert.Equal("Kunde", targetDim.Translations[1031]);
        }
    }
}
