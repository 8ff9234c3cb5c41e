/*
 * Outcome codes for restoring cube dimensions and measures: success, deselection, removal, both,
 * or an exception.
 */
using System;

namespace RenveRex.Model.CustomizationModuleRepository.Deserializer
{
    public enum CubeDimDeserializationStatus
    {
        Ok,

        Deselected_NoParentDim,
        Deselected_NoDateDimOnDb,
        Deselected_MissingSourceEnum,
        Deselected_MissingSourceTable,

        DeselectedAndRemoved_NoParentDim,
        DeselectedAndRemoved_NoDateDimOnDb,
        DeselectedAndRemoved_MissingSourceColumn,
        DeselectedAndRemoved_MissingSourceEnum,
        DeselectedAndRemoved_MissingSourceTable,

        Exception,

        /// <summary>
        /// This code follows Exception, so the Deselected_ codes aren't contiguous: a range check
        /// over 1 to 4 misses this value, 11.
        /// </summary>
        Deselected_CannotAddToFact,

        Removed_MissingSourceEnum
    }

    public enum MeasureDeserializationStatus
    {
        Ok,

        Removed,

        Deselected,

        DeselectedAndRemoved,

        Exception
    }
}
