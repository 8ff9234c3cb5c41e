/*
 * Cube dimension tied to a table relation by name, with a read-only Existing flag and the same two
 * change hooks.
 */
using RenveRex.Model.Enums;


namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface ICubeDimFromRelation : ICubeDimBase
    {       
        string TableRelationName { get; }
        bool Existing { get; }

        void OnCubeDimensionActionChanged(IDimensionObject dimObject = null);
        void OnExistingDimensionChanged();
    }
}
