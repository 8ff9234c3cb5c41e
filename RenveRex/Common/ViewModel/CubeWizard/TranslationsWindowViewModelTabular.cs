/*
 * Specialises the translation editor for tabular metadata objects: clearing captions is passed to
 * the metadata object, and default captions are generated only for tabular cube dimensions, each
 * followed by rebuilding the translation rows.
 */
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility.Extensions;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class TranslationsWindowViewModelTabular : TranslationsWindowViewModelCore
    {
        /// <summary>
        /// Null when the translated object is not a CustomizationMetadataObject, because of the as
        /// cast.
        /// </summary>
        private CustomizationMetadataObject ModelComponent
        {
            get { return TranslatingObject as CustomizationMetadataObject; }
        }
        public TranslationsWindowViewModelTabular(IWizTranslationObject translationObject)
            : base(translationObject)
        {
        }

        protected override void ClearAllCaptions()
        {
            ModelComponent.ClearAllCaptions();
            // The rows are copies taken from Translations, so they must be rebuilt to show the
            // cleared captions.
            ReloadTranslationItems();
        }

        protected override void GenerateDefaultCaptions()
        {
            // Default captions are generated only for tabular cube dimensions; other objects are
            // left unchanged.
            if (ModelComponent is CubeDimensionBase cubeDimensionObject)
            {
                cubeDimensionObject.GenerateDefaultTranslations();
                ReloadTranslationItems();
            }
        }
    }
}
