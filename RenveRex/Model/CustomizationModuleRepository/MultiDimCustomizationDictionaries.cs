/*
 * Maps each supported MeasureOperation to the Analysis Services AggregationFunction with the same
 * meaning, in twelve one-to-one entries, for example SUM to Sum and DistinctCount to
 * DistinctCount. Reading an operation that is not listed through the indexer throws
 * KeyNotFoundException, so a new operation needs an entry here.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public static class MultiDimCustomizationDictionaries
    {
        public static Dictionary<MeasureOperation, AggregationFunction> MeasureAggregationsDictionary =
            new Dictionary<MeasureOperation, AggregationFunction>
        {
            {MeasureOperation.SUM, AggregationFunction.Sum},
            {MeasureOperation.MAX, AggregationFunction.Max},
            {MeasureOperation.MIN, AggregationFunction.Min},
            {MeasureOperation.DistinctCount, AggregationFunction.DistinctCount},
            {MeasureOperation.Count, AggregationFunction.Count},
            {MeasureOperation.None, AggregationFunction.None},
            {MeasureOperation.ByAccount, AggregationFunction.ByAccount},
            {MeasureOperation.AverageOfChildren, AggregationFunction.AverageOfChildren},
            {MeasureOperation.FirstChild, AggregationFunction.FirstChild},
            {MeasureOperation.LastChild, AggregationFunction.LastChild},
            {MeasureOperation.FirstNonEmpty, AggregationFunction.FirstNonEmpty},
            {MeasureOperation.LastNonEmpty, AggregationFunction.LastNonEmpty},
        };
    }
}
