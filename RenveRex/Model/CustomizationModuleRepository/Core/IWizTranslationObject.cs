/*
 * Translatable object whose captions sit in a dictionary keyed by integer language code. Languages
 * are added, deleted or edited by that code, or initialised from another IWizTranslationObject.
 */
using System.Collections.Generic;
using RenveRex.Model.Enums;


namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IWizTranslationObject
    {        
        Dictionary<int, string> Translations { get; set; }
        void AddNewLanguage(int code);
        void DeleteLanguage(int code);
        void EditTranslation(int code, string caption);
        void InitializeLanguagesFromParentComponentObject(IWizTranslationObject wizObj);
    }
}
