/*
 * Container for cubes and dimensions; cubes have a CanAddCubeObject test before AddCubeObject,
 * while dimensions have no matching test.
 */
using RenveRex.Utility;
using RenveRex.Model.Enums;
using RenveRex.Model.General;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IDatabaseObject
    {
        bool CanAddCubeObject(ICubeObject cubeObj);
        void AddCubeObject(ICubeObject cubeObj);
        void AddDimensionObject(IDimensionObject dimObj);
    }
}
