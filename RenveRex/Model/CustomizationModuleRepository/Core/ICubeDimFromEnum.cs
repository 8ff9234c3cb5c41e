/*
 * Extends ICubeDimBase with a stage column, an action string, a read-only Existing flag and two
 * change callbacks.
 */
using System;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface ICubeDimFromEnum : ICubeDimBase
    {
        StageColumnObject StageColumn { get; set; }
        string Action { get; set; }

        bool Existing { get; }


        /// <summary>
        /// dimObject is optional and defaults to null.
        /// </summary>
        void OnCubeDimensionActionChanged(IDimensionObject dimObject = null);

        void OnExistingDimensionChanged();
    }
}
