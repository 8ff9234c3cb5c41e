/*
 * Saves settings to an XML file in a fresh temporary folder, loads them back and checks the values
 * and the translated tables; a second test shows Validate refusing a bad execution time.
 */
using System.Collections.Specialized;
using System.IO;
using RenveRex.Utility;
using Xunit;

namespace RenveRex.Tests.Utility
{
    public class ApplicationSettingsTests
    {
        [Fact]
        public void SettingsSavedAreLoadedBackWithTheirTranslatedTables()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var file = Path.Combine(dir, "ConfigurationSettings.xml");
            var settings = new ApplicationSettings { BI4ErrorMessageService = "http://127.0.0.1:8081/", DBExecutionTime = "30" };
            // The three entries load as one table holding one column, so "broken", which has no
            // '=', adds nothing to the result.
            settings.LoadTranslatedTables(new StringCollection { "Sales=Verkauf", "Qty=Menge", "broken" });

            settings.Save(file);
            var loaded = ApplicationSettings.Load(file);

            Assert.Equal("http://127.0.0.1:8081/", loaded.BI4ErrorMessageService);
            var table = Assert.Single(loaded.TranslatedTables);
            Assert.Equal("Verkauf", table.TranslatedTableName);
            var column = Assert.Single(table.TranslatedColumns);
            Assert.Equal("Menge", column.TranslatedColumnName);
            Assert.True(loaded.Validate());
            // Load gives null for a file that does not exist rather than throwing.
            Assert.Null(ApplicationSettings.Load(Path.Combine(dir, "missing.xml")));
        }

        [Fact]
        public void ValidateRejectsANegativeOrNonNumericExecutionTime()
        {
            // Validate fails for a negative number and for text that is not a number.
            Assert.False(new ApplicationSettings { DBExecutionTime = "-1" }.Validate());
            Assert.False(new ApplicationSettings { DBExecutionTime = "abc" }.Validate());
        }
    }
}
