/*
 * Writes small translation XML files and runs the XML translation file verifier on each. Unique
 * measure captions pass. Two measures of one cube that share a caption fail, and so does an entry
 * without a TransKey.
 */
using System.IO;
using System.Linq;
using RenveRex.Localization.Verification;
using Xunit;

namespace RenveRex.Tests.Localization
{
    public class TranslationFileVerifierTests
    {
        /// <summary>
        /// Wraps the given Translation elements in a Translations root, writes them to a randomly
        /// named temp file and returns a verifier for that file.
        /// </summary>
        static XmlTranslationFileVerifier Verifier(string translations)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Translations>" + translations + "</Translations>");
            return new XmlTranslationFileVerifier(new FileInfo(file));
        }

        const string Amount = "<Translation TransPath=\"Cube.MeasureGroup.Measure\" TransKey=\"[Sales].[Orders].[Amount]\"><Caption>Betrag</Caption></Translation>";
        /// <summary>
        /// Quantity is a format string whose caption is filled in by string.Format, so passing
        /// Betrag gives it the same caption as Amount under the same cube path.
        /// </summary>
        const string Quantity = "<Translation TransPath=\"Cube.MeasureGroup.Measure\" TransKey=\"[Sales].[Orders].[Qty]\"><Caption>{0}</Caption></Translation>";

        [Fact]
        public void AFileWithUniqueCaptionsIsValid()
        {
            var verifier = Verifier(Amount + string.Format(Quantity, "Menge"));
            Assert.True(verifier.Verify(), string.Join("; ", verifier.VerificationMessages.Select(m => m.Value)));
        }

        [Fact]
        public void DuplicateMeasureCaptionsInOneCubeAndEntriesWithoutKeyAreReported()
        {
            var duplicate = Verifier(Amount + string.Format(Quantity, "Betrag"));
            Assert.False(duplicate.Verify());
            // The one shared caption is expected to produce exactly two messages starting with
            // Duplicate element translation.
            Assert.Equal(2, duplicate.VerificationMessages.Count(m => m.Value.StartsWith("Duplicate element translation")));

            var noKey = Verifier("<Translation TransPath=\"Cube\"><Caption>Verkauf</Caption></Translation>");
            Assert.False(noKey.Verify());
            Assert.Contains(noKey.VerificationMessages, m => m.Value.Contains("TransKey"));
        }
    }
}
