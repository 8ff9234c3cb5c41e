/*
 * Combines the metadata, base-object and validation contracts and adds a settable BI4Name string.
 */
using RenveRex.Model.Enums;
using RenveRex.Utility;


namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface INamed : IMetadata, IBaseObject, IWizValidator
    {
        string BI4Name { get; set; }
    }
}
