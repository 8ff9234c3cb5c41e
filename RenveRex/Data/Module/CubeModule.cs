using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices;
using System.Collections.Generic;
using System.Windows.Media;
using BI4cube = RenveRex.Model.Modules.Cube;

namespace RenveRex.Data.Module
{
    /// <summary>
    /// Base of the cube modules: a cube with the dimension modules it uses.
    /// </summary>
    public abstract class CubeModule : ModuleCore
    {
        protected Color color = Colors.LightGray;
        protected List<DimensionModule> _dimensions = null;
        private ImageSource image;

        private List<ScriptTranslation> moduleTranslations = null;

        public abstract string Description { get; }
        public abstract string Name { get; }

        public abstract bool? IsModuleDeployed();
        public bool? IsDeployed { get => IsModuleDeployed(); }

        public abstract DeploymentFlowObject DeploymentFlow { get; }

        public abstract List<DimensionModule> Dimensions { get; }

        /// <summary>
        /// The module image shown in the menus; the general module image until a cube sets its own.
        /// </summary>
        public virtual ImageSource Image
        {
            get { return image ?? (image = GetBitmapImage("")); }
            set { image = value; }
        }

        /// <summary>
        /// The cube this one is merged into when deployed; null for a cube of its own.
        /// </summary>
        public virtual CubeModule MergeWith { get { return null; } }

        /// <summary>
        /// Adds a dimension once; the cubes call it for every data source version.
        /// </summary>
        protected void AddDimension(List<DimensionModule> dimensions, DimensionModule dimension)
        {
            if (dimension != null && !dimensions.Contains(dimension))
                dimensions.Add(dimension);
        }

        protected override ProcessableMajorObject LoadAnalyticalObject(string analyticalObjectName, bool translateNeeded, string langCode = "1033")
        {
            var objectSource = this.GetAnalyticalElement(analyticalObjectName) as BI4cube.BI4Cube;
            if (objectSource == null || objectSource.AnalyticalObject == null)
                throw new System.InvalidOperationException("Cube " + analyticalObjectName + " was not loaded correctly!");

            try
            {
                var cube = LocalizationManager.GetTranslatedAnalyticalObject(objectSource, ModuleNamespace, DataVersion, langCode, translateNeeded, out moduleTranslations);
                if (cube != null)
                    return cube;
                Logger.LogWarning("WARNING_57", new string[1] { $"Object { analyticalObjectName } has no translations defined" });
            }
            catch (BI4Exception e)
            {
                if (e.Code.Contains("WARNING"))
                    Logger.LogWarning(e.Code, new string[] { objectSource.AnalyticalObject.ID });
                else throw e;
            }
            return objectSource.AnalyticalObject;
        }

        /// <summary>
        /// Translations of the cube's own commands, filled when the cube is loaded.
        /// </summary>
        public List<ScriptTranslation> ModuleTranslations { get { return moduleTranslations; } }

        public List<ScriptTranslation> GetCubeModuleTranslations()
        {
            return moduleTranslations;
        }

        /// <summary>
        /// Translations of the cube's dimensions by dimension name; with a language, each dimension
        /// is loaded in it first.
        /// </summary>
        public Dictionary<string, List<ScriptTranslation>> GetDimensionTranslations(string langCode = null)
        {
            var ret = new Dictionary<string, List<ScriptTranslation>>();
            foreach (DimensionModule dim in Dimensions)
            {
                if (langCode != null) dim.LoadAnalyticalObject(dim.Name, DataVersion, langCode);
                if (dim.GetDimensionModuleTranslations() != null)
                    ret[dim.Name] = dim.GetDimensionModuleTranslations();
            }
            return ret;
        }
    }
}
