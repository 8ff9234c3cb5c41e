/*
 * One caption for one language. BI4Cube compares Language by exact string match, or parses it with
 * int.Parse as a numeric language code.
 */
namespace RenveRex.Module.Classes.Translations
{
    public class BI4Translation 
    {
        private string language;
        private string caption;

        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }
    }
}
