/*
 * Specialises the translation editor for model components: clearing captions is passed to the
 * component, and default captions are generated only when the component is a cube dimension, each
 * followed by rebuilding the translation rows.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;
using RenveRex.Utility.Extensions;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class TranslationsWindowViewModel : TranslationsWindowViewModelCore
    {
        /// <summary>
        /// Null when the translated object is not a CustomizationObjectModelComponentBase, because
        /// of the as cast.
        /// </summary>
        private CustomizationObjectModelComponentBase ModelComponent
        {
            get { return TranslatingObject as CustomizationObjectModelComponentBase; }
        }

        public TranslationsWindowViewModel(IWizTranslationObject translationObject)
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
            // Default captions are generated only for cube dimensions; other objects are ignored.
            if (ModelComponent is RenveRex.Model.CustomizationModuleRepository.CubeDimensionObjectBase cubeDimensionObject)
            {
                cubeDimensionObject.GenerateDefaultTranslations();
                ReloadTranslationItems();
            }
        }
    }
}
