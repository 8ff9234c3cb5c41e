/*
 * Adds a custom fact relation and a hook for a change of existing dimension to the cube-dimension
 * base.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;


namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface ICubeDimCustom : ICubeDimBase
    {
        CustomFactDimRelation CustomFactDimensionRelation { get; set; }

        void OnExistingDimensionChanged();
    }
}
