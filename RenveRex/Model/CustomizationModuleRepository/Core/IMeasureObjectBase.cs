/*
 * Common measure contract: a named object with a settable format string and visibility.
 */
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IMeasureObjectBase : INamedObject
    {            
        string FormatString { get; set; }            
        bool Visible { get; set; }
    }
}
