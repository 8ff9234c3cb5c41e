/*
 * Field-based cube dimension with a read-only new-or-existing Action, plus hooks for action and
 * existing-dimension changes.
 */
using RenveRex.Model.Enums;
using System;


namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface ICubeDimFromMultipleTables : ICubeDimFromField
    {
        CubeDimensionObjectAction Action { get; }

        void OnCubeDimensionActionChanged(IDimensionObject dimObject = null);
        void OnExistingDimensionChanged();
    }
}
