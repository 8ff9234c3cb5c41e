/*
 * Holds the multidimensional (Analysis Services) side of a customization database. It keeps three
 * wrapper lists (cubes, dimensions, virtual cubes) in step with the AMO Database exposed by the
 * base class. A database loaded from the server is first stripped back to its standard objects.
 * Custom cubes and dimensions read from JSON are then added or merged into the standard wrappers,
 * and the wrappers rebuild custom cubes on demand. Every Add/Remove method writes to both the AMO
 * collection and the wrapper list, so the two stay aligned. Wizard translations are flattened into
 * bracketed path/key rows for export and read back by the same path/key scheme on import.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Wraps the AMO database set through the base class together with the wrapper objects built on
    /// it. Most members read AnalysisDatabase without a null check, so SetMultiDimAnalysisDatabase
    /// or SetDwhOnly must run before them.
    /// </summary>
    public class CustomizationAnalysisDatabase : CustomizationDatabaseCore, IDatabaseObject
    {
        /// <summary>
        /// Excluded from JSON because it is a view over the base Database. It is null when no
        /// database was set or when the base object is not an AMO Database.
        /// </summary>
        [JsonIgnore]
        public Microsoft.AnalysisServices.Database AnalysisDatabase
        {
            get { return Database as Microsoft.AnalysisServices.Database; }
        }

        /// <summary>
        /// Cube wrappers keyed by AnalyticalObjectId. The Add methods refuse a second wrapper with
        /// an ID already in the list.
        /// </summary>
        public List<CubeObject> CubeObjects { get; set; }

        public List<DimensionObject> DimensionObjects { get; set; }

        public List<VirtualCubeObject> VirtualCubes { get; set; }

        /// <summary>
        /// Translation path for many-to-many cube dimensions of a measure group. Import and export
        /// compare a row's TransPath against it, so the text must stay identical on both sides.
        /// </summary>
        protected readonly string _cubeDimManyToManyTransPath = "Cube.MeasureGroup.CubeDimManyToMany";

        /// <summary>
        /// Paths for cube-level MDX items. These rows carry a two-part key, [cube].[member name],
        /// not the three-part key used for measure-group children.
        /// </summary>
        protected readonly string _cubeMdxCalcMeasureTransPath = "Cube.MdxCalculatedMeasure";
        protected readonly string _cubeMdxNamedSetTransPath = "Cube.MdxNamedSet";
        protected readonly string _cubeMdxCustomScriptCommandTransPath = "Cube.MdxScriptCommand";
        /// <summary>
        /// All three lists start empty, never null. The JSON and reload methods call Find/Any/Clear
        /// on them directly.
        /// </summary>
        public CustomizationAnalysisDatabase(DataSource4Customization datasource)
            : base(datasource)
        {
            DimensionObjects = new List<DimensionObject>();
            CubeObjects = new List<CubeObject>();
            VirtualCubes = new List<VirtualCubeObject>();
        }

        /// <summary>
        /// Set the analytical database loaded having only StdObjects or null
        /// </summary>
        /// <param name="analysisDatabase"></param>
        internal void SetMultiDimAnalysisDatabase(Microsoft.AnalysisServices.Database analysisDatabase)
        {
            // The order matters. The database is stored first so the two clean-up passes below can
            // reach it through AnalysisDatabase. Both passes return at once if it is null.
            SetAnalysisDatabase(analysisDatabase);

            // Custom objects are stripped before the attribute trimming, so only measure groups
            // that survive the strip get their dimension attributes trimmed.
            RemoveCustomAnalyticalObjects();
            // Trims the granularity attributes of regular measure group dimensions down to the key
            // attribute. See RemoveNonKeyMeasureGroupDimensionAttributes.
            RemoveNonKeyMeasureGroupDimensionAttributes();
        }

        internal void SetDwhOnly()
        {
            // An empty AMO database keeps AnalysisDatabase non-null. The Add methods therefore
            // work instead of throwing the "missing" ArgumentException, and the Find/Contains
            // calls see empty collections.
            SetAnalysisDatabase(new Microsoft.AnalysisServices.Database());
        }

        #region json

        internal void AddJsonDeserializedDimensionObject(DimensionObject jsonDim)
        {
            // Parent is assigned before the post-deserialization step runs. It stays assigned even
            // if that step fails.
            jsonDim.Parent = this;
            try
            {
                // A NullReferenceException here drops the dimension: it is neither added nor
                // merged. Any other exception reaches the caller.
                jsonDim.SetPropertiesAfterJsonDeserialization();
            }
            catch (NullReferenceException)
            {
                return;
            }

            // The five wizard-built dimension kinds are added as new objects. This goes through
            // AddDimensionObject, so they also enter the AMO Dimensions collection, and the call
            // throws if the AMO Dimension is missing or the add fails. Customization types not
            // tested here are ignored.
            if ((jsonDim.CustomizationType == CustomizationType.CustomDimFromField
                || jsonDim.CustomizationType == CustomizationType.CustomDimFromOptionField
                || jsonDim.CustomizationType == CustomizationType.CustomDimFromTablesUnion
                || jsonDim.CustomizationType == CustomizationType.CustomDimFromTable) || jsonDim.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
            {
                AddDimensionObject(jsonDim);
            }
            else if (jsonDim.CustomizationType == CustomizationType.CustomOverridenDimFromTable)
            {
                // An overridden dimension merges into the wrapper that already has the same
                // AnalyticalObjectId, normally the standard dimension loaded from the database.
                // Only its custom children are copied across. If no wrapper matches, the JSON
                // dimension is added whole.
                DimensionObject dimObject = DimensionObjects.Find(x => x.AnalyticalObjectId == jsonDim.AnalyticalObjectId);
                if (dimObject != null)
                {
                    (dimObject as StdDimensionObject).AddCustomChildObjectsFromOverridenJsonDim(jsonDim as StdDimensionObject);
                }
                else AddDimensionObject(jsonDim);

            }
        }

        /// <summary>
        /// Same flow as for dimensions, but a failure in SetPropertiesAfterJsonDeserialization is
        /// not caught here.
        /// </summary>
        internal void AddJsonDeserializedCubeObject(CubeObject jsonCube)
        {

            jsonCube.Parent = this;
            jsonCube.SetPropertiesAfterJsonDeserialization();
            // A custom cube is added whole. Its many-to-many dimensions are resolved only after
            // AddCubeObject has put it in the database.
            if (jsonCube.CustomizationType == CustomizationType.CustomCube)
            {
                AddCubeObject(jsonCube);
                jsonCube.SetManyToManyDimensionsAfterJsonDeserialization(CustomizationType.CustomCube);
            }
            else if (jsonCube.CustomizationType == CustomizationType.CombinedCube)
            {
                // A combined cube only merges into an existing wrapper with the same
                // AnalyticalObjectId. If none exists, the JSON cube is dropped without error.
                CubeObject cubeObject = CubeObjects.Find(x => x.AnalyticalObjectId == jsonCube.AnalyticalObjectId);
                if (cubeObject != null)
                {
                    // The JSON value replaces the existing display folders in every case, null
                    // included.
                    if (jsonCube.DisplayFolderObjects != null)
                        cubeObject.DisplayFolderObjects = jsonCube.DisplayFolderObjects;
                    else cubeObject.DisplayFolderObjects = null;

                    // Only children marked CustomFact are merged from the JSON measure groups.
                    // Standard ones already come from the loaded cube. The list is read from its
                    // last entry to its first.
                    for (int i = jsonCube.MeasureGroupObjects.Count - 1; i >= 0; i--)
                    {
                        MeasureGroupObject measureGroup = jsonCube.MeasureGroupObjects[i];
                        if (measureGroup.CustomizationType == CustomizationType.CustomFact)
                        {
                            cubeObject.AddCustomMeasureGroupObjectFromCombinedJsonCube(measureGroup);
                        }
                    }

                    // Calculated measures, named sets and script commands all go through the same
                    // AddCalculatedMemberObjectFromCombinedJsonCube. Each loop passes only the
                    // entries whose type matches its own custom marker.
                    for (int i = jsonCube.MdxCalculatedMeasures.Count - 1; i >= 0; i--)
                    {
                        var calcProp = jsonCube.MdxCalculatedMeasures[i];
                        if (calcProp.CustomizationType == CustomizationType.CustomMdxCalculatedMeasure)
                        {
                            cubeObject.AddCalculatedMemberObjectFromCombinedJsonCube(calcProp);

                        }
                    }
                    for (int i = jsonCube.MdxNamedSets.Count - 1; i >= 0; i--)
                    {
                        var calcProp = jsonCube.MdxNamedSets[i];
                        if (calcProp.CustomizationType == CustomizationType.CustomMdxNamedSet)
                            cubeObject.AddCalculatedMemberObjectFromCombinedJsonCube(calcProp);

                    }
                    for (int i = jsonCube.CustomMdxScriptCommands.Count - 1; i >= 0; i--)
                    {
                        var calcProp = jsonCube.CustomMdxScriptCommands[i];
                        if (calcProp.CustomizationType == CustomizationType.CustomMdxScriptCommand)
                            cubeObject.AddCalculatedMemberObjectFromCombinedJsonCube(calcProp);

                    }

                    // Distinct-count measure groups get their own merge call and are filtered by
                    // the CustomDistinctCountMeasureGroup type.
                    for (int i = jsonCube.DistinctCountMeasureGroups.Count - 1; i >= 0; i--)
                    {
                        var distinctCountMg = jsonCube.DistinctCountMeasureGroups[i];
                        if (distinctCountMg.CustomizationType == CustomizationType.CustomDistinctCountMeasureGroup)
                        {
                            cubeObject.AddCustomDistinctCountMeasureGroupFromCombinedJsonCube(distinctCountMg);
                        }
                    }

                    // Runs after all custom measure groups are merged. It receives CombinedCube,
                    // whereas the custom-cube branch passes CustomCube.
                    cubeObject.SetManyToManyDimensionsAfterJsonDeserialization(jsonCube.CustomizationType);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns an empty string when AMO's Cubes.CanAdd reports no problem, otherwise its error
        /// text. A fixed message is returned when no database is set, so a non-empty result always
        /// means the cube cannot be added.
        /// </summary>
        public string CanAddCube(Cube cube)
        {
            string error = string.Empty;
            if (AnalysisDatabase != null)
                AnalysisDatabase.Cubes.CanAdd(cube, out error);
            else return "Analytical object for database is missing!";

            return error;
        }

        /// <summary>
        /// True only when CanAddCube returns an empty string for the wrapper's AMO cube.
        /// </summary>
        public bool CanAddCubeObject(ICubeObject cubeObj)
        {
            CubeObject cube = cubeObj as CubeObject;
            return string.IsNullOrEmpty(CanAddCube(cube.Cube));
        }

        /// <summary>
        /// Same contract as CanAddCube, checked against the database's Dimensions collection.
        /// </summary>
        public string CanAddDimensionToDatabase(Microsoft.AnalysisServices.Dimension dimension)
        {
            string error = string.Empty;
            if (AnalysisDatabase != null)
                AnalysisDatabase.Dimensions.CanAdd(dimension, out error);
            else return "Analytical object for database is missing!";

            return error;
        }

        #region generate cubes & dimensions
        /// <summary>
        /// Rebuilds every cube except Standard ones and stops at the first failure. cubeName is set
        /// before each Rebuild, so a WizardException is re-thrown with the failing cube's name in
        /// front. For cube "Sales" and message "X", the new message is "Cube: Sales", a newline,
        /// then "X". The code, inner exception and method name are kept. Other exception types pass
        /// through unchanged.
        /// </summary>
        public void RebuildAllCubes()
        {
            string cubeName = "";
            try
            {
                foreach (CubeObject cube in CubeObjects.Where(x => x.CustomizationType != CustomizationType.Standard))
                {
                    cubeName = cube.BI4Name;
                    cube.Rebuild();
                }
            }
            catch (WizardException w)
            {
                string exMessage = string.IsNullOrWhiteSpace(cubeName) ? w.Message : "Cube: " + cubeName + Environment.NewLine + w.Message;
                throw new WizardException(w.Code, exMessage, w.InnerException, w.MethodName);
            }

        }

        /// <summary>
        /// Adds the wrapper's AMO cube to the database, then records the wrapper. If the AMO
        /// collection already holds the ID, the AMO add is skipped and only the wrapper list is
        /// updated.
        /// </summary>
        public void AddCubeObject(ICubeObject cubeObj)
        {
            CubeObject cubeObject = cubeObj as CubeObject;

            // Fails before touching the wrapper when no AMO database is set.
            if (AnalysisDatabase == null) throw new ArgumentException("Analytical object for Database is missing!");

            if (cubeObject.Cube != null)
            {
                // Cubes.Contains is checked by AnalyticalObjectId, so a cube whose ID is already
                // present is neither re-added nor notified.
                if (!AnalysisDatabase.Cubes.Contains(cubeObject.AnalyticalObjectId))
                {
                    try
                    {
                        AnalysisDatabase.Cubes.Add(cubeObject.Cube);
                        cubeObject.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex)
                    {
                        // A rejected AMO add marks the wrapper Bad_Duplicated and re-throws as an
                        // ArgumentException carrying only the message. The wrapper list is not
                        // touched in this case.
                        cubeObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                        throw new ArgumentException(ex.Message);
                    }
                }
            }
            else
            {
                // A wrapper without an AMO cube is flagged Bad_MissingAnalysisObject first. The
                // exception then reuses that state's Error text.
                cubeObject.RefreshObjectState("Analytical object for Cube is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                throw new ArgumentException(cubeObject.Error);
            }
            // Deduplicated by AnalyticalObjectId rather than by reference. A second wrapper for
            // the same cube is silently ignored.
            if (!CubeObjects.Any(x => x.AnalyticalObjectId == cubeObject.AnalyticalObjectId))
                CubeObjects.Add(cubeObject);
        }

        /// <summary>
        /// Works in reverse of AddCubeObject. The AMO cube is removed and notified only if it is
        /// present, then the wrapper is removed by reference. The caller must ensure a database is
        /// set.
        /// </summary>
        public void RemoveCubeObject(CubeObject cubeObject)
        {

            if (cubeObject.Cube != null && AnalysisDatabase.Cubes.Contains(cubeObject.Cube))
            {
                AnalysisDatabase.Cubes.Remove(cubeObject.Cube);
                cubeObject.OnAnalyticalComponentRemovedFromParentCollection();
            }
            if (CubeObjects.Contains(cubeObject)) CubeObjects.Remove(cubeObject);
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the list is null. The cube with ID
        /// "FrameworkAnalysis" is always excluded.
        /// </summary>
        public IEnumerable<ICubeObject> GetAllCubesUsed()
        {
            return CubeObjects != null ? CubeObjects.Where(x => x.ID != "FrameworkAnalysis") : null;
        }
        /// <summary>
        /// Narrows GetAllCubesUsed further to non-Standard cubes, the ones this model generates.
        /// </summary>
        public IEnumerable<ICubeObject> GetAllCubesToGenerate()
        {
            return CubeObjects != null ? CubeObjects.Where(x => x.CustomizationType != CustomizationType.Standard && x.ID != "FrameworkAnalysis") : null;
        }

        /// <summary>
        /// Resolves the wrapper's AMO dimension against the database first by ID, then by name. It
        /// returns the wrapper holding that database instance, or null when there is no dimension,
        /// no database match or no wrapper match.
        /// </summary>
        public DimensionObject FindDimensionObject(DimensionObject dimObject)
        {
            Microsoft.AnalysisServices.Dimension dim;
            if (dimObject != null && dimObject.Dimension != null)
            {
                dim = FindDimensionOnDb(dimObject.Dimension);
                if (dim != null)
                    return DimensionObjects.Find(x => x.Dimension == dim);

            }
            return null;
        }


        /// <summary>
        /// An ID match wins. The name is tried only when the ID is null or not found, so a
        /// dimension whose ID was changed can still be found by name. The dim argument must not be
        /// null.
        /// </summary>
        public Microsoft.AnalysisServices.Dimension FindDimensionOnDb(Microsoft.AnalysisServices.Dimension dim)
        {
            Microsoft.AnalysisServices.Dimension dimension = FindDimensionOnDbById(dim.ID);
            if (dimension == null) dimension = FindDimensionOnDbByName(dim.Name);

            return dimension;
        }

        private Microsoft.AnalysisServices.Dimension FindDimensionOnDbById(string dimId)
        {
            if (dimId != null) return AnalysisDatabase.Dimensions.Find(dimId);
            else return null;
        }

        private Microsoft.AnalysisServices.Dimension FindDimensionOnDbByName(string dimName)
        {
            if (dimName != null) return AnalysisDatabase.Dimensions.FindByName(dimName);
            else return null;
        }

        /// <summary>
        /// Scans every cube in the database, virtual cubes included, and compares each
        /// CubeDimension.DimensionID with the dimension's ID. It returns on the first hit.
        /// </summary>
        internal bool IsDimensionReferencedInAnyCube(Microsoft.AnalysisServices.Dimension dimension)
        {
            foreach (Cube cube in AnalysisDatabase.Cubes)
            {
                foreach (CubeDimension cubeDim in cube.Dimensions)
                {
                    if (cubeDim.DimensionID == dimension.ID) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan as the overload above, taking the dimension ID directly.
        /// </summary>
        internal bool IsDimensionReferencedInAnyCube(string dimensionId)
        {
            foreach (Cube cube in AnalysisDatabase.Cubes)
            {
                foreach (CubeDimension cubeDim in cube.Dimensions)
                {
                    if (cubeDim.DimensionID == dimensionId) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors AddCubeObject for dimensions: same database check, same state flags on a missing
        /// or rejected AMO object, and the same ArgumentException. The wrapper is deduplicated by
        /// AnalyticalObjectId.
        /// </summary>
        public void AddDimensionObject(IDimensionObject dimObj)
        {
            DimensionObject dimObject = dimObj as DimensionObject;

            if (AnalysisDatabase == null) throw new ArgumentException("Analytical object for Database is missing!");

            if (dimObject.Dimension != null)
            {
                if (!AnalysisDatabase.Dimensions.Contains(dimObject.AnalyticalObjectId))
                {
                    try
                    {
                        AnalysisDatabase.Dimensions.Add(dimObject.Dimension);
                        dimObject.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex)
                    {
                        dimObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                        throw new ArgumentException(ex.Message);
                    }
                }
            }
            else
            {
                dimObject.RefreshObjectState("Analytical object for Dimension is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                throw new ArgumentException(dimObject.Error);
            }

            if (!DimensionObjects.Any(x => x.AnalyticalObjectId == dimObject.AnalyticalObjectId))
                DimensionObjects.Add(dimObject);
        }

        /// <summary>
        /// Removal happens only while the AMO dimension is in the database and no cube references
        /// its ID. A dimension still used by any cube, or not in the collection, keeps its wrapper.
        /// </summary>
        public void RemoveDimensionObjectNotReferencedInAnyCube(DimensionObject dimObject)
        {
            if (AnalysisDatabase.Dimensions.Contains(dimObject.Dimension) && !IsDimensionReferencedInAnyCube(dimObject.Dimension))
            {
                RemoveDimensionObject(dimObject);
            }
        }

        /// <summary>
        /// Removes the AMO dimension and notifies the wrapper only if the database holds it. The
        /// wrapper is dropped from the list either way.
        /// </summary>
        public void RemoveDimensionObject(DimensionObject dimObject)
        {
            if (dimObject.Dimension != null && AnalysisDatabase.Dimensions.Contains(dimObject.Dimension))
            {

                AnalysisDatabase.Dimensions.Remove(dimObject.Dimension);
                dimObject.OnAnalyticalComponentRemovedFromParentCollection();
            }
            if (DimensionObjects.Contains(dimObject)) DimensionObjects.Remove(dimObject);
        }

        /// <summary>
        /// Wizard-built dimensions of the five custom kinds that the given cube reports as used,
        /// matched by AnalyticalObjectId.
        /// </summary>
        private IEnumerable<DimensionObject> GetWizardDimensionsUsedOnCube(CubeObject cubeObj)
        {
            return DimensionObjects.Where(x => (x.CustomizationType == CustomizationType.CustomDimFromField
                || x.CustomizationType == CustomizationType.CustomDimFromOtherColumn
                || x.CustomizationType == CustomizationType.CustomDimFromOptionField
                || x.CustomizationType == CustomizationType.CustomDimFromTablesUnion
                || x.CustomizationType == CustomizationType.CustomDimFromTable) && cubeObj.IsDimensionUsedOnCube(x.AnalyticalObjectId)).Distinct();
        }

        /// <summary>
        /// Collects the wizard dimensions used by every non-Standard cube into one list. A
        /// dimension used by two cubes would be offered twice. It is kept once when its
        /// AnalyticalObjectId equals an entry's GenerateNamedObjectId().
        /// </summary>
        public List<IDimensionObject> GetAllWizardDimensionObjectsUsedOnDb()
        {
            List<IDimensionObject> listDimensionObjects = new List<IDimensionObject>();
            IEnumerable<DimensionObject> dimObjects;
            foreach (CubeObject cube in CubeObjects.Where(x => x.CustomizationType != CustomizationType.Standard))
            {
                dimObjects = GetWizardDimensionsUsedOnCube(cube);
                if (dimObjects != null)
                {
                    foreach (DimensionObject dimObj in dimObjects)
                    {
                        if (!listDimensionObjects.Any(d => d.GenerateNamedObjectId() == dimObj.AnalyticalObjectId)) listDimensionObjects.Add(dimObj);
                    }
                }

            }
            return listDimensionObjects;
        }

        /// <summary>
        /// Only dimensions built from a table or an option field are offered. Null is returned when
        /// the list is null.
        /// </summary>
        public override IEnumerable<IDimensionObject> GetManageableDimensions()
        {
            return DimensionObjects != null ? DimensionObjects.Where(x => x.CustomizationType == CustomizationType.CustomDimFromTable || x.CustomizationType == CustomizationType.CustomDimFromOptionField) : null;
        }

        /// <summary>
        /// Unlike AddCubeObject, the wrapper is recorded before any AMO check. The AMO cube is
        /// added only when it exists, its ID is not in Cubes yet and NameState is OK. A virtual
        /// cube with a bad name is therefore tracked but not present in the database, and nothing
        /// is thrown.
        /// </summary>
        public void AddVirtualCube(VirtualCubeObject vc)
        {
            if (!VirtualCubes.Any(x => x.AnalyticalObjectId == vc.AnalyticalObjectId))
                VirtualCubes.Add(vc);
            if (vc.VirtualCube != null)
            {
                if (!AnalysisDatabase.Cubes.Contains(vc.AnalyticalObjectId))
                {
                    if (vc.NameState == CustomizationObjectState.OK)
                    {
                        AnalysisDatabase.Cubes.Add(vc.VirtualCube);
                        vc.OnAnalyticalComponentAddedInParentCollection();
                    }
                }
            }
        }

        /// <summary>
        /// Same two-step removal as RemoveCubeObject, applied to the virtual-cube list.
        /// </summary>
        public void RemoveVirtualCube(VirtualCubeObject vc)
        {
            if (vc.VirtualCube != null && AnalysisDatabase.Cubes.Contains(vc.VirtualCube))
            {
                AnalysisDatabase.Cubes.Remove(vc.VirtualCube);
                vc.OnAnalyticalComponentRemovedFromParentCollection();
            }
            if (VirtualCubes.Contains(vc)) VirtualCubes.Remove(vc);
        }
        #endregion

        #region wizard translation
        /// <summary>
        /// Reads back one row produced by ExportWizardTranslations. TransPath picks the object
        /// kind; TransKey locates the object by name, one bracketed segment per level. Rows whose
        /// objects are not found are skipped without error.
        /// </summary>
        protected override void ImportWizardTranslation(WizardTranslationObject wizTrans)
        {
            // Both strings are split on every dot. Path "Cube.MeasureGroup.CubeDimManyToMany"
            // gives segments Cube, MeasureGroup and CubeDimManyToMany. Key
            // "[Sales].[Facts].[Region]" gives [Sales], [Facts] and [Region].
            string[] transPath = wizTrans.TransPath.Split('.');
            string[] transKeys = wizTrans.TransKey.Split('.');

            if (transKeys.Any())
            {
                // Strips the export brackets, so the segments above become Sales, Facts and Region
                // for comparison with BI4Name.
                for (int i = 0; i < transKeys.Length; i++)
                {
                    string key = transKeys[i];
                    transKeys[i] = key.TrimStart('[').TrimEnd(']');
                }
            }

            // The first path segment, compared case-insensitively, chooses the cube or the
            // dimension branch. Any other value is ignored.
            if (transPath[0].ToLowerInvariant() == "cube")
            {
                CubeObject cubeObject = CubeObjects.FirstOrDefault(x => x.BI4Name == transKeys[0]);
                if (cubeObject != null)
                {
                    // Only the cube row adds a language the cube lacks. Rows for child objects
                    // edit existing translations without adding a language.
                    if (wizTrans.TransPath == _cubeTransPath)
                    {
                        if (!cubeObject.Translations.ContainsKey(wizTrans.Code))
                            cubeObject.AddNewLanguage(wizTrans.Code);
                        cubeObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                    }
                    else
                    {
                        // Measure-group children use three key segments: cube, measure group,
                        // item. The exact TransPath then picks which of the group's lists the
                        // third segment is looked up in.
                        if (transPath[1].ToLowerInvariant() == "measuregroup" && cubeObject.MeasureGroupObjects != null)
                        {
                            MeasureGroupObject measureGroup = cubeObject.MeasureGroupObjects.FirstOrDefault(x => x.BI4Name == transKeys[1]);
                            if (measureGroup != null)
                            {
                                if (wizTrans.TransPath == _measureGroupTransPath)
                                    measureGroup.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                else if (wizTrans.TransPath == _baseMeasureTransPath && measureGroup.MeasureObjects != null)
                                {
                                    MeasureObject measure = measureGroup.MeasureObjects.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (measure != null)
                                    {
                                        measure.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                        // The display folder caption is applied only when the row
                                        // carries one and the measure has a folder object.
                                        if (!string.IsNullOrEmpty(wizTrans.DisplayFolder) && measure.DisplayFolderObject != null)
                                            measure.DisplayFolderObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.DisplayFolder);
                                    }
                                }
                                else if (wizTrans.TransPath == _customMeasureTransPath && measureGroup.CustomMeasureObjects != null)
                                {
                                    MeasureObject measure = measureGroup.CustomMeasureObjects.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (measure != null)
                                    {
                                        measure.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                        if (!string.IsNullOrEmpty(wizTrans.DisplayFolder) && measure.DisplayFolderObject != null)
                                            measure.DisplayFolderObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.DisplayFolder);
                                    }
                                }
                                else if (wizTrans.TransPath == _cubeDimFromFieldTransPath && measureGroup.DimensionActionItemsFromField != null)
                                {
                                    CubeDimensionObjectBase dimension = measureGroup.DimensionActionItemsFromField.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (dimension != null) dimension.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                }
                                else if (wizTrans.TransPath == _cubeDimFromOtherColumnTransPath && measureGroup.DimensionActionItemsFromOtherColumn != null)
                                {
                                    CubeDimensionObjectBase dimension = measureGroup.DimensionActionItemsFromOtherColumn.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (dimension != null) dimension.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                }
                                else if (wizTrans.TransPath == _cubeDimFromOptionFieldTransPath && measureGroup.DimensionActionItemsFromOptionField != null)
                                {
                                    CubeDimensionObjectBase dimension = measureGroup.DimensionActionItemsFromOptionField.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (dimension != null) dimension.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);

                                }
                                else if (wizTrans.TransPath == _cubeDimFromTablesUnionTransPath && measureGroup.DimensionActionItemsFromTablesUnion != null)
                                {
                                    CubeDimensionObjectBase dimension = measureGroup.DimensionActionItemsFromTablesUnion.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (dimension != null) dimension.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);

                                }
                                else if (wizTrans.TransPath == _cubeDimFromTableTransPath && measureGroup.DimensionActionItemsFromRelation != null)
                                {
                                    CubeDimensionObjectBase dimension = measureGroup.DimensionActionItemsFromRelation.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (dimension != null) dimension.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);

                                }
                                else if (wizTrans.TransPath == _cubeDimManyToManyTransPath && measureGroup.DimensionActionItemsManyToMany != null)
                                {
                                    CubeDimensionObjectBase dimension = measureGroup.DimensionActionItemsManyToMany.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (dimension != null) dimension.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);

                                }
                                else if (wizTrans.TransPath == _cubeDimCustomTransPath && measureGroup.DimensionActionItemsCustom != null)
                                {
                                    CubeDimensionObjectBase dimension = measureGroup.DimensionActionItemsCustom.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (dimension != null) dimension.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);

                                }
                            }
                        }
                        else if (wizTrans.TransPath == _cubeMdxCalcMeasureTransPath && cubeObject.MdxCalculatedMeasures != null)
                        {
                            // Cube-level MDX items use a two-segment key and are matched on
                            // CalculatedMemberObjectName, not BI4Name.
                            MdxCalculatedMeasureObject calcMeasure = cubeObject.MdxCalculatedMeasures.FirstOrDefault(x => x.CalculatedMemberObjectName == transKeys[1]);
                            if (calcMeasure != null)
                            {
                                calcMeasure.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                if (!string.IsNullOrEmpty(wizTrans.DisplayFolder) && calcMeasure.DisplayFolderObject != null)
                                    calcMeasure.DisplayFolderObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.DisplayFolder);
                            }
                        }
                        else if (wizTrans.TransPath == _cubeMdxNamedSetTransPath && cubeObject.MdxNamedSets != null)
                        {
                            MdxNamedSetObject namedSet = cubeObject.MdxNamedSets.FirstOrDefault(x => x.CalculatedMemberObjectName == transKeys[1]);
                            if (namedSet != null) namedSet.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                        }
                        else if (wizTrans.TransPath == _cubeMdxCustomScriptCommandTransPath && cubeObject.CustomMdxScriptCommands != null)
                        {
                            MdxScriptCommandObject cmd = cubeObject.CustomMdxScriptCommands.FirstOrDefault(x => x.CalculatedMemberObjectName == transKeys[1]);
                            if (cmd != null) cmd.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                        }

                    }
                }
            }
            else if (transPath[0].ToLowerInvariant() == "dimension")
            {
                // Dimension rows follow the same scheme: segment 0 names the dimension, segment 1
                // a hierarchy or attribute, segment 2 a level.
                DimensionObject dimObject = DimensionObjects.FirstOrDefault(x => x.BI4Name == transKeys[0]);

                if (dimObject != null)
                {
                    // As on the cube side, only the dimension's own row adds a missing language
                    // before editing.
                    if (wizTrans.TransPath == _dimTransPath)
                    {
                        if (!dimObject.Translations.ContainsKey(wizTrans.Code))
                            dimObject.AddNewLanguage(wizTrans.Code);
                        dimObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                    }
                    else
                    {
                        // Levels are reached only through their hierarchy, keyed as
                        // [dimension].[hierarchy].[level].
                        if (transPath[1].ToLowerInvariant() == "hierarchy" && dimObject.DimensionHierarchies != null)
                        {
                            DimensionHierarchyObject hierarchy = dimObject.DimensionHierarchies.FirstOrDefault(x => x.BI4Name == transKeys[1]);
                            if (hierarchy != null)
                            {
                                if (wizTrans.TransPath == _dimHierarchyTransPath)
                                    hierarchy.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                else if (wizTrans.TransPath == _dimLevelTransPath && hierarchy.HierarchyLevels != null)
                                {
                                    DimensionHierarchyLevelObject level = hierarchy.HierarchyLevels.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                    if (level != null) level.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                }
                            }

                        }
                        else if (wizTrans.TransPath == _dimAttTransPath && dimObject.DimensionAttributes != null)
                        {
                            DimensionAttributeObject dimAtt = dimObject.DimensionAttributes.FirstOrDefault(x => x.BI4Name == transKeys[1]);
                            if (dimAtt != null) dimAtt.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                        }
                        else if (wizTrans.TransPath == _dimCustomAttTransPath && dimObject.CustomDimensionAttributes != null)
                        {
                            DimensionAttributeObject dimAtt = dimObject.CustomDimensionAttributes.FirstOrDefault(x => x.BI4Name == transKeys[1]);
                            if (dimAtt != null) dimAtt.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Emits translation rows for every non-Standard dimension and then every non-Standard
        /// cube. For each object, one row is written per requested language code. An empty code
        /// list yields an empty result.
        /// </summary>
        public override WizardTranslations ExportWizardTranslations(List<int> languageCodes)
        {
            WizardTranslations translations = new WizardTranslations();
            foreach (DimensionObject dimObject in DimensionObjects.Where(x => x.CustomizationType != CustomizationType.Standard))
            {
                PrepareDimensionTranslationsToExport(dimObject, languageCodes, translations);
            }
            foreach (CubeObject cubeObject in CubeObjects.Where(x => x.CustomizationType != CustomizationType.Standard))
            {
                PrepareCubeTranslationsToExport(cubeObject, languageCodes, translations);

            }

            return translations;
        }

        /// <summary>
        /// For each language code, walks the cube, its CustomFact measure groups with all their
        /// measures and cube dimensions, then every calculated measure, named set and script
        /// command. Each row is keyed by bracketed names that ImportWizardTranslation splits back
        /// apart.
        /// </summary>
        private void PrepareCubeTranslationsToExport(CubeObject cubeObject, List<int> languageCodes, WizardTranslations translations)
        {
            foreach (int code in languageCodes)
            {
                // The base caption is the object's 1033 translation, falling back to BI4Name. The
                // language caption is null when the object has no translation for the code.
                if (!cubeObject.Translations.TryGetValue(1033, out string baseCaption)) baseCaption = cubeObject.BI4Name;
                cubeObject.Translations.TryGetValue(code, out string languageCaption);
                translations.AddTranslation(cubeObject.BI4Name, _cubeTransPath, $"[{cubeObject.BI4Name}]", baseCaption, code, languageCaption);


                if (cubeObject.MeasureGroupObjects != null)
                {
                    // Only custom measure groups are exported. Standard groups of a combined cube
                    // produce no rows.
                    foreach (MeasureGroupObject measureGroup in cubeObject.MeasureGroupObjects.Where(x => x.CustomizationType == CustomizationType.CustomFact))
                    {
                        if (!measureGroup.Translations.TryGetValue(1033, out baseCaption)) baseCaption = measureGroup.BI4Name;
                        measureGroup.Translations.TryGetValue(code, out languageCaption);
                        translations.AddTranslation(cubeObject.BI4Name, _measureGroupTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}]", baseCaption, code, languageCaption);


                        if (measureGroup.MeasureObjects != null)
                        {
                            foreach (MeasureObject measure in measureGroup.MeasureObjects)
                            {
                                if (!measure.Translations.TryGetValue(1033, out baseCaption)) baseCaption = measure.BI4Name;
                                measure.Translations.TryGetValue(code, out languageCaption);
                                // The folder name and its caption are sent only when the folder
                                // has a translation for this code. Otherwise empty strings are
                                // passed, and import then skips the folder.
                                if (measure.DisplayFolderObject != null && measure.DisplayFolderObject.Translations.TryGetValue(code, out string measureDisplayFolder))
                                    translations.AddTranslation(cubeObject.BI4Name, _baseMeasureTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{measure.BI4Name}]", baseCaption, code, languageCaption, measure.DisplayFolderObject.DisplayFolderName, measureDisplayFolder);
                                else
                                    translations.AddTranslation(cubeObject.BI4Name, _baseMeasureTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{measure.BI4Name}]", baseCaption, code, languageCaption, string.Empty, string.Empty);

                            }
                        }

                        if (measureGroup.CustomMeasureObjects != null)
                        {
                            foreach (MeasureObject measure in measureGroup.CustomMeasureObjects)
                            {
                                if (!measure.Translations.TryGetValue(1033, out baseCaption)) baseCaption = measure.BI4Name;
                                measure.Translations.TryGetValue(code, out languageCaption);
                                if (measure.DisplayFolderObject != null && measure.DisplayFolderObject.Translations.TryGetValue(code, out string measureDisplayFolder))
                                    translations.AddTranslation(cubeObject.BI4Name, _customMeasureTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{measure.BI4Name}]", baseCaption, code, languageCaption, measure.DisplayFolderObject.DisplayFolderName, measureDisplayFolder);
                                else
                                    translations.AddTranslation(cubeObject.BI4Name, _customMeasureTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{measure.BI4Name}]", baseCaption, code, languageCaption, string.Empty, string.Empty);

                            }
                        }
                        if (measureGroup.DimensionActionItemsFromField != null)
                        {
                            foreach (CubeDimensionObjectBase dimObject in measureGroup.DimensionActionItemsFromField)
                            {
                                if (!dimObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = dimObject.BI4Name;
                                dimObject.Translations.TryGetValue(code, out languageCaption);
                                translations.AddTranslation(cubeObject.BI4Name, _cubeDimFromFieldTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{dimObject.BI4Name}]", baseCaption, code, languageCaption);

                            }
                        }
                        if (measureGroup.DimensionActionItemsFromOtherColumn != null)
                        {
                            foreach (CubeDimensionObjectBase dimObject in measureGroup.DimensionActionItemsFromOtherColumn)
                            {
                                if (!dimObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = dimObject.BI4Name;
                                dimObject.Translations.TryGetValue(code, out languageCaption);
                                translations.AddTranslation(cubeObject.BI4Name, _cubeDimFromOtherColumnTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{dimObject.BI4Name}]", baseCaption, code, languageCaption);

                            }
                        }

                        if (measureGroup.DimensionActionItemsFromOptionField != null)
                        {
                            foreach (CubeDimensionObjectBase dimObject in measureGroup.DimensionActionItemsFromOptionField)
                            {
                                if (!dimObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = dimObject.BI4Name;
                                dimObject.Translations.TryGetValue(code, out languageCaption);
                                translations.AddTranslation(cubeObject.BI4Name, _cubeDimFromOptionFieldTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{dimObject.BI4Name}]", baseCaption, code, languageCaption);

                            }
                        }
                        if (measureGroup.DimensionActionItemsFromTablesUnion != null)
                        {
                            foreach (CubeDimensionObjectBase dimObject in measureGroup.DimensionActionItemsFromTablesUnion)
                            {
                                if (!dimObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = dimObject.BI4Name;
                                dimObject.Translations.TryGetValue(code, out languageCaption);
                                translations.AddTranslation(cubeObject.BI4Name, _cubeDimFromTablesUnionTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{dimObject.BI4Name}]", baseCaption, code, languageCaption);

                            }
                        }
                        if (measureGroup.DimensionActionItemsFromRelation != null)
                        {
                            foreach (CubeDimensionObjectBase dimObject in measureGroup.DimensionActionItemsFromRelation)
                            {
                                if (!dimObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = dimObject.BI4Name;
                                dimObject.Translations.TryGetValue(code, out languageCaption);
                                translations.AddTranslation(cubeObject.BI4Name, _cubeDimFromTableTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{dimObject.BI4Name}]", baseCaption, code, languageCaption);

                            }
                        }
                        if (measureGroup.DimensionActionItemsManyToMany != null)
                        {
                            foreach (CubeDimensionObjectBase dimObject in measureGroup.DimensionActionItemsManyToMany)
                            {
                                if (!dimObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = dimObject.BI4Name;
                                dimObject.Translations.TryGetValue(code, out languageCaption);
                                translations.AddTranslation(cubeObject.BI4Name, _cubeDimManyToManyTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{dimObject.BI4Name}]", baseCaption, code, languageCaption);

                            }
                        }

                        if (measureGroup.DimensionActionItemsCustom != null)
                        {
                            foreach (CubeDimensionObjectBase dimObject in measureGroup.DimensionActionItemsCustom)
                            {
                                if (!dimObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = dimObject.BI4Name;
                                dimObject.Translations.TryGetValue(code, out languageCaption);
                                translations.AddTranslation(cubeObject.BI4Name, _cubeDimCustomTransPath, $"[{cubeObject.BI4Name}].[{measureGroup.BI4Name}].[{dimObject.BI4Name}]", baseCaption, code, languageCaption);

                            }
                        }

                    }
                }
                // MDX items are not filtered by customization type, so every calculated measure,
                // named set and script command on the cube is exported. Their keys have two
                // segments, for example "[Sales].[Margin]".
                if (cubeObject.MdxCalculatedMeasures != null)
                {
                    foreach (MdxCalculatedMeasureObject calcMeasure in cubeObject.MdxCalculatedMeasures)
                    {
                        if (!calcMeasure.Translations.TryGetValue(1033, out baseCaption)) baseCaption = calcMeasure.CalculatedMemberObjectName;
                        calcMeasure.Translations.TryGetValue(code, out languageCaption);
                        if (calcMeasure.DisplayFolderObject != null && calcMeasure.DisplayFolderObject.Translations.TryGetValue(code, out string calcMeasureDisplayFolder))
                            translations.AddTranslation(cubeObject.BI4Name, _cubeMdxCalcMeasureTransPath, $"[{cubeObject.BI4Name}].[{calcMeasure.CalculatedMemberObjectName}]", baseCaption, code, languageCaption, calcMeasure.DisplayFolderObject.DisplayFolderName, calcMeasureDisplayFolder);
                        else translations.AddTranslation(cubeObject.BI4Name, _cubeMdxCalcMeasureTransPath, $"[{cubeObject.BI4Name}].[{calcMeasure.CalculatedMemberObjectName}]", baseCaption, code, languageCaption, string.Empty, string.Empty);

                    }
                }
                if (cubeObject.MdxNamedSets != null)
                {
                    foreach (MdxNamedSetObject namedSet in cubeObject.MdxNamedSets)
                    {
                        if (!namedSet.Translations.TryGetValue(1033, out baseCaption)) baseCaption = namedSet.CalculatedMemberObjectName;
                        namedSet.Translations.TryGetValue(code, out languageCaption);
                        translations.AddTranslation(cubeObject.BI4Name, _cubeMdxNamedSetTransPath, $"[{cubeObject.BI4Name}].[{namedSet.CalculatedMemberObjectName}]", baseCaption, code, languageCaption);

                    }
                }
                if (cubeObject.CustomMdxScriptCommands != null)
                {
                    foreach (MdxScriptCommandObject cmd in cubeObject.CustomMdxScriptCommands)
                    {
                        if (!cmd.Translations.TryGetValue(1033, out baseCaption)) baseCaption = cmd.CalculatedMemberObjectName;
                        cmd.Translations.TryGetValue(code, out languageCaption);
                        translations.AddTranslation(cubeObject.BI4Name, _cubeMdxCustomScriptCommandTransPath, $"[{cubeObject.BI4Name}].[{cmd.CalculatedMemberObjectName}]", baseCaption, code, languageCaption);

                    }
                }

            }
        }

        /// <summary>
        /// Per language code, emits rows for the dimension, its standard and custom attributes,
        /// each hierarchy and each level of that hierarchy. Keys grow from [dim] to
        /// [dim].[hierarchy].[level].
        /// </summary>
        private void PrepareDimensionTranslationsToExport(DimensionObject dimObject, List<int> languageCodes, WizardTranslations translations)
        {
            foreach (int code in languageCodes)
            {
                if (!dimObject.Translations.TryGetValue(1033, out string baseCaption)) baseCaption = dimObject.BI4Name;
                dimObject.Translations.TryGetValue(code, out string languageCaption);
                translations.AddTranslation(dimObject.BI4Name, _dimTransPath, $"[{dimObject.BI4Name}]", baseCaption, code, languageCaption);

                if (dimObject.DimensionAttributes != null)
                {
                    foreach (DimensionAttributeObject attObject in dimObject.DimensionAttributes)
                    {
                        if (!attObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = attObject.BI4Name;
                        attObject.Translations.TryGetValue(code, out languageCaption);
                        translations.AddTranslation(dimObject.BI4Name, _dimAttTransPath, $"[{dimObject.BI4Name}].[{attObject.BI4Name}]", baseCaption, code, languageCaption);
                    }
                }
                if (dimObject.CustomDimensionAttributes != null)
                {
                    foreach (DimensionAttributeObject attObject in dimObject.CustomDimensionAttributes)
                    {
                        if (!attObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = attObject.BI4Name;
                        attObject.Translations.TryGetValue(code, out languageCaption);
                        translations.AddTranslation(dimObject.BI4Name, _dimCustomAttTransPath, $"[{dimObject.BI4Name}].[{attObject.BI4Name}]", baseCaption, code, languageCaption);

                    }
                }

                if (dimObject.DimensionHierarchies != null)
                {
                    foreach (DimensionHierarchyObject hierarchyObject in dimObject.DimensionHierarchies)
                    {
                        if (!hierarchyObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = hierarchyObject.BI4Name;
                        hierarchyObject.Translations.TryGetValue(code, out languageCaption);
                        translations.AddTranslation(dimObject.BI4Name, _dimHierarchyTransPath, $"[{dimObject.BI4Name}].[{hierarchyObject.BI4Name}]", baseCaption, code, languageCaption);

                        if (hierarchyObject.HierarchyLevels != null)
                        {
                            foreach (DimensionHierarchyLevelObject levelObject in hierarchyObject.HierarchyLevels)
                            {
                                if (!levelObject.Translations.TryGetValue(1033, out baseCaption)) baseCaption = levelObject.BI4Name;
                                levelObject.Translations.TryGetValue(code, out languageCaption);
                                translations.AddTranslation(dimObject.BI4Name, _dimLevelTransPath, $"[{dimObject.BI4Name}].[{hierarchyObject.BI4Name}].[{levelObject.BI4Name}]", baseCaption, code, languageCaption);

                            }
                        }
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Remove custom components from the loaded analysis database
        /// </summary>
        private void RemoveCustomAnalyticalObjects()
        {
            // The Description text of each AMO object acts as the custom marker. Each comparison
            // is against the GetEnumDescription() value of the matching CustomizationType. All
            // loops here run backwards because they RemoveAt by index while iterating. Going from
            // the end keeps the indices still to be visited valid.
            if (AnalysisDatabase == null)
                return;

            //dimension custom components
            for (int i = AnalysisDatabase.Dimensions.Count - 1; i >= 0; i--)
            {
                // Dimensions without a Description are treated as standard and left alone.
                Microsoft.AnalysisServices.Dimension dim = AnalysisDatabase.Dimensions[i];
                if (dim.Description != null)
                {
                    // Wizard-built dimensions are removed entirely.
                    if (dim.Description == CustomizationType.CustomDimFromTable.GetEnumDescription()
                        || dim.Description == CustomizationType.CustomDimFromField.GetEnumDescription()
                        || dim.Description == CustomizationType.CustomDimFromTablesUnion.GetEnumDescription()
                        || dim.Description == CustomizationType.CustomDimFromOtherColumn.GetEnumDescription() ||
                        dim.Description == CustomizationType.CustomDimFromOptionField.GetEnumDescription())
                    {
                        AnalysisDatabase.Dimensions.RemoveAt(i);
                    }
                    else if (dim.Description == CustomizationType.CustomOverridenDimFromTable.GetEnumDescription())
                    {
                        // An overridden standard dimension stays, but its custom hierarchies go.
                        // Combined hierarchies stay, with only their custom levels removed.
                        for (int j = dim.Hierarchies.Count - 1; j >= 0; j--)
                        {
                            Hierarchy hierarchy = dim.Hierarchies[j];
                            if (hierarchy.Description != null)
                            {
                                if (hierarchy.Description == CustomizationType.CustomDimHierarchy.GetEnumDescription()) dim.Hierarchies.RemoveAt(j);
                                else if (hierarchy.Description == CustomizationType.CombinedDimHierarchy.GetEnumDescription())
                                {
                                    for (int k = hierarchy.Levels.Count - 1; k >= 0; k--)
                                    {
                                        Microsoft.AnalysisServices.Level level = hierarchy.Levels[k];
                                        if (level.Description != null)
                                        {
                                            if (level.Description == CustomizationType.CustomDimHierarchyLevel.GetEnumDescription()) hierarchy.Levels.RemoveAt(k);
                                        }
                                    }
                                }
                            }

                        }

                        // Custom attributes of both marker kinds are removed from the overridden
                        // dimension.
                        for (int j = dim.Attributes.Count - 1; j >= 0; j--)
                        {
                            DimensionAttribute dimAtt = dim.Attributes[j];
                            if (dim.Description != null)
                            {
                                if (dimAtt.Description == CustomizationType.CustomDimAttribute.GetEnumDescription() || dimAtt.Description == CustomizationType.CustomDimAttributeCustom.GetEnumDescription()) dim.Attributes.RemoveAt(j);
                            }

                        }

                    }
                }
            }

            //cube custom components
            for (int i = AnalysisDatabase.Cubes.Count - 1; i >= 0; i--)
            {
                // Custom and virtual cubes are dropped whole. A combined cube is cut back to its
                // standard content.
                Cube cube = AnalysisDatabase.Cubes[i];
                if (cube.Description != null)
                {
                    if (cube.Description == CustomizationType.CustomCube.GetEnumDescription())
                    {
                        AnalysisDatabase.Cubes.RemoveAt(i);
                    }
                    else if (cube.Description == CustomizationType.VirtualCube.GetEnumDescription())
                    {
                        AnalysisDatabase.Cubes.RemoveAt(i);
                    }
                    else if (cube.Description == CustomizationType.CombinedCube.GetEnumDescription())
                    {
                        // Collects the dimensions of every measure group that survives. This tells
                        // the final loop which cube dimensions are still in use.
                        List<MeasureGroupDimension> measureGroupDimensions = new List<MeasureGroupDimension>();
                        MdxScript mdx;
                        for (int j = cube.MeasureGroups.Count - 1; j >= 0; j--)
                        {
                            MeasureGroup measureGroup = cube.MeasureGroups[j];
                            // Both custom fact and custom distinct-count measure groups are
                            // removed. Their dimensions are not collected.
                            if (measureGroup.Description != null && (measureGroup.Description == CustomizationType.CustomFact.GetEnumDescription() || //treat custom measure group
                                measureGroup.Description == CustomizationType.CustomDistinctCountMeasureGroup.GetEnumDescription())) //treat custom distinct count measure group
                            {
                                cube.MeasureGroups.RemoveAt(j);
                                continue;
                            }
                            else measureGroupDimensions.AddRange(measureGroup.Dimensions.Cast<MeasureGroupDimension>().ToList());

                        }
                        // Only the script with ID "MdxScript" is cleaned. A cube without it keeps
                        // its calculations.
                        mdx = cube.MdxScripts.Find("MdxScript");
                        if (mdx != null)
                        {

                            for (int j = mdx.CalculationProperties.Count - 1; j >= 0; j--)
                            {
                                var calcProp = mdx.CalculationProperties[j];
                                if (calcProp.Description != null
                                    && (calcProp.Description == CustomizationType.CustomMdxCalculatedMeasure.GetEnumDescription()
                                    || calcProp.Description == CustomizationType.CustomMeasureExtended.GetEnumDescription()))
                                {
                                    // Each custom calculation property is removed together with
                                    // the first command whose text contains "CREATE MEMBER
                                    // CURRENTCUBE." followed by its CalculationReference. For a
                                    // reference of [Measures].[Margin], that is the text "CREATE
                                    // MEMBER CURRENTCUBE.[Measures].[Margin]".
                                    Command command = mdx.Commands.Cast<Command>()
                                                          .FirstOrDefault(c => c.Text.Contains("CREATE MEMBER CURRENTCUBE." + calcProp.CalculationReference));
                                    if (command != null) mdx.Commands.Remove(command);
                                    mdx.CalculationProperties.RemoveAt(j);

                                }
                            }
                        }

                        // Cube dimensions no longer used by any remaining measure group are
                        // removed, matched on CubeDimensionID.
                        for (int j = cube.Dimensions.Count - 1; j >= 0; j--)
                        {
                            CubeDimension cubeDim = cube.Dimensions[j];
                            // The cube dimension with ID "DateTool" is always kept, even when no
                            // measure group uses it.
                            if (cubeDim.ID == "DateTool") continue;
                            if (!measureGroupDimensions.Select(x => x.CubeDimensionID).Contains(cubeDim.ID))
                                cube.Dimensions.RemoveAt(j);
                        }
                        // Clearing the marker leaves the cube looking standard. A later pass will
                        // not treat it as combined again, and ReloadCubesFromAnalysisDatabase
                        // keeps it.
                        cube.Description = null;
                    }
                }
            }
        }

        /// <summary>
        /// Remove non key attributes from measure group dimensions
        /// </summary>
        private void RemoveNonKeyMeasureGroupDimensionAttributes()
        {
            // For each measure group dimension that is exactly RegularMeasureGroupDimension, keeps
            // only the granularity attributes whose dimension attribute has Usage Key. The list is
            // walked backwards because entries are removed by index.
            if (AnalysisDatabase == null)
                return;

            foreach (Cube cube in AnalysisDatabase.Cubes)
            {
                if (cube.MeasureGroups == null || cube.MeasureGroups.Count == 0) continue;
                foreach (MeasureGroup measGroup in cube.MeasureGroups)
                {
                    if (measGroup.Dimensions == null || measGroup.Dimensions.Count == 0) continue;
                    foreach (MeasureGroupDimension mgDim in measGroup.Dimensions)
                    {
                        // An exact type comparison, so subclasses of RegularMeasureGroupDimension
                        // and all other measure group dimension kinds are left untouched.
                        Type t = mgDim.GetType();
                        if (t == typeof(RegularMeasureGroupDimension))
                        {
                            RegularMeasureGroupDimension regularDim = mgDim as RegularMeasureGroupDimension;
                            if (regularDim.Attributes == null || regularDim.Attributes.Count == 0) continue;
                            for (int i = regularDim.Attributes.Count - 1; i >= 0; i--)
                            {
                                MeasureGroupAttribute mgAtt = regularDim.Attributes[i];
                                if (mgAtt.Attribute.Usage != AttributeUsage.Key)
                                    regularDim.Attributes.RemoveAt(i);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Rebuilds the dimension wrappers from the AMO database, one StdDimensionObject per
        /// dimension. Wizard-built dimensions are skipped. Overridden dimensions are wrapped like
        /// standard ones, which lets JSON overrides merge into them later. The list is cleared even
        /// when no database is set.
        /// </summary>
        public void ReloadDimensionsFromAnalysisDatabase()
        {
            DimensionObjects.Clear();
            if (AnalysisDatabase != null)
            {
                foreach (Microsoft.AnalysisServices.Dimension dim in AnalysisDatabase.Dimensions)
                {
                    if (dim.Description == CustomizationType.CustomDimFromTable.GetEnumDescription() ||
                        dim.Description == CustomizationType.CustomDimFromField.GetEnumDescription() ||
                        dim.Description == CustomizationType.CustomDimFromOtherColumn.GetEnumDescription() ||
                        dim.Description == CustomizationType.CustomDimFromTablesUnion.GetEnumDescription() ||
                        dim.Description == CustomizationType.CustomDimFromOptionField.GetEnumDescription()) continue;
                    // Deduplicated by ID.
                    if (!DimensionObjects.Any(d => d.AnalyticalObjectId == dim.ID))
                    {

                        StdDimensionObject stdDim = new StdDimensionObject(dim, this);
                        DimensionObjects.Add(stdDim);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the wrappers and rebuilds them from the given objects, skipping any that are not
        /// AMO Dimensions. Unlike the reload above, no custom-marker filter applies.
        /// </summary>
        public void ReloadDimensionsFromList(List<object> dims)
        {
            DimensionObjects.Clear();
            if (AnalysisDatabase != null && dims != null)
            {
                foreach (object d in dims)
                {
                    Microsoft.AnalysisServices.Dimension analyticalDim = d as Microsoft.AnalysisServices.Dimension;
                    if (analyticalDim != null)
                    {
                        if (!DimensionObjects.Any(dim => dim.AnalyticalObjectId == analyticalDim.ID))
                        {
                            StdDimensionObject stdDim = new StdDimensionObject(analyticalDim, this);
                            // This goes through AddDimensionObject, so a dimension whose ID is not
                            // yet in the database is also added to the AMO Dimensions collection.
                            // It can throw ArgumentException if that add fails.
                            AddDimensionObject(stdDim);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the cube wrappers from the AMO database. Custom and virtual cubes are skipped;
        /// combined cubes and standard cubes are wrapped. The list is cleared even when no database
        /// is set.
        /// </summary>
        public void ReloadCubesFromAnalysisDatabase()
        {
            CubeObjects.Clear();
            if (AnalysisDatabase != null)
            {
                foreach (Cube cube in AnalysisDatabase.Cubes)
                {
                    // Cubes are matched by Description marker, so a combined cube whose marker was
                    // cleared by RemoveCustomAnalyticalObjects is wrapped here as a regular cube.
                    if (cube.Description == CustomizationType.CustomCube.GetEnumDescription() ||
                        cube.Description == CustomizationType.VirtualCube.GetEnumDescription()) continue;
                    if (!CubeObjects.Any(c => c.AnalyticalObjectId == cube.ID))
                    {

                        CubeObject stdCube = new CubeObject(cube, this);
                        CubeObjects.Add(stdCube);
                    }
                }
            }
        }
    }
}
