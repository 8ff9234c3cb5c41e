/*
 * Ties a named MDX calculated member to an Analysis Services CalculationProperty, which is held as
 * the wrapped analytical component. Both constructors create that property. A name change
 * validates the name, then copies CalculationReference onto the property. RebuildTranslations
 * copies this object's caption translations onto it. Captions fall back from the stored
 * translation to the member name, and then to an empty string.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CalculatedMemberObjectBase : MdxCommandObjectBase
    {
        /// <summary>
        /// The calculated member's reference in the analytical model.
        /// </summary>
        [JsonIgnore]
        public virtual string CalculationReference { get { return null; } }
        /// <summary>
        /// The analytical object's equivalent in the analytical model core.
        /// </summary>
        [JsonIgnore]
        public CalculationProperty CalculationProperty
        {
            get
            {
                // Yields null both when no component is set and when the component is of another
                // type, because "as" returns null on a type mismatch.
                return AnalyticalModelComponent != null ? AnalyticalModelComponent as CalculationProperty : null;
            }
        }

        [JsonConstructor]
        public CalculatedMemberObjectBase() : base()
        {
            // Passes the string "CalculationProperty" to the base switch, which creates the empty
            // AMO CalculationProperty that the properties above cast to.
            CreateDefaultAnalyticalObject("CalculationProperty");
        }
        public CalculatedMemberObjectBase(CubeObject parentCube, CustomizationType customizationType) : base(parentCube, customizationType)
        {
            CreateDefaultAnalyticalObject("CalculationProperty");
        }

        /// <summary>
        /// Pushes the reference onto the property. It is null unless a subclass overrides
        /// CalculationReference. An InvalidOperationException from AMO is rethrown as an
        /// ArgumentException, so callers of the name change handle a single exception type.
        /// </summary>
        private void SetAnalyticalCalculationReference()
        {
            try
            {
                if (CalculationProperty != null)
                    CalculationProperty.CalculationReference = CalculationReference;
            }
            catch (InvalidOperationException ex)
            {
                throw new ArgumentException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// The order matters: the base call throws ArgumentException for a blank name before the
        /// reference is copied. Only after a successful copy is the state refreshed to OK.
        /// </summary>
        internal override void OnCalculatedMemberObjectNameChanged()
        {
            try
            {
                base.OnCalculatedMemberObjectNameChanged();
                SetAnalyticalCalculationReference();
                RefreshObjectState("", CustomizationObjectState.OK);
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Example: with Translations {1033:"Sales"}, langCode 1033 gives "Sales", and 1036 falls
        /// back to the member name. If Translations is null, or the stored caption is empty, the
        /// second check also falls back to the name, and to "" if the name is null.
        /// </summary>
        protected internal override string GenerateDefaultCaptionValue(int langCode)
        {
            var vCaptionValue = default(string);

            if (Translations != null && !Translations.TryGetValue(langCode, out vCaptionValue))
                vCaptionValue = CalculatedMemberObjectName != null ? CalculatedMemberObjectName : string.Empty;

            if (vCaptionValue == null || vCaptionValue == string.Empty)
                vCaptionValue = CalculatedMemberObjectName != null ? CalculatedMemberObjectName : string.Empty;

            return vCaptionValue;
        }
        public override string GenerateDefaultCaptionValue()
        {
            return CalculatedMemberObjectName;
        }

        internal override void RebuildTranslations()
        {
            if (CalculationProperty != null && Translations != null)
            {
                // The property's translations are cleared and rebuilt from scratch, so languages
                // removed from Translations also disappear from the AMO object. Every key is
                // re-added, which keeps both collections in step.
                CalculationProperty.Translations.Clear();
                foreach (KeyValuePair<int, string> vPair in Translations)
                {
                    if (vPair.Value != null && vPair.Value != string.Empty)
                        CalculationProperty.Translations.Add(vPair.Key, vPair.Value);
                    else
                    {
                        //This is added in order to avoid the "OLAP.Translation.Caption must be specified" exception error when adding a new language in cube's
                        //Translations when Caption is empty or null or contains only white space characters.
                        if (Parent != null && Parent.Parent != null && Parent.Parent.CustomizationDataSource != null)
                            CalculationProperty.Translations.Add(vPair.Key, GenerateDefaultCaptionValue(Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage));
                        else
                            CalculationProperty.Translations.Add(vPair.Key, GenerateDefaultCaptionValue());
                    }
                }
            }
        }
    }
}
