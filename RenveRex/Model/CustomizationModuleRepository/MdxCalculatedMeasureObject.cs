/*
 * Defines a custom MDX calculated measure on a cube: its name, body, format string, visibility, an
 * optional condition script, a display folder and an optional associated measure group.
 * CreateCommandText assembles a CREATE MEMBER CURRENTCUBE script into Command.Text. Rebuild fills
 * CalculationProperty with the description, member type, display folder and translations,
 * including the display folder caption for each language. A name change is checked and the object
 * is marked invalid or duplicated. Both the script and its lookup string start from
 * CalculationReference.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

using DisplayFolderObject = RenveRex.Model.CustomizationModuleRepository.Tabular.TabularDisplayFolderObject;
namespace RenveRex.Model.CustomizationModuleRepository
{
    public class MdxCalculatedMeasureObject : CalculatedMemberObjectBase
    {

        #region UI

        #region Hidden

        /// <summary>
        /// Written into the script as VISIBLE = 0 when true and VISIBLE = 1 when false.
        /// </summary>
        private bool _hidden = false;
        /// <summary>
        /// Public: Visualization
        /// Program: Program Bound Object
        /// --------------------------------------------------------------
        /// pokud je zaskrtnuto, je kalkulace na report schovana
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
        #endregion

        #region CalculationReference

        /// <summary>
        /// Public: Visualization
        /// Program: Calculated
        /// --------------------------------------------------------------
        /// unikatni klic definice objektu kalkulace
        /// </summary>
        [JsonIgnore]
        public override string CalculationReference
        {
            get
            {
                // "[Measures]." followed by the quoted name from CalculatedMemberObjectNameQ; it
                // is recomputed on each read and is empty only when the name is null.
                if (CalculatedMemberObjectName is object)
                {
                    return @"[Measures]." + CalculatedMemberObjectNameQ();
                }
                else return string.Empty;
            }
        }

        #endregion

        #region AssociatedMeasureGroupID
        private string _associatedMeasureGroupID;
        /// <summary>
        /// Public: Visualization
        /// Program: Program Bound Object
        /// --------------------------------------------------------------
        /// pokud je definovany, urcuje faktovou tabulku, jejiz dimenze je pouzito ve vypoctu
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
        #endregion

        #region DisplayFolderObject
        private DisplayFolderObject _displayFolderObject;
        /// <summary>
        /// Public: Visualization
        /// Program: Program Bound Object
        /// --------------------------------------------------------------
        /// jake folder se pouzije v cube pro kalkulacni promenou (kategorie, display folder v nastroji cube browser)
        /// </summary>
        public DisplayFolderObject DisplayFolderObject
        {
            get { return _displayFolderObject; }
            set
            {
                _displayFolderObject = value;
                OnPropertyChanged("DisplayFolderObject");
            }
        }
        #endregion

        #region CommandText
        private string _commandText;
        private string _commandTextCondition;

        /// <summary>
        /// Added to the end of the generated script after a blank line when it is not empty or
        /// whitespace.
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

        #endregion

        #region FormatString
        private string _formatString;
        /// <summary>
        /// Public: Visualization
        /// Program: Program Bound Object
        /// --------------------------------------------------------------
        /// format hodnot kalkulace v cube browser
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

        #endregion

        #region CommandType
        [JsonIgnore]
        public override string CommandType
        {
            // Fixed to "Measure" for this type.
            get { return "Measure"; }
        }
        #endregion

        #endregion

        #region constructors
        /// <summary>
        /// Constructor for Unserialization purpose
        /// </summary>
        [JsonConstructor]
        public MdxCalculatedMeasureObject()
        {
        }

        /// <summary>
        /// Sets the default format "#,##0.00;-#,##0.00" (thousands separators and two decimals,
        /// with a leading minus for negatives) and an empty name; the JSON constructor sets
        /// neither.
        /// </summary>
        public MdxCalculatedMeasureObject(CubeObject parentCube, CustomizationType customizationType = CustomizationType.CustomMdxCalculatedMeasure)
            : base(parentCube, customizationType)
        {
            FormatString = "#,##0.00;-#,##0.00";
            CalculatedMemberObjectName = string.Empty;
        }
        #endregion

        #region CommandText -> Calculation Property

        /// <summary>
        /// The base rebuild runs first. When a CalculationProperty exists it gets the enum
        /// description of CustomizationType, the Member calculation type and the display folder.
        /// RebuildTranslations runs in any case and checks for itself.
        /// </summary>
        public override void Rebuild()
        {
            base.Rebuild();

            if (CalculationProperty is object)
            {
                CalculationProperty.Description = EnumHelper.GetEnumDescription(this.CustomizationType);
                CalculationProperty.CalculationType = CalculationType.Member;
                if (this.DisplayFolderObject != null && !string.IsNullOrWhiteSpace(this.DisplayFolderObject.DisplayFolderName))
                    CalculationProperty.DisplayFolder = this.DisplayFolderObject.DisplayFolderName;
                else
                    CalculationProperty.DisplayFolder = null;
            }
            RebuildTranslations();
        }
        #endregion

        /// <summary>
        /// vyhodi na BAD(!!) (!ValidCapt) pokud neni pojmenovani v poradku
        /// </summary>
        internal override void OnCalculatedMemberObjectNameChanged()
        {
            // An ArgumentException from the base marks the object Bad_Invalid and skips the
            // duplicate check. An item not yet in its parent collection, with a parent, asks the
            // parent whether CalculationProperty can be added, and a non-null message gives
            // Bad_Duplicated.
            try
            {
                base.OnCalculatedMemberObjectNameChanged();
            }
            catch (ArgumentException ex)
            {
                RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }

            //pokud uz neni pridany tak pouzije standardni chovani
            if (!IsAddedInParentCollection)
            {
                if (Parent != null)
                {
                    var dupl = Parent.CanAddCalculationPropertyToCubeCustomMdx(CalculationProperty);
                    if (dupl != null)
                    {
                        RefreshObjectState(dupl, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
        }
        #region Captions

        /// <summary>
        /// Gives the stored caption for the language when it exists and is not empty, and otherwise
        /// the name, or an empty string when the name is null. With Translations {1033:"Sales"},
        /// 1033 gives "Sales" and 1029 gives the name.
        /// </summary>
        protected internal override string GenerateDefaultCaptionValue(int langCode)
        {
            string returnValue = null;
            if (Translations != null)
            {
                if (!Translations.TryGetValue(langCode, out returnValue))
                    returnValue = CalculatedMemberObjectName != null ? CalculatedMemberObjectName : string.Empty;
            }

            if (returnValue is null || returnValue == string.Empty)
                returnValue = CalculatedMemberObjectName != null ? CalculatedMemberObjectName : string.Empty;
            return returnValue;
        }

        /// <summary>
        /// Gives the name as it is, which may be null, unlike the language overload.
        /// </summary>
        public override string GenerateDefaultCaptionValue()
        {
            return this.CalculatedMemberObjectName;
        }



        /// <summary>
        /// Writes captions into CalculationProperty after clearing, filling empty ones with
        /// defaults the same way as the cube dimension does. For types other than
        /// StandardCalculatedMeasure it then sets the display folder for each written language. A
        /// non-blank folder caption is used first, then the folder's default caption, and the
        /// folder's plain name for languages the folder lacks.
        /// </summary>
        internal override void RebuildTranslations()
        {
            if (CalculationProperty is object)
            {
                if (Translations != null)
                {
                    CalculationProperty.Translations.Clear();

                    foreach (var translation in Translations)
                    {
                        if (translation.Value != null && translation.Value != string.Empty)
                        {
                            CalculationProperty.Translations.Add(translation.Key, translation.Value);
                        }
                        else
                        {
                            if (Parent != null && Parent.Parent is object && Parent.Parent.CustomizationDataSource != null)
                            {
                                CalculationProperty.Translations.Add(translation.Key, GenerateDefaultCaptionValue(Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage));
                            }
                            else
                            {
                                CalculationProperty.Translations.Add(translation.Key, GenerateDefaultCaptionValue());
                            }
                        }
                    }

                    if (CustomizationType != CustomizationType.StandardCalculatedMeasure)
                    {
                        //Displayfolder Translations
                        if (this.DisplayFolderObject != null && this.DisplayFolderObject.Translations != null)
                        {
                            foreach (Microsoft.AnalysisServices.Translation analyticalTranslation in CalculationProperty.Translations)
                            {
                                if (this.DisplayFolderObject.Translations.Keys.Contains(analyticalTranslation.Language))
                                {
                                    // Keys.Contains has just matched this language, so First finds
                                    // the entry.
                                    KeyValuePair<int, string> bi4TransCaption = this.DisplayFolderObject.Translations.First(x => x.Key == analyticalTranslation.Language);
                                    if (!string.IsNullOrWhiteSpace(bi4TransCaption.Value))
                                        analyticalTranslation.DisplayFolder = bi4TransCaption.Value;
                                    else
                                    {
                                        if (Parent != null && Parent.Parent is object && Parent.Parent.CustomizationDataSource != null)
                                            analyticalTranslation.DisplayFolder = this.DisplayFolderObject.GenerateDefaultCaptionValue(Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage);
                                        else
                                            analyticalTranslation.DisplayFolder = this.DisplayFolderObject.GenerateDefaultCaptionValue();
                                    }
                                }
                                else
                                    analyticalTranslation.DisplayFolder = this.DisplayFolderObject.DisplayFolderName;

                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region property value changes
        private void OnAssociatedMeasureGroupIdChanged()
        {
            // With no CalculationProperty yet, nothing is pushed here, and the value stays only on
            // this object.
            if (CalculationProperty is object)
                CalculationProperty.AssociatedMeasureGroupID = AssociatedMeasureGroupID;
        }

        #endregion

        #region Generate Mdx Code

        /// <summary>
        /// With reference R, body B and the default format, the text is "CREATE MEMBER
        /// CURRENTCUBE.R", newline, "AS B,", newline, the FORMAT_STRING line, then "VISIBLE = 1;".
        /// The condition script follows after a blank line if set. Without a Command nothing is
        /// written.
        /// </summary>
        internal override void CreateCommandText()
        {
            if (this.Command is object)
            {
                string mdxScript =
                    "CREATE MEMBER CURRENTCUBE." + CalculationReference + Environment.NewLine
                    + "AS " + CommandText + "," + Environment.NewLine;
                mdxScript +=
                    "FORMAT_STRING = \"" + FormatString + "\"," + Environment.NewLine
                    + "VISIBLE = " + (Hidden ? "0" : "1") + ";";

                if (!string.IsNullOrWhiteSpace(CommandTextCondition))
                {
                    mdxScript += Environment.NewLine + Environment.NewLine;
                    mdxScript += CommandTextCondition;
                }

                this.Command.Text = mdxScript;
            }
        }

        internal override string CommandLookUpString()
        {
            // Matches the opening of the text CreateCommandText writes, so this measure's script
            // can be found by its prefix.
            return ("CREATE MEMBER CURRENTCUBE." + CalculationReference);
        }



        #endregion
    }
}
