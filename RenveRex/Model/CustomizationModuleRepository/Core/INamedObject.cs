/*
 * Translatable named object with an id generator, a flag for membership in its parent's
 * collection, and refresh hooks.
 */
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface INamedObject : INamed, IMetadataObject, IWizTranslationObject
    {        
        bool IsAddedInParentCollection { get; }
        string GenerateNamedObjectId();
        void RefreshBI4Name();
        void Rebuild();
    }
}
