/*
 * Pairs a language id with its display name, which is either looked up through Utils or given
 * directly.
 */
namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class LanguageItem
    {
        private int _languageId = -1;       
        public int LanguageId
        {
            get
            {
                return _languageId;
            }
            set
            {
                _languageId = value;
            }
        }
        public string Language { get; set; }

        /// <summary>
        /// Appends the id only when it is 0 or more: Language "German" with id 7 gives "German -
        /// 7", while id -1 gives just "German".
        /// </summary>
        public string FriendlyLanguage => LanguageId > -1 ? Language + " - " + LanguageId.ToString() : Language;

        public LanguageItem(int code)
        {
            LanguageId = code;
            Language = Utils.GetLanguageNameOnLanguageId(code);
        }

        public LanguageItem(int code, string language)
        {
            LanguageId = code;
            Language = language;
        }
    }
}
