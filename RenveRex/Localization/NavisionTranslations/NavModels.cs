/*
 * Models a Navision caption together with its translations, each tagged with an integer language
 * code. NavCaption starts with an empty list, so lookups on a new caption find nothing instead of
 * failing.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Localization.NavisionTranslations
{
    public class NavCaption
    {
        private string caption;
        private List<NavTranslation> translations;
        public NavCaption()
        {
            this.translations = new List<NavTranslation>();
        }
        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
            }
        }
        public List<NavTranslation> Translations
        {
            get
            {
                return this.translations;
            }
            set
            {
                this.translations = value;
            }
        }

        /// <summary>
        /// Returns the caption of the first translation whose code matches, or an empty string when
        /// none does; with duplicate codes only the first counts. Example: with codes 1031 and 1033
        /// stored, asking for 1036 returns "".
        /// </summary>
        public string GetTranslationByCode(int languageCode)
        {
            if (this.translations.FirstOrDefault(x => x.LanguageCode == languageCode) == null) return "";
            return this.translations.FirstOrDefault(x => x.LanguageCode == languageCode).Caption;
        }
    }

    /// <summary>
    /// Holds one caption text for the language given by LanguageCode, which stays zero until it is
    /// set.
    /// </summary>
    public class NavTranslation
    {
        private string caption;
        private int languageCode;

        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
            }
        }

        public int LanguageCode
        {
            get
            {
                return this.languageCode;
            }
            set
            {
                this.languageCode = value;
            }
        }
    }
}
