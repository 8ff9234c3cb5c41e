/*
 * Holds a display folder belonging to a parent named object. The parent-taking constructor records
 * the parent's name as ParentId, copies its languages, then assigns an empty name, which marks the
 * object invalid until a real name is set. Each name assignment raises a change notification and
 * then re-checks the object state. Captions use a non-blank translation and otherwise fall back to
 * the folder name.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Newtonsoft.Json;

using System;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class TabularDisplayFolderObject : CustomizationMetadataObject, IDisplayFolder, IWizTranslationObject
    {
        public string DisplayFolderName
        {
            get
            {
                return _displayFolderName;
            }
            set
            {
                _displayFolderName = value;
                // The notification is raised before the state is refreshed.
                OnPropertyChanged(nameof(DisplayFolderName));
                OnDisplayFolderNameChanged();
            }
        }
        private string _displayFolderName = String.Empty;

        public string ParentId { get; set; }
        /// <summary>
        /// Not serialized; it is recomputed from ParentId and DisplayFolderName. For example,
        /// "Sales" and "Totals" give "SalesTotals" with no separator.
        /// </summary>
        [JsonIgnore]
        public string DisplayFolderId
        {
            get
            {
                if (!String.IsNullOrEmpty(DisplayFolderName))
                {
                    return ParentId != null ? ParentId + DisplayFolderName : DisplayFolderName;
                }
                return null;
            }
        }

        /// <summary>
        /// Json.NET uses this constructor; it skips InitializeDisplayFolder, so ParentId comes only
        /// from serialized data.
        /// </summary>
        [JsonConstructor]
        public TabularDisplayFolderObject() : base() { }

        public TabularDisplayFolderObject(INamedObject parentMeatadataObject) : base(CustObjType.BI4DisplayFolder)
        {
            InitializeDisplayFolder(parentMeatadataObject);
            // Goes through the setter, so a new folder starts in the Bad_Invalid state.
            DisplayFolderName = string.Empty;
        }

        private void InitializeDisplayFolder(INamedObject namedObject)
        {
            ParentId = namedObject.BI4Name;
            InitializeLanguagesFromParentComponentObject(namedObject);
        }        

        private void OnDisplayFolderNameChanged()
        {
            // Amounts to IsNullOrEmpty, so a whitespace-only name is accepted as OK.
            if (DisplayFolderName == null || (DisplayFolderName != null && DisplayFolderName == string.Empty))
            {
                this.RefreshObjectState("Display Folder Name must be specified!", CustomizationObjectState.Bad_Invalid);
            }
            else
            {
                this.RefreshObjectState("", CustomizationObjectState.OK);
            }
        }

        /// <summary>
        /// Without a language the caption is the folder name.
        /// </summary>
        public string GenerateDefaultCaptionValue()
        {
            return DisplayFolderName;
        }

        protected internal override string GenerateDefaultCaptionValue(int langCode)
        {
            string caption = null;
            // A missing or whitespace translation falls back to the folder name.
            if(Translations.TryGetValue(langCode, out caption))
            {
                if (!String.IsNullOrWhiteSpace(caption)) return caption;
            }
            return DisplayFolderName;
        }
        protected internal override void EditNonEmptyLanguageWithObjectName(string langCode)
        {
            int lang = -1;
            // A non-numeric langCode leaves Translations unchanged.
            if (int.TryParse(langCode, out lang))
            {
                // Only an existing non-blank translation is overwritten; missing or blank entries
                // stay as they are.
                if (Translations != null && Translations.ContainsKey(lang) && !String.IsNullOrWhiteSpace(Translations[lang]))
                {
                    Translations[lang] = DisplayFolderName;
                }
            }
        }
        public override string ToString()
        {
            return DisplayFolderName != null ? DisplayFolderName : string.Empty;
        }
    }
}
