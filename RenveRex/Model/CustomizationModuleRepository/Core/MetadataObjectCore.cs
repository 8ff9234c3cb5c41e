/*
 * Adds a per-language caption dictionary, keyed by language code, to metadata objects. Languages
 * are added with empty captions, edited only when already present, and given a default caption
 * when blank through the overridable GenerateDefaultCaptionValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class MetadataObjectCore : MetadataCore, IMetadataObject, IWizTranslationObject
    {
        public Dictionary<int, string> Translations { get; set; }
        
        [JsonConstructor]
        public MetadataObjectCore() { }

        /// <summary>
        /// Throws if Translations is null; returns true only for a code that is not yet present.
        /// </summary>
        public bool CanAddLanguage(int code)
        {
            if (!Translations.Keys.Contains(code))
                return true;
            return false;
        }

        public virtual void AddNewLanguage(int code)
        {
            // A duplicate code is ignored, so its existing caption is kept.
            if (CanAddLanguage(code))
                Translations.Add(code, String.Empty);
        }

        public virtual void DeleteLanguage(int code)
        {
            Translations.Remove(code);
        }

        public void EditTranslation(int code, string caption)
        {
            // Codes that are not already present are ignored rather than added.
            if (Translations.Keys.Contains(code))
            {
                var langKey = Translations.Keys.First(x => x == code);
                this.Translations[langKey] = caption;
            }
        }

        public void EditTranslationOnWizardImport(int code, string importingCaption)
        {
            if (Translations != null && Translations.Keys.Contains(code))
            {
                var langKey = Translations.Keys.First(x => x == code);
                // A null import keeps an existing non-empty caption and turns an empty one into an
                // empty string, while any non-null caption, even an empty one, overwrites.
                if (importingCaption == null)
                {
                    if (!string.IsNullOrEmpty(this.Translations[langKey]))
                        return;
                    else
                        importingCaption = string.Empty;
                }
                this.Translations[langKey] = importingCaption;
            }
        }

        internal void EditTranslations(Dictionary<int, string> translations)
        {
            foreach (var tt in translations)
                EditTranslation(tt.Key, tt.Value);
        }

        internal void ClearTranslations()
        {
            // Removes the languages themselves, unlike ClearAllCaptions.
            if (Translations != null)
                this.Translations.Clear();
        }

        public void ClearAllCaptions()
        {
            if (this.Translations != null)
                this.Translations = this.Translations.ToDictionary(p => p.Key, p => "");
        }

        public void InitializeLanguagesFromParentComponentObject(IWizTranslationObject component)
        {
            if (component.Translations == null)
                return;

            foreach (var translation in component.Translations)
            {
                // Existing languages and their captions are kept; only missing codes are added,
                // with empty captions.
                AddNewLanguage(translation.Key);
            }
        }

        internal virtual void RebuildTranslations() { }

        protected internal string GenerateAnalyticalTranslationValue(string translationValue)
        {
            // Whitespace-only text counts as missing. In the base classes the fallback is an empty
            // string, because the language code is -1 and GenerateDefaultCaptionValue returns an
            // empty string.
            if (!String.IsNullOrWhiteSpace(translationValue))
                return translationValue;

            var langCode     = this.GetInstanceDefaultLanguageCode();
            return this.GenerateDefaultCaptionValue(langCode);
        }

        protected internal virtual string GenerateDefaultCaptionValue(int langCode)
        {
            return string.Empty;
        }

        protected internal virtual void EditNonEmptyLanguageWithObjectName(string langCode)
        {
            // further work for editing non empty language
        }
    }
}
