/*
 * Dialog for editing the translations of a customization object. The constructor chooses the view
 * model from the object's runtime type. TranslationsWindowViewModel is used for
 * CustomizationObjectModelComponentBase, and TranslationsWindowViewModelTabular for
 * CustomizationMetadataObject or TabularCubeObject. It shows the add/remove language panel only
 * for cube and dimension objects, and the default caption button only for measures, dimensions,
 * tables and columns.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for TranslationsWindow.xaml
    /// </summary>
    public partial class TranslationsWindow : Window
    {
        public TranslationsWindowViewModelCore ViewModel => this.DataContext as TranslationsWindowViewModelCore;

        public TranslationsWindow(IWizTranslationObject translationObject, Window owner = null)
        {
            InitializeComponent();
            // Collapsed by default; only the type switches below make it visible again.
            GenerateDefaultCaptionsButton.Visibility = Visibility.Collapsed;
            var type = translationObject.GetType();
            // IsAssignableFrom on the runtime type matches any class implementing either
            // interface, including subclasses.
            if (typeof(ICubeObject).IsAssignableFrom(type) || typeof(IDimensionObject).IsAssignableFrom(type))
            {
                AddRemoveLanguagePanel.Visibility = Visibility.Visible;
            }
            else
                AddRemoveLanguagePanel.Visibility = Visibility.Collapsed;

            if (translationObject is CustomizationObjectModelComponentBase obj)
            {
                switch (obj.CustomizationType)
                {
                    case CustomizationType.Measure:
                    case CustomizationType.Dimension:
                        GenerateDefaultCaptionsButton.Visibility = Visibility.Visible;
                        break;
                }

                this.DataContext = new TranslationsWindowViewModel(translationObject);
            }
            else if (translationObject is CustomizationMetadataObject || type == typeof(TabularCubeObject))
            {
                if (translationObject is CustomizationMetadataObject objTabular)
                    switch (objTabular.CustomizationType)
                    {
                        case CustObjType.Tables:
                        case CustObjType.Columns:
                            GenerateDefaultCaptionsButton.Visibility = Visibility.Visible;
                            break;
                    }

                this.DataContext = new TranslationsWindowViewModelTabular(translationObject);
            }

            if (owner != null)
                Owner = owner;
        }

        private void SaveTranslationsButton_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set before saving; the rest of the handler still runs, so
            // SaveTranslations is called on the same click.
            DialogResult = true;
            this.ViewModel.SaveTranslations();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void AddLanguageButton_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.OnAddNewLanguage(this);
        }
    }
}
