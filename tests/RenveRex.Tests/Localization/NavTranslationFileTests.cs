/*
 * Checks that asking the Navision translation manager, built with a null argument, for custom
 * translations from a file that does not exist throws an IOException or a subtype of it.
 */
using System.IO;
using RenveRex.Localization.NavisionTranslations;
using Xunit;

namespace RenveRex.Tests.Localization
{
    public class NavTranslationFileTests
    {
        [Fact]
        public void AMissingCustomNavTranslationFileIsReportedAsAnIOException()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");

            Assert.ThrowsAny<IOException>(() => new NavisionTranslationManager(null).GetCustomNavTranslations(path));
        }
    }
}
