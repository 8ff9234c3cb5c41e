/*
 * Same shape as the multiple-tables variant, except that Action is settable; the action hook's
 * dimension argument defaults to null.
 */
using System;
using RenveRex.Model.Enums;


namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface ICubeDimFromOptionField : ICubeDimFromField
    {    
        CubeDimensionObjectAction Action { get; set; }

        void OnCubeDimensionActionChanged(IDimensionObject dimObject = null);
        void OnExistingDimensionChanged();
    }
}
