/*
 * Abstract base for dimension modules: it exposes display state (name, colour, image, editability)
 * and loads the module's dimension definition, either multidimensional through the two
 * LoadAnalyticalObject overloads or tabular through LoadTabularAnalyticalObject. A
 * multidimensional load passes the source through LocalizationManager, which returns a translated
 * copy and, as a side effect, replaces the shared moduleTranslations list.
 * GetDimensionModuleTranslations therefore returns null until a load has run, and after that it
 * returns the list from the latest load. WizardLocked builds the locked wizard structure lazily
 * from the data source version.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.General.Interface;
using RenveRex.Model.Modules.Translations;
using RenveRex.Module.Classes.Tabular;
using RenveRex.Utility;
using System.Windows.Media;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Model.Modules.DeploymentFlow;
using System.Collections.Generic;
using RenveRex.Utility.Exceptions;
using BI4dim = RenveRex.Model.Modules.Dimension;

namespace RenveRex.Data.Module
{
    public abstract class DimensionModule : ModuleCore
    {
        //region :: Properties

        protected Color color = Colors.LightGray;
        /// <summary>
        /// The image is loaded once per instance when it is constructed, and the Image setter can
        /// replace it.
        /// </summary>
        private ImageSource image = GetBitmapImage(@"Metro/dimenzija-01.png");

        /// <summary>
        /// Assigned only through the out parameter of a load call, so each load overwrites the list
        /// from the previous one.
        /// </summary>
        private List<ScriptTranslation> moduleTranslations = null;
        private WizardLockedDimFromTable _wizardLocked = null;

        public abstract string Description { get; }
        public abstract string Name { get; }

        /// <summary>
        /// Whenever this is null, empty or whitespace (for example "  "), FriendlyName falls back
        /// to Name.
        /// </summary>
        protected virtual string friendlyName { get; set; }
        public string FriendlyName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(friendlyName))
                    return this.Name;
                return friendlyName;
            }
            set { friendlyName = value; }
        }

        protected virtual bool? _isEditable { get; set; } = null;
        public bool IsEditable
        {
            // An unset value (null) reads as false.
            get { return _isEditable == null ? false : (bool)_isEditable; }
            set { _isEditable = value; }
        }

        public override Color ModuleColor
        {
            get { return color; }
            set
            {
                color = value;
                OnPropertyChanged("ModuleColor");
            }
        }

        //extending properties
        protected abstract bool? IsModuleDeployed();
        /// <summary>
        /// IsModuleDeployed is evaluated again on each read and its result is not cached.
        /// </summary>
        public bool? IsDeployed { get => IsModuleDeployed(); }

        public override TranslationOptions GetTranslationOptions(int languageID)
        {
            TranslationOptions trOptions = new TranslationOptions();

            // Only an exact empty string selects the per-language path; any other value reads the
            // options from XML.
            if (TranslationOptionsFile != "")
                trOptions = CreateObjectFromXml<TranslationOptions>(ModuleNamespace, TranslationOptionsFile, "", DataVersion);
            else
            {
                trOptions = getTranslationOtions(languageID);
            }
            return trOptions;
        }

        public virtual ImageSource Image
        {
            get { return image; }
            set { image = value; }
        }

        protected override ProcessableMajorObject LoadAnalyticalObject(string analyticalObjectName, bool translateNeeded, string langCode = "1033")
        {
            // Here the name is used directly as the element key, whereas the public overload
            // builds the key itself.
            var objectSource = this.GetAnalyticalElement(analyticalObjectName) as BI4dim.BI4Dimension;
            if (objectSource == null || objectSource.AnalyticalObject == null)
                throw new System.InvalidOperationException("Dimension " + analyticalObjectName + " was not loaded correctly!");

            Dimension dim;
            try
            {
                dim = null;
                // The manager fills the module's translation list, which
                // GetDimensionModuleTranslations later returns.
                dim = (Dimension)LocalizationManager.GetTranslatedAnalyticalObject(objectSource, ModuleNamespace, DataVersion, langCode, translateNeeded, out moduleTranslations);
                // A null result means no translations exist, so the untranslated source is
                // returned with WARNING_57 logged.
                if (dim == null)
                {
                    Logger.LogWarning("WARNING_57", new string[1] { $"Object { analyticalObjectName } has no translations defined" });
                    return objectSource.AnalyticalObject;
                }
                else
                    return dim;
            }
            catch (BI4Exception e)
            {
                // A code containing "WARNING" is logged against the object's ID and then falls
                // through to return the untranslated source; any other code propagates.
                if (e.Code.Contains("WARNING"))
                {
                    Logger.LogWarning(e.Code, new string[] { objectSource.AnalyticalObject.ID });
                }
                else throw e;
            }

            return objectSource.AnalyticalObject;

        }

        /// <summary>
        /// Takes an explicit DataVersion and always passes translateNeeded as false. When a
        /// deployment flow exists, the source is taken from its DeployUdm object and the name only
        /// appears in messages; otherwise the key is the name without spaces plus ".xml", so "Sales
        /// Customer" becomes "SalesCustomer.xml".
        /// </summary>
        public Dimension LoadAnalyticalObject(string analyticalObjectName, DataVersion dataVersion, string langCode = "1033")
        {
            BI4dim.BI4Dimension objectSource;
            if (!GetDeploymentFlow().IsNull())
            {
                DeployUdmObject udmDeploymentFlow = GetDeploymentFlow().DeploymentFlow.DeployUdm;
                objectSource = this.GetAnalyticalElement(udmDeploymentFlow.DeployObject) as BI4dim.BI4Dimension;

            }
            else
            {
                string fileName = $"{analyticalObjectName.Replace(" ", "")}.xml";
                objectSource = this.GetAnalyticalElement(fileName) as BI4dim.BI4Dimension;
            }

            if (objectSource == null || objectSource.AnalyticalObject == null)
                throw new System.InvalidOperationException("Dimension " + analyticalObjectName + " was not loaded correctly!");

            Dimension dim;
            try
            {
                dim = null;
                dim = (Dimension)LocalizationManager.GetTranslatedAnalyticalObject(objectSource, ModuleNamespace, dataVersion, langCode, false, out moduleTranslations);
                if (dim == null)
                {
                    Logger.LogWarning("WARNING_57", new string[1] { $"Object { analyticalObjectName } has no translations defined" });
                    // The `as` cast yields null rather than throwing if the stored object is not a
                    // Dimension.
                    return objectSource.AnalyticalObject as Dimension;
                }
                else
                    return dim;

            }
            catch (BI4Exception e)
            {
                if (e.Code.Contains("WARNING"))
                {
                    Logger.LogWarning(e.Code, new string[] { objectSource.AnalyticalObject.ID });
                }
                else throw e;
            }

            return objectSource.AnalyticalObject as Dimension;
        }

        public override Microsoft.AnalysisServices.Tabular.NamedMetadataObject LoadTabularAnalyticalObject()
        {
            // Without a configured tabular file, null is returned and nothing is loaded; a
            // configured file that fails to load throws instead.
            if (string.IsNullOrEmpty(TabularAnalysisFile)) return null;

            var objectSource = this.GetAnalyticalElement(TabularAnalysisFile) as BI4TabDimension;
            if (objectSource == null || objectSource.AnalyticalObject == null)
                throw new System.InvalidOperationException("Dimension " + Name + " was not loaded correctly!");

            return objectSource.AnalyticalObject;
        }

        /// <summary>
        /// Returns the field's reference itself, so callers see the list from the most recent load,
        /// or null before any load.
        /// </summary>
        public List<ScriptTranslation> GetDimensionModuleTranslations()
        {
            return moduleTranslations;
        }

        public WizardLockedDimFromTable WizardLocked
        {
            get
            {
                // Only a non-null result is cached, so while SetWizardLockedPropertis returns null
                // it is called again on every read.
                if(_wizardLocked == null)
                    _wizardLocked = SetWizardLockedPropertis();
                return _wizardLocked;
            }
        }

        /// <summary>
        /// Derived dimensions override this to supply their locked wizard structure; the AX
        /// dimensions give one per AX version instead: 6.0, and 6.2 onwards.
        /// </summary>
        public virtual WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            // With no data version the structure is null, and WizardLocked will try again on its
            // next read.
            if (DataVersion == null) return null;
            // Any DataSourceVersion other than exactly "6.0", for example "6.3", takes the 6.2
            // path.
            return DataVersion.DataSourceVersion == "6.0" ? SetWizardLocked60Propertis() : SetWizardLocked62Propertis();
        }

        public virtual WizardLockedDimFromTable SetWizardLocked60Propertis()
        {
            // In the base class this is null, so WizardLocked stays null unless a derived class
            // overrides one of these methods.
            return null;
        }

        /// <summary>
        /// A dimension whose structure did not change with 6.2 keeps its 6.0 structure.
        /// </summary>
        public virtual WizardLockedDimFromTable SetWizardLocked62Propertis()
        {
            return SetWizardLocked60Propertis();
        }

        public virtual List<string> OtherLockedStdDwhColumns
        {
            // The base class reports null rather than an empty list, so callers must handle null.
            get { return null; }
        }

    }
}
