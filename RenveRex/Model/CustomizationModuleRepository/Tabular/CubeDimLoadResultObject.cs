/*
 * Two status enums report the outcome of loading a cube dimension or a measure: Ok, an exception,
 * or whether the item was deselected, removed, or both.
 */
using System;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public enum CubeDimDeserializationStatus
    {
        Ok,
        Deselected_NoParentDim,
        DeselectedAndRemoved_MissingSourceColumn,
        DeselectedAndRemoved_MissingSourceEnum,
        DeselectedAndRemoved_MissingSourceTable,
        DeselectedAndRemoved_NoDateDimOnDb,
        Removed_MissingSourceColumn,
        Removed_MissingSourceEnum,
        Removed_MissingSourceTable,
        Removed_NoDateDimOnDb,
        Exception,
        /// <summary>
        /// The values have no explicit numbers, so they count up from 0 in declaration order and
        /// this one is 11; inserting a value earlier renumbers the ones after it.
        /// </summary>
        Deselected_CannotAddToFact,
    }

    public enum MeasureDeserializationStatus
    {
        Ok,
        Removed, 
        Deselected,
        DeselectedAndRemoved,
        Exception,
    }
}
