using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility.Extensions;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Translation editing for tabular objects derived from CustomizationMetadataObject.
    /// </summary>
    public class TranslationsWindowViewModelTabular : TranslationsWindowViewModelCore
    {
        private CustomizationMetadataObject ModelComponent
        {
            // Null when the translated object is of another type; the overrides below do not guard
            // against this.
            get { return TranslatingObject as CustomizationMetadataObject; }
        }
        public TranslationsWindowViewModelTabular(IWizTranslationObject translationObject)
            : base(translationObject)
        {
        }

        protected override void ClearAllCaptions()
        {
            ModelComponent.ClearAllCaptions();
            ReloadTranslationItems();
        }

        protected override void GenerateDefaultCaptions()
        {
            switch (ModelComponent.CustomizationType)
            {
                // Default captions are generated only for tabular dimensions and levels; other
                // types are left unchanged.
                case CustObjType.tabr_dimension:
                case CustObjType.tabr_level:
                    var cubeDimensionObject = ModelComponent as CubeDimensionBase;
                    cubeDimensionObject.GenerateDefaultTranslations();
                    ReloadTranslationItems();
                    break;
                default:
                    break;
            }
        }
    }
}
