using System.Collections.Generic;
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

        public List<MeasureGroupObject> MeasureGroupObjects { get; set; } = new List<MeasureGroupObject>();

        public List<DistinctCountMeasureGroupObject> DistinctCountMeasureGroups { get; set; } = new List<DistinctCountMeasureGroupObject>();

        public List<MdxCalculatedMeasureObject> MdxCalculatedMeasures { get; set; } = new List<MdxCalculatedMeasureObject>();

        public List<MdxNamedSetObject> MdxNamedSets { get; set; } = new List<MdxNamedSetObject>();

        public List<MdxScriptCommandObject> CustomMdxScriptCommands { get; set; } = new List<MdxScriptCommandObject>();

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
        /// A cube already deployed in the database (standard or customized), with its measure groups.
        /// </summary>
        public CubeObject(Cube cube, CustomizationAnalysisDatabase parent) : base(cube)
        {
            Parent = parent;
            foreach (MeasureGroup measureGroup in cube.MeasureGroups)
                MeasureGroupObjects.Add(new MeasureGroupObject(measureGroup, this));
        }

        /// <summary>
        /// A custom cube read from its wizard file: each fact takes its saved measure group, fact
        /// and dimensions back and joins the cube's measure groups (a combined cube's facts join
        /// the deployed cube in AddCustomMeasureGroupObjectFromCombinedJsonCube).
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();
            if (CustomizationType != CustomizationType.CustomCube) return;
            foreach (var measureGroup in MeasureGroupObjects)
            {
                SetMeasureGroupAfterJsonDeserialization(measureGroup);
                Cube.MeasureGroups.Add(measureGroup.MeasureGroup);
            }
        }

        /// <summary>
        /// A saved fact's measure group, fact and dimensions (MeasureGroupObject.SetPropertiesAfterJsonDeserialization),
        /// its fact reading its stage tables through it.
        /// </summary>
        private static void SetMeasureGroupAfterJsonDeserialization(MeasureGroupObject measureGroup)
        {
            measureGroup.FactObject.Parent = measureGroup;
            measureGroup.SetPropertiesAfterJsonDeserialization();
        }

        public bool CanAddMeasureGroupObject(IMeasureGroupObject measureGroupObj)
        {
            var mg = measureGroupObj as MeasureGroupObject;
            return mg != null && !MeasureGroupObjects.Contains(mg) && !MeasureGroupObjects.Any(x => x.BI4Name == mg.BI4Name);
        }

        /// <summary>
        /// A custom fact makes a standard (deployed) cube combined, the cube the reload joins its
        /// saved custom parts to.
        /// </summary>
        public void AddMeasureGroupObject(IMeasureGroupObject measureGroupObj)
        {
            var mg = measureGroupObj as MeasureGroupObject;
            if (!CanAddMeasureGroupObject(mg)) return;
            if (CustomizationType == CustomizationType.Standard && mg.CustomizationType == CustomizationType.CustomFact)
                CustomizationType = CustomizationType.CombinedCube;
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

        public void RemoveDistinctCountMeasureGroupObject(DistinctCountMeasureGroupObject measureGroupObj)
        {
            if (!DistinctCountMeasureGroups.Remove(measureGroupObj)) return;
            if (Cube != null && measureGroupObj.MeasureGroup != null && Cube.MeasureGroups.Contains(measureGroupObj.MeasureGroup))
                Cube.MeasureGroups.Remove(measureGroupObj.MeasureGroup);
        }

        /// <summary>
        /// A measure group of a customized cube read from JSON joins the deployed cube, its
        /// dimensions this cube's.
        /// </summary>
        public void AddCustomMeasureGroupObjectFromCombinedJsonCube(MeasureGroupObject measureGroupObj)
        {
            measureGroupObj.ParentCubeObject = this;
            SetMeasureGroupAfterJsonDeserialization(measureGroupObj);
            AddMeasureGroupObject(measureGroupObj);
        }

        public void AddCustomDistinctCountMeasureGroupFromCombinedJsonCube(DistinctCountMeasureGroupObject measureGroupObj)
        {
            if (DistinctCountMeasureGroups.Contains(measureGroupObj)) return;
            measureGroupObj.ParentCubeObject = this;
            DistinctCountMeasureGroups.Add(measureGroupObj);
            if (Cube != null && measureGroupObj.MeasureGroup != null && !Cube.MeasureGroups.Contains(measureGroupObj.MeasureGroup))
                Cube.MeasureGroups.Add(measureGroupObj.MeasureGroup);
        }

        /// <summary>
        /// A calculated measure, named set or script command of a customized cube read from JSON
        /// joins the list of its kind.
        /// </summary>
        public void AddCalculatedMemberObjectFromCombinedJsonCube(MdxCommandObjectBase mdxObject)
        {
            mdxObject.Parent = this;
            if (mdxObject is MdxCalculatedMeasureObject calculatedMeasure && !MdxCalculatedMeasures.Contains(calculatedMeasure)) MdxCalculatedMeasures.Add(calculatedMeasure);
            else if (mdxObject is MdxNamedSetObject namedSet && !MdxNamedSets.Contains(namedSet)) MdxNamedSets.Add(namedSet);
            else if (mdxObject is MdxScriptCommandObject command && !CustomMdxScriptCommands.Contains(command)) CustomMdxScriptCommands.Add(command);
        }

        /// <summary>
        /// Many-to-many dimensions name their intermediate measure group, which exists only once
        /// every measure group of the cube is read: they are added after the measure groups.
        /// </summary>
        public void SetManyToManyDimensionsAfterJsonDeserialization(CustomizationType cubeCustomizationType)
        {
            foreach (var measureGroup in MeasureGroupObjects.Where(x => x.CustomizationType == CustomizationType.CustomFact || cubeCustomizationType == CustomizationType.CustomCube))
                foreach (var manyToMany in measureGroup.DimensionActionItemsManyToMany.Where(x => x.Deploy))
                    manyToMany.SetIntermediateMeasureGroupObjectAfterDeserialization();
        }

        /// <summary>
        /// The cube's tag, which the reload reads (none on a standard cube); a custom cube reads the
        /// database's data source view (RenveRex, the analysis deploy's, added to the wizard's
        /// database when it has none yet); then each measure group is rebuilt (a custom fact's
        /// scripts and its measure group).
        /// </summary>
        public override void Rebuild()
        {
            Cube.Description = CustomizationType == CustomizationType.Standard ? null : CustomizationType.GetEnumDescription();
            if (CustomizationType == CustomizationType.CustomCube)
            {
                var view = Parent.AnalysisDatabase.DataSourceViews.FindByName("RenveRex");
                if (view == null) view = Parent.AnalysisDatabase.DataSourceViews.Add("RenveRex");
                if (view.Schema == null) view.Schema = new System.Data.DataSet();
                Cube.Source = new DataSourceViewBinding(view.ID);
            }
            foreach (var measureGroup in MeasureGroupObjects)
                measureGroup.RebuildMeasureGroupObject();
        }

        /// <summary>
        /// Null when the cube can take the dimension, else why not.
        /// </summary>
        public string CanAddCubeDimensionToCube(CubeDimension cubeDimension)
        {
            if (Cube == null) return "Analytical object for Cube is missing!";
            Cube.Dimensions.CanAdd(cubeDimension, out string eMsg);
            return string.IsNullOrEmpty(eMsg) ? null : eMsg;
        }

        public string CanAddMeasureGroupToCube(MeasureGroup measureGroup)
        {
            if (Cube == null) return "Analytical object for Cube is missing!";
            Cube.MeasureGroups.CanAdd(measureGroup, out string eMsg);
            return string.IsNullOrEmpty(eMsg) ? null : eMsg;
        }

        /// <summary>
        /// Null when the cube's MDX script has no calculation of the same reference, else why not.
        /// </summary>
        public string CanAddCalculationPropertyToCubeCustomMdx(CalculationProperty calculationProperty)
        {
            var script = Cube?.MdxScripts.Cast<MdxScript>().FirstOrDefault();
            if (script == null) return null;
            return script.CalculationProperties.Cast<CalculationProperty>().Any(x => x != calculationProperty && x.CalculationReference == calculationProperty.CalculationReference)
                ? $"The cube '{BI4Name}' already has a calculation '{calculationProperty.CalculationReference}'."
                : null;
        }

        public CubeDimension FindCubeDimensionOnCube(CubeDimension cubeDimension)
        {
            return Cube?.Dimensions.Find(cubeDimension.ID);
        }

        public bool IsDimensionUsedOnCube(string dimensionId)
        {
            return Cube != null && Cube.Dimensions.Cast<CubeDimension>().Any(x => x.DimensionID == dimensionId);
        }

        /// <summary>
        /// True when another cube of the database has a cube dimension on the dimension with this
        /// ID, so deleting this cube must leave the dimension.
        /// </summary>
        public bool IsDimensionObjectReferencedInAnyOtherCube(string dimensionId)
        {
            foreach (Cube cube in Parent.AnalysisDatabase.Cubes)
            {
                if (cube == Cube) continue;
                foreach (CubeDimension cubeDim in cube.Dimensions)
                    if (cubeDim.DimensionID == dimensionId) return true;
            }
            return false;
        }

        /// <summary>
        /// The cube dimension of a dimension action joins the cube, once, on its dimension, which
        /// joins the database (a dimension made from a field is saved and read back with the
        /// wizard's dimensions).
        /// </summary>
        public void AddCubeDimension(CubeDimensionObjectBase dimActionItem)
        {
            if (Cube != null && dimActionItem.CubeDimension != null && !Cube.Dimensions.Contains(dimActionItem.CubeDimension.ID))
            {
                Parent.AddDimensionObject(dimActionItem.DimensionObject);
                dimActionItem.CubeDimension.DimensionID = dimActionItem.DimensionObject.AnalyticalObjectId;
                Cube.Dimensions.Add(dimActionItem.CubeDimension);
            }
        }

        /// <summary>
        /// The cube dimension leaves the cube unless it is to be left, or another measure group
        /// still uses it.
        /// </summary>
        public void RemoveCubeDimension(CubeDimensionObjectBase dimActionItem, bool leaveDimension)
        {
            if (leaveDimension || Cube == null || dimActionItem.CubeDimension == null) return;
            var id = dimActionItem.CubeDimension.ID;
            if (MeasureGroupObjects.Any(x => x.MeasureGroup != null && x.MeasureGroup.Dimensions.Contains(id))) return;
            if (Cube.Dimensions.Contains(id)) Cube.Dimensions.Remove(id);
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
