/*
 * Adds a display folder to a caption. BI4Cube applies the folder only when it is not null, empty
 * or whitespace.
 */
namespace RenveRex.Module.Classes.Translations
{
    public class BI4TranslationWithDisplayFolder : BI4Translation
    {
        private string displayFolder;

        public string DisplayFolder
        {
            get { return displayFolder; }
            set { displayFolder = value; }
        }
    }
}
