/*
 * Offers the languages that a translatable model component does not have yet and adds the chosen
 * one. The constructor builds AvailableLanguages from the locale table in
 * CustomizationDictionaries, skipping IDs already used as keys in the component's Translations, or
 * taking all of them when Translations is null. AddNewLanguage passes the selected language's ID
 * to the component.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class NewLanguageViewModel : ViewModelBase<NewLanguageViewModel>
    {
        public List<LanguageItem> AvailableLanguages { get; set; }
        LanguageItem _selectedLanguage;
        /// <summary>
        /// Raising CanAddLanguage with the selection keeps a bound add button enabled only while a
        /// language is chosen.
        /// </summary>
        public LanguageItem SelectedLanguage { get { return _selectedLanguage; } set { _selectedLanguage = value; OnPropertyChanged("SelectedLanguage"); OnPropertyChanged("CanAddLanguage"); } }

        IWizTranslationObject ModelComponent { get; set; }

        public bool CanAddLanguage { get { return SelectedLanguage != null; } }
        public NewLanguageViewModel(IWizTranslationObject modelComponentObject)
        {
            this.ModelComponent = modelComponentObject;
            AvailableLanguages = new List<LanguageItem>();
            // modelComponentObject must not be null, since its Translations is read directly here.
            if (modelComponentObject.Translations != null) CollectAvailableLanguages(modelComponentObject.Translations.Keys.ToList());
            else CollectAvailableLanguages();
        }

        #region Private methods
        private void CollectAvailableLanguages()
        {
            foreach (var lang in CustomizationDictionaries.MicrosoftLocaleIdValues)
            {
                AvailableLanguages.Add(new LanguageItem(lang.Key, lang.Value));
            }
        }
        private void CollectAvailableLanguages(List<int> existingLanguages)
        {
            // Each existing key removes the table entry with the same ID; Contains on the list
            // scans it once per table entry.
            foreach (var lang in CustomizationDictionaries.MicrosoftLocaleIdValues.Where(l => !existingLanguages.Contains(l.Key)))
            {
                AvailableLanguages.Add(new LanguageItem(lang.Key, lang.Value));
            }
        }    
        #endregion

        #region Public methods
        public void AddNewLanguage()
        {
            if (SelectedLanguage != null)
            {
                if (this.ModelComponent != null)
                    this.ModelComponent.AddNewLanguage(SelectedLanguage.LanguageId);
            }
        }   
        #endregion

    }
}
