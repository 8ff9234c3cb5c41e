/*
 * Named cube holding display folders and measure groups, with CanAddMeasureGroupObject to test a
 * group before AddMeasureGroupObject, and a boolean structure check.
 */
using RenveRex.Utility;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface ICubeObject : INamedObject, IWizDisplayFoldersParentObject
    {
        bool CanAddMeasureGroupObject(IMeasureGroupObject measureGroupObj);
        void AddMeasureGroupObject(IMeasureGroupObject measureGroupObj);
        bool IsOkStructured();
    }
}
