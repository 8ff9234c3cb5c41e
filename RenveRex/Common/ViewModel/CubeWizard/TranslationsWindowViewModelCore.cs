/*
 * Holds an editable list of translations for one translatable object and exposes commands to
 * remove a language, clear all captions and generate default captions. The constructor copies the
 * object's Translations into TranslationItems as TranslationItem rows, and edits to those rows
 * reach the object only when SaveTranslations is called. Clearing and default generation are empty
 * virtual hooks here that derived view models override. Removing a language or clearing captions
 * first asks for Yes/No confirmation.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;
using RenveRex.Utility.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class TranslationsWindowViewModelCore : ViewModelBase<TranslationsWindowViewModelCore>
    {
        private TranslationItem _selectedTranslationItem;

        public TranslationItem SelectedTranslationItem
        {
            get { return _selectedTranslationItem; }
            set
            {
                _selectedTranslationItem = value;
                // CanRemoveLanguage is derived from the selection, so its change is raised here as
                // well for bindings to re-evaluate.
                OnPropertyChanged("SelectedTranslationItem");
                OnPropertyChanged("CanRemoveLanguage");
            }
        }

        private ObservableCollection<TranslationItem> _translationItems;

        public ObservableCollection<TranslationItem> TranslationItems
        {
            get { return _translationItems; }
            // The setter raises no change notification; ReloadTranslationItems raises it itself
            // after replacing the collection.
            set { _translationItems = value; }
        }

        public IWizTranslationObject TranslatingObject { get; set; }

        public bool CanRemoveLanguage { get { return SelectedTranslationItem != null; } }

        private DelegateCommand _removeLanguageCommand = null;
        private DelegateCommand _clearAllCaptionsCommand = null;
        private DelegateCommand _generateDefaultCaptionsCommand = null;

        public TranslationsWindowViewModelCore(IWizTranslationObject translationObject)
        {
            this.TranslatingObject = translationObject;
            ReloadTranslationItems();
        }

        public DelegateCommand RemoveLanguageCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings always get the
                // same instance.
                if (_removeLanguageCommand == null)
                    _removeLanguageCommand = new DelegateCommand(OnRemoveLanguageCommand);
                return _removeLanguageCommand;
            }
        }

        public DelegateCommand ClearAllCaptionsCommand
        {
            get
            {
                if (_clearAllCaptionsCommand == null)
                    _clearAllCaptionsCommand = new DelegateCommand(OnClearAllCaptionsCommand);
                return _clearAllCaptionsCommand;
            }
        }

        private void OnClearAllCaptionsCommand()
        {
            // Only an explicit Yes runs the clear; No or closing the prompt does nothing.
            if (WindowMessage.ShowTaskWarning("Do you really want to delete all captions?", null, string.Empty, false, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                ClearAllCaptions();
            }
        }

        public DelegateCommand GenerateDefaultCaptionsCommand
        {
            get
            {
                if (_generateDefaultCaptionsCommand == null)
                    _generateDefaultCaptionsCommand = new DelegateCommand(OnGenerateDefaultCaptionsCommand);
                return _generateDefaultCaptionsCommand;
            }
        }

        private void OnGenerateDefaultCaptionsCommand()
        {
            GenerateDefaultCaptions();
        }

        public virtual void OnAddNewLanguage(System.Windows.Window owner)
        {
            var newLanguage = new RenveRex.Common.View.CubeWizard.NewLanguageWindow(this.TranslatingObject, owner);
            if (newLanguage.ShowDialog() == true)
            {
                // Looks up the language the dialog selected in the object's Translations; First
                // throws if no entry has that key.
                var language = TranslatingObject.Translations.First(x => x.Key == newLanguage.ViewModel.SelectedLanguage.LanguageId);
                TranslationItems.Add(new TranslationItem(language.Key, language.Value));
            }
        }

        internal virtual void OnRemoveLanguageCommand()
        {
            if (SelectedTranslationItem != null)
            {
                string messageText = string.Empty;
                var t = this.TranslatingObject.GetType();

                // Compares exact runtime types, so the message is chosen only for these listed
                // classes and not for other subclasses.
                if (t == typeof(CubeObject) || t == typeof(Model.CustomizationModuleRepository.Tabular.TabularCubeObject))
                    messageText = "Do you really want to delete selected language from cube?";
                else if (t == typeof(DimensionObject) || t == typeof(StdDimensionObject) || t == typeof(Model.CustomizationModuleRepository.Tabular.TabularDimensionObject))
                    messageText = "Do you really want to delete selected language from dimension?";

                if (WindowMessage.ShowTaskWarning(messageText, null, string.Empty, false, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    RemoveSelectedLanguage();
                }
            }
        }

        public virtual void SaveTranslations()
        {
            // Writes every row back by its language code, in list order, including rows the user
            // did not change.
            foreach (var item in TranslationItems)
                TranslatingObject.EditTranslation(item.Code, item.Translation);
        }

        private void RemoveSelectedLanguage()
        {
            // The language is deleted from the object before the row is removed, because the
            // selected item's Code is still needed for the delete.
            TranslatingObject.DeleteLanguage(this.SelectedTranslationItem.Code);
            TranslationItems.Remove(this.SelectedTranslationItem);
            // The selection moves to the last remaining row, or to null when the list becomes
            // empty, which also disables CanRemoveLanguage.
            SelectedTranslationItem = TranslationItems.LastOrDefault();
        }

        protected void ReloadTranslationItems()
        {
            // A fresh collection replaces the old one, so any selected item from the earlier list
            // is no longer part of it.
            TranslationItems = new ObservableCollection<TranslationItem>();
            if (TranslatingObject != null && TranslatingObject.Translations != null)
            {
                foreach (KeyValuePair<int, string> item in TranslatingObject.Translations)
                {
                    TranslationItems.Add(new TranslationItem(item.Key, item.Value));
                }
            }
            // Raised explicitly because the TranslationItems setter does not notify.
            OnPropertyChanged("TranslationItems");
        }

        /// <summary>
        /// Empty hook that derived view models override to clear captions on their own object type.
        /// </summary>
        protected virtual void ClearAllCaptions()
        {

        }

        /// <summary>
        /// Empty hook that derived view models override to create default captions.
        /// </summary>
        protected virtual void GenerateDefaultCaptions()
        {

        }
    }
}
