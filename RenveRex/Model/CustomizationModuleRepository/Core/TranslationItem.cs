/*
 * One caption for one language; the language's display name is looked up from the code through
 * Utils at construction.
 */
namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class TranslationItem
    {
        public int LanguageId { get; set; }
        public string Language { get; set; }
        public string Caption { get; set; }
        public TranslationItem(int code, string translation)
        {
            LanguageId = code;
            Caption = translation;
            Language = Utils.GetLanguageNameOnLanguageId(code);
        }
    }
}
