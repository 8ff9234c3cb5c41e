/*
 * Lets the user choose which translation languages to export, then writes those translations to an
 * XML file. The constructor gathers the distinct language ids found in the translations of every
 * cube and dimension in the database, and these fill the available list. The add and remove
 * commands move one LanguageItem between the available list and the export list. Both lists are
 * plain Lists behind sorted CollectionViewSources, so every change is followed by a manual view
 * refresh. The export command shows a save dialog and writes the result of
 * ExportWizardTranslations for the chosen language ids as UTF-8 XML.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Collections.Generic;
using RenveRex.Utility;
using System.ComponentModel;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using Syroot.Windows.IO;
using Microsoft.Win32;
using System.Text;
using System.IO;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility.Serialization;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class ExportWizardTranslationsViewModel : ViewModelBase<DisplayFoldersViewModel>
    {

        #region Members and Props
        
        private CollectionViewSource _availableLanguagesViewSource = null;
        /// <summary>
        /// These lists raise no change notifications, so code that edits them must call
        /// View.Refresh on the matching view source.
        /// </summary>
        private List<LanguageItem> _availableLanguages = null;

        private CollectionViewSource _languagesToExportViewSource = null;
        private List<LanguageItem> _languagesToExport = null;

        private CustomizationDatabaseCore _analysisDatabase;

        /// <summary>
        /// Created on first access and sorted by Language ascending, so the order of items in the
        /// backing list does not affect the display.
        /// </summary>
        public CollectionViewSource AvailableLanguagesViewSource
        {
            get
            {
                if (this._availableLanguagesViewSource == null)
                {
                    this._availableLanguagesViewSource = new CollectionViewSource();

                    _availableLanguagesViewSource.SortDescriptions.Add(new SortDescription("Language", ListSortDirection.Ascending));
                }

                return this._availableLanguagesViewSource;
            }
        }

        public CollectionViewSource LanguagesToExportViewSource
        {
            get
            {
                if (this._languagesToExportViewSource == null)
                {
                    this._languagesToExportViewSource = new CollectionViewSource();

                    _languagesToExportViewSource.SortDescriptions.Add(new SortDescription("Language", ListSortDirection.Ascending));
                }

                return this._languagesToExportViewSource;
            }
        }

        private LanguageItem _selectedAvailableLanguage=null;
        /// <summary>
        /// The setter also raises CanAdd, because CanAdd is computed from this selection and has no
        /// setter of its own.
        /// </summary>
        public LanguageItem SelectedAvailableLanguage
        {
            get
            {
                return _selectedAvailableLanguage;
            }
            set
            {
                _selectedAvailableLanguage = value;

                OnPropertyChanged("SelectedAvailableLanguage");
                OnPropertyChanged("CanAdd");
            }
        }

        private LanguageItem _selectedLanguageToExport = null;
        public LanguageItem SelectedLanguageToExport
        {
            get
            {
                return _selectedLanguageToExport;
            }
            set
            {
                _selectedLanguageToExport = value;

                OnPropertyChanged("SelectedLanguageToExport");
            }
        }


        /// <summary>
        /// Checks only that something is selected; OnAddLanguageToExportCommand separately refuses
        /// items already in the export list.
        /// </summary>
        public bool CanAdd
        {
            get { return SelectedAvailableLanguage != null; }
        }

        #endregion

        #region Constructor
        
        /// <summary>
        /// Both lists must exist before InitAvailableLanguagesForExport runs, because it appends to
        /// _availableLanguages and binds it as a view source.
        /// </summary>
        public ExportWizardTranslationsViewModel(CustomizationDatabaseCore analysisDatabase)
        {
            _analysisDatabase = analysisDatabase;
            _availableLanguages = new List<LanguageItem>();
            _languagesToExport = new List<LanguageItem>();

            InitAvailableLanguagesForExport(analysisDatabase);

            LanguagesToExportViewSource.Source = _languagesToExport;
        }
        
        #endregion

        #region Commands

        #region AddLanguageToExportCommand

        /// <summary>
        /// Created lazily and then reused, so every binding gets the same command instance.
        /// </summary>
        private DelegateCommand _addLanguageToExportCommand = null;

        public DelegateCommand AddLanguageToExportCommand
        {
            get
            {
                if (_addLanguageToExportCommand == null)
                    _addLanguageToExportCommand = new DelegateCommand(this.OnAddLanguageToExportCommand);

                return _addLanguageToExportCommand;
            }
        }

        private void OnAddLanguageToExportCommand()
        {
            // The selection is not cleared after the move, so pressing add again with the same
            // item finds it in _languagesToExport and does nothing.
            if (SelectedAvailableLanguage != null && !_languagesToExport.Contains(SelectedAvailableLanguage))
            {
                _languagesToExport.Add(SelectedAvailableLanguage);
                // Refresh is needed because List.Add raises no change event, so the view would
                // otherwise keep showing the old contents.
                LanguagesToExportViewSource.View.Refresh();

                _availableLanguages.Remove(SelectedAvailableLanguage);
                AvailableLanguagesViewSource.View.Refresh();
            }
        }

        #endregion

        #region RemoveLanguageToExportCommand

        private DelegateCommand<LanguageItem> _removeLanguageToExportCommand = null;

        public DelegateCommand<LanguageItem> RemoveLanguageToExportCommand
        {
            get
            {
                if (_removeLanguageToExportCommand == null)
                    _removeLanguageToExportCommand = new DelegateCommand<LanguageItem>(this.OnRemoveLanguageToExportCommand);

                return _removeLanguageToExportCommand;
            }
        }

        /// <summary>
        /// Ignores any item not in the export list, including null, so it never adds anything to
        /// the available list that was not moved out of it first.
        /// </summary>
        private void OnRemoveLanguageToExportCommand(LanguageItem item)
        {
            if (_languagesToExport.Contains(item))
            {
                _languagesToExport.Remove(item);
                LanguagesToExportViewSource.View.Refresh();

                // Appended to the end of the list, but the view's sort description puts it back in
                // alphabetical order.
                _availableLanguages.Add(item);
                AvailableLanguagesViewSource.View.Refresh();
            }
        }

        #endregion

        #region ExportCommand

        private DelegateCommand _exportCommand = null;

        public DelegateCommand ExportCommand
        {
            get
            {
                if (_exportCommand == null)
                    _exportCommand = new DelegateCommand(this.OnExportCommand);

                return _exportCommand;
            }
        }

        /// <summary>
        /// The dialog starts in the user's Downloads folder and proposes WizardTranslations.xml.
        /// </summary>
        private void OnExportCommand()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = ".xml"; // Default file extension
            dialog.FileName = "WizardTranslations";
            dialog.InitialDirectory = KnownFolders.Downloads.Path;
            dialog.Filter = "Xml files (*.xml)|*.xml|All files (*.*)|*.*";

            var result = dialog.ShowDialog();

            // ShowDialog returns a nullable bool, so a cancelled or closed dialog skips the
            // export.
            if (result == true)
            {
                // The ids follow the order in which languages were added, not the sorted order
                // shown in the view.
                var wizardTranslations = _analysisDatabase.ExportWizardTranslations(_languagesToExport.Select(l => l.LanguageId).ToList());

                // Save document 
                string xml = StringXmlSerializer.SerializeToStringUft8<WizardTranslations>(wizardTranslations, null);
                // WriteAllText replaces any existing file at the chosen path.
                File.WriteAllText(dialog.FileName, xml, Encoding.UTF8);
            }
        }

        #endregion

        #endregion

        #region private methods

        /// <summary>
        /// Each translation key is treated as a language id and added only if no existing item has
        /// that id. For example, a cube with keys A and B and a dimension with key B give two
        /// items. Any database type other than the analysis or tabular types leaves the list empty.
        /// </summary>
        private void InitAvailableLanguagesForExport(CustomizationDatabaseCore analysisDatabaseCore)
        {
            if (analysisDatabaseCore is CustomizationAnalysisDatabase)
            {
                CustomizationAnalysisDatabase db = analysisDatabaseCore as CustomizationAnalysisDatabase;
                // Analysis cubes are cast to MetadataObjectCore to reach Translations, whereas
                // tabular cubes expose Translations directly.
                foreach (var cube in db.CubeObjects)
                    foreach (var translation in ((MetadataObjectCore)cube).Translations)
                    {
                        // Each check scans every item collected so far, so the cost grows with the
                        // square of the number of distinct languages.
                        if (!(_availableLanguages.Select(x => x.LanguageId).Contains(translation.Key)))
                            _availableLanguages.Add(new LanguageItem(translation.Key));
                    }

                foreach (var dimension in db.DimensionObjects)
                    foreach (var translation in ((MetadataObjectCore)dimension).Translations)
                    {
                        if (!(_availableLanguages.Select(x => x.LanguageId).Contains(translation.Key)))
                            _availableLanguages.Add(new LanguageItem(translation.Key));
                    }
            }
            else if (analysisDatabaseCore is CustomizationTabularDatabase)
            {
                CustomizationTabularDatabase db = analysisDatabaseCore as CustomizationTabularDatabase;
                foreach (var cube in db.CubeObjects)
                    foreach (var translation in cube.Translations)
                    {
                        if (!_availableLanguages.Select(x => x.LanguageId).Contains(translation.Key))
                            _availableLanguages.Add(new LanguageItem(translation.Key));
                    }

                foreach (var dimension in db.DimensionObjects)
                    foreach (var translation in ((MetadataObjectCore)dimension).Translations)
                    {
                        if (! _availableLanguages.Select(x => x.LanguageId).Contains(translation.Key))
                            _availableLanguages.Add(new LanguageItem(translation.Key));
                    }
            }


            // The source is bound after the list is filled, then refreshed so the view shows the
            // list's current contents.
            AvailableLanguagesViewSource.Source = _availableLanguages;
            AvailableLanguagesViewSource.View.Refresh();
        }


        #endregion
    }
}
