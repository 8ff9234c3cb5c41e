/*
 * Wraps an Analysis Services measure group for the customization model and keeps it in step with a
 * fact definition, measure wrappers and several kinds of dimension action items. The FactObject's
 * stage columns and table relations drive candidate generation: each generator first prunes stale
 * items, then adds one item per eligible column or related table. Add and remove methods mirror
 * each change into the AMO MeasureGroup, the parent cube and the item's own state. After JSON
 * load, SetPropertiesAfterJsonDeserialization rebinds the fact, reattaches items and drops broken
 * ones, and RebuildMeasureGroupObject later writes the whole definition back into AMO objects.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

using DisplayFolderObject = RenveRex.Model.CustomizationModuleRepository.Tabular.TabularDisplayFolderObject;
using ExtendedMeasureObject = RenveRex.Model.CustomizationModuleRepository.ExtendedMeasureActionItem;
namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Holds state that many members read without null checks: ParentCubeObject, FactObject and the
    /// AMO MeasureGroup reached through AnalyticalObject. The JSON constructor leaves the
    /// collections and FactObject to the deserializer, while the other two constructors create
    /// every collection empty.
    /// </summary>
    public class MeasureGroupObject: CustomizationObjectNamedComponentBase, IMeasureGroupObject
    {
        #region ===== PROPERTIES =====

        [JsonIgnore]
        public MeasureGroup MeasureGroup
        {
            get
            {
                // The as-cast yields null when the analytical object is missing or is not a
                // MeasureGroup, which is why the CanAdd methods and RebuildTranslations test this
                // property rather than AnalyticalObject.
                return (this.AnalyticalObject != null) ? this.AnalyticalObject as MeasureGroup : null;
            }
        }

        /// <summary>
        /// Set only when a non-null cube is passed to a constructor; rename validation, dimension
        /// adds and removes, fact table adds and the rebuild all dereference it, and the
        /// display-folder list and CustomizationDataSource walk up through it.
        /// </summary>
        public CubeObject ParentCubeObject { get; set; }

        //Edit for Snowflake
        public FactObject FactObject { get; set; }
        //End

        // Base measures properties

        public ObservableCollection<MeasureObject> MeasureObjects { get; set; }
        /// <summary>
        /// Measures not tied to stage columns; GenerateBaseMeasures and
        /// RemoveUnusuedBaseMeasureObjects never touch this list, which changes only through the
        /// custom add and remove methods and deserialization.
        /// </summary>
        public ObservableCollection<MeasureObject> CustomMeasureObjects { get; set; }

        // Dimensions action items properties

        public ObservableCollection<CubeDimensionObjectFromField> DimensionActionItemsFromField { get; set; }
        /// <summary>
        /// The other-column and tables-union lists may come back null from JSON, so deserialization
        /// recreates them; the remaining collections are used there without that check.
        /// </summary>
        public List<CubeDimensionObjectFromOtherColumn> DimensionActionItemsFromOtherColumn { get; set; }
        public List<CubeDimensionObjectFromOptionField> DimensionActionItemsFromOptionField { get; set; }
        public List<CubeDimensionObjectFromTablesUnion> DimensionActionItemsFromTablesUnion { get; set; }
        /// <summary>
        /// Relation items are keyed by RelatedTableID: generation adds at most one item per related
        /// table, and pruning drops items whose related table no longer appears in any fact table's
        /// relations.
        /// </summary>
        public ObservableCollection<CubeDimensionObjectFromRelation> DimensionActionItemsFromRelation { get; set; }
        /// <summary>
        /// Within this class many-to-many items are read only by the structure check and the
        /// rebuild; they are attached through AddManyToManyDimensionActionItem.
        /// </summary>
        public ObservableCollection<CubeDimensionObjectManyToMany> DimensionActionItemsManyToMany { get; set; }
        /// <summary>
        /// Custom items enter and leave the list only through AddCustomCubeDimension and
        /// RemoveCustomCubeDimension; during rebuild those whose dimension is a StandardGlobalDim
        /// feed GlobalCubeDimensions.
        /// </summary>
        public ObservableCollection<CubeDimensionObjectCustom> DimensionActionItemsCustom { get; set; }
        
        /// <summary>
        /// Excluded from JSON and created by each of the three constructors with this object as
        /// owner; the rebuild passes it the IDs of the global dimensions collected from custom
        /// items.
        /// </summary>
        [JsonIgnore]
        public MeasureGroupGlobalCubeDimensionsCore GlobalCubeDimensions { get; private set; }
        
        // Extended Measures Action Items

        public ObservableCollection<ExtendedMeasureObject> ExtendedMeasures { get; set; }

        // Available MeasureGroup display folders

        [JsonIgnore]
        public List<DisplayFolderObject> AvailableMeasureGroupDisplayFolders
        {
            get
            {
                // Filters the parent cube's folders to those whose ParentId equals this group's
                // AnalyticalObjectId; e.g. of folders with ParentId 'Sales' and 'Stock', only the
                // first is returned for a group whose ID is 'Sales'. Gives null, not an empty
                // list, when the cube or its folder list is missing.
                return (this.ParentCubeObject != null && this.ParentCubeObject.DisplayFolderObjects != null) ? this.ParentCubeObject.DisplayFolderObjects.Where(x => x.ParentId == this.AnalyticalObjectId).ToList() : null;
            }
        }

        #region ----- Base Object Properties-----

        [JsonIgnore]
        public DataSource4Customization CustomizationDataSource
        {
            get
            {
                // Walks cube, then database, to the customization data source and yields null when
                // any link is missing; AddTableOnFact, AddFactTable and
                // GetDecimalPrecisionFromInstance walk the same chain directly.
                return (this.ParentCubeObject != null && this.ParentCubeObject.Parent != null && this.ParentCubeObject.Parent.CustomizationDataSource != null) ? this.ParentCubeObject.Parent.CustomizationDataSource : null;
            }
        }


        #endregion ----- Base Object Properties -----

        #endregion ===== PROPERTIES =====

        #region ===== CONSTRUCTORS =====

        [JsonConstructor]
        public MeasureGroupObject(): base()
        {
            // Used by the JSON deserializer: only the default AMO MeasureGroup and
            // GlobalCubeDimensions are created here, while the collections, FactObject and
            // ParentCubeObject are left unset and come from the JSON payload, which
            // SetPropertiesAfterJsonDeserialization then relies on.
            this.CreateDefaultAnalyticalObject("MeasureGroup");

            this.GlobalCubeDimensions = new MeasureGroupGlobalDimensions(this);
        }

        /// <summary>
        /// Creates a new custom measure group: all collections start empty, languages come from the
        /// parent cube when one is given, a default AMO MeasureGroup is created, BI4Name starts
        /// empty and the FactObject is created last.
        /// </summary>
        public MeasureGroupObject(CubeObject parentCubeObject, CustomizationType customizationType = CustomizationType.CustomFact) : base(customizationType)
        {
            this.MeasureObjects = new ObservableCollection<MeasureObject>();
            this.CustomMeasureObjects = new ObservableCollection<MeasureObject>();

            this.DimensionActionItemsFromField = new ObservableCollection<CubeDimensionObjectFromField>();
            this.DimensionActionItemsFromOtherColumn = new List<CubeDimensionObjectFromOtherColumn>();
            this.DimensionActionItemsFromOptionField = new List<CubeDimensionObjectFromOptionField>();
            this.DimensionActionItemsFromTablesUnion = new List<CubeDimensionObjectFromTablesUnion>();
            this.DimensionActionItemsFromRelation = new ObservableCollection<CubeDimensionObjectFromRelation>();
            this.DimensionActionItemsManyToMany = new ObservableCollection<CubeDimensionObjectManyToMany>();
            this.DimensionActionItemsCustom = new ObservableCollection<CubeDimensionObjectCustom>();

            this.ExtendedMeasures = new ObservableCollection<ExtendedMeasureObject>();

            this.GlobalCubeDimensions = new MeasureGroupGlobalDimensions(this);

            if(parentCubeObject != null)
            {
                this.ParentCubeObject = parentCubeObject;
                // With a null cube both the parent link and the language copy are skipped.
                this.InitializeLanguagesFromParentComponentObject(parentCubeObject);
            }

            this.CreateDefaultAnalyticalObject("MeasureGroup");

            this.BI4Name = String.Empty;

            this.FactObject = new FactObject(this);

        }

        /// <summary>
        /// Wraps an existing AMO MeasureGroup: the collections start empty and MeasureObjects is
        /// then filled from the group's own measures, leaving out measures marked as custom.
        /// </summary>
        public MeasureGroupObject(MeasureGroup measureGroup, CubeObject parentCubeObject = null) : base(measureGroup)
        {
            this.MeasureObjects = new ObservableCollection<MeasureObject>();
            this.CustomMeasureObjects = new ObservableCollection<MeasureObject>();

            this.FactObject = new FactObject(this);

            this.DimensionActionItemsFromField = new ObservableCollection<CubeDimensionObjectFromField>();
            this.DimensionActionItemsFromOtherColumn = new List<CubeDimensionObjectFromOtherColumn>();
            this.DimensionActionItemsFromOptionField = new List<CubeDimensionObjectFromOptionField>();
            this.DimensionActionItemsFromTablesUnion = new List<CubeDimensionObjectFromTablesUnion>();
            this.DimensionActionItemsFromRelation = new ObservableCollection<CubeDimensionObjectFromRelation>();
            this.DimensionActionItemsManyToMany = new ObservableCollection<CubeDimensionObjectManyToMany>();
            this.DimensionActionItemsCustom = new ObservableCollection<CubeDimensionObjectCustom>();

            this.ExtendedMeasures = new ObservableCollection<ExtendedMeasureObject>();

            this.GlobalCubeDimensions = new MeasureGroupGlobalDimensions(this);

            if (parentCubeObject != null)
                this.ParentCubeObject = parentCubeObject;
                

            // Runs last because it clears and refills MeasureObjects, which must already exist at
            // this point.
            this.ReloadMeasuresFromAnalyticalMeasureGroup();
        }

        #endregion ===== CONSTRUCTORS =====

        #region ===== METHODS =====

        #region ----- Json Deserialization Methods -----

        /// <summary>
        /// Restores runtime links after JSON load in a fixed order: the fact's stage tables first,
        /// because every later step reads stage columns, then each kind of dimension item, then
        /// custom measures. An item whose own restore throws NullReferenceException is deselected
        /// if attached, gives up its stage column and is removed, so one broken item does not abort
        /// the load.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            try
            {
                this.FactObject.SetStageTableObjectsAfterDeserialization();
            }
            catch (NullReferenceException nex)
            {
                // A failure to rebind the fact's stage tables stops the whole restore; it is
                // rethrown as a new NullReferenceException that carries only the original message.
                throw new NullReferenceException(nex.Message);
            }

                // Iterates from the end so that RemoveAt(i) on a broken item leaves unvisited
                // indices unchanged; e.g. with 3 items, removing index 2 first keeps items 0 and 1
                // where they are.
                for (int i = DimensionActionItemsFromField.Count - 1; i >= 0; i--)
                {

                    var dimensionActionItem = this.DimensionActionItemsFromField[i];

                    try
                    {
                        dimensionActionItem.SetPropertiesAfterJsonDeserialization();
                    }
                    catch (NullReferenceException)
                    {
                        if (dimensionActionItem.IsAddedInParentCollection)
                        {
                            dimensionActionItem.Deselect();
                        }

                        // Setting Use to false releases the column, so the next candidate
                        // generation, which requires Use, does not recreate an item for it.
                        if (dimensionActionItem.StageColumn != null) dimensionActionItem.StageColumn.Use = false;

                        this.DimensionActionItemsFromField.RemoveAt(i);

                        continue;
                    }


                    // Only items that were attached before saving are re-registered: languages are
                    // checked first, then the item's Parent adds it back through
                    // AddDimensionActionItem.
                    if (dimensionActionItem.IsAddedInParentCollection)
                    {
                        // New
                        dimensionActionItem.CheckLanguagesAfterJsonDeserialization();
                        dimensionActionItem.Parent.AddDimensionActionItem(dimensionActionItem);
                    }
                }

                // When this list is absent from the JSON it is recreated empty and there is
                // nothing to restore.
                if (this.DimensionActionItemsFromOtherColumn == null)
                    this.DimensionActionItemsFromOtherColumn = new List<CubeDimensionObjectFromOtherColumn>();
                else
                {
                    for (int i = DimensionActionItemsFromOtherColumn.Count - 1; i >= 0; i--)
                    {

                        var dimensionActionItem = this.DimensionActionItemsFromOtherColumn[i];

                        try
                        {
                            dimensionActionItem.SetPropertiesAfterJsonDeserialization();
                        }
                        catch(NullReferenceException)
                        {
                            if (dimensionActionItem.IsAddedInParentCollection)
                            {
                                dimensionActionItem.Deselect();
                            }

                            // A broken other-column item loses its column from
                            // FactObject.OtherColumnObjects instead of having Use cleared, because
                            // other-column items are kept only while their column is listed there.
                            if (dimensionActionItem.StageColumn != null && this.FactObject != null && this.FactObject.OtherColumnObjects != null && this.FactObject.OtherColumnObjects.Contains(dimensionActionItem.StageColumn))
                                this.FactObject.OtherColumnObjects.Remove(dimensionActionItem.StageColumn);
                            this.DimensionActionItemsFromOtherColumn.RemoveAt(i);

                            continue;
                        }

                        if (dimensionActionItem.IsAddedInParentCollection)
                        {
                            // Items whose dimension has the CustomDimFromOtherColumn type are
                            // reattached as degenerate measure group dimensions; an item whose
                            // dimension object has any other customization type takes the regular
                            // path.
                            if (dimensionActionItem.DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
                                dimensionActionItem.Parent.AddDegenerateDimensionActionItem(dimensionActionItem);
                            else
                                dimensionActionItem.Parent.AddDimensionActionItem(dimensionActionItem);
                        }
                    }
                }

                for (int i = DimensionActionItemsFromOptionField.Count - 1; i >= 0; i--)
                {

                    var dimensionActionItem = this.DimensionActionItemsFromOptionField[i];

                    try
                    {
                        dimensionActionItem.SetPropertiesAfterJsonDeserialization();
                    }
                    catch (NullReferenceException)
                    {
                        if (dimensionActionItem.IsAddedInParentCollection)
                        {
                            dimensionActionItem.Deselect();
                        }

                        if (dimensionActionItem.StageColumn != null) dimensionActionItem.StageColumn.Use = false;

                        this.DimensionActionItemsFromOptionField.RemoveAt(i);

                        continue;
                    }

                    if (dimensionActionItem.IsAddedInParentCollection)
                    {
                        // New
                        dimensionActionItem.CheckLanguagesAfterJsonDeserialization();
                        dimensionActionItem.Parent.AddDimensionActionItem(dimensionActionItem);
                    }
                }

                // Recreated empty when missing from the JSON, in the same way as the other-column
                // list.
                if (this.DimensionActionItemsFromTablesUnion == null)
                    this.DimensionActionItemsFromTablesUnion = new List<CubeDimensionObjectFromTablesUnion>();
                else
                {
                    for (int i = DimensionActionItemsFromTablesUnion.Count - 1; i >= 0; i--)
                    {

                        var dimensionActionItem = this.DimensionActionItemsFromTablesUnion[i];

                        try
                        {
                            dimensionActionItem.SetPropertiesAfterJsonDeserialization();
                        }
                        catch (NullReferenceException)
                        {
                            if (dimensionActionItem.IsAddedInParentCollection)
                            {
                                dimensionActionItem.Deselect();
                            }

                            if (dimensionActionItem.StageColumn != null) dimensionActionItem.StageColumn.Use = false;

                            this.DimensionActionItemsFromTablesUnion.RemoveAt(i);

                            continue;
                        }

                        if (dimensionActionItem.IsAddedInParentCollection)
                        {
                            dimensionActionItem.CheckLanguagesAfterJsonDeserialization();
                            dimensionActionItem.Parent.AddDimensionActionItem(dimensionActionItem);
                        }
                    }
                }

                // Pruning first drops relation items whose related table is no longer in any fact
                // table's relations, so only still-valid items reach the restore loop below.
                this.RemoveUnusedActionItemsFromRelation();

                    // Relation items have no stage column to release; a broken one is only
                    // deselected when attached and then removed.
                    for (int i = DimensionActionItemsFromRelation.Count - 1; i >= 0; i--)
                    {

                        var dimensionActionItem = this.DimensionActionItemsFromRelation[i];

                        try
                        {
                            dimensionActionItem.SetPropertiesAfterJsonDeserialization();
                        }
                        catch (NullReferenceException)
                        {
                            if (dimensionActionItem.IsAddedInParentCollection)
                            {
                                dimensionActionItem.Deselect();
                            }

                            this.DimensionActionItemsFromRelation.RemoveAt(i);

                            continue;
                        }

                        if (dimensionActionItem.IsAddedInParentCollection)
                        {
                            // New
                            dimensionActionItem.CheckLanguagesAfterJsonDeserialization();
                            dimensionActionItem.Parent.AddDimensionActionItem(dimensionActionItem);
                        }
                    }

                    // Custom items follow the same rule as relation items: a broken one is
                    // deselected if attached and removed, with no column to release.
                    for (int i = DimensionActionItemsCustom.Count - 1; i >= 0; i--)
                    {

                        var dimensionActionItem = this.DimensionActionItemsCustom[i];

                        try
                        {
                            dimensionActionItem.SetPropertiesAfterJsonDeserialization();
                        }
                        catch (NullReferenceException)
                        {
                            if (dimensionActionItem.IsAddedInParentCollection)
                            {
                                dimensionActionItem.Deselect();
                            }

                            this.DimensionActionItemsCustom.RemoveAt(i);

                            continue;
                        }

                        if (dimensionActionItem.IsAddedInParentCollection)
                        {
                            // New
                            dimensionActionItem.CheckLanguagesAfterJsonDeserialization();
                            dimensionActionItem.Parent.AddDimensionActionItem(dimensionActionItem);
                        }
                    }

                    // Only measures typed CustomMeasure are restored here; the AMO Measure is put
                    // back into the group only when it was attached and is not already present, so
                    // repeated restores do not add it twice.
                    for (int i = this.MeasureObjects.Count - 1; i >= 0; i--)
                    {
                        MeasureObject measure = this.MeasureObjects[i];
                        if (measure.CustomizationType == CustomizationType.CustomMeasure)
                        {
                            try
                            {
                                measure.SetPropertiesAfterJsonDeserialization();

                                if (!this.MeasureGroup.Measures.Contains(measure.Measure) && measure.IsAddedInParentCollection)
                                    this.MeasureGroup.Measures.Add(measure.Measure);
                            }
                            catch (Exception)
                            {
                                // Any exception, not only a null reference, discards the measure:
                                // its column is released and RemoveMeasureObject also deletes the
                                // extended measures built on it.
                                if (measure.StageColumn != null) measure.StageColumn.Use = false;

                                this.RemoveMeasureObject(measure);

                                continue;
                            }
                        }
                    }

                    // Same restore for CustomMeasureCustom entries in CustomMeasureObjects; a
                    // failing one goes through RemoveCustomMeasureObject, which also drops its
                    // extended measures.
                    for (int i = this.CustomMeasureObjects.Count - 1; i >= 0; i--)
                    {
                        MeasureObject measure = this.CustomMeasureObjects[i];
                        if (measure.CustomizationType == CustomizationType.CustomMeasureCustom)
                        {
                            try
                            {
                                measure.SetPropertiesAfterJsonDeserialization();

                                if (!this.MeasureGroup.Measures.Contains(measure.Measure) && measure.IsAddedInParentCollection)
                                    this.MeasureGroup.Measures.Add(measure.Measure);
                            }
                            catch (Exception)
                            {
                                this.RemoveCustomMeasureObject(measure);

                                continue;
                            }
                        }
                    }

        }

        #endregion ----- Json Deserialization Methods -----

        #region ----- Update and Save Methods -----

        /// <summary>
        /// Validates the group after a name change. An ArgumentException from the base call marks
        /// the name Bad_Invalid and stops; for a group not yet attached to the cube, a message from
        /// the cube's CanAddMeasureGroupToCube marks it Bad_Duplicated.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            // Update ID
            try
            {
                base.OnBI4NameChanged();
            }
            catch (ArgumentException ex)
            {
                this.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }

            // Global validation rules
            if (!this.IsAddedInParentCollection)
            {
                if (this.ParentCubeObject != null && this.MeasureGroup != null)
                {
                    string eMsg = this.ParentCubeObject.CanAddMeasureGroupToCube(this.MeasureGroup);
                    if (eMsg != null)
                    {
                        this.RefreshObjectState(eMsg, CustomizationObjectState.Bad_Duplicated);
                        return;
                    }
                }
                else
                {
                    this.RefreshObjectState("Analytical object for measure group or cube is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                }

            }

            // Reached when no earlier check returned, and marks the name OK with an empty message.
            this.RefreshObjectState("", CustomizationObjectState.OK);
        }

        #endregion ----- Update and Save Methods -----


        #region ----- Dimension and Measure Group Methods  -----

        /// <summary>
        /// Tests a throwaway regular measure group dimension for the cube dimension's ID against
        /// the AMO collection without adding it; returns the text CanAdd reports, or the
        /// missing-group message when MeasureGroup is null.
        /// CanCreateDimensionFromDimensionActionItem treats any non-null result as a failure.
        /// </summary>
        public string CanAddMeasureGroupDimensionToMeasureGroup(CubeDimension cubeDimension)
        {
            string eMsg = String.Empty;
            if(this.MeasureGroup != null)
                this.MeasureGroup.Dimensions.CanAdd(new RegularMeasureGroupDimension(cubeDimension.ID), out eMsg);
            else
                return "Analytical object for MeasureGroup is missing!";
            return eMsg;
        }

        /// <summary>
        /// Same test for a many-to-many link, built from the cube dimension's ID and the
        /// intermediate group's ID; both arguments are dereferenced.
        /// </summary>
        public string CanAddManyToManyMeasureGroupDimensionToMeasureGroup(CubeDimension cubeDimension, MeasureGroup intermediateMeasureGroup)
        {
            string eMsg = String.Empty;
            if (this.MeasureGroup != null)
                this.MeasureGroup.Dimensions.CanAdd(new ManyToManyMeasureGroupDimension(cubeDimension.ID, intermediateMeasureGroup.ID), out eMsg);
            else
                return "Analytical object for MeasureGroup is missing!";
            return eMsg;
        }

        /// <summary>
        /// Same test for a degenerate measure group dimension.
        /// </summary>
        public string CanAddDegenerateMeasureGroupDimensionToMeasureGroup(CubeDimension cubeDimension)
        {
            string eMsg = String.Empty;
            if (this.MeasureGroup != null)
                this.MeasureGroup.Dimensions.CanAdd(new DegenerateMeasureGroupDimension(cubeDimension.ID), out eMsg);
            else
                return "Analytical object for MeasureGroup is missing!";
            return eMsg;
        }

        /// <summary>
        /// True only when the group's name is OK, at least one attached measure exists and every
        /// attached measure's name is OK, and at least one deployed dimension item exists and every
        /// deployed item's name is OK. E.g. two attached measures with OK names but no item marked
        /// Deploy returns false at the dimension count check.
        /// </summary>
        public bool IsMeasureGroupOkStructured()
        {
            if (this.NameState != CustomizationObjectState.OK) return false;

            List<MeasureObject> structuredMeasures = new List<MeasureObject>();
            if (this.MeasureObjects != null) structuredMeasures.AddRange(this.MeasureObjects.Where(x => x.IsAddedInParentCollection));
            if (this.CustomMeasureObjects != null) structuredMeasures.AddRange(this.CustomMeasureObjects.Where(x => x.IsAddedInParentCollection));

            if (structuredMeasures.Count == 0) return false;

            if (structuredMeasures.Any(x => x.NameState != CustomizationObjectState.OK)) return false;

            List<CubeDimensionObjectBase> structuredCubeDims = new List<CubeDimensionObjectBase>();

            if (this.DimensionActionItemsFromField != null) structuredCubeDims.AddRange(DimensionActionItemsFromField.Where(x => x.Deploy));
            if (this.DimensionActionItemsFromOtherColumn != null) structuredCubeDims.AddRange(DimensionActionItemsFromOtherColumn.Where(x => x.Deploy));
            if (this.DimensionActionItemsFromOptionField != null) structuredCubeDims.AddRange(DimensionActionItemsFromOptionField.Where(x => x.Deploy));
            if (this.DimensionActionItemsFromTablesUnion != null) structuredCubeDims.AddRange(DimensionActionItemsFromTablesUnion.Where(x => x.Deploy));
            if (this.DimensionActionItemsFromRelation != null) structuredCubeDims.AddRange(DimensionActionItemsFromRelation.Where(x => x.Deploy));
            if (this.DimensionActionItemsManyToMany != null) structuredCubeDims.AddRange(DimensionActionItemsManyToMany.Where(x => x.Deploy));
            if (this.DimensionActionItemsCustom != null) structuredCubeDims.AddRange(DimensionActionItemsCustom.Where(x => x.Deploy));

            if (structuredCubeDims.Count == 0) return false;

            if (structuredCubeDims.Any(x => x.NameState != CustomizationObjectState.OK)) return false;

            return true;
        }

        /// <summary>
        /// Returns true or throws ArgumentException after marking the offending object's state;
        /// checks run from measure group to cube to database.
        /// </summary>
        public bool CanCreateDimensionFromDimensionActionItem(CubeDimensionObjectBase dimActionItem)
        {

            if (this.MeasureGroup == null)
            {
                this.RefreshObjectState("Analytical object for MeasureGroup is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                // Throws with this object's Error text after recording the missing-group state.
                throw new ArgumentException(Error);
            }

            // An item without a CubeDimension skips every check below and is accepted.
            string eMsg = string.Empty;
            // Global and standard dimension validation rules

            if (dimActionItem.CubeDimension != null)
            {
                eMsg = this.CanAddMeasureGroupDimensionToMeasureGroup(dimActionItem.CubeDimension);
                if (eMsg != null)
                {
                    dimActionItem.RefreshObjectState(eMsg, CustomizationObjectState.Bad_Duplicated);
                    throw new ArgumentException(eMsg);
                }

                // The cube and database checks run only when the cube does not already hold this
                // cube dimension, so a dimension already used by the cube goes straight to true
                // once the measure group check passes.
                if (this.ParentCubeObject.Cube != null && !this.ParentCubeObject.Cube.Dimensions.Contains(dimActionItem.CubeDimension.ID))
                {
                    eMsg = this.ParentCubeObject.CanAddCubeDimensionToCube(dimActionItem.CubeDimension);
                    if (eMsg != null)
                    {
                        dimActionItem.RefreshObjectState(eMsg, CustomizationObjectState.Bad_Invalid);
                        throw new ArgumentException(eMsg);
                    }

                    // The database check applies only when the dimension is in neither the
                    // customization's DimensionObjects nor the AMO database; a failure marks the
                    // DimensionObject, not the item.
                    if (this.ParentCubeObject.Parent != null && !this.ParentCubeObject.Parent.DimensionObjects.Contains(dimActionItem.DimensionObject) && !this.ParentCubeObject.Parent.AnalysisDatabase.Dimensions.Contains(dimActionItem.DimensionObject.Dimension))
                    {
                        eMsg = this.ParentCubeObject.Parent.CanAddDimensionToDatabase(dimActionItem.DimensionObject.Dimension);
                        if (eMsg != null)
                        {
                            dimActionItem.DimensionObject.RefreshObjectState(eMsg, CustomizationObjectState.Bad_Invalid);
                            throw new ArgumentException(eMsg);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Registers the cube dimension first, because the new RegularMeasureGroupDimension refers
        /// to it by CubeDimension.ID; the item is notified only after both collections hold it.
        /// </summary>
        public void AddDimensionActionItem(CubeDimensionObjectBase dimActionItem)
        {
            this.ParentCubeObject.AddCubeDimension(dimActionItem);
            this.MeasureGroup.Dimensions.Add(new RegularMeasureGroupDimension(dimActionItem.CubeDimension.ID));
            dimActionItem.OnAnalyticalComponentAddedInParentCollection();
        }

        /// <summary>
        /// Same sequence for a many-to-many link, which also needs the intermediate measure group
        /// object and its AMO MeasureGroup to read its ID.
        /// </summary>
        public void AddManyToManyDimensionActionItem(CubeDimensionObjectManyToMany dimActionItem)
        {
            this.ParentCubeObject.AddCubeDimension(dimActionItem);
            this.MeasureGroup.Dimensions.Add(new ManyToManyMeasureGroupDimension(dimActionItem.CubeDimension.ID, dimActionItem.IntermediateMeasureGroupObject.MeasureGroup.ID));
            dimActionItem.OnAnalyticalComponentAddedInParentCollection();
        }

        /// <summary>
        /// Same sequence as AddDimensionActionItem, but the group gets a
        /// DegenerateMeasureGroupDimension.
        /// </summary>
        public void AddDegenerateDimensionActionItem(CubeDimensionObjectBase dimActionItem)
        {
            this.ParentCubeObject.AddCubeDimension(dimActionItem);
            this.MeasureGroup.Dimensions.Add(new DegenerateMeasureGroupDimension(dimActionItem.CubeDimension.ID));
            dimActionItem.OnAnalyticalComponentAddedInParentCollection();
        }

        /// <summary>
        /// Reverse of the add: the measure group dimension is removed first when present, then the
        /// cube removes its dimension with false as second argument, then the item is notified.
        /// </summary>
        public void RemoveDimensionActionItem(CubeDimensionObjectBase dimActionItem)
        {
            if(this.MeasureGroup.Dimensions.Contains(dimActionItem.CubeDimension.ID))
                this.MeasureGroup.Dimensions.Remove(dimActionItem.CubeDimension.ID);
            this.ParentCubeObject.RemoveCubeDimension(dimActionItem, false);
            dimActionItem.OnAnalyticalComponentRemovedFromParentCollection();
        }

        /// <summary>
        /// Same as RemoveDimensionActionItem except that true is passed to RemoveCubeDimension.
        /// </summary>
        public void RemoveDimensionActionItemLeaveDimension(CubeDimensionObjectBase dimActionItem)
        {
            if(this.MeasureGroup.Dimensions.Contains(dimActionItem.CubeDimension.ID))
                this.MeasureGroup.Dimensions.Remove(dimActionItem.CubeDimension.ID);
            this.ParentCubeObject.RemoveCubeDimension(dimActionItem, true);
            dimActionItem.OnAnalyticalComponentRemovedFromParentCollection();
        }


        /// <summary>
        /// Refreshes the candidate lists from the fact's current stage: stale items are pruned
        /// first so that the generators' duplicate checks compare only against live items.
        /// Many-to-many and custom items are neither pruned nor generated here.
        /// </summary>
        public void GenerateCubeDimensionCandidates(IEnumerable<IDimensionObject> databaseDims)
        {
            this.RemoveUnusedActionItemsFromField();
            this.RemoveUnusuedActionItemsFromOtherColumn();
            this.RemoveUnusedActionItemsFromOptionField();
            this.RemoveUnusedActionItemsFromTablesUnion();
            this.RemoveUnusedActionItemsFromRelation();

            // The as-cast hands the sequence on typed as DimensionObject; the generators use it to
            // look up an existing database dimension by ID.
            this.GenerateActionItemsFromField(databaseDims as IEnumerable<DimensionObject>);
            this.GenerateActionItemsFromOtherColumn(databaseDims as IEnumerable<DimensionObject>);
            this.GenerateActionItemsFromOptionField(databaseDims as IEnumerable<DimensionObject>);
            this.GenerateActionItemsFromTablesUnion(databaseDims as IEnumerable<DimensionObject>);
            this.GenerateActionItemsFromRelation();

        }

        /// <summary>
        /// Creates one FromField item per used dimension column from a plain SourceColumn that has
        /// no option values and no OneToMany relation, and one per used dimension column from a
        /// framework source. Columns with option values or OneToMany relations are left to the
        /// option-field and tables-union generators.
        /// </summary>
        private void GenerateActionItemsFromField(IEnumerable<DimensionObject> databaseDimensions)
        {
            foreach (StageTableObject table in this.FactObject.Stage.Tables)
            {
                foreach (StageColumnObject stageColumn in table.Columns.Where(col => col.SourceColumn != null && col.Use && col.ObjectType == StageColumnObjectType.Dimension))
                {
                    // E.g. a SourceColumn with no OptionFieldValues and either no relation or a
                    // relation of any type other than OneToMany qualifies; the same column on a
                    // OneToMany relation does not.
                    if (stageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (stageColumn.SourceColumn as SourceColumn).OptionFieldValues == null && ((stageColumn.SourceColumn as SourceColumn).SourceRelation == null || (stageColumn.SourceColumn as SourceColumn).SourceRelation != null && (stageColumn.SourceColumn as SourceColumn).SourceRelation.RelationType != EnumSourceRelationType.OneToMany))
                    {
                        string dimObjectID = Utils.GenerateIDForDimensionsFromField(stageColumn);

                        // If  does not exist already candidate for this column
                        if (!this.DimensionActionItemsFromField.Any(x => x.StageColumn == stageColumn))
                        {
                            DimensionObject database_dim = null;
                            // Date-like field types, compared case-insensitively, reuse the
                            // database dimension with ID 'Date'; e.g. FieldType 'DateTime'
                            // lowercases to 'datetime' and matches. Other types look up the
                            // dimension whose ID equals dimObjectID, and null is passed on when
                            // none exists.
                            if ((stageColumn.SourceColumn as SourceColumn).FieldType.ToLowerInvariant() == "datetime" || (stageColumn.SourceColumn as SourceColumn).FieldType.ToLowerInvariant() == "date" || (stageColumn.SourceColumn as SourceColumn).FieldType.ToLowerInvariant() == "datetime2")
                            {
                                database_dim = databaseDimensions.FirstOrDefault(x => x.Dimension.ID == "Date");
                            }
                            else
                            {
                                database_dim = databaseDimensions.FirstOrDefault(x => x.Dimension.ID == dimObjectID);
                            }


                            CubeDimensionObjectFromField cubeDim = new CubeDimensionObjectFromField(this, stageColumn, dimObjectID, database_dim, CustomizationType.CustomDimFromField);

                            this.DimensionActionItemsFromField.Add(cubeDim);
                        }
                    }
                    else if (stageColumn.SourceColumn.GetType() == typeof(SourceFrameworkColumn))
                    {
                        // Framework columns skip the option-field and relation tests; the same
                        // date rule applies, read from DataType instead of FieldType.
                        if (!this.DimensionActionItemsFromField.Any(x => x.StageColumn == stageColumn))
                        {
                            string dimObjectID = Utils.GenerateIDForDimensionsFromField(stageColumn);
                            DimensionObject database_dim = null;
                            if ((stageColumn.SourceColumn as SourceFrameworkColumn).DataType.ToLowerInvariant() == "datetime" || (stageColumn.SourceColumn as SourceFrameworkColumn).DataType.ToLowerInvariant() == "date" || (stageColumn.SourceColumn as SourceFrameworkColumn).DataType.ToLowerInvariant() == "datetime2")
                            {
                                database_dim = databaseDimensions.FirstOrDefault(x => x.Dimension.ID == "Date");
                            }
                            else
                            {
                                database_dim = databaseDimensions.FirstOrDefault(x => x.Dimension.ID == dimObjectID);
                            }


                            CubeDimensionObjectFromField cubeDim = new CubeDimensionObjectFromField(this, stageColumn, dimObjectID, database_dim, CustomizationType.CustomDimFromField);

                            this.DimensionActionItemsFromField.Add(cubeDim);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one item for each column in FactObject.OtherColumnObjects that has none yet; only
        /// date, datetime and datetime2 columns get the shared Date dimension, others get null.
        /// </summary>
        private void GenerateActionItemsFromOtherColumn(IEnumerable<DimensionObject> databaseDimensions)
        {
            if (this.FactObject.OtherColumnObjects != null)
            {
                foreach (var otherColumn in this.FactObject.OtherColumnObjects)
                {
                    // If does not exist already candidate for this column
                    if (!this.DimensionActionItemsFromOtherColumn.Any(x => x.StageColumn == otherColumn))
                    {
                        // Find System Date dimension
                        DimensionObject database_dim = null;
                        if (otherColumn.DataType.ToLowerInvariant() == "date" || otherColumn.DataType.ToLowerInvariant() == "datetime" || otherColumn.DataType.ToLowerInvariant() == "datetime2")
                            database_dim = databaseDimensions.FirstOrDefault(x => x.Dimension.ID == "Date");

                        CubeDimensionObjectFromOtherColumn cubeDim = new CubeDimensionObjectFromOtherColumn(this, otherColumn, database_dim, CustomizationType.CustomDimFromOtherColumn);

                        this.DimensionActionItemsFromOtherColumn.Add(cubeDim);
                    }
                }
            }
        }

        /// <summary>
        /// Takes exactly the columns the field generator leaves out for having OptionFieldValues,
        /// and only from tables whose runtime type is exactly StageTableObject; no database
        /// dimension is looked up.
        /// </summary>
        private void GenerateActionItemsFromOptionField(IEnumerable<DimensionObject> databaseDimensions)
        {
            foreach (StageTableObject table in this.FactObject.Stage.Tables.Where(x => x.GetType() == typeof(StageTableObject)))
            {
                foreach (StageColumnObject stageColumn in table.Columns.Where(col => col.SourceColumn != null && col.SourceColumn.GetType() == typeof(SourceColumn) && col.Use && col.ObjectType == StageColumnObjectType.Dimension && ((col.SourceColumn as SourceColumn).SourceRelation == null || (col.SourceColumn as SourceColumn).SourceRelation != null && (col.SourceColumn as SourceColumn).SourceRelation.RelationType != EnumSourceRelationType.OneToMany) && (col.SourceColumn as SourceColumn).OptionFieldValues != null))
                {
                    if (!this.DimensionActionItemsFromOptionField.Any(x => x.StageColumn == stageColumn))
                    {
                        CubeDimensionObjectFromOptionField cubeDim = new CubeDimensionObjectFromOptionField(this, stageColumn, CustomizationType.CustomDimFromOptionField);
                        this.DimensionActionItemsFromOptionField.Add(cubeDim);
                    }
                }
            }
        }

        /// <summary>
        /// Takes used dimension columns whose SourceColumn sits on a OneToMany relation, and only
        /// from stage tables backed by a plain SourceTable.
        /// </summary>
        private void GenerateActionItemsFromTablesUnion(IEnumerable<DimensionObject> databaseDimensions)
        {
            foreach (StageTableObject table in this.FactObject.Stage.Tables.Where(x => (x as StageTableObject)?.SourceTable != null && (x as StageTableObject)?.SourceTable.GetType() == typeof(SourceTable)))
            {
                foreach (StageColumnObject stageColumn in table.Columns.Where(col => col.SourceColumn != null && col.SourceColumn.GetType() == typeof(SourceColumn) && col.Use && col.ObjectType == StageColumnObjectType.Dimension && (col.SourceColumn as SourceColumn).SourceRelation != null && (col.SourceColumn as SourceColumn).SourceRelation.RelationType == EnumSourceRelationType.OneToMany))
                {
                    if (!this.DimensionActionItemsFromTablesUnion.Any(x => x.StageColumn == stageColumn))
                    {
                        CubeDimensionObjectFromTablesUnion cubeDim = new CubeDimensionObjectFromTablesUnion(this, stageColumn, CustomizationType.CustomDimFromTablesUnion);

                        this.DimensionActionItemsFromTablesUnion.Add(cubeDim);
                    }
                }
            }
        }

        /// <summary>
        /// Offers one relation item per related table. Relations are visited by RelationType, then
        /// RecId, and a relation is skipped once any item targets its RelatedTableID, so that order
        /// decides which relation wins: of (type 1, RecId 5), (type 0, RecId 9) and (type 0, RecId
        /// 2) to one table, RecId 2 is used.
        /// </summary>
        private void GenerateActionItemsFromRelation()
        {
            foreach (StageTableObject table in this.FactObject.Stage.Tables.Where(x => (x as StageTableObject)?.SourceTable != null && (x as StageTableObject)?.SourceTable.GetType() == typeof(SourceTable)))
            {
                foreach (SourceTableRelation tableRelation in ((table.SourceTable as SourceTable).TableRelations.OrderBy(x => x.RelationType)).ThenBy(x => x.RecId))
                {
                    // If relation is not already used
                    if (!this.DimensionActionItemsFromRelation.Any(x => x.SourceTableRelation.RelatedTableID == tableRelation.RelatedTableID) && this.FactObject.Stage.MainTable != null && (this.FactObject.Stage.MainTable as StageTableObject)?.SourceTable != null && (this.FactObject.Stage.MainTable as StageTableObject)?.SourceTable.ID != tableRelation.RelatedTableID)
                    {
                        // No item is offered while the stage has no main table, or for a relation
                        // whose related table is the main stage table's own source table.
                        CubeDimensionObjectFromRelation cubeDim = new CubeDimensionObjectFromRelation(this, tableRelation.TableRelation, CustomizationType.CustomDimFromTable);

                        this.DimensionActionItemsFromRelation.Add(cubeDim);

                    }

                }
            }
        }

        /// <summary>
        /// Collects the relations of every stage table backed by a SourceTable that has a relation
        /// list, then drops each relation item whose RelatedTableID matches none of them.
        /// </summary>
        public void RemoveUnusedActionItemsFromRelation()
        {

            List<TableRelation<SourceTable, SourceColumn>> sourceTableRelations = new List<TableRelation<SourceTable, SourceColumn>>();

            var stageTableObjects = this.FactObject.Stage.Tables.Where(x => (x as StageTableObject)?.SourceTable != null && (x as StageTableObject)?.SourceTable.GetType() == typeof(SourceTable) && ((x as StageTableObject)?.SourceTable as SourceTable).TableRelations != null) as IEnumerable<StageTableObject>;
            if(stageTableObjects!=null) stageTableObjects.ToList().ForEach(t => sourceTableRelations.AddRange(((t.SourceTable as SourceTable).TableRelations.Select(x => x.TableRelation))));

            for (int i = this.DimensionActionItemsFromRelation.Count - 1; i >= 0; i--)
            {
                var dimActionItem = this.DimensionActionItemsFromRelation[i];

                if (!sourceTableRelations.Any(t => dimActionItem.SourceTableRelation.RelatedTableID == t.RelatedTableID))
                {
                    // Deselect errors are swallowed and RemoveAt sits in finally, so a stale item
                    // leaves the list even when detaching it fails.
                    try
                    {
                        try
                        {
                            dimActionItem.Deselect();
                        }
                        catch (Exception) { }
                    }
                    finally
                    {
                        this.DimensionActionItemsFromRelation.RemoveAt(i);
                    }
                }

            }
        }

        /// <summary>
        /// Drops items whose column is gone, no longer used, or no longer typed as a dimension;
        /// e.g. switching a used, non-system column's ObjectType to Measure removes its item here
        /// and lets GenerateBaseMeasures offer it as a measure.
        /// </summary>
        public void RemoveUnusedActionItemsFromField()
        {
            for (int i = this.DimensionActionItemsFromField.Count - 1; i >= 0; i--)
            {
                var dimActionItem = this.DimensionActionItemsFromField[i];
                if (dimActionItem.StageColumn == null || !dimActionItem.StageColumn.Use || dimActionItem.StageColumn.ObjectType != StageColumnObjectType.Dimension)
                {
                    try
                    {
                        // As with relation items, a failed Deselect does not stop the removal in
                        // finally.
                        try
                        {
                            dimActionItem.Deselect();
                        }
                        catch (Exception) { }
                    }
                    finally
                    {
                        this.DimensionActionItemsFromField.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps an item only while its column is still listed in FactObject.OtherColumnObjects;
        /// with no fact or no list, every item is dropped.
        /// </summary>
        public void RemoveUnusuedActionItemsFromOtherColumn()
        {
            for (int i = this.DimensionActionItemsFromOtherColumn.Count - 1; i >= 0; i--)
            {
                var dimActionItem = this.DimensionActionItemsFromOtherColumn[i];
                if (this.FactObject != null && this.FactObject.OtherColumnObjects != null && this.FactObject.OtherColumnObjects.Contains(dimActionItem.StageColumn))
                {
                    continue;
                }
                else
                {
                    try
                    {
                        try
                        {
                            dimActionItem.Deselect();
                        }
                        catch (Exception) { }
                    }
                    finally
                    {
                        this.DimensionActionItemsFromOtherColumn.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Same pruning rule as for field items, applied to option-field items.
        /// </summary>
        public void RemoveUnusedActionItemsFromOptionField()
        {
            for (int i = this.DimensionActionItemsFromOptionField.Count - 1; i >= 0; i--)
            {
                var dimActionItem = this.DimensionActionItemsFromOptionField[i];
                if (dimActionItem == null || !dimActionItem.StageColumn.Use || dimActionItem.StageColumn.ObjectType != StageColumnObjectType.Dimension)
                {
                    try
                    {
                        try
                        {
                            dimActionItem.Deselect();
                        }
                        catch (Exception) { }
                    }
                    finally
                    {
                        this.DimensionActionItemsFromOptionField.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule for tables-union items, with Deselect and RemoveAt called directly.
        /// </summary>
        public void RemoveUnusedActionItemsFromTablesUnion()
        {
            for (int i = this.DimensionActionItemsFromTablesUnion.Count - 1; i >= 0; i--)
            {
                var dimActionItem = this.DimensionActionItemsFromTablesUnion[i];
                if (dimActionItem == null || !dimActionItem.StageColumn.Use || dimActionItem.StageColumn.ObjectType != StageColumnObjectType.Dimension)
                {
                    dimActionItem.Deselect();
                    this.DimensionActionItemsFromTablesUnion.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Only the list changes here; nothing is added to the cube or to the AMO measure group.
        /// </summary>
        public void AddCustomCubeDimension(ICubeDimCustom cubeDim)
        {
            this.DimensionActionItemsCustom.Add(cubeDim as CubeDimensionObjectCustom);
        }

        /// <summary>
        /// Removes from the list only; a cubeDim of another type casts to null and is not found.
        /// </summary>
        public void RemoveCustomCubeDimension(ICubeDimCustom cubeDim)
        {
            CubeDimensionObjectCustom cubeDimObject = cubeDim as CubeDimensionObjectCustom;
            if (this.DimensionActionItemsCustom.Contains(cubeDimObject))
                this.DimensionActionItemsCustom.Remove(cubeDimObject);
        }

        #endregion ----- Dimension and Measure Group Methods  -----

        #region ----- Measure Methods -----

        /// <summary>
        /// Asks the AMO measure collection whether the measure can be added and returns its
        /// message, or the missing-group text when there is no MeasureGroup.
        /// </summary>
        public string CanAddMeasureToMeasureGroup(Measure measure)
        {
            string eMsg = String.Empty;

            if (this.MeasureGroup != null)
                this.MeasureGroup.Measures.CanAdd(measure, out eMsg);
            else
                return "Analytical object for MeasureGroup is missing!";
            return eMsg;
        }

        /// <summary>
        /// Prunes measures with stale columns first, then creates one MeasureObject for each used,
        /// non-system measure column that has none yet. The prune leaves a StageColumn on every
        /// remaining MeasureObject, which the Equals lookup below needs.
        /// </summary>
        public void GenerateBaseMeasures()
        {
            this.RemoveUnusuedBaseMeasureObjects();

            foreach (StageTableObject table in this.FactObject.Stage.Tables)
            {
                foreach (StageColumnObject stageColumn in table.Columns.Where(col => !col.IsSystem == true && col.Use && col.ObjectType == StageColumnObjectType.Measure))
                {
                    MeasureObject measure = this.MeasureObjects.FirstOrDefault(x => x.StageColumn.Equals(stageColumn));
                    if (measure == null)
                    {
                        measure = new MeasureObject(stageColumn, this);
                        // The measure is attached to the group before its BI4Name is set.
                        this.AddBaseMeasureObject(measure);

                        // Set measure BI4Name and generate Bi4ID
                        measure.SetBI4NameAndInitializeLanguagesForBaseMeasure();

                    }
                }
            }
        }

        // Remove measure object if not used from source database
        void RemoveUnusuedBaseMeasureObjects()
        {

            for (int i = this.MeasureObjects.Count - 1; i >= 0; i--)
            {
                var measureObject = this.MeasureObjects[i];

                // Removes a measure when it has no column, when its non-system column is no longer
                // used, or when the column is no longer a measure; a system column stays even with
                // Use false.
                if (measureObject.StageColumn == null || (measureObject.StageColumn != null && !measureObject.StageColumn.IsSystem && !measureObject.StageColumn.Use) || measureObject.StageColumn.ObjectType != StageColumnObjectType.Measure)
                {
                    this.RemoveMeasureObject(measureObject);
                }
            }
        }

        // Add base measure object
        public void AddBaseMeasureObject(IMeasureObject measObj)
        {
            // Adds to MeasureObjects unless one with the same AnalyticalObjectId exists, then to
            // the AMO group unless that ID is already there. An AMO add that throws marks the
            // measure Bad_Duplicated with the exception text, and a measure without an AMO object
            // is marked Bad_MissingAnalysisObject but stays in the list.
            MeasureObject measObject = measObj as MeasureObject;


            if (this.MeasureGroup == null)
            {
                this.RefreshObjectState("Analytical object for Measure Group is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }

            if (!this.MeasureObjects.Any(x => x.AnalyticalObjectId == measObject.AnalyticalObjectId))
                this.MeasureObjects.Add(measObject);

            if (measObject.Measure != null)
            {
                if (!this.MeasureGroup.Measures.Contains(measObject.AnalyticalObjectId))
                {
                    try
                    {
                        this.MeasureGroup.Measures.Add(measObject.Measure);
                        measObject.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex)
                    {
                        // Set object state
                        measObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
            else
            {
                measObject.RefreshObjectState("Analytical object for Measure is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }
        }

        /// <summary>
        /// Extended measures built on this measure go first, then its AMO Measure if the group
        /// holds it, then the wrapper; each step checks membership, so a partly attached measure is
        /// still removed.
        /// </summary>
        public void RemoveMeasureObject(MeasureObject measObject)
        {
            // Check and remove any dependet extended measures
            this.RemoveMeasureObjectExtendedMeasures(measObject);

            if (this.MeasureGroup != null && measObject.Measure != null)
            {
                if (this.MeasureGroup.Measures.Contains(measObject.Measure))
                {
                    this.MeasureGroup.Measures.Remove(measObject.Measure);
                    measObject.OnAnalyticalComponentRemovedFromParentCollection();
                }
            }

            if (this.MeasureObjects.Contains(measObject))
                this.MeasureObjects.Remove(measObject);
        }

        /// <summary>
        /// Unlike AddBaseMeasureObject, the AMO group is updated before the list, and duplicates in
        /// CustomMeasureObjects are detected by AnalyticalObjectId; a measure that failed to attach
        /// is still listed, carrying its error state.
        /// </summary>
        public void AddCustomMeasureObject(IMeasureObject measureObject)
        {
            MeasureObject measObject = measureObject as MeasureObject;

            if (this.MeasureGroup == null)
            {
                this.RefreshObjectState("Analytical object for Measure Group is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }


            if (measObject.Measure != null)
            {
                if (!this.MeasureGroup.Measures.Contains(measObject.AnalyticalObjectId))
                {
                    try
                    {
                        this.MeasureGroup.Measures.Add(measObject.Measure);
                        measObject.OnAnalyticalComponentAddedInParentCollection();
                    }
                    catch (Exception ex)
                    {
                        // Set object state
                        measObject.RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
            }
            else
            {
                measObject.RefreshObjectState("Analytical object for Measure is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }

            if (!this.CustomMeasureObjects.Any(x => x.AnalyticalObjectId == measObject.AnalyticalObjectId))
                this.CustomMeasureObjects.Add(measObject);

        }

        /// <summary>
        /// Removes the AMO measure by ID rather than by object and drops the wrapper; returns true
        /// only when at least one extended measure based on it was removed as well, so false does
        /// not mean the measure was absent.
        /// </summary>
        public bool RemoveCustomMeasureObject(IMeasureObject measureObject)
        {
            MeasureObject measObject = measureObject as MeasureObject;

            if (this.MeasureGroup != null && measObject.Measure != null)
            {
                if (this.MeasureGroup.Measures.Contains(measObject.AnalyticalObjectId))
                {
                    this.MeasureGroup.Measures.Remove(measObject.AnalyticalObjectId);
                    measObject.OnAnalyticalComponentRemovedFromParentCollection();
                }
            }

            if (this.CustomMeasureObjects.Contains(measObject))
                this.CustomMeasureObjects.Remove(measObject);

            return RemoveMeasureObjectExtendedMeasures(measObject);
        }

        //Extended measures action items
        public void AddExtendedMeasure(IMeasureObjectBase measureObj)
        {
            // Wraps the base measure, cast to MeasureObject, as an extended measure of type
            // CustomMeasureExtended.
            ExtendedMeasureObject extendedMeasure = new ExtendedMeasureObject(measureObj as MeasureObject, CustomizationType.CustomMeasureExtended);
            this.ExtendedMeasures.Add(extendedMeasure);
        }

        public void RemoveExtendedMeasure(IExtendedMeasureObject extendedMeasureObj)
        {
            // Removes by reference after the cast; an object of another type casts to null and
            // matches nothing.
            this.ExtendedMeasures.Remove(extendedMeasureObj as ExtendedMeasureObject);
        }

        /// <summary>
        /// Deletes every extended measure whose BaseMeasure is this measure by ==, scanning
        /// backwards so RemoveAt leaves unvisited indices valid; e.g. with extended measures based
        /// on A, B, A, both A entries are removed and true is returned.
        /// </summary>
        bool RemoveMeasureObjectExtendedMeasures(MeasureObject measureObject)
        {
            bool removed = false;
            for (int i = this.ExtendedMeasures.Count - 1; i >= 0; i--)
            {
                if (this.ExtendedMeasures[i].BaseMeasure == measureObject)
                {
                    this.ExtendedMeasures.RemoveAt(i);
                    removed = true;
                }
            }

            return removed;
        }

        #endregion ----- Measure Methods -----

        #region --------- Fact Tables - Snowflake -------

        /// <summary>
        /// A null source does nothing. A SourceTable is added to the stage and, when it is not the
        /// first table and the selected stage table is also backed by a SourceTable, linked to it
        /// through AddRelatedTableWithConditions; the first table gives Count 1 and gets no link. A
        /// SourceFrameworkTable is added directly and is never related.
        /// </summary>
        public void AddTableOnFact(SourceObjectBase sourceTable, StageTableObject selectedStageTable = null)
        {
            if (sourceTable != null)
            {

                if (sourceTable.GetType() == typeof(SourceTable))
                {

                    StageTableObject table = AddFactTable(sourceTable as SourceTable);

                    if (FactObject.Stage.Tables.Count > 1 && sourceTable != null && selectedStageTable != null && selectedStageTable.SourceTable != null && selectedStageTable.SourceTable.GetType() == typeof(SourceTable))
                    {

                        table.AddRelatedTableWithConditions(selectedStageTable);

                    }

                }

                else if (sourceTable.GetType() == typeof(SourceFrameworkTable))
                    FactObject.Stage.AddTableToStage(sourceTable as SourceFrameworkTable, FactObject.DwhObjectType, ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact);

            }
        }

        private StageTableObject AddFactTable(SourceTable sourceTable)
        {
            // Passes the fact's DWH object type and the instance's DecimalPrecisionFact, plus
            // false as a fourth argument, which the framework-table branch leaves out.
            return FactObject.Stage.AddTableToStage(sourceTable, FactObject.DwhObjectType, ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact, false);
        }

        // Remove fact table from stage and other 
        public void RemoveFactTable(StageTableObject stageTable)
        {
            // Removes the table, then prunes field, option-field, tables-union and relation items
            // against what remains, then clears relation references to the table and notifies the
            // fact. Other-column items and measures are not pruned here.
            this.FactObject.Stage.RemoveTable(stageTable);
            this.RemoveUnusedActionItemsFromField();
            this.RemoveUnusedActionItemsFromOptionField();
            this.RemoveUnusedActionItemsFromTablesUnion();
            this.RemoveUnusedActionItemsFromRelation();
            this.FactObject.Stage.RemoveTableFromRelations(stageTable);
            this.FactObject.OnFactTableRemoved(stageTable);
        }

        #endregion -------- Fact Tables -------


        #region ----- Rebuild Methods -----

        /// <summary>
        /// Removes measure group dimensions whose cube dimension's Description equals the
        /// description text of CustomGlobalCubeDim, used here as a marker; runs backwards so
        /// RemoveAt leaves unvisited indices valid.
        /// </summary>
        public void RemoveCubeDimensionMeasureGroupDimensions()
        {
            for (int i = this.MeasureGroup.Dimensions.Count-1; i>=0 ; i--)
            {
                MeasureGroupDimension dimension = this.MeasureGroup.Dimensions[i];
                if (dimension.CubeDimension.Description == EnumHelper.GetEnumDescription(CustomizationType.CustomGlobalCubeDim))
                    this.MeasureGroup.Dimensions.RemoveAt(i);
            }
        }

        #endregion ----- Rebuild Methods -----

        #region ----- Translations Methods -----

        /// <summary>
        /// Replaces the AMO translations with this object's Translations: a non-empty value is
        /// copied, while an empty or null one gets a default caption, using the instance default
        /// language when the data source can be reached. ParentCubeObject must be set whenever a
        /// value is empty.
        /// </summary>
        internal override void RebuildTranslations()
        {
            if(this.MeasureGroup != null && this.Translations != null)
            {
                this.MeasureGroup.Translations.Clear();
                foreach (var item in this.Translations)
                {
                    if(item.Value != null && item.Value != String.Empty)
                        this.MeasureGroup.Translations.Add(item.Key, item.Value);
                    else if (this.ParentCubeObject.Parent != null && this.ParentCubeObject.Parent.CustomizationDataSource!=null)
                        this.MeasureGroup.Translations.Add(item.Key, this.GenerateDefaultCaptionValue(this.ParentCubeObject.Parent.CustomizationDataSource.InstanceDefaultLanguage));
                    else
                        this.MeasureGroup.Translations.Add(item.Key, this.GenerateDefaultCaptionValue());
                }

            }

        }

        // Languages methods for translations

        public override void AddNewLanguage(int code)
        {

            // Add language to base object
            base.AddNewLanguage(code);

            // A new language is pushed to base and custom measures only; dimension items and
            // extended measures are not updated here.
            if (this.MeasureObjects != null)
            {
                foreach (MeasureObject base_meas in this.MeasureObjects)
                    base_meas.AddNewLanguage(code);
            }
            if (this.CustomMeasureObjects != null)
            {
                foreach (MeasureObject cust_meas in this.CustomMeasureObjects)
                    cust_meas.AddNewLanguage(code);
            }
        }

        public override void DeleteLanguage(int code)
        {
            // Delete language from base object
            base.DeleteLanguage(code);

            // Deletion reaches the same members as AddNewLanguage: the base object, then base and
            // custom measures.
            if(this.MeasureObjects != null)
            {
                foreach (MeasureObject base_meas in this.MeasureObjects)
                    base_meas.DeleteLanguage(code);
            }
            if (this.CustomMeasureObjects != null)
            {
                foreach (MeasureObject cust_meas in this.CustomMeasureObjects)
                    cust_meas.DeleteLanguage(code);
            }
        }


        #endregion ----- Translations Methods -----


        #region ----- Display Folders -----

        #region ----- Display Folders - Availability ------

        public bool CanAddDisplayFolder(IDisplayFolder displayFolder)
        {
            // Folder availability and adds go to the parent cube, which owns the
            // DisplayFolderObjects that AvailableMeasureGroupDisplayFolders filters.
            return this.ParentCubeObject.CanAddDisplayFolder(displayFolder);
        }

        #endregion ----- Display Folders - Availability ------

        #region ----- Display Folders  - Actions -----

        public void AddDisplayFolder(IDisplayFolder displayFolder)
        {
            this.ParentCubeObject.AddDisplayFolder(displayFolder);
        }

        public void RemoveDisplayFolder(IDisplayFolder displayFolder)
        { }

        #endregion ----- Display Folders  - Actions -----

        #endregion ----- Display Folders -----

        #region ----- Rebuild Methods -----
        /// <summary>
        /// Writes the customization back into AMO objects. Every type sets Description; only
        /// CustomFact groups go on to rebuild the fact, translations, measures, dimensions, the
        /// Company link, the partition and the view table. Any exception is rethrown as
        /// WizardException ERROR_W31 with the original's message and its inner exception.
        /// </summary>
        public void RebuildMeasureGroupObject()
        {
            try
            {
                // Description is null for Standard and the enum description otherwise; the same
                // description scheme lets ReloadMeasuresFromAnalyticalMeasureGroup recognise
                // custom measures.
                if (this.CustomizationType == Model.Enums.CustomizationType.Standard)
                    this.MeasureGroup.Description = null;
                else
                    this.MeasureGroup.Description = EnumHelper.GetEnumDescription(this.CustomizationType);

                if (this.CustomizationType == CustomizationType.CustomFact)
                {

                    this.FactObject.RebuildFact();

                    this.RebuildTranslations();

                    foreach (var baseMeasureObject in this.MeasureObjects)
                        baseMeasureObject.RebuildMeasureObject();
                    foreach (var customMeasureObject in this.CustomMeasureObjects)
                        customMeasureObject.RebuildMeasureObject();

                    // The group is set to MOLAP storage with regular processing on every rebuild,
                    // replacing earlier settings.
                    this.MeasureGroup.StorageMode = Microsoft.AnalysisServices.StorageMode.Molap;
                    this.MeasureGroup.ProcessingMode = Microsoft.AnalysisServices.ProcessingMode.Regular;

                    // Rebuild Dimensions

                    foreach (var mgDimFromField in this.DimensionActionItemsFromField.Where(x => x.Deploy))
                    {
                        // Only deployed items are rebuilt, and the dimension itself only when its
                        // type matches this kind of item; an item whose dimension has another type
                        // rebuilds only its translations and measure group attributes.
                        if (mgDimFromField.DimensionObject.CustomizationType == CustomizationType.CustomDimFromField)
                            mgDimFromField.DimensionObject.Rebuild();

                        mgDimFromField.RebuildTranslations();
                        mgDimFromField.RebuildMeasureGroupAttributes();
                    }

                    if (this.DimensionActionItemsFromOtherColumn != null)
                    {
                        foreach (var mgDimFromOtherColumn in this.DimensionActionItemsFromOtherColumn.Where(x => x.Deploy))
                        {
                            // Other-column and tables-union items rebuild only attributes, not
                            // translations.
                            if (mgDimFromOtherColumn.DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
                                mgDimFromOtherColumn.DimensionObject.Rebuild();

                            mgDimFromOtherColumn.RebuildMeasureGroupAttributes();
                        }
                    }
                    foreach (var mgDimFromOptionField in this.DimensionActionItemsFromOptionField.Where(x => x.Deploy))
                    {
                        if (mgDimFromOptionField.DimensionObject.CustomizationType == CustomizationType.CustomDimFromOptionField)
                            mgDimFromOptionField.DimensionObject.Rebuild();

                        mgDimFromOptionField.RebuildTranslations();
                        mgDimFromOptionField.RebuildMeasureGroupAttributes();
                    }

                    foreach (var mgDimFromTablesUnion in this.DimensionActionItemsFromTablesUnion.Where(x => x.Deploy))
                    {
                        if (mgDimFromTablesUnion.DimensionObject.CustomizationType == CustomizationType.CustomDimFromTablesUnion)
                            mgDimFromTablesUnion.DimensionObject.Rebuild();

                        mgDimFromTablesUnion.RebuildMeasureGroupAttributes();
                    }

                    foreach (var mgDimFromRelation in this.DimensionActionItemsFromRelation.Where(x => x.Deploy))
                    {
                        // Relation items rebuild their dimension for both the plain and the
                        // overridden from-table types.
                        if (mgDimFromRelation.DimensionObject.CustomizationType == CustomizationType.CustomDimFromTable || mgDimFromRelation.DimensionObject.CustomizationType == CustomizationType.CustomOverridenDimFromTable)
                            mgDimFromRelation.DimensionObject.Rebuild();

                        mgDimFromRelation.RebuildTranslations();
                        mgDimFromRelation.RebuildMeasureGroupAttributes();
                    }

                    // Collects the DimensionID of each deployed custom item whose dimension is a
                    // StandardGlobalDim, for GlobalCubeDimensions.Rebuild at the end.
                    List<string> globalCubeDims = new List<string>();
                    foreach (var mgCustomDim in this.DimensionActionItemsCustom.Where(x => x.Deploy))
                    {
                        if (mgCustomDim.DimensionObject.CustomizationType == CustomizationType.CustomDimFromTable || mgCustomDim.DimensionObject.CustomizationType == CustomizationType.CustomOverridenDimFromTable)
                            mgCustomDim.DimensionObject.Rebuild();

                        mgCustomDim.RebuildTranslations();
                        mgCustomDim.RebuildMeasureGroupAttributes();

                        // Edit for Global cube
                        if (mgCustomDim.DimensionObject != null && mgCustomDim.DimensionObject.CustomizationType == CustomizationType.StandardGlobalDim)
                            globalCubeDims.Add(mgCustomDim.CubeDimension.DimensionID);
                        // End
                    }

                    if(this.DimensionActionItemsManyToMany != null)
                    {
                        foreach(var m2mDim in this.DimensionActionItemsManyToMany.Where(x => x.Deploy))
                        {
                            // Many-to-many items rebuild themselves as a whole.
                            m2mDim.Rebuild();
                        }
                    }


                    // When the fact carries a company ID, the group gets a regular 'Company'
                    // dimension; a missing cube dimension is added with name, ID and dimension ID
                    // all 'Company'. Otherwise any 'Company' measure group dimension is removed.
                    if (this.FactObject.UseCompanyID)
                    {
                        var cubeDim = this.ParentCubeObject.Cube.Dimensions.Find("Company");
                        if (cubeDim == null)
                        {
                            Dimension dim = this.ParentCubeObject.Parent.AnalysisDatabase.Dimensions.Find("Company");
                            cubeDim = this.ParentCubeObject.Cube.Dimensions.Add("Company", "Company", "Company");
                        }

                        var metagroupDim = this.MeasureGroup.Dimensions.Find("Company");
                        if (metagroupDim == null)
                        {
                            metagroupDim = new RegularMeasureGroupDimension("Company");
                            this.MeasureGroup.Dimensions.Add(metagroupDim);
                        }

                        (metagroupDim as RegularMeasureGroupDimension).Attributes.Clear();
                        // Attributes are cleared and rebuilt from the cube dimension: the key
                        // attribute binds to the fact table's integer CompanyID column, other
                        // attributes copy the dimension attribute's key columns. E.g. Schema 'dbo'
                        // and DWHTableName 'Sales' give table ID 'dbo_Sales'.
                        foreach (CubeAttribute attr in cubeDim.Attributes)
                        {
                            var dimAttr = attr.Attribute;
                            var newAttr = (metagroupDim as RegularMeasureGroupDimension).Attributes.Add(dimAttr.ID);
                            if (dimAttr.Usage == AttributeUsage.Key)
                            {
                                newAttr.Type = MeasureGroupAttributeType.Key;
                                newAttr.KeyColumns.Add(new DataItem(this.FactObject.Schema+"_"+this.FactObject.DWHTableName, "CompanyID", System.Data.OleDb.OleDbType.Integer));
                            }
                            else
                            {
                                foreach (DataItem attrKeycolumn in dimAttr.KeyColumns)
                                {
                                    // Each key column's Source is read as a ColumnBinding, whose
                                    // TableID and ColumnID are reused with the original data type.
                                    ColumnBinding cb = attrKeycolumn.Source as ColumnBinding;
                                    newAttr.KeyColumns.Add(new DataItem(cb.TableID, cb.ColumnID, attrKeycolumn.DataType));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (this.MeasureGroup.Dimensions.Contains("Company")) this.MeasureGroup.Dimensions.Remove("Company");
                    }

                    // The partition is looked up by the group's ID and created only when missing,
                    // so an existing partition keeps its settings; a new one is MOLAP with regular
                    // processing, bound to the view table Schema_DWHTableName.
                    Partition part = this.MeasureGroup.Partitions.Find(this.MeasureGroup.ID);
                    if (part == null)
                    {
                        part = this.MeasureGroup.Partitions.Add(this.MeasureGroup.Name, this.MeasureGroup.ID);
                        part.StorageMode = Microsoft.AnalysisServices.StorageMode.Molap;
                        part.ProcessingMode = Microsoft.AnalysisServices.ProcessingMode.Regular;
                        part.CurrentStorageMode = Microsoft.AnalysisServices.StorageMode.Molap;
                        part.Source = new DsvTableBinding(this.ParentCubeObject.Cube.Source.DataSourceViewID, this.FactObject.Schema + "_" + this.FactObject.DWHTableName);
                    }

                    // The partition binding and the Company key column both refer to the
                    // Schema_DWHTableName table, so it is added to the cube's data source view
                    // when missing.
                    if (!this.ParentCubeObject.Cube.DataSourceView.Schema.Tables.Contains(this.FactObject.Schema + "_" + this.FactObject.DWHTableName))
                        this.ParentCubeObject.Cube.DataSourceView.Schema.Tables.Add(this.FactObject.Schema + "_" + this.FactObject.DWHTableName);


                    // Global cube dimensions are rebuilt last, with the IDs collected from the
                    // custom items.
                    this.GlobalCubeDimensions.Rebuild(globalCubeDims);
                }
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W31", ex.Message, ex.InnerException, "MeasureGroupObject.Rebuild");
            }
        }

        #endregion ----- Rebuild Methods -----

        #region ----- Business Methods -----

        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            base.OnAnalyticalComponentAddedInParentCollection();

            // After the group is attached, the fact's DWH table name follows the group's
            // AnalyticalObjectId; detaching below resets it to an empty string.
            if (this.FactObject != null)
                this.FactObject.SetDwhTableName(this.AnalyticalObjectId);
        }

        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            base.OnAnalyticalComponentRemovedFromParentCollection();

            if (this.FactObject != null)
                this.FactObject.SetDwhTableName(String.Empty);
        }

        /// <summary>
        /// Replaces MeasureObjects with wrappers for the AMO group's measures, skipping those whose
        /// Description marks CustomMeasure or CustomMeasureCustom, so only standard measures come
        /// from AMO here. Nothing happens when there is no analytical component.
        /// </summary>
        private void ReloadMeasuresFromAnalyticalMeasureGroup()
        {
            if(this.AnalyticalModelComponent != null)
            {
                this.MeasureObjects.Clear();
                foreach (Measure measure in (this.AnalyticalModelComponent as MeasureGroup).Measures)
                {
                    if (measure.Description == EnumHelper.GetEnumDescription(CustomizationType.CustomMeasure) || measure.Description == EnumHelper.GetEnumDescription(CustomizationType.CustomMeasureCustom))
                        continue;

                    MeasureObject measureObject = new MeasureObject(measure);
                    this.MeasureObjects.Add(measureObject);
                }
            }
        }

        public string GetDecimalPrecisionFromInstance()
        {
            // Walks the same cube, database and data source chain as CustomizationDataSource to
            // read the instance's DecimalPrecisionFact.
            return this.ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact;
        }


        public override string ToString()
        {
            // Returns an empty string, not null, when BI4Name is unset.
            return (this.BI4Name!=null) ? this.BI4Name : String.Empty;
        }

        #endregion ----- Business Methods -----

        #endregion ===== METHODS =====
    }
}
