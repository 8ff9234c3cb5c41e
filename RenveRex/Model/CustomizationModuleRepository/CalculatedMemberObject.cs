/*
 * Models a custom MDX calculated measure that is written as a CREATE MEMBER statement in a cube's
 * MDX script and mirrored by an Analysis Services calculation property. Property setters raise
 * change notifications, and the associated measure group setter also pushes its value straight to
 * CalculationProperty. Rebuild copies the description, calculation type, display folder and
 * translations onto CalculationProperty, while CreateCommandText builds the script text from
 * CalculationReference, CommandText, FormatString, Hidden and CommandTextCondition. Name changes
 * are validated by the base class and, while the object is not yet in its parent collection,
 * checked against the parent cube for duplicates, with failures recorded through
 * RefreshObjectState instead of thrown.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Linq;

using DisplayFolderObject = RenveRex.Model.CustomizationModuleRepository.Tabular.TabularDisplayFolderObject;
namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CalculatedMemberObject : CalculatedMemberObjectBase
    {
        #region Fields

        /// <summary>
        /// Starts as false, so a new member is emitted with VISIBLE = 1 until Hidden is set.
        /// </summary>
        bool _hidden = false;
        string _formatString;
        string _associatedMeasureGroupID;
        DisplayFolderObject _displayFolderObject;

        string _commandText;
        string _commandTextCondition;

        #endregion
        #region Properties

        /// <summary>
        /// Derived from the member name, so it is kept out of JSON. It is the output of
        /// CalculatedMemberObjectNameQ prefixed with "[Measures].", and an empty string when the
        /// name is null.
        /// </summary>
        [JsonIgnore]
        public override string CalculationReference
        {
            get
            {
                if (CalculatedMemberObjectName != null)
                {
                    return "[Measures]." + CalculatedMemberObjectNameQ();
                }

                return string.Empty;
            }
        }
        
        /// <summary>
        /// The setter notifies first and then copies the value onto CalculationProperty through
        /// OnAssociatedMeasureGroupIdChanged, so the analytical object stays in step without
        /// waiting for Rebuild.
        /// </summary>
        public string AssociatedMeasureGroupID
        {
            get { return _associatedMeasureGroupID; }
            set
            {
                _associatedMeasureGroupID = value;
                OnPropertyChanged("AssociatedMeasureGroupID");
                OnAssociatedMeasureGroupIdChanged();
            }
        }

        /// <summary>
        /// Rebuild reads DisplayFolderName from this object, and RebuildTranslations reads its
        /// per-language Translations.
        /// </summary>
        public DisplayFolderObject DisplayFolderObject
        {
            get
            {
                return _displayFolderObject;
            }
            set
            {
                _displayFolderObject = value;
                OnPropertyChanged("DisplayFolderObject");
            }
        }

        /// <summary>
        /// Extra script text that CreateCommandText appends after the CREATE MEMBER statement,
        /// separated by a blank line, only when it is not empty or whitespace.
        /// </summary>
        public string CommandTextCondition
        {
            get { return _commandTextCondition; }
            set
            {
                _commandTextCondition = value;
                OnPropertyChanged("CommandTextCondition");
            }
        }

        /// <summary>
        /// Written verbatim between double quotes as the FORMAT_STRING clause, so an embedded
        /// double quote ends up inside the generated MDX unchanged.
        /// </summary>
        public string FormatString
        {
            get { return _formatString; }
            set
            {
                _formatString = value;
                OnPropertyChanged("FormatString");
            }
        }
        
        /// <summary>
        /// True is emitted as VISIBLE = 0 and false as VISIBLE = 1.
        /// </summary>
        public bool Hidden
        {
            get { return _hidden; }
            set
            {
                _hidden = value;
                OnPropertyChanged("Hidden");
            }
        }

        [JsonIgnore]
        public override string CommandType { get { return "Measure"; } }

        #endregion
        #region Constructors

        /// <summary>
        /// Used by JSON deserialization. It only creates the default analytical object and leaves
        /// languages, format string and name to the deserialized values.
        /// </summary>
        [JsonConstructor]
        public CalculatedMemberObject()
        {
            CreateDefaultAnalyticalObject("CalculationProperty");
        }

        /// <summary>
        /// Languages come from the parent cube before CalculationProperty is created. The default
        /// format uses thousands separators and two decimals, with a leading minus sign for
        /// negatives.
        /// </summary>
        public CalculatedMemberObject(CubeObject parentCube, CustomizationType customizationType = CustomizationType.CustomMdxCalculatedMeasure)
            : base(parentCube, customizationType)
        {
            InitializeLanguagesFromParentComponentObject(parentCube);
            CreateDefaultAnalyticalObject("CalculationProperty");
            FormatString = "#,##0.00;-#,##0.00";
            CalculatedMemberObjectName = string.Empty;
        }

        #endregion
        #region Methods

        /// <summary>
        /// The base rebuild runs first, and then description, calculation type and display folder
        /// are overwritten. A missing folder or a blank folder name sets DisplayFolder to null, so
        /// an earlier folder does not linger. Translations are rebuilt last, even when
        /// CalculationProperty is null.
        /// </summary>
        public override void Rebuild()
        {
            base.Rebuild();
            if (CalculationProperty != null)
            {
                CalculationProperty.Description = CustomizationType.GetEnumDescription();
                CalculationProperty.CalculationType = CalculationType.Member;
                if (DisplayFolderObject != null && !string.IsNullOrWhiteSpace(DisplayFolderObject.DisplayFolderName))
                    CalculationProperty.DisplayFolder = DisplayFolderObject.DisplayFolderName;
                else
                    CalculationProperty.DisplayFolder = null;
            }
            RebuildTranslations();
        }

        /// <summary>
        /// An ArgumentException from base validation marks the object Bad_Invalid and returns
        /// early, so the duplicate check is skipped. A null message from
        /// CanAddCalculationPropertyToCubeCustomMdx means the property can be added, and any other
        /// message marks the object Bad_Duplicated.
        /// </summary>
        internal override void OnCalculatedMemberObjectNameChanged()
        {
            try
            {
                base.OnCalculatedMemberObjectNameChanged();
            }
            catch (ArgumentException a)
            {
                RefreshObjectState(a.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }

            if (!IsAddedInParentCollection)
            {
                if (Parent != null)
                {
                    string message = Parent.CanAddCalculationPropertyToCubeCustomMdx(CalculationProperty);
                    if (message != null)
                    {
                        RefreshObjectState(message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the stored translation for langCode when it is present and non-empty, and otherwise
        /// falls back to the object name or an empty string, so the result is never null. Example:
        /// with Translations {1033: "Margin"}, code 1040 returns the name and code 1033 returns
        /// "Margin".
        /// </summary>
        protected internal override string GenerateDefaultCaptionValue(int langCode)
        {
            string caption = null;

            if (Translations != null && Translations != null)
            {
                if (Translations.TryGetValue(langCode, out caption) == false)
                    caption = CalculatedMemberObjectName != null ? CalculatedMemberObjectName : string.Empty;
            }

            if (caption == null || caption == string.Empty)
                caption = CalculatedMemberObjectName != null ? CalculatedMemberObjectName : string.Empty;

            return caption;
        }

        /// <summary>
        /// Returns the name unchanged, so the result is null whenever the name is null.
        /// </summary>
        public override string GenerateDefaultCaptionValue()
        {
            return CalculatedMemberObjectName;
        }

        /// <summary>
        /// Clears and refills CalculationProperty.Translations from Translations. An empty entry
        /// gets the default caption in the instance default language when the parent chain reaches
        /// a CustomizationDataSource, and the plain name otherwise. Display-folder translations are
        /// then set for every customization type except CustomMdxCalculatedMember.
        /// </summary>
        internal override void RebuildTranslations()
        {
            if (CalculationProperty != null && Translations != null)
            {
                CalculationProperty.Translations.Clear();
                foreach (var kvp in Translations)
                {
                    if (kvp.Value != null && kvp.Value != string.Empty)
                        CalculationProperty.Translations.Add(kvp.Key, kvp.Value);
                    else
                    {
                        if (Parent != null && Parent.Parent != null && Parent.Parent.CustomizationDataSource != null)
                            CalculationProperty.Translations.Add(kvp.Key,
                                GenerateDefaultCaptionValue(Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage));
                        else
                            CalculationProperty.Translations.Add(kvp.Key,
                                GenerateDefaultCaptionValue());
                    }
                }

                if (CustomizationType != CustomizationType.CustomMdxCalculatedMember)
                {
                    if (DisplayFolderObject != null && DisplayFolderObject.Translations != null)
                    {
                        // Each language gets its folder translation, or the folder's default
                        // caption when that translation is blank, or the folder's
                        // DisplayFolderName when the folder has no entry for that language.
                        foreach (Translation analyticalTranslation in CalculationProperty.Translations)
                        {
                            if (DisplayFolderObject.Translations.Keys.Contains(analyticalTranslation.Language))
                            {
                                var tr = DisplayFolderObject.Translations.First(x => x.Key == analyticalTranslation.Language);
                                if (!string.IsNullOrWhiteSpace(tr.Value))
                                    analyticalTranslation.DisplayFolder = tr.Value;
                                else
                                {
                                    if (Parent != null && Parent.Parent != null && Parent.Parent.CustomizationDataSource != null)
                                        analyticalTranslation.DisplayFolder =
                                            DisplayFolderObject.GenerateDefaultCaptionValue(Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage);
                                    else
                                        analyticalTranslation.DisplayFolder =
                                            DisplayFolderObject.GenerateDefaultCaptionValue();
                                }
                            }
                            else
                                analyticalTranslation.DisplayFolder = DisplayFolderObject.DisplayFolderName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only overwrites a language that already has non-whitespace text; a non-numeric langCode
        /// or an absent or blank entry leaves Translations unchanged. Example: "1033" with {1033:
        /// "Old"} becomes {1033: name}.
        /// </summary>
        protected internal override void EditNonEmptyLanguageWithObjectName(string langCode)
        {
            int i_langCode = -1;

            if (int.TryParse(langCode, out i_langCode))
            {
                if (Translations != null && Translations.ContainsKey(i_langCode) && !string.IsNullOrWhiteSpace(Translations[i_langCode]))
                {
                    Translations[i_langCode] = CalculatedMemberObjectName;
                }
            }
        }

        void OnAssociatedMeasureGroupIdChanged()
        {
            if (CalculationProperty != null)
                CalculationProperty.AssociatedMeasureGroupID = AssociatedMeasureGroupID;
        }

        /// <summary>
        /// Builds nothing when Command is null. With CommandText "[Measures].[A]/[Measures].[B]",
        /// the default format and Hidden false, it produces lines "CREATE MEMBER
        /// CURRENTCUBE.&lt;reference&gt;", "AS [Measures].[A]/[Measures].[B],", "FORMAT_STRING =
        /// "#,##0.00;-#,##0.00"," and "VISIBLE = 1;", followed by a blank line and
        /// CommandTextCondition when that is set.
        /// </summary>
        internal override void CreateCommandText()
        {
            if (Command != null)
            {
                string strCommand =
                    "CREATE MEMBER CURRENTCUBE." + CalculationReference +
                    Environment.NewLine + "AS " + CommandText + "," +
                    Environment.NewLine;
                strCommand += "FORMAT_STRING = \"" + FormatString + "\"," +
                    Environment.NewLine + "VISIBLE = " + (Hidden ? 0 : 1) + ";";
                if (!string.IsNullOrWhiteSpace(CommandTextCondition))
                {
                    strCommand += Environment.NewLine + Environment.NewLine;
                    strCommand += CommandTextCondition;
                }
                Command.Text = strCommand;
            }
        }

        /// <summary>
        /// Identical to the first part of the CreateCommandText output, so it matches the start of
        /// this member's generated statement.
        /// </summary>
        internal override string CommandLookUpString()
        {
            return "CREATE MEMBER CURRENTCUBE." + CalculationReference;
        }

        #endregion
    }
}
