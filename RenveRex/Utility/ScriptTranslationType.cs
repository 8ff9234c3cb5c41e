/*
 * One enum of kinds for tagging items, covering dimension, cube, level, function, property and
 * calculation entries.
 */
namespace RenveRex.Utility
{
    public enum ScriptTranslationType
    {
        /// <summary>
        /// None is first, so it is this enum's default value.
        /// </summary>
        None,
        /// <summary>
        /// No member sets a value, so each takes its position: DimensionID is 1, and inserting a
        /// member earlier shifts every later value.
        /// </summary>
        DimensionID,
        DimensionAttribute,
        DimensionHierarchy,
        DimensionLevel,
        CubeID,
        CubeDimension,
        CubeMeasureGroup,
        CubeMeasure,
        CubeCalculationProperty,
        Dim,
        FinancialDim,
        ItemDim,
        ItemDimName,
        ItemLv,
        FUNCTION,
        LEVEL,
        ONLY_DIM,
        ONLY_LEVEL,
        PROPERTY,
        CubeName,
        Dimension,
        Hierarchy,
        Level,
        MeasureGroup,
        Measure,
        MdxCalculation
    }
}
