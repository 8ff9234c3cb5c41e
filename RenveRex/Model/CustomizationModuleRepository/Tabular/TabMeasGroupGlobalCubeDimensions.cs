using System.Linq;

using RenveRex.Model.CustomizationModuleRepository.Core;

using Microsoft.AnalysisServices.Tabular;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    /// <summary>
    /// The global (Nav) dimensions of a tabular measure group, joined to the stage table its fact
    /// chose for them.
    /// </summary>
    public class TabMeasGroupGlobalCubeDimensions : MeasureGroupGlobalCubeDimensionsCore
    {
        public TabMeasGroupGlobalCubeDimensions(TabularMeasureGroupObject parent) : base(parent) { }

        public override StageTableObject TableToJoin => (Parent as TabularMeasureGroupObject)?.FactObject?.TableForJoiningGlobalDimensions;

        /// <summary>
        /// A Power BI model reads the same warehouse, so its global dimensions are rebuilt alike.
        /// </summary>
        internal void RebuildPbiXmla()
        {
            Rebuild();
        }

        /// <summary>
        /// Each selected global dimension is put on the fact table of the model.
        /// </summary>
        internal void CopyGlobalDimsToModel(Table factTable)
        {
            foreach (var cubeDim in GlobalCubeDimensions.OfType<CubeDimensionGlobal>().Where(x => x.Deploy))
                cubeDim.CopyToModel(factTable, false);
        }

        internal void CopyGlobalDimsToModelPbiXmla(Table factTable)
        {
            foreach (var cubeDim in GlobalCubeDimensions.OfType<CubeDimensionGlobal>().Where(x => x.Deploy))
                cubeDim.CopyToModel(factTable, true);
        }
    }
}
