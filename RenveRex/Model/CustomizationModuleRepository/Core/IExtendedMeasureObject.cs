/*
 * Base object with a settable ExtendedMeasureOperation, such as YTD or Rolling.
 */
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IExtendedMeasureObject : IBaseObject
    {
        ExtendedMeasureOperation Operation { get; set; }
    }
}
