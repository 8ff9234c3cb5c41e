using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;

using Microsoft.AnalysisServices;
using Newtonsoft.Json;

using DisplayFolderObject = RenveRex.Model.CustomizationModuleRepository.Tabular.TabularDisplayFolderObject;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// A cube of the multidimensional database: the AMO cube with its measure groups, distinct
    /// count measure groups, MDX calculations, named sets and script commands, and display folders.
    /// </summary>
    public class CubeObject : CustomizationObjectNamedComponentBase, ICubeObject
    {
        [JsonIgnore]
        public Cube Cube => AnalyticalObject as Cube;

        [JsonIgnore]
        public CustomizationAnalysisDatabase Parent { get; set; }

        public ObservableCollection<MeasureGroupObject> MeasureGroupObjects { get; set; } = new ObservableCollection<MeasureGroupObject>();

        public ObservableCollection<MeasureGroupObject> DistinctCountMeasureGroups { get; set; } = new ObservableCollection<MeasureGroupObject>();

        public ObservableCollection<MdxCalculatedMeasureObject> MdxCalculatedMeasures { get; set; } = new ObservableCollection<MdxCalculatedMeasureObject>();

        public ObservableCollection<MdxNamedSetObject> MdxNamedSets { get; set; } = new ObservableCollection<MdxNamedSetObject>();

        public ObservableCollection<MdxScriptCommandObject> CustomMdxScriptCommands { get; set; } = new ObservableCollection<MdxScriptCommandObject>();

        public List<DisplayFolderObject> DisplayFolderObjects { get; set; } = new List<DisplayFolderObject>();

        [JsonConstructor]
        public CubeObject() : base()
        {
            CreateDefaultAnalyticalObject(nameof(Cube));
        }

        /// <summary>
        /// A new custom cube of the database.
        /// </summary>
        public CubeObject(CustomizationAnalysisDatabase parent) : base(CustomizationType.CustomCube)
        {
            Parent = parent;
            CreateDefaultAnalyticalObject(nameof(Cube));
        }

        /// <summary>
        /// A cube already deployed in the database (standard or customized).
        /// </summary>
        public CubeObject(Cube cube, CustomizationAnalysisDatabase parent) : base(cube)
        {
            Parent = parent;
        }

        public bool CanAddMeasureGroupObject(IMeasureGroupObject measureGroupObj)
        {
            var mg = measureGroupObj as MeasureGroupObject;
            return mg != null && !MeasureGroupObjects.Contains(mg) && !MeasureGroupObjects.Any(x => x.BI4Name == mg.BI4Name);
        }

        public void AddMeasureGroupObject(IMeasureGroupObject measureGroupObj)
        {
            var mg = measureGroupObj as MeasureGroupObject;
            if (!CanAddMeasureGroupObject(mg)) return;
            mg.ParentCubeObject = this;
            MeasureGroupObjects.Add(mg);
            if (Cube != null && mg.MeasureGroup != null && !Cube.MeasureGroups.Contains(mg.MeasureGroup))
                Cube.MeasureGroups.Add(mg.MeasureGroup);
            mg.OnAnalyticalComponentAddedInParentCollection();
        }

        public void RemoveMeasureGroupObject(MeasureGroupObject measureGroupObj)
        {
            if (!MeasureGroupObjects.Remove(measureGroupObj)) return;
            if (Cube != null && measureGroupObj.MeasureGroup != null && Cube.MeasureGroups.Contains(measureGroupObj.MeasureGroup))
                Cube.MeasureGroups.Remove(measureGroupObj.MeasureGroup);
            measureGroupObj.OnAnalyticalComponentRemovedFromParentCollection();
        }

        public void RemoveDistinctCountMeasureGroupObject(MeasureGroupObject measureGroupObj)
        {
            if (!DistinctCountMeasureGroups.Remove(measureGroupObj)) return;
            if (Cube != null && measureGroupObj.MeasureGroup != null && Cube.MeasureGroups.Contains(measureGroupObj.MeasureGroup))
                Cube.MeasureGroups.Remove(measureGroupObj.MeasureGroup);
        }

        public bool CanAddDisplayFolder(IDisplayFolder displayFolder)
        {
            return displayFolder is DisplayFolderObject folder && !string.IsNullOrWhiteSpace(folder.DisplayFolderName)
                && !DisplayFolderObjects.Any(x => x.DisplayFolderName == folder.DisplayFolderName);
        }

        public void AddDisplayFolder(IDisplayFolder displayFolder)
        {
            if (CanAddDisplayFolder(displayFolder)) DisplayFolderObjects.Add(displayFolder as DisplayFolderObject);
        }

        public void RemoveDisplayFolder(IDisplayFolder displayFolder)
        {
            DisplayFolderObjects.Remove(displayFolder as DisplayFolderObject);
        }

        /// <summary>
        /// Every table but a fact's main table hangs off another table of its stage.
        /// </summary>
        public bool IsOkStructured()
        {
            return MeasureGroupObjects.All(x => x.FactObject == null || x.FactObject.IsOkStructured());
        }
    }
}
