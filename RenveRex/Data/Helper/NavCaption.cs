/*
 * Holds a caption with per-language translations and looks up a translation's caption by integer
 * language code, returning an empty string when no translation matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Data.Helper
{
    public class NavCaption
    {
        string caption;

        public string Caption
        {
            get => caption;
            set => caption = value;
        }

        List<NavTranslation> translations;

        public List<NavTranslation> Translations
        {
            get => translations;
            set => translations = value;
        }

        public NavCaption()
        {
            // Starting with an empty list lets a lookup run before any translation is added;
            // assigning null to Translations later would make lookups throw.
            translations = new List<NavTranslation>();
        }

        public string GetTranslationByCode(int languageCode)
        {
            // With duplicate codes the first match wins.
            if (translations.FirstOrDefault(x => x.LanguageCode == languageCode) == null) return "";
            return translations.FirstOrDefault(x => x.LanguageCode == languageCode).Caption;
        }
    }

    public class NavTranslation
    {
        string caption;
        int languageCode;

        public string Caption { get => caption; set => caption = value; }
        public int LanguageCode { get => languageCode; set => languageCode = value; }
    }
}
