/*
 * Pairs a numeric language code with a translated text for display.
 */
namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class TranslationItem
    {
        private int code;

        public int Code
        {
            get { return code; }
            set { code = value; }
        }
        private string language;

        public string Language
        {
            get { return language; }
            set { language = value; }
        }
        private string translation;

        public string Translation
        {
            get { return translation; }
            set { translation = value; }
        }

        public TranslationItem(int code, string trans)
        {
            // Language starts as the code's text, so 7 gives "7", and later changes to Code do not
            // update it.
            Language = code.ToString();
            Translation = trans;
            Code = code;
        }
    }
}
