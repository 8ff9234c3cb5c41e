/*
 * Translatable display folder with a read-only name and its parent's id, both strings.
 */
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IDisplayFolder : IWizTranslationObject
    {
        string DisplayFolderName { get; }
        string ParentId { get; }
    }
}
