/*
 * Holds wizard caption and display-folder texts per analytical object for XML serialization, with
 * WizardTranslations as the root element "Translations" and one "Translation" element per
 * WizardTranslationObject. Identifying texts (object, path, key, English caption and English
 * folder) are written as attributes, while the code and the translated caption and folder are
 * child elements. The AddTranslation overloads build an entry and append it under a lock.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class WizardTranslationObject
    {
        [XmlAttribute("AnalyticalObject")]
        public string AnalyticalObject { get; set; }
        [XmlAttribute("TransPath")]
        public string TransPath { get; set; }
        [XmlAttribute("TransKey")]
        public string TransKey { get; set; }
        [XmlAttribute("CaptionEnglish")]
        public string CaptionEnglish { get; set; }
        [XmlAttribute("DisplayFolderEnglish")]
        public string DisplayFolderEnglish { get; set; }

        [XmlElement("Code")]
        public int Code { get; set; }
        [XmlElement("Caption")]
        public string Caption { get; set; }
        [XmlElement("DisplayFolder")]
        public string DisplayFolder { get; set; }

        /// <summary>
        /// Parameterless constructor required by XmlSerializer to rebuild entries; every property
        /// starts at its default.
        /// </summary>
        public WizardTranslationObject()
        {

        }

        /// <summary>
        /// Leaves DisplayFolderEnglish and DisplayFolder null, for entries that carry a caption
        /// only.
        /// </summary>
        public WizardTranslationObject(string analyticalObject, string transPath, string transKey, string captionEnglish, int code, string caption)
        {
            this.AnalyticalObject = analyticalObject;
            this.TransPath = transPath;
            this.TransKey = transKey;
            this.CaptionEnglish = captionEnglish;
            Code = code;
            Caption = caption;
        }

        public WizardTranslationObject(string analyticalObject, string transPath, string transKey, string captionEnglish, int code, string caption, string displayFolderEnglish, string displayFolder)
        {
            this.AnalyticalObject = analyticalObject;
            this.TransPath = transPath;
            this.TransKey = transKey;
            this.CaptionEnglish = captionEnglish;
            Code = code;
            Caption = caption;
            this.DisplayFolderEnglish = displayFolderEnglish;
            this.DisplayFolder = displayFolder;
        }
    }

    [XmlRoot(ElementName = "Translations")]
    public class WizardTranslations
    {
        [XmlElement(ElementName = "Translation")]
        public List<WizardTranslationObject> Translations { get; set; }

        /// <summary>
        /// Guards the appends in AddTranslation against concurrent callers; reading Translations or
        /// replacing the list through its public setter does not take this lock, and being private
        /// it is not serialized.
        /// </summary>
        private readonly object syncTranslationRoot = new object();

        public WizardTranslations()
        {
            this.Translations = new List<WizardTranslationObject>();
        }

        /// <summary>
        /// Builds the entry outside the lock and holds the lock only for the append; no duplicate
        /// check is made, so adding the same key twice produces two elements.
        /// </summary>
        internal void AddTranslation(string analyticalObject, string transPath, string transKey, string captionEnglish, int code, string caption)
        {
            WizardTranslationObject translationObject = new WizardTranslationObject(analyticalObject, transPath, transKey, captionEnglish, code, caption);
            lock (syncTranslationRoot)
            {
                Translations.Add(translationObject);
            }
        }

        internal void AddTranslation(string analyticalObject, string transPath, string transKey, string captionEnglish, int code, string caption, string displayFolderEnglish, string displayFolder)
        {
            WizardTranslationObject translationObject = new WizardTranslationObject(analyticalObject, transPath, transKey, captionEnglish, code, caption, displayFolderEnglish, displayFolder);
            lock (syncTranslationRoot)
            {
                Translations.Add(translationObject);
            }
        }
    }
}
