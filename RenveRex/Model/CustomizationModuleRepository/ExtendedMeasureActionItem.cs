/*
 * Describes a calculated measure derived from a base measure by an operation such as YTD, and
 * turns it into Analysis Services objects. CreateMdxCommand produces the CREATE MEMBER script for
 * the member. CreateCalculationProperty produces the matching calculation property, tied to the
 * base measure's measure group, with a caption and display folder for each of the base measure's
 * languages.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

using DisplayFolderObject = RenveRex.Model.CustomizationModuleRepository.Tabular.TabularDisplayFolderObject;
namespace RenveRex.Model.CustomizationModuleRepository
  {
    public class ExtendedMeasureActionItem : CustomizationObjectBase, IExtendedMeasureObject
    {
        #region fields
        private ExtendedMeasureOperation _operation;
        #endregion
        #region properties
        public MeasureObject BaseMeasure { get; set; }
        public ExtendedMeasureOperation Operation
        {
            get { return _operation; }
            set
            {
                _operation = value;
                // Every assignment raises PropertyChanged, including the one made in the
                // constructor.
                OperationChanged();
            }
        }

        public CustomizationType CustomizationType { get; set; }

        #endregion

        #region constructors

        [JsonConstructor]
        public ExtendedMeasureActionItem()
        {
        }
        public ExtendedMeasureActionItem(MeasureObject baseMeasure, CustomizationType custType = CustomizationType.CustomMeasureExtended)
        {
            BaseMeasure = baseMeasure;
            CustomizationType = custType;

            // New items start with YTD; the JSON constructor sets nothing and leaves the rest to
            // the deserializer.
            Operation = ExtendedMeasureOperation.YTD;
        }
        #endregion

        #region events
        private void OperationChanged()
        {
            OnPropertyChanged(nameof(Operation));
        }
        #endregion

        #region methods

        public Command CreateMdxCommand(string name, string mdxString)
        {
            // Name "Sales YTD" gives CREATE MEMBER CURRENTCUBE.[Measures].[Sales YTD] AS, with the
            // MDX expression on the following line.
            string mdxVariable = System.Environment.NewLine + "CREATE MEMBER CURRENTCUBE.[Measures].[" + name + "] AS " + System.Environment.NewLine + mdxString + System.Environment.NewLine;
            return new Command(mdxVariable);
        }

        public CalculationProperty CreateCalculationProperty(string name, string postfix="")
        {
            CalculationProperty calcProperty = new CalculationProperty();
            calcProperty.CalculationReference = "[Measures].[" + name + "]";
            calcProperty.CalculationType = CalculationType.Member;
            // Ties the calculation to the base measure's measure group.
            calcProperty.AssociatedMeasureGroupID = BaseMeasure.Parent.AnalyticalObjectId;

            calcProperty.Description = CustomizationObjectEnums.GetEnumDescription(CustomizationType);
            // The operation's description doubles as the display folder name and as the key for
            // finding the cube's display folder object.
            calcProperty.DisplayFolder = CustomizationObjectEnums.GetEnumDescription(Operation);

            DisplayFolderObject df = null;

            if (BaseMeasure != null && BaseMeasure.Parent != null && BaseMeasure.Parent.ParentCubeObject != null && BaseMeasure.Parent.ParentCubeObject.DisplayFolderObjects != null)
                df = BaseMeasure.Parent.ParentCubeObject.DisplayFolderObjects.FirstOrDefault(x => x.DisplayFolderName == calcProperty.DisplayFolder);

            foreach (KeyValuePair<int, string> kp in BaseMeasure.Translations)
            {
                string translation = string.Empty;

                // Caption is the base caption plus the postfix, so "Sales" and " YTD" give "Sales
                // YTD"; with no postfix or a blank base caption the member name is used.
                if (postfix != string.Empty && !string.IsNullOrWhiteSpace(kp.Value))
                    translation = kp.Value + postfix;
                else
                    translation = name;

                Translation newTranslation = new Translation(kp.Key, translation);
                // Uses the display folder object's caption for this language when it has one,
                // otherwise the folder name itself.
                if (df != null && df.Translations.ContainsKey(kp.Key))
                {
                    string displayFolder;
                    df.Translations.TryGetValue(kp.Key, out displayFolder);
                    newTranslation.DisplayFolder = displayFolder;
                }
                else
                    newTranslation.DisplayFolder = calcProperty.DisplayFolder;

                calcProperty.Translations.Add(newTranslation);
            }
            return calcProperty;
        }
        #endregion
    }
}
