using Newtonsoft.Json;
using RenveRex.Model.Enums;
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// A dimension made from a column of a fact table, which belongs to the measure group of that
    /// fact.
    /// </summary>
    public class DimensionObjectFactTableRelated : DimensionObject
    {
        private MeasureGroupObject relatedMeasureGroupObject;

        [JsonConstructor]
        public DimensionObjectFactTableRelated() : base()
        {
        }

        public DimensionObjectFactTableRelated(CustomizationAnalysisDatabase parentDatabase, MeasureGroupObject measureGroup, DwhColumnObject dwhColumnOnFact,
            string id, List<int> availableLanguages, CustomizationType customizationType) : base(parentDatabase, customizationType, availableLanguages)
        {
            BI4Name = id;
            DwhColumnOnFact = dwhColumnOnFact;
            RelatedMeasureGroupObject = measureGroup;
        }

        public DwhColumnObject DwhColumnOnFact { get; set; }

        /// <summary>
        /// The AnalyticalObjectId of the measure group; the saved configuration keeps it, so that
        /// the reloaded dimension finds its measure group again.
        /// </summary>
        public string FactTableId { get; set; }

        [JsonIgnore]
        public MeasureGroupObject RelatedMeasureGroupObject
        {
            get { return relatedMeasureGroupObject; }
            set
            {
                relatedMeasureGroupObject = value;
                if (value != null) FactTableId = value.AnalyticalObjectId;
            }
        }
    }
}
