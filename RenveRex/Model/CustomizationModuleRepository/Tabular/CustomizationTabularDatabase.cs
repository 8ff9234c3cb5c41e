/*
 * Holds the customization objects (cubes, dimensions and calculation groups) of a tabular Analysis
 * Services database and keeps them in step with the tabular Model. SetTabularAnalysisDatabase
 * attaches a Database, builds a fresh ModelObject and hangs its Model on that database before
 * adding annotations and data source settings. Objects arrive mainly from JSON deserialization
 * through type-filtered Add methods. Removal methods detach objects from the lists and from the
 * Model and notify each object. Wizard translations are exported as rows keyed by dotted paths and
 * bracketed names, and imported by parsing the same shape back. Dispose empties the three lists
 * before the base class disposes.
 */
using System;
using System.Collections.Generic;

using Microsoft.AnalysisServices.Tabular;

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Model.General.Instance;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    /// <summary>
    /// Keeps three in-memory lists plus a ModelObject that owns the tabular Model. The lists drive
    /// validation, removal, usage queries and translation export, so any object not in a list is
    /// invisible to those operations even if its table exists in the Model.
    /// </summary>
    public class CustomizationTabularDatabase : CustomizationDatabaseCore, IDatabaseObject
    {
        #region Local Variables
        /// <summary>
        /// Backing field for ModelObject. It is replaced both in the constructor and in
        /// SetTabularAnalysisDatabase, so a reference captured elsewhere before attachment points
        /// at a ModelObject whose Model is not the one assigned to the database.
        /// </summary>
        private ModelObject _modelObject;

        /// <summary>
        /// Serves as the TransPath written on export for DAX measures and as the value an imported
        /// TransPath must equal, with an exact case-sensitive comparison, before a DAX measure
        /// translation is applied. Its first two segments also have to read "cube" and
        /// "measuregroup" for the import branch to reach it.
        /// </summary>
        private readonly string _daxMeasureTransPath = "Cube.MeasureGroup.DaxMeasure";

        #endregion

        #region Properties

        public ModelObject ModelObject 
        { 
            get => _modelObject;
            set => _modelObject = value;
        }

        /// <summary>
        /// Uses an as-cast of the base Database, so it yields null when the base holds nothing or
        /// holds an object that is not a tabular Database.
        /// </summary>
        public Database TabularDatabase => Database as Database;
        /// <summary>
        /// The lists start empty rather than null so the Add methods can append without checks. The
        /// setters are public, and ClearCubesAndDimension tolerates a list set to null through its
        /// null-conditional calls.
        /// </summary>
        public List<TabularCubeObject> CubeObjects { get; set; } = new List<TabularCubeObject>();
        public List<TabularDimensionObject> DimensionObjects { get; set; } = new List<TabularDimensionObject>();
        public List<TabularDimCalcGroupObject> DimCalcGroups { get; set; } = new List<TabularDimCalcGroupObject>();
        #endregion

        /// <summary>
        /// Creates a ModelObject bound to this instance before any tabular Database is attached.
        /// SetTabularAnalysisDatabase later discards it and builds another.
        /// </summary>
        public CustomizationTabularDatabase(DataSource4Customization datasource) : base(datasource)
        {
            this.ModelObject = new ModelObject(this);
        }

        /// <summary>
        /// The order matters. The base database is set first, then a new ModelObject is built, and
        /// its Model becomes database.Model. Only after that are annotations added, so they land on
        /// the Model the database actually carries. Both annotation names are the description
        /// strings of BI4AnnotationType members.
        /// </summary>
        internal void SetTabularAnalysisDatabase(Database database, string dwhServerName, string dwhDatabaseName, InstanceTargetMode targetMode)
        {
            this.SetAnalysisDatabase(database);
            // A new ModelObject is created on every attach, so calling this a second time replaces
            // the Model on the database instead of reusing the earlier one.
            this.ModelObject = new ModelObject(this);
            database.Model = ModelObject.Model;

            //ATENÇÃO!! Propriedades Extended tem de ser findas depois de setar o Model!

            //dwh server name
            ModelObject.Model.Annotations.Add(new Annotation() { Name = EnumHelper.GetEnumDescription(BI4AnnotationType.DwhServerName), Value = dwhServerName });

            //dwh database name
            ModelObject.Model.Annotations.Add(new Annotation() { Name = EnumHelper.GetEnumDescription(BI4AnnotationType.DwhDbName), Value = dwhDatabaseName });

            // For the Power BI XMLA endpoint target, only the default Power BI data source version
            // is set, to V3. Every other target mode rebuilds the Model's data sources from the
            // instance held by CustomizationDataSource, so that rebuild never happens for the XMLA
            // endpoint.
            if (targetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                ModelObject.Model.DefaultPowerBIDataSourceVersion = PowerBIDataSourceVersion.PowerBI_V3;
            else
                TabularUtils.RebuildDataSources(ModelObject.Model, CustomizationDataSource.Instance);
        }

        /// <summary>
        /// Accepts only the four wizard dimension types listed. Any other type, including
        /// BI4DimFromOtherColumn, is silently ignored without an exception, so a caller cannot tell
        /// a skipped object from an added one.
        /// </summary>
        internal void AddJsonDeserializedDimensionObject(TabularDimensionObject jsonTabularDim)
        {
            if (jsonTabularDim.CustomizationType == CustObjType.BI4DimFromField
                || jsonTabularDim.CustomizationType == CustObjType.BI4DimFromOptionField
                || jsonTabularDim.CustomizationType == CustObjType.BI4DimFromMultipleTables
                || jsonTabularDim.CustomizationType == CustObjType.BI4DimFromTable)
            {
                // AddDimensionObject skips any object whose BI4Name already exists, so a second
                // JSON dimension with the same name is dropped too.
                AddDimensionObject(jsonTabularDim);
            }
        }

        /// <summary>
        /// Looks for an existing dimension by its Table.Name rather than by BI4Name. A match is
        /// overridden in place from the given table. With no match, a new object is built with the
        /// given global name and passed to AddDimensionObject, which still drops it if another
        /// dimension already uses the same BI4Name.
        /// </summary>
        internal void AddGlobalDimension(Table dimTable, string globalDimName)
        {
            TabularDimensionObject dimObj = DimensionObjects.FirstOrDefault(x => x.Table.Name == dimTable.Name);
            if (dimObj != null)
                dimObj.OverrideDimensionObject(dimTable);
            else
            {
                dimObj = new TabularDimensionObject(this, dimTable, globalDimName);
                AddDimensionObject(dimObj);
            }
        }

        internal void AddOrReplaceManualFrameworkDimensionObject(Table dimTable)
        {
            // Maps the table's Description back to a CustObjType by comparing it with every enum
            // member's description string. When nothing matches, FirstOrDefault returns
            // default(CustObjType), the member with underlying value zero, and the switch acts on
            // that value.
            CustObjType objType = Enum.GetValues(typeof(CustObjType)).Cast<CustObjType>().FirstOrDefault(e => EnumHelper.GetEnumDescription(e) == dimTable.Description);

            // Only the five listed types are added or overridden. Every other resolved type falls
            // through to default and leaves the lists unchanged.
            switch (objType)
            {
                case CustObjType.ManualDimension:
                case CustObjType.FrameworkDimDate:
                case CustObjType.FrameworkDimCompany:
                case CustObjType.GlobalDimension:
                case CustObjType.FrameworkDimInstance:
                    // Matching is by table name, as in AddGlobalDimension. An existing object
                    // keeps its identity and only takes its definition from the new table.
                    TabularDimensionObject dimObj = DimensionObjects.FirstOrDefault(x => x.Table.Name == dimTable.Name);
                    if (dimObj != null)
                        dimObj.OverrideDimensionObject(dimTable);
                    else
                    {
                        // Non-global dimensions are created with an empty global dimension name.
                        dimObj = new TabularDimensionObject(this, dimTable, "");
                        AddDimensionObject(dimObj);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Only BI4Cube objects are accepted. AddCubeObject throws when the validator rejects the
        /// cube, and that exception reaches the caller of this import.
        /// </summary>
        internal void AddJsonDeserializedCubeObject(TabularCubeObject jsonTabularCube)
        {
            if (jsonTabularCube.CustomizationType == CustObjType.BI4Cube)
                AddCubeObject(jsonTabularCube);
        }

        /// <summary>
        /// Only BI4DimFromCalculationGroup objects go through. AddDimensionCalcGroupObject also
        /// puts the group's table into the Model and throws on a rejected group.
        /// </summary>
        internal void AddJsonDeserializedDimensionCalularedGroups(TabularDimCalcGroupObject jsonTabularDimCalcGroup)
        {
            if (jsonTabularDimCalcGroup.CustomizationType == CustObjType.BI4DimFromCalculationGroup)
                AddDimensionCalcGroupObject(jsonTabularDimCalcGroup);
        }

        /// <summary>
        /// Empties the lists only. The contained objects are not disposed and get no removal
        /// notifications, unlike the Remove methods. The null-conditional calls let this run when a
        /// setter has left a list null.
        /// </summary>
        private void ClearCubesAndDimension()
        {
            DimensionObjects?.Clear();
            CubeObjects?.Clear();
            DimCalcGroups?.Clear();
        }

        #region ICubeDatabase
        /// <summary>
        /// Returns true only when the cube has a non-blank BI4Name that no listed cube already
        /// uses. The comparison is ordinal and case-sensitive, so "Sales" and "sales" can both be
        /// accepted. AddCubeObject does not call this method; it relies on TabularValidators.CanAdd
        /// instead.
        /// </summary>
        public bool CanAddCubeObject(ICubeObject cubeObj)
        {
            TabularCubeObject cubeObject = (cubeObj as TabularCubeObject);

            return !string.IsNullOrWhiteSpace(cubeObject.BI4Name) && !CubeObjects.Any(x => x.BI4Name == cubeObject.BI4Name);
        }

        /// <summary>
        /// Delegates the accept decision to TabularValidators.CanAdd. On rejection it throws a
        /// plain Exception whose message is the validator's error text, so the cube is either added
        /// or the call fails.
        /// </summary>
        public void AddCubeObject(ICubeObject cubeObj)
        {
            TabularCubeObject cubeObject = (cubeObj as TabularCubeObject);
            if(TabularValidators.CanAdd(this, cubeObject, out string error))
            {
                CubeObjects.Add(cubeObject);
            }
            else
                throw new Exception(error);
        }

        /// <summary>
        /// Removes every measure group of the cube first, then the cube itself, and returns all
        /// notification texts gathered from the measure group removals. An empty list means nothing
        /// was reported.
        /// </summary>
        public List<string> RemoveCubeObject(TabularCubeObject cubeObj)
        {
            List<string> uiErrorNotifications = new List<string>();
            
            // code beleow is to remove as required measuregroups and related measures if any
            for (int i = cubeObj.MeasureGroupObjects.Count - 1; i >= 0; i--)
            {
                TabularMeasureGroupObject measureGroup = cubeObj.MeasureGroupObjects[i];
                uiErrorNotifications.AddRange(cubeObj.RemoveMeasureGroupObject(measureGroup));
            }

            // The measure groups are cleared even when the cube is not in CubeObjects. Only the
            // list removal depends on membership.
            if (CubeObjects.Contains(cubeObj))
                CubeObjects.Remove(cubeObj);
            
            return uiErrorNotifications;
        }
        /// <summary>
        /// Returns the live CubeObjects list, not a copy, so the caller sees later additions and
        /// removals.
        /// </summary>
        public IEnumerable<ICubeObject> GetAllCubesUsed()
        {
            return CubeObjects ?? null;
        }

        #endregion

        #region IDimensionDatabase

        /// <summary>
        /// Adds only when no listed dimension has the same BI4Name, which is an ordinal,
        /// case-sensitive match. A duplicate is dropped without an exception. The object is
        /// notified only after it is in the list, so the notification handler can already find it
        /// in its parent collection.
        /// </summary>
        public void AddDimensionObject(IDimensionObject dimObj)
        {
            
            TabularDimensionObject dimObject = (dimObj as TabularDimensionObject);
            if (!DimensionObjects.Any(x=>x.BI4Name==dimObject.BI4Name))
            {
                DimensionObjects.Add(dimObject);
                dimObject.OnAnalyticalComponentAddedInParentCollection(); //used for dimdate compatibilitylevel
            }
        }

        /// <summary>
        /// Returns false for null and for a dimension the Model still uses, leaving everything
        /// unchanged. Otherwise it returns true and fires the removal notification even when the
        /// object was not in the list.
        /// </summary>
        public bool RemoveDimensionObject(TabularDimensionObject dimObj)
        {
            if (dimObj != null)
            {
                if (!ModelObject.IsDimensionUsedOnModel(dimObj))
                {
                    if (DimensionObjects.Contains(dimObj))
                        DimensionObjects.Remove(dimObj);
                    dimObj.OnAnalyticalComponentRemovedFromParentCollection(); //used for dimdate compatibilitylevel
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes unconditionally, even if the Model still uses the dimension. It first detaches
        /// every deployed cube dimension, in all measure groups of all cubes, that points at a
        /// dimension with the same BI4Name.
        /// </summary>
        public void RemoveDimensionObjectAndRelatedSelectedCubeDimensions(TabularDimensionObject dimObj)
        {
            //clear related selected cube dimension if any
            foreach (TabularCubeObject cubeObj in CubeObjects)
            {
                foreach (TabularMeasureGroupObject measureObj in cubeObj.MeasureGroupObjects)
                {
                    // Only option-field and from-table dimensions have cube dimensions cleared.
                    // For any other type the loops do nothing and the dimension is still removed
                    // below.
                    switch (dimObj.CustomizationType)
                    {
                        case CustObjType.BI4DimFromOptionField:
                            // Option-field dimensions are looked up only in
                            // CubeDimensionsFromOptionField. Cube dimensions with Deploy false
                            // keep their DimensionObject reference.
                            IEnumerable<CubeDimensionFromOptionField> optionCubeDimFromOption = measureObj.CubeDimensionsFromOptionField.Where(x => x.DimensionObject != null && x.DimensionObject.BI4Name == dimObj.BI4Name && x.Deploy);
                            foreach (CubeDimensionBase cubeDimBase in optionCubeDimFromOption)
                            {
                                // Deselect runs while DimensionObject is still set, and the
                                // reference is cleared afterwards, so the deselect logic can still
                                // see the dimension being removed.
                                cubeDimBase.Deselect();
                                cubeDimBase.DimensionObject = null;
                            }
                            break;
                        // From-table dimensions can be referenced from two collections,
                        // CubeDimensionsFromTable and CubeDimensionsCustom, so both are scanned
                        // with the same filter.
                        case CustObjType.BI4DimFromTable:
                            IEnumerable<CubeDimensionFromTable> cubeDimFromTale = measureObj.CubeDimensionsFromTable.Where(x => x.DimensionObject != null && x.DimensionObject.BI4Name == dimObj.BI4Name && x.Deploy);
                            foreach (CubeDimensionBase cubeDimBase in cubeDimFromTale)
                            {
                                cubeDimBase.Deselect();
                                cubeDimBase.DimensionObject = null;
                            }
                            IEnumerable<CubeDimensionCustom> cubeDimFromCustom = measureObj.CubeDimensionsCustom.Where(x => x.DimensionObject != null && x.DimensionObject.BI4Name == dimObj.BI4Name && x.Deploy);
                            foreach (CubeDimensionBase cubeDimBase in cubeDimFromCustom)
                            {
                                cubeDimBase.Deselect();
                                cubeDimBase.DimensionObject = null;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            if (DimensionObjects.Contains(dimObj))
                DimensionObjects.Remove(dimObj);
            // The removal notification fires whether or not the dimension was found in the list.
            dimObj.OnAnalyticalComponentRemovedFromParentCollection(); //used for dimdate compatibilitylevel
        }

        /// <summary>
        /// Covers seven types: the five BI4 wizard kinds plus FrameworkDimCompany and
        /// FrameworkDimInstance. FrameworkDimDate, ManualDimension and GlobalDimension are
        /// excluded. A dimension is kept only when ModelObject reports it as used on the Model.
        /// Each call builds a new list.
        /// </summary>
        public List<IDimensionObject> GetAllWizardDimensionObjectsUsedOnModel()
        {
            List<IDimensionObject> dimsOnModel = new List<IDimensionObject>();
            foreach (TabularDimensionObject dimObj in DimensionObjects.Where(x =>
                        x.CustomizationType == CustObjType.BI4DimFromField
                        || x.CustomizationType == CustObjType.BI4DimFromOptionField
                        || x.CustomizationType == CustObjType.BI4DimFromMultipleTables
                        || x.CustomizationType == CustObjType.BI4DimFromOtherColumn
                        || x.CustomizationType == CustObjType.BI4DimFromTable
                        || x.CustomizationType == CustObjType.FrameworkDimCompany
                        || x.CustomizationType == CustObjType.FrameworkDimInstance
                        ))
            {
                if (ModelObject.IsDimensionUsedOnModel(dimObj))
                    dimsOnModel.Add(dimObj);
            }

            return dimsOnModel;
        }

        /// <summary>
        /// Uses the same seven-type filter as GetAllWizardDimensionObjectsUsedOnModel but skips the
        /// usage check, so it returns a superset of that method's result.
        /// </summary>
        public List<IDimensionObject> GetAllWizardDimensionObjects()
        {
            List<IDimensionObject> dimsOnModel = new List<IDimensionObject>();
            foreach (TabularDimensionObject dimObj in DimensionObjects.Where(x =>
                        x.CustomizationType == CustObjType.BI4DimFromField
                        || x.CustomizationType == CustObjType.BI4DimFromOptionField
                        || x.CustomizationType == CustObjType.BI4DimFromMultipleTables
                        || x.CustomizationType == CustObjType.BI4DimFromOtherColumn
                        || x.CustomizationType == CustObjType.BI4DimFromTable
                        || x.CustomizationType == CustObjType.FrameworkDimCompany
                        || x.CustomizationType == CustObjType.FrameworkDimInstance
                ))
            {
                dimsOnModel.Add(dimObj);
            }
            return dimsOnModel;
        }

        /// <summary>
        /// Splits each fact's deployed cube dimensions that have a dimension into two lists. Item1
        /// holds the wizard-built kinds and Item2 holds date, manual and company kinds. The foreach
        /// casts each element to TabularMeasureGroupObject, so any other IMeasureGroupObject
        /// implementation throws InvalidCastException.
        /// </summary>
        public Tuple<List<ICubeDimBase>, List<ICubeDimBase>> GetCubeDimensionsUsedOnFacts(List<IMeasureGroupObject> facts)
        {
            List<ICubeDimBase> defaultCubeDims = new List<ICubeDimBase>();
            List<ICubeDimBase> dimCalendarCubeDims = new List<ICubeDimBase>();
            foreach (TabularMeasureGroupObject factObj in facts)
            {
                // Each source collection accepts its own set of dimension types, and anything else
                // is dropped. From-field and other-column sources send FrameworkDimDate to Item2.
                IEnumerable<CubeDimensionFromField> fromFields = factObj.CubeDimensionsFromField.Where(x => x.Deploy && x.DimensionObject != null);
                foreach (CubeDimensionBase cubeDim in fromFields)
                {
                    switch (cubeDim.DimensionObject.CustomizationType)
                    {
                        case CustObjType.BI4DimFromField:
                            defaultCubeDims.Add(cubeDim);
                            break;
                        case CustObjType.FrameworkDimDate:
                            dimCalendarCubeDims.Add(cubeDim);
                            break;
                        default:
                            break;
                    }
                }

                IEnumerable<CubeDimensionFromOtherColumn> fromOtherColumn = factObj.CubeDimensionsFromOtherColumn.Where(x => x.Deploy && x.DimensionObject != null);
                foreach (CubeDimensionBase cubeDim in fromOtherColumn)
                {
                    switch (cubeDim.DimensionObject.CustomizationType)
                    {
                        case CustObjType.BI4DimFromOtherColumn:
                            defaultCubeDims.Add(cubeDim);
                            break;
                        case CustObjType.FrameworkDimDate:
                            dimCalendarCubeDims.Add(cubeDim);
                            break;
                        default:
                            break;
                    }
                }

                // Option-field and tables-union sources contribute only to Item1, each for its one
                // matching wizard type.
                IEnumerable<CubeDimensionFromOptionField> fromOptionField = factObj.CubeDimensionsFromOptionField.Where(x => x.Deploy && x.DimensionObject != null);
                foreach (CubeDimensionBase cubeDim in fromOptionField)
                {
                    if (cubeDim.DimensionObject.CustomizationType == CustObjType.BI4DimFromOptionField)
                        defaultCubeDims.Add(cubeDim);
                }

                IEnumerable<CubeDimensionFromTablesUnion> fromTablesUnion = factObj.CubeDimensionsFromTablesUnion.Where(x => x.Deploy && x.DimensionObject != null);
                foreach (CubeDimensionBase cubeDim in fromTablesUnion)
                {
                    if (cubeDim.DimensionObject.CustomizationType == CustObjType.BI4DimFromMultipleTables)
                        defaultCubeDims.Add(cubeDim);
                }

                // From-table and custom sources send ManualDimension and FrameworkDimCompany to
                // Item2. A FrameworkDimDate linked here is dropped. For example, a deployed
                // from-table cube dimension whose dimension is ManualDimension lands in Item2,
                // while one linked to FrameworkDimDate appears in neither list.
                IEnumerable<CubeDimensionFromTable> fromTable = factObj.CubeDimensionsFromTable.Where(x => x.Deploy && x.DimensionObject != null);
                foreach (CubeDimensionBase cubeDim in fromTable)
                {
                    switch (cubeDim.DimensionObject.CustomizationType)
                    {
                        case CustObjType.BI4DimFromTable:
                            defaultCubeDims.Add(cubeDim);
                            break;
                        case CustObjType.ManualDimension:
                        case CustObjType.FrameworkDimCompany:
                            dimCalendarCubeDims.Add(cubeDim);
                            break;
                        default:
                            break;
                    }
                }

                IEnumerable<CubeDimensionCustom> fromCustom = factObj.CubeDimensionsCustom.Where(x => x.Deploy && x.DimensionObject != null);
                foreach (CubeDimensionBase cubeDim in fromCustom)
                {
                    switch (cubeDim.DimensionObject.CustomizationType)
                    {
                        case CustObjType.BI4DimFromTable:
                            defaultCubeDims.Add(cubeDim);
                            break;
                        case CustObjType.ManualDimension:
                        case CustObjType.FrameworkDimCompany:
                            dimCalendarCubeDims.Add(cubeDim);
                            break;
                        default:
                            break;
                    }
                }

                //Global Dimensions
                foreach (CubeDimensionBase cubeDim in factObj.GlobalCubeDimensions.GlobalCubeDimensions)
                {
                }
            }

            // Item1 is the default list and Item2 the calendar/framework list, in that fixed
            // order.
            Tuple<List<ICubeDimBase>, List<ICubeDimBase>> uiCubeDims = Tuple.Create(defaultCubeDims, dimCalendarCubeDims);
            return uiCubeDims;
        }
        
        /// <summary>
        /// Returns a lazy filter over the live list, limited to from-table and option-field
        /// dimensions. It is re-evaluated on each enumeration and yields null only when the list
        /// itself is null.
        /// </summary>
        public override IEnumerable<IDimensionObject> GetManageableDimensions()
        {
            return DimensionObjects != null ? DimensionObjects.Where(x => x.CustomizationType == CustObjType.BI4DimFromTable || x.CustomizationType == CustObjType.BI4DimFromOptionField) : null;
        }

        /// <summary>
        /// Configures database date table
        /// </summary>
        /// <param name="dateConfig"></param>
        public void ConfigDateDimension(DateConfig dateConfig)
        {
            // Only the first FrameworkDimDate dimension is configured. Without one the call does
            // nothing.
            TabularDimensionObject dimObject = DimensionObjects.FirstOrDefault(x => x.CustomizationType == CustObjType.FrameworkDimDate);
            if (dimObject != null)
            {
                //change date dimension
                TabularUtils.ConfigDateTable(dimObject.Table, dateConfig);

                //change date related dimensions
                IEnumerable<Table> dimRelatedTables = dimObject.Parent.ModelObject.GetAllRelatedModelTables(dimObject);
                if (dimRelatedTables != null)
                {
                    foreach (Table dimTable in dimRelatedTables)
                    {
                        TabularUtils.ConfigDateTable(dimTable, dateConfig);
                    }
                }
            }
        }

        #endregion

        #region Wizard translations

        /// <summary>
        /// Applies one imported translation row. TransPath and TransKey are both split on '.', and
        /// each key has its brackets stripped. For example, the key "[Sales].[Orders].[Amount]"
        /// becomes Sales, Orders and Amount, which index the cube, measure group and measure. A
        /// name that itself contains '.' splits into extra parts and shifts that indexing. Only the
        /// first two path segments are compared case-insensitively; full paths must equal the
        /// stored path strings exactly.
        /// </summary>
        protected override void ImportWizardTranslation(WizardTranslationObject wizTrans)
        {
            string[] path = wizTrans.TransPath.Split('.');
            string[] transKeys = wizTrans.TransKey.Split('.');
            //remove [ and ] do each key
            if (transKeys.Any())
            {
                for (int i = 0; i < transKeys.Length; i++)
                {
                    string ke = transKeys[i];
                    // TrimStart and TrimEnd remove every leading '[' and every trailing ']', not
                    // just one of each.
                    transKeys[i] = ke.TrimStart('[').TrimEnd(']');
                }
            }

            // Rows whose first segment is neither "cube" nor "dimension" are ignored.
            if (path[0].ToLowerInvariant() == "cube")
            {
                //find object
                TabularCubeObject cubeObj = CubeObjects.FirstOrDefault(x => x.BI4Name == transKeys[0]);
                if (cubeObj != null)
                {
                    // Only at the cube level, and at the dimension level below, is a missing
                    // language first created with AddNewLanguage. Deeper objects receive
                    // EditTranslationOnWizardImport directly.
                    if (wizTrans.TransPath == _cubeTransPath)
                    {
                        if (!cubeObj.Translations.ContainsKey(wizTrans.Code))
                            cubeObj.AddNewLanguage(wizTrans.Code);
                        cubeObj.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                    }
                    else if (path[1].ToLowerInvariant() == "measuregroup" && cubeObj.MeasureGroupObjects != null)
                    {
                        // The second key selects the measure group. Measure-level and
                        // cube-dimension paths then read the third key.
                        TabularMeasureGroupObject factObject = cubeObj.MeasureGroupObjects.FirstOrDefault(x => x.BI4Name == transKeys[1]);
                        if (factObject != null)
                        {
                            if (wizTrans.TransPath == _measureGroupTransPath)
                                factObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                            else if (wizTrans.TransPath == _baseMeasureTransPath && factObject.MeasureObjects != null)
                            {
                                BaseMeasureObject measObject = factObject.MeasureObjects.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                if (measObject != null)
                                {
                                    measObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                    // A display folder is updated only when the row carries both
                                    // the English folder name and a translated folder name. Every
                                    // folder whose DisplayFolderName equals the English name
                                    // receives the translation, not just the first.
                                    if (!string.IsNullOrEmpty(wizTrans.DisplayFolderEnglish) && !string.IsNullOrEmpty(wizTrans.DisplayFolder) && measObject.MeasureDisplayFolderObjects?.DisplayFolderObjects != null)
                                    {
                                        foreach (TabularDisplayFolderObject displayFolderObj in measObject.MeasureDisplayFolderObjects?.DisplayFolderObjects)
                                        {
                                            if (displayFolderObj.DisplayFolderName == wizTrans.DisplayFolderEnglish)
                                                displayFolderObj.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.DisplayFolder);
                                        }
                                    }
                                }
                            }
                            else if (wizTrans.TransPath == _customMeasureTransPath && factObject.CustomMeasureObjects != null)
                            {
                                // Custom measures follow the same steps as base measures,
                                // including the display-folder matching, but are looked up in
                                // CustomMeasureObjects.
                                CustomMeasureObject measObject = factObject.CustomMeasureObjects.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                if (measObject != null)
                                {
                                    measObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                    if (!string.IsNullOrEmpty(wizTrans.DisplayFolderEnglish) && !string.IsNullOrEmpty(wizTrans.DisplayFolder) && measObject.MeasureDisplayFolderObjects?.DisplayFolderObjects != null)
                                    {
                                        foreach (TabularDisplayFolderObject displayFolderObj in measObject.MeasureDisplayFolderObjects?.DisplayFolderObjects)
                                        {
                                            if (displayFolderObj.DisplayFolderName == wizTrans.DisplayFolderEnglish)
                                                displayFolderObj.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.DisplayFolder);
                                        }
                                    }
                                }
                            }
                            else if (wizTrans.TransPath == _daxMeasureTransPath && factObject.DaxMeasureObjects != null)
                            {
                                // DAX measures use the same steps against DaxMeasureObjects and
                                // are selected by the exact _daxMeasureTransPath.
                                DaxMeasureObject measObject = factObject.DaxMeasureObjects.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                if (measObject != null)
                                {
                                    measObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                                    if (!string.IsNullOrEmpty(wizTrans.DisplayFolderEnglish) && !string.IsNullOrEmpty(wizTrans.DisplayFolder) && measObject.MeasureDisplayFolderObjects?.DisplayFolderObjects != null)
                                    {
                                        foreach (TabularDisplayFolderObject displayFolderObj in measObject.MeasureDisplayFolderObjects?.DisplayFolderObjects)
                                        {
                                            if (displayFolderObj.DisplayFolderName == wizTrans.DisplayFolderEnglish)
                                                displayFolderObj.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.DisplayFolder);
                                        }
                                    }
                                }
                            }
                            else if (wizTrans.TransPath == _cubeDimFromFieldTransPath && factObject.CubeDimensionsFromField != null)
                            {
                                // A cube dimension is matched by the third key within the
                                // collection the path names. The null-conditional call skips a row
                                // whose name is not found.
                                CubeDimensionBase cubeDimObj = factObject.CubeDimensionsFromField.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                cubeDimObj?.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                            }
                            else if (wizTrans.TransPath == _cubeDimFromOtherColumnTransPath && factObject.CubeDimensionsFromOtherColumn != null)
                            {
                                CubeDimensionBase cubeDimObj = factObject.CubeDimensionsFromOtherColumn.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                cubeDimObj?.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                            }
                            else if (wizTrans.TransPath == _cubeDimFromOptionFieldTransPath && factObject.CubeDimensionsFromOptionField != null)
                            {
                                CubeDimensionBase cubeDimObj = factObject.CubeDimensionsFromOptionField.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                cubeDimObj?.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                            }
                            else if (wizTrans.TransPath == _cubeDimFromTablesUnionTransPath && factObject.CubeDimensionsFromTablesUnion != null)
                            {
                                CubeDimensionBase cubeDimObj = factObject.CubeDimensionsFromTablesUnion.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                cubeDimObj?.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                            }
                            else if (wizTrans.TransPath == _cubeDimFromTableTransPath && factObject.CubeDimensionsFromTable != null)
                            {
                                CubeDimensionBase cubeDimObj = factObject.CubeDimensionsFromTable.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                cubeDimObj?.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                            }
                            else if (wizTrans.TransPath == _cubeDimCustomTransPath && factObject.CubeDimensionsCustom != null)
                            {
                                CubeDimensionBase cubeDimObj = factObject.CubeDimensionsCustom.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                cubeDimObj?.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                            }
                        }
                    }
                }
            }
            else if (path[0].ToLowerInvariant() == "dimension")
            {
                // The first key selects the dimension by BI4Name. An unknown dimension leaves the
                // row unapplied.
                TabularDimensionObject dimObj = DimensionObjects.FirstOrDefault(x => x.BI4Name == transKeys[0]);
                if (dimObj != null)
                {
                    if (wizTrans.TransPath == _dimTransPath)
                    {
                        if (!dimObj.Translations.ContainsKey(wizTrans.Code))
                            dimObj.AddNewLanguage(wizTrans.Code);
                        dimObj.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                    }
                    else if (path[1].ToLowerInvariant() == "hierarchy" && dimObj.Hierarchies != null)
                    {
                        HierarchyObject hierObject = dimObj.Hierarchies.FirstOrDefault(x => x.BI4Name == transKeys[1]);
                        if (hierObject != null)
                        {
                            if (wizTrans.TransPath == _dimHierarchyTransPath)
                                hierObject.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                            else if (wizTrans.TransPath == _dimLevelTransPath && hierObject.HierarchyLevels != null)
                            {
                                LevelObject levelObject = hierObject.HierarchyLevels.FirstOrDefault(x => x.BI4Name == transKeys[2]);
                                levelObject?.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                            }
                        }
                    }
                    else if (wizTrans.TransPath == _dimAttTransPath && dimObj.BaseAttributes != null)
                    {
                        BaseAttributeObject attObject = dimObj.BaseAttributes.FirstOrDefault(x => x.BI4Name == transKeys[1]);
                        attObject?.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                    }
                    else if (wizTrans.TransPath == _dimCustomAttTransPath && dimObj.CustomAttributes != null)
                    {
                        CustomAttributeObject attObject = dimObj.CustomAttributes.FirstOrDefault(x => x.BI4Name == transKeys[1]);
                        attObject?.EditTranslationOnWizardImport(wizTrans.Code, wizTrans.Caption);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one row per translatable object per requested language. Cubes and dimensions of
        /// type Standard are skipped. Keys are written in the bracketed dotted form that
        /// ImportWizardTranslation parses back. For example, attribute City of dimension Customer
        /// gets the key "[Customer].[City]". With two languages, a dimension with three attributes
        /// yields eight rows: two for the dimension and six for the attributes.
        /// </summary>
        public override WizardTranslations ExportWizardTranslations(List<int> languageCodes)
        {
            WizardTranslations wizardTranslations = new WizardTranslations();
            //Dimensions
            foreach (TabularDimensionObject dimObj in DimensionObjects.Where(x=>x.CustomizationType != CustObjType.Standard))
            {
                foreach (int languageCode in languageCodes)
                {
                    // The default caption is the language 1033 entry when present, otherwise the
                    // BI4Name, so every row carries a non-empty default whenever BI4Name is set.
                    if (!dimObj.Translations.TryGetValue(1033, out string defaultTranslation))
                        defaultTranslation = dimObj.BI4Name;
                    // When the requested language has no entry, TryGetValue leaves translation
                    // null, and the row is added with a null translation instead of being skipped.
                    dimObj.Translations.TryGetValue(languageCode, out string translation);
                    // The first argument groups rows by the owning dimension's BI4Name. Nested
                    // objects below repeat that owner name.
                    wizardTranslations.AddTranslation(dimObj.BI4Name, _dimTransPath, "[" + dimObj.BI4Name + "]", defaultTranslation, languageCode, translation);

                    //Attributes
                    if (dimObj.BaseAttributes != null)
                    {
                        foreach (BaseAttributeObject attObj in dimObj.BaseAttributes)
                        {
                            if (!attObj.Translations.TryGetValue(1033, out defaultTranslation))
                                defaultTranslation = attObj.BI4Name;
                            attObj.Translations.TryGetValue(languageCode, out translation);
                            wizardTranslations.AddTranslation(dimObj.BI4Name, _dimAttTransPath, "[" + dimObj.BI4Name + "].[" + attObj.BI4Name + "]", defaultTranslation, languageCode, translation);
                        }
                    }

                    //Custom Attributes
                    if (dimObj.CustomAttributes != null)
                    {
                        foreach (CustomAttributeObject attObj in dimObj.CustomAttributes)
                        {
                            if (!attObj.Translations.TryGetValue(1033, out defaultTranslation))
                                defaultTranslation = attObj.BI4Name;
                            attObj.Translations.TryGetValue(languageCode, out translation);
                            wizardTranslations.AddTranslation(dimObj.BI4Name, _dimCustomAttTransPath, "[" + dimObj.BI4Name + "].[" + attObj.BI4Name + "]", defaultTranslation, languageCode, translation);
                        }
                    }

                    //Hierarchies
                    if (dimObj.Hierarchies != null)
                    {
                        foreach (HierarchyObject hierObj in dimObj.Hierarchies)
                        {
                            if (!hierObj.Translations.TryGetValue(1033, out defaultTranslation))
                                defaultTranslation = hierObj.BI4Name;
                            hierObj.Translations.TryGetValue(languageCode, out translation);
                            wizardTranslations.AddTranslation(dimObj.BI4Name, _dimHierarchyTransPath, "[" + dimObj.BI4Name + "].[" + hierObj.BI4Name + "]", defaultTranslation, languageCode, translation);

                            if (hierObj.HierarchyLevels != null)
                            {
                                foreach (LevelObject levelObj in hierObj.HierarchyLevels)
                                {
                                    if (!levelObj.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = levelObj.BI4Name;
                                    levelObj.Translations.TryGetValue(languageCode, out translation);
                                    wizardTranslations.AddTranslation(dimObj.BI4Name, _dimLevelTransPath, "[" + dimObj.BI4Name + "].[" + hierObj.BI4Name + "].[" + levelObj.BI4Name + "]", defaultTranslation, languageCode, translation);
                                }
                            }
                        }
                    }
                }
            }

            //Cubes
            foreach (TabularCubeObject cubeObj in CubeObjects.Where(x => x.CustomizationType != CustObjType.Standard))
            {
                foreach (int languageCode in languageCodes)
                {
                    if (!cubeObj.Translations.TryGetValue(1033, out string defaultTranslation))
                        defaultTranslation = cubeObj.BI4Name;
                    cubeObj.Translations.TryGetValue(languageCode, out string translation);
                    wizardTranslations.AddTranslation(cubeObj.BI4Name, _cubeTransPath, "[" + cubeObj.BI4Name + "]", defaultTranslation, languageCode, translation);

                    //Measure groups
                    if (cubeObj.MeasureGroupObjects != null)
                    {
                        foreach (TabularMeasureGroupObject factObj in cubeObj.MeasureGroupObjects.Where(x => x.CustomizationType == CustObjType.BI4Fact))
                        {
                            if (!factObj.Translations.TryGetValue(1033, out defaultTranslation))
                                defaultTranslation = factObj.BI4Name;
                            factObj.Translations.TryGetValue(languageCode, out translation);
                            wizardTranslations.AddTranslation(cubeObj.BI4Name, _measureGroupTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "]", defaultTranslation, languageCode, translation);

                            //Measures
                            if (factObj.MeasureObjects != null)
                            {
                                foreach (BaseMeasureObject measObj in factObj.MeasureObjects)
                                {
                                    if (!measObj.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = measObj.BI4Name;
                                    measObj.Translations.TryGetValue(languageCode, out translation);

                                    // A measure with display folders produces one row per folder,
                                    // each repeating the measure caption with the folder's name
                                    // and its translation, or an empty string when the folder
                                    // lacks that language. Without folders, one row is written
                                    // with empty folder fields. For example, a measure with two
                                    // folders and three languages yields six rows.
                                    bool hasDisplayFolders = measObj.MeasureDisplayFolderObjects != null && measObj.MeasureDisplayFolderObjects.DisplayFolderObjects != null && measObj.MeasureDisplayFolderObjects.DisplayFolderObjects.Any();
                                    if (hasDisplayFolders)
                                    {
                                        foreach (TabularDisplayFolderObject displayFolderObj in measObj.MeasureDisplayFolderObjects.DisplayFolderObjects)
                                        {
                                            if (displayFolderObj.Translations.TryGetValue(languageCode, out string displayFolderTranslation))
                                            {
                                                wizardTranslations.AddTranslation(cubeObj.BI4Name, _baseMeasureTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + measObj.BI4Name + "]", defaultTranslation, languageCode, translation, displayFolderObj.DisplayFolderName, displayFolderTranslation);
                                            }
                                            else
                                                wizardTranslations.AddTranslation(cubeObj.BI4Name, _baseMeasureTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + measObj.BI4Name + "]", defaultTranslation, languageCode, translation, displayFolderObj.DisplayFolderName, string.Empty);
                                        }
                                    }
                                    else
                                        wizardTranslations.AddTranslation(cubeObj.BI4Name, _baseMeasureTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + measObj.BI4Name + "]", defaultTranslation, languageCode, translation, string.Empty, string.Empty);
                                }
                            }
                            // Custom measures repeat the base-measure row logic under the custom
                            // measure path.
                            if (factObj.CustomMeasureObjects != null)
                            {
                                foreach (CustomMeasureObject measObj in factObj.CustomMeasureObjects)
                                {
                                    if (!measObj.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = measObj.BI4Name;
                                    measObj.Translations.TryGetValue(languageCode, out translation);

                                    bool hasDisplayFolders = measObj.MeasureDisplayFolderObjects != null && measObj.MeasureDisplayFolderObjects.DisplayFolderObjects != null && measObj.MeasureDisplayFolderObjects.DisplayFolderObjects.Any();
                                    if (hasDisplayFolders)
                                    {
                                        foreach (TabularDisplayFolderObject displayFolderObj in measObj.MeasureDisplayFolderObjects.DisplayFolderObjects)
                                        {
                                            if (displayFolderObj.Translations.TryGetValue(languageCode, out string displayFolderTranslation))
                                            {
                                                wizardTranslations.AddTranslation(cubeObj.BI4Name, _customMeasureTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + measObj.BI4Name + "]", defaultTranslation, languageCode, translation, displayFolderObj.DisplayFolderName, displayFolderTranslation);
                                            }
                                            else
                                                wizardTranslations.AddTranslation(cubeObj.BI4Name, _customMeasureTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + measObj.BI4Name + "]", defaultTranslation, languageCode, translation, displayFolderObj.DisplayFolderName, string.Empty);
                                        }
                                    }
                                    else
                                        wizardTranslations.AddTranslation(cubeObj.BI4Name, _customMeasureTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + measObj.BI4Name + "]", defaultTranslation, languageCode, translation, string.Empty, string.Empty);
                                }
                            }
                            // DAX measures repeat the same logic under the DAX measure path.
                            if (factObj.DaxMeasureObjects != null)
                            {
                                foreach (DaxMeasureObject measObj in factObj.DaxMeasureObjects)
                                {
                                    if (!measObj.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = measObj.BI4Name;
                                    measObj.Translations.TryGetValue(languageCode, out translation);

                                    bool hasDisplayFolders = measObj.MeasureDisplayFolderObjects != null && measObj.MeasureDisplayFolderObjects.DisplayFolderObjects != null && measObj.MeasureDisplayFolderObjects.DisplayFolderObjects.Any();
                                    if (hasDisplayFolders)
                                    {
                                        foreach (TabularDisplayFolderObject displayFolderObj in measObj.MeasureDisplayFolderObjects.DisplayFolderObjects)
                                        {
                                            if (displayFolderObj.Translations.TryGetValue(languageCode, out string displayFolderTranslation))
                                            {
                                                wizardTranslations.AddTranslation(cubeObj.BI4Name, _daxMeasureTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + measObj.BI4Name + "]", defaultTranslation, languageCode, translation, displayFolderObj.DisplayFolderName, displayFolderTranslation);
                                            }
                                            else
                                                wizardTranslations.AddTranslation(cubeObj.BI4Name, _daxMeasureTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + measObj.BI4Name + "]", defaultTranslation, languageCode, translation, displayFolderObj.DisplayFolderName, string.Empty);
                                        }
                                    }
                                    else
                                        wizardTranslations.AddTranslation(cubeObj.BI4Name, _daxMeasureTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + measObj.BI4Name + "]", defaultTranslation, languageCode, translation, string.Empty, string.Empty);
                                }
                            }

                            // All cube dimensions in each collection are exported regardless of
                            // their Deploy flag, unlike GetCubeDimensionsUsedOnFacts.
                            if (factObj.CubeDimensionsFromField != null)
                            {
                                foreach (CubeDimensionBase cubeDim in factObj.CubeDimensionsFromField)
                                {
                                    if (!cubeDim.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = cubeDim.BI4Name;
                                    cubeDim.Translations.TryGetValue(languageCode, out translation);
                                    wizardTranslations.AddTranslation(cubeObj.BI4Name, _cubeDimFromFieldTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + cubeDim.BI4Name + "]", defaultTranslation, languageCode, translation);
                                }
                            }
                            if (factObj.CubeDimensionsFromOtherColumn != null)
                            {
                                foreach (CubeDimensionBase cubeDim in factObj.CubeDimensionsFromOtherColumn)
                                {
                                    if (!cubeDim.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = cubeDim.BI4Name;
                                    cubeDim.Translations.TryGetValue(languageCode, out translation);
                                    wizardTranslations.AddTranslation(cubeObj.BI4Name, _cubeDimFromOtherColumnTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + cubeDim.BI4Name + "]", defaultTranslation, languageCode, translation);
                                }
                            }
                            if (factObj.CubeDimensionsFromOptionField != null)
                            {
                                foreach (CubeDimensionBase cubeDim in factObj.CubeDimensionsFromOptionField)
                                {
                                    if (!cubeDim.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = cubeDim.BI4Name;
                                    cubeDim.Translations.TryGetValue(languageCode, out translation);
                                    wizardTranslations.AddTranslation(cubeObj.BI4Name, _cubeDimFromOptionFieldTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + cubeDim.BI4Name + "]", defaultTranslation, languageCode, translation);
                                }
                            }
                            if (factObj.CubeDimensionsFromTablesUnion != null)
                            {
                                foreach (CubeDimensionBase cubeDim in factObj.CubeDimensionsFromTablesUnion)
                                {
                                    if (!cubeDim.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = cubeDim.BI4Name;
                                    cubeDim.Translations.TryGetValue(languageCode, out translation);
                                    wizardTranslations.AddTranslation(cubeObj.BI4Name, _cubeDimFromTablesUnionTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + cubeDim.BI4Name + "]", defaultTranslation, languageCode, translation);
                                }
                            }
                            if (factObj.CubeDimensionsFromTable != null)
                            {
                                foreach (CubeDimensionBase cubeDim in factObj.CubeDimensionsFromTable)
                                {
                                    if (!cubeDim.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = cubeDim.BI4Name;
                                    cubeDim.Translations.TryGetValue(languageCode, out translation);
                                    wizardTranslations.AddTranslation(cubeObj.BI4Name, _cubeDimFromTableTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + cubeDim.BI4Name + "]", defaultTranslation, languageCode, translation);
                                }
                            }
                            if (factObj.CubeDimensionsCustom != null)
                            {
                                foreach (CubeDimensionBase cubeDim in factObj.CubeDimensionsCustom)
                                {
                                    if (!cubeDim.Translations.TryGetValue(1033, out defaultTranslation))
                                        defaultTranslation = cubeDim.BI4Name;
                                    cubeDim.Translations.TryGetValue(languageCode, out translation);
                                    wizardTranslations.AddTranslation(cubeObj.BI4Name, _cubeDimCustomTransPath, "[" + cubeObj.BI4Name + "].[" + factObj.BI4Name + "].[" + cubeDim.BI4Name + "]", defaultTranslation, languageCode, translation);
                                }
                            }
                        }
                    }
                }
            }

            return wizardTranslations;
        }

        #endregion

        #region Dimension Calculation groups
        /// <summary>
        /// Validates first and throws a plain Exception carrying the validator's error on
        /// rejection. On success it appends to the list, adds the group's Table to the Model's
        /// Tables, and only then notifies the object, so the table is already in the Model when the
        /// notification runs.
        /// </summary>
        public void AddDimensionCalcGroupObject(TabularDimCalcGroupObject jsonTabularDimCalcGroup)
        {
            if(TabularValidators.CanAdd(this, jsonTabularDimCalcGroup, out string error))
            {
                DimCalcGroups.Add(jsonTabularDimCalcGroup);
                ModelObject.Model.Tables.Add(jsonTabularDimCalcGroup.Table);
                jsonTabularDimCalcGroup.OnAnalyticalComponentAddedInParentCollection();
            }
            else
                throw new Exception(error);
        }

        public void RemoveDimensionCalcGroupObject(TabularDimCalcGroupObject jsonTabularDimCalcGroup)
        {
            // The table is removed from the Model by name, and the notification fires only when
            // the Model exists and contains that name. The list removal below happens
            // independently, so an object whose table is absent is dropped from the list without a
            // notification.
            if (ModelObject.Model != null && ModelObject.Model.Tables.Contains(jsonTabularDimCalcGroup.Table.Name))
            {
                ModelObject.Model.Tables.Remove(jsonTabularDimCalcGroup.Table.Name);
                jsonTabularDimCalcGroup.OnAnalyticalComponentRemovedFromParentCollection();
            }

            if (DimCalcGroups.Contains(jsonTabularDimCalcGroup))
            {
                DimCalcGroups.Remove(jsonTabularDimCalcGroup);
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Empties the lists before the base class disposes, leaving the contained objects
        /// themselves undisposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ClearCubesAndDimension();
            base.Dispose(disposing);
        }

        #endregion
    }
}
