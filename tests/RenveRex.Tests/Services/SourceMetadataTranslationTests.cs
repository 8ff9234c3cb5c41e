/*
 * One check of DSMetaDataProfiles.MetaDataTableProfiles, which turns TranslationsTablesFields rows
 * into BI4MetaDataTable rows. Input rows are built per language and table, and then only the
 * table-caption rows (profile 2 with no field name) are compared in order.
 */
using System.Collections.Generic;
using System.Linq;
using AXServerConnector.Model.Metadata;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Service.DSMetaData;
using RenveRex.Tests.Updates;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.Services
{
    public class SourceMetadataTranslationTests
    {
        // Get metadata on an AX instance: the translation rows (profile 2) hold one table caption
        // for every table in every selected language, besides its field captions.
        [Fact]
        public void EveryTableGetsItsTableTranslationInEverySelectedLanguage()
        {
            var translations = new List<TranslationsTablesFields>();
            foreach (var lang in new[] { "en-us", "de" })
                foreach (var table in new[] { new { Id = 77, Name = "CustTable" }, new { Id = 505, Name = "VendTable" } })
                {
                    // This row carries only the table caption; the constructor row that follows
                    // repeats the same caption and adds an AccountNum field caption, giving two
                    // rows for each table and language.
                    translations.Add(new TranslationsTablesFields { Language = lang, TableId = table.Id, TableName = table.Name, TableTransValue = table.Name + " " + lang });
                    translations.Add(new TranslationsTablesFields(lang, 0, "", "", table.Id, table.Name, table.Name + " " + lang, 1, "AccountNum", "Account " + lang));
                }
            var profiles = new DSMetaDataProfiles(new Recorder<ILoggerService>().Instance);

            // The table metadata list is empty and the last argument is null, yet captions are
            // still produced from the translations alone.
            profiles.MetaDataTableProfiles(new List<STableMetadata>(), new List<SLangDesc> { new SLangDesc { ISOCode = "en-us" }, new SLangDesc { ISOCode = "de" } }, translations, null);

            // The expected four captions mean one per table and language despite two input rows
            // each, ordered language first, as the input is.
            Assert.Equal(new[] { "CustTable en-us", "VendTable en-us", "CustTable de", "VendTable de" },
                         profiles.BI4MetaDataTables.Where(r => r.Profile == 2 && r.FieldName == null).Select(r => r.Translation));
        }
    }
}
