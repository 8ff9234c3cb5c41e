/*
 * Keeps one fact table of a tabular cube (a measure group) in step with its staged source tables,
 * its measures and its cube dimensions, using the Analysis Services Table held by the base class.
 * The Generate methods read FactObject.Stage to create or prune base measures and cube-dimension
 * candidates. The Add and Remove methods then attach or detach the matching measures, dimension
 * tables, fact columns and single-column relationships on the table's Model, naming each
 * relationship after the fact and the cube dimension. Rebuild and RebuildPbiXmla refresh the
 * in-memory table and all its children, while the ApplyToRelatedTableOnModel pair copies the same
 * content onto a table in a deployed model without removing anything extra that table holds. Most
 * steps walk Parent (the cube) and Parent.Parent (data source, model object and dimension
 * objects), so the parent cube must be set before they run.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using gudusoft.gsqlparser;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    /// <summary>
    /// A measure group whose tabular Table is owned by the TableObject base. The lists below are
    /// the wizard-side objects, and the Add, Remove and Rebuild methods mirror them onto that Table
    /// and its Model.
    /// </summary>
    public class TabularMeasureGroupObject : TableObject, IMeasureGroupObject
    {
        #region **PROPERTIES**

        #region *AnalyticalModelSynchro properties*
        /// <summary>
        /// Holds the staging definition (Stage, OtherColumnObjects, UseCompanyID) from which
        /// measures and cube dimensions are generated.
        /// </summary>
        public FactObject FactObject { get; set; }
        /// <summary>
        /// Measures generated from staged measure columns; GenerateBaseMeasures adds and prunes
        /// them, and RemoveMeasureObject turns their stage column off.
        /// </summary>
        public List<BaseMeasureObject> MeasureObjects { get; set; }
        public List<CustomMeasureObject> CustomMeasureObjects { get; set; }
        public List<DaxMeasureObject> DaxMeasureObjects { get; set; }
        /// <summary>
        /// Wrappers built on top of other measures. Their tabular measures are tagged as extended
        /// and are wiped from Table on each rebuild, so only this list keeps them across rebuilds.
        /// </summary>
        public List<ExtendedMeasureObject> ExtendedMeasures { get; set; }
        /// <summary>
        /// Each cube-dimension list keeps both candidates and deployed entries; most model work
        /// below only touches entries whose Deploy flag is set.
        /// </summary>
        public List<CubeDimensionFromField> CubeDimensionsFromField { get; set; }
        public List<CubeDimensionFromOtherColumn> CubeDimensionsFromOtherColumn { get; set; }
        public List<CubeDimensionFromOptionField> CubeDimensionsFromOptionField { get; set; }
        public List<CubeDimensionFromTablesUnion> CubeDimensionsFromTablesUnion { get; set; }
        public List<CubeDimensionFromTable> CubeDimensionsFromTable { get; set; }
        public List<CubeDimensionCustom> CubeDimensionsCustom { get; set; }

        /// <summary>
        /// Not serialized, so both constructors create it, always bound to this instance.
        /// </summary>
        [JsonIgnore]
        public MeasureGroupGlobalCubeDimensionsCore GlobalCubeDimensions { get; private set; }
        #endregion

        /// <summary>
        /// Not serialized; the JSON constructor leaves it null, so it must be assigned before any
        /// method that walks Parent or Parent.Parent.
        /// </summary>
        [JsonIgnore]
        public TabularCubeObject Parent
        {
            get;
            set;
        }

        [JsonIgnore]
        public DataSource4Customization CustomizationDataSource
        {
            // Yields null when the cube, or the cube's own parent, is not set, instead of
            // throwing.
            get { return Parent?.Parent?.CustomizationDataSource; }
        }
        #endregion

        #region  **CONSTRUCTORS**

        /// <summary>
        /// Used for JSON loading: it leaves FactObject, Parent and every list unset. IsOkStructured
        /// tolerates null lists, but Rebuild, AddNewLanguage and most other methods iterate the
        /// lists directly.
        /// </summary>
        [JsonConstructor]
        public TabularMeasureGroupObject() : base()
        {
            GlobalCubeDimensions = new TabMeasGroupGlobalCubeDimensions(this);
        }

        /// <summary>
        /// Builds an empty BI4Fact measure group with every list allocated, so later Add and
        /// Generate calls can append without null checks.
        /// </summary>
        public TabularMeasureGroupObject(TabularCubeObject parentCube) : base(CustObjType.BI4Fact)
        {
            MeasureObjects = new List<BaseMeasureObject>();
            CustomMeasureObjects = new List<CustomMeasureObject>();
            DaxMeasureObjects = new List<DaxMeasureObject>();
            ExtendedMeasures = new List<ExtendedMeasureObject>();
            CubeDimensionsFromField = new List<CubeDimensionFromField>();
            CubeDimensionsFromOtherColumn = new List<CubeDimensionFromOtherColumn>();
            CubeDimensionsFromOptionField = new List<CubeDimensionFromOptionField>();
            CubeDimensionsFromTablesUnion = new List<CubeDimensionFromTablesUnion>();
            CubeDimensionsFromTable = new List<CubeDimensionFromTable>();
            CubeDimensionsCustom = new List<CubeDimensionCustom>();
            GlobalCubeDimensions = new TabMeasGroupGlobalCubeDimensions(this);

            // A null parent cube is accepted; the group is then created without a Parent and
            // without languages taken from a parent.
            if (parentCube != null)
            {
                Parent = parentCube;
                InitializeLanguagesFromParentComponentObject(parentCube);
            }
                
            FactObject = new FactObject(this);
            this.BI4Name = string.Empty;
        }

        #endregion

        #region **FUNCTIONS**

        /// <summary>
        /// Returns false when the base rejects the new name. The duplicate check only runs while
        /// the group is not yet in its parent collection and the cube's grandparent has a model
        /// with tables. When that check fails, the state becomes Bad_Duplicated with the
        /// validator's message. In every other case the method returns true, and the state is reset
        /// to OK only when the check actually ran.
        /// </summary>
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                if (!IsAddedInParentCollection && Parent != null)
                {
                    if (Parent?.Parent?.ModelObject?.AllTables != null)
                    {
                        string validationError;
                        if (!TabularValidators.CanAdd(Parent, this, out validationError))
                        {
                            RefreshObjectState(validationError, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }
                        else
                            RefreshObjectState("", CustomizationObjectState.OK);
                    }
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Reports whether the group can be deployed. Its own name and its fact must be OK, there
        /// must be at least one base, custom or DAX measure already added to the parent collection,
        /// and every such measure and every deployed cube dimension must have an OK name. Extended
        /// measures and undeployed dimensions are ignored. For example, two added measures where
        /// one has a bad name gives false, and zero added measures gives false even if all
        /// dimensions are fine.
        /// </summary>
        public bool IsOkStructured()
        {

            if (NameState != CustomizationObjectState.OK) return false;
            if (!FactObject.IsOkStructured()) return false;
            {
                // Only measures already added in the parent collection count, so candidates that
                // were never added don't block validity.
                var allMeasures = new List<MeasureObjectBase>();
                if (MeasureObjects != null) allMeasures.AddRange(MeasureObjects.Where(x => x.IsAddedInParentCollection));
                if (CustomMeasureObjects != null) allMeasures.AddRange(CustomMeasureObjects.Where(x => x.IsAddedInParentCollection));
                if (DaxMeasureObjects != null) allMeasures.AddRange(DaxMeasureObjects.Where(x => x.IsAddedInParentCollection));
                // A group with no added measure is never considered structured.
                if (allMeasures.Count == 0) return false;

                if (allMeasures.Any(x => x.NameState != CustomizationObjectState.OK))
                {
                    return false;
                }
                else
                {
                    // No deployed dimension at all is acceptable; only the names of deployed ones
                    // are checked.
                    var allMgDims = new List<CubeDimensionBase>();
                    if (CubeDimensionsFromField != null) allMgDims.AddRange(CubeDimensionsFromField.Where(x => x.Deploy));
                    if (CubeDimensionsFromOtherColumn != null) allMgDims.AddRange(CubeDimensionsFromOtherColumn.Where(x => x.Deploy));
                    if (CubeDimensionsFromOptionField != null) allMgDims.AddRange(CubeDimensionsFromOptionField.Where(x => x.Deploy));
                    if (CubeDimensionsFromTablesUnion != null) allMgDims.AddRange(CubeDimensionsFromTablesUnion.Where(x => x.Deploy));
                    if (CubeDimensionsFromTable != null) allMgDims.AddRange(CubeDimensionsFromTable.Where(x => x.Deploy));
                    if (CubeDimensionsCustom != null) allMgDims.AddRange(CubeDimensionsCustom.Where(x => x.Deploy));
                    if (allMgDims.Count > 0 && allMgDims.Any(x => x.NameState != CustomizationObjectState.OK)) return false;
                    return true;
                }
             }
        }

        #region *AnalyticalModelSynchro functions*

        /// <summary>
        /// Override on rebuild
        /// </summary>
        public override void Rebuild()
        {
            // Any exception is rethrown as a WizardException with code ERROR_W31 and a message
            // prefixed with the fact name. It carries the caught exception's InnerException rather
            // than the caught exception itself.
            try
            {
                // Child objects are rebuilt only for the BI4Fact customization type; for any other
                // type only the base rebuild runs.
                if (this.CustomizationType == CustObjType.BI4Fact)
                {
                    // Measures tagged as extended are cleared from Table first, and the
                    // ExtendedMeasures list is rebuilt later in this same pass.
                    RemoveAnalyticalExtendedMeasures();
                    var emptyColName = "BI4EmptyColumn";
                    // Drops the placeholder column by name before the fact is rebuilt.
                    // CheckIfDummyColumnNeeded is the step that is called when a group is applied
                    // to a model.
                    if (Table.Columns.Contains(emptyColName)) Table.Columns.Remove(emptyColName);

                    // The fact is rebuilt before the measures and dimensions that hang off its
                    // columns; translations follow immediately after it.
                    FactObject.RebuildFact();
                    RebuildTranslations();
                    // Every measure in each list is rebuilt, whether or not it is added, unlike
                    // the dimensions below, which are filtered by Deploy.
                    foreach (var measure in MeasureObjects) measure.Rebuild();
                    foreach (var measure in CustomMeasureObjects) measure.Rebuild();
                    foreach (var measure in DaxMeasureObjects) measure.Rebuild();
                    foreach (var measure in ExtendedMeasures) measure.Rebuild();

                    // Only deployed cube dimensions are rebuilt, one list after another in a fixed
                    // order.
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsFromField.Where(x => x.Deploy)) cubeDim.Rebuild();
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOtherColumn.Where(x => x.Deploy)) cubeDim.Rebuild();
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOptionField.Where(x => x.Deploy)) cubeDim.Rebuild();
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTablesUnion.Where(x => x.Deploy)) cubeDim.Rebuild();
                    foreach (CubeDimensionFromTable cubeDim in CubeDimensionsFromTable.Where(x => x.Deploy)) cubeDim.Rebuild();
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsCustom.Where(x => x.Deploy)) cubeDim.Rebuild();

                    // The optional Company dimension and the global dimensions are rebuilt after
                    // the per-type dimensions have been rebuilt.
                    RebuildCompanyCubeDim(Table);

                    GlobalCubeDimensions.Rebuild();
                }

                // Runs for every customization type, after the child objects.
                base.Rebuild();
            }
            catch (Exception ex)
            {
                var errMessage = $"Fact '{BI4Name}': {Environment.NewLine}{ex.Message}";
                throw new WizardException("ERROR_W31", errMessage, ex.InnerException, "TabularMeasureGroupObject.Rebuild");
            }
        }

        /// <summary>
        /// Override on rebuild
        /// </summary>
        public override void RebuildPbiXmla()
        {
            // Wraps errors the same way as Rebuild, using this method's name as the source.
            try
            {
                // Follows the same sequence as Rebuild. Measures still use Rebuild, while cube
                // dimensions, the Company dimension and the global dimensions use their PbiXmla
                // variants.
                if (this.CustomizationType == CustObjType.BI4Fact)
                {
                    RemoveAnalyticalExtendedMeasures();
                    var emptyColName = "BI4EmptyColumn";
                    if (Table.Columns.Contains(emptyColName)) Table.Columns.Remove(emptyColName);

                    FactObject.RebuildFact();
                    RebuildTranslations();
                    foreach (var measure in MeasureObjects) measure.Rebuild();
                    foreach (var measure in CustomMeasureObjects) measure.Rebuild();
                    foreach (var measure in DaxMeasureObjects) measure.Rebuild();
                    foreach (var measure in ExtendedMeasures) measure.Rebuild();

                    // Only deployed dimensions take part, as in Rebuild.
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsFromField.Where(x => x.Deploy)) cubeDim.RebuildPbiXmla();
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOtherColumn.Where(x => x.Deploy)) cubeDim.RebuildPbiXmla();
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOptionField.Where(x => x.Deploy)) cubeDim.RebuildPbiXmla();
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTablesUnion.Where(x => x.Deploy)) cubeDim.RebuildPbiXmla();
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTable.Where(x => x.Deploy)) cubeDim.RebuildPbiXmla();
                    foreach (CubeDimensionBase cubeDim in CubeDimensionsCustom.Where(x => x.Deploy)) cubeDim.RebuildPbiXmla();

                    // The flag makes AddCompanyCubeDim rebuild a newly attached Company table with
                    // RebuildPbiXmla.
                    RebuildCompanyCubeDim(Table, true);

                    (GlobalCubeDimensions as TabMeasGroupGlobalCubeDimensions).RebuildPbiXmla();
                }

                // Runs for every customization type, after the child objects.
                base.RebuildPbiXmla();
            }
            catch (Exception ex)
            {
                var errMessage = $"Fact '{BI4Name}': {Environment.NewLine}{ex.Message}";
                throw new WizardException("ERROR_W31", errMessage, ex.InnerException, "TabularMeasureGroupObject.RebuildPbiXmla");
            }
        }

        /// <summary>
        /// Recreates every partition of the given table, or of this group's own Table when none is
        /// passed. The partition settings are found by matching the cube entry to Parent's named id
        /// and the fact entry to this group's id. If no entry matches, the entry is inactive, or it
        /// has no date column, a single query-sourced partition is generated instead of monthly
        /// ones.
        /// </summary>
        public override void RebuildPartitions(Table table = null)
        {

            if (table == null) table = Table;
            // Parent and Parent.Parent are dereferenced without null checks, so both must be set;
            // the ?. only covers a missing cube entry.
            var fact = Parent.Parent.CustomizationDataSource.TabularCubePartitions.FirstOrDefault(x => x.Id == Parent.GenerateNamedObjectId())?.FactPartitions.FirstOrDefault(x => x.Id == GenerateNamedObjectId());
            if (table != null)
            {
                // Existing partitions are always cleared before new ones are added, so a second
                // call doesn't duplicate them.
                table.Partitions.Clear();
                if (fact != null && fact.IsActive && !string.IsNullOrEmpty(fact.DateColumnName))
                {

                    var startYear = Parent.Parent.CustomizationDataSource.Instance.StartYear;

                    // One partition per calendar month from the instance's StartYear through
                    // December of the current year, including months still ahead. For example, a
                    // start year two years before the current one yields 36 partitions. A start
                    // year later than the current year yields none, which leaves the table with no
                    // partitions.
                    while (startYear <= DateTime.Now.Year)
                    {
                        for (var i = 1; i < 13; i++)
                        {
                            // DaysInMonth sets the true last day of each month, so February ends
                            // on the 28th or 29th depending on the year.
                            var daysCnt = DateTime.DaysInMonth(startYear, i);
                            var startDate = new DateTime(startYear, i, 1);
                            var endDate = new DateTime(startYear, i, daysCnt);
                        
                            TabularUtils.GenerateTabularPartition(table, fact.DateColumnName, startDate, endDate);
                        }
                        startYear++;
                    }
                }
                else
                    GeneratePartitionWithQueryPartitionSource(table);
            }
        }

        /// <summary>
        /// Same selection and monthly loop as RebuildPartitions, but builds partitions through
        /// GeneratePbiPartition and falls back to an M-sourced partition.
        /// </summary>
        public override void RebuildPartitionsPbiXmla(Table table = null)
        {

            if (table == null) table = Table;
            // Parent and Parent.Parent must both be set; only a missing cube entry is tolerated.
            var fact = Parent.Parent.CustomizationDataSource.TabularCubePartitions.FirstOrDefault(x => x.Id == Parent.GenerateNamedObjectId())?.FactPartitions.FirstOrDefault(x => x.Id == GenerateNamedObjectId());
            if (table != null)
            {
                // Clearing first keeps repeated calls from stacking partitions.
                table.Partitions.Clear();
                if (fact != null && fact.IsActive && !string.IsNullOrEmpty(fact.DateColumnName))
                {

                    var startYear = Parent.Parent.CustomizationDataSource.Instance.StartYear;

                    // Generates monthly partitions from StartYear through December of the current
                    // year, twelve per year.
                    while (startYear <= DateTime.Now.Year)
                    {
                        for (var i = 1; i < 13; i++)
                        {
                            var daysCnt = DateTime.DaysInMonth(startYear, i);
                            var startDate = new DateTime(startYear, i, 1);
                            var endDate = new DateTime(startYear, i, DateTime.DaysInMonth(startYear, i));

                            TabularUtils.GeneratePbiPartition(table, fact.DateColumnName, startDate, endDate);
                        }
                        startYear++;
                    }
                }
                else
                    GeneratePartitionWithMPartitionSource(table);
            }
        }

        /// <summary>
        /// Apply the new Table structure but don't remove what's doesn't fit in the new structure
        /// </summary>
        /// <param name="model"></param>
        public void ApplyToRelatedTableOnModel(global::Microsoft.AnalysisServices.Tabular.Model model)
        {
            // Locates this group's table in the target model, or adds a clone of the in-memory
            // Table when there is none. The measures and deployed dimensions are then copied onto
            // it without any removal step. Partitions come after the columns, the dummy-column
            // check follows, and translations are copied last.
            var factTable = TabularUtils.GetExistingFactTable(model, this);

            if (factTable == null)
            {
                // The clone carries the in-memory structure; the steps below still copy the
                // measures and dimensions onto it.
                factTable = Table.Clone();
                model.Tables.Add(factTable);
            }
            // The hidden flag is taken from the in-memory Table even when the model already had
            // this table.
            factTable.IsHidden = Table.IsHidden;
            // All measures are copied; only the cube-dimension loops below filter on Deploy.
            foreach (var measure in MeasureObjects) measure.CopyToModel(factTable);
            foreach (var measure in CustomMeasureObjects) measure.CopyToModel(factTable);
            foreach (var measure in DaxMeasureObjects) measure.CopyToModel(factTable);
            foreach (var measure in ExtendedMeasures) measure.CopyToModel(factTable);

            // Each deployed dimension goes through the non-PbiXmla path, so dimension partitions
            // use RebuildPartitions.
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromField.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, false);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOptionField.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, false);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOtherColumn.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, false);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTablesUnion.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, false);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTable.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, false);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsCustom.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, false);

            // Adds or removes the Company column and relation on the model table depending on
            // FactObject.UseCompanyID.
            RebuildCompanyCubeDim(factTable);

            ((GlobalCubeDimensions as TabMeasGroupGlobalCubeDimensions)).CopyGlobalDimsToModel(factTable);

            // Partitions are rebuilt on the model table itself; existing ones there are cleared
            // first.
            RebuildPartitions(factTable);

            CheckIfDummyColumnNeeded(factTable);

            CopyTranslationsToModelCulturesObjectTranslations(factTable);
        }


        /// <summary>
        /// Apply the new Table structure but don't remove what's doesn't fit in the new structure
        /// Pbi Xmla
        /// </summary>
        /// <param name="model"></param>
        public void ApplyToRelatedTableOnModelPbiXmla(global::Microsoft.AnalysisServices.Tabular.Model model)
        {
            // Same as ApplyToRelatedTableOnModel, but dimensions, the Company dimension, the
            // global dimensions and the partitions use the PbiXmla variants.
            var factTable = TabularUtils.GetExistingFactTable(model, this);

            if (factTable == null)
            {
                factTable = Table.Clone();
                model.Tables.Add(factTable);
            }
            factTable.IsHidden = Table.IsHidden;
            foreach (var measure in MeasureObjects) measure.CopyToModel(factTable);
            foreach (var measure in CustomMeasureObjects) measure.CopyToModel(factTable);
            foreach (var measure in DaxMeasureObjects) measure.CopyToModel(factTable);
            foreach (var measure in ExtendedMeasures) measure.CopyToModel(factTable);

            // Passing true makes CopyToModel rebuild each dimension table's partitions with
            // RebuildPartitionsPbiXmla.
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromField.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, true);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOptionField.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, true);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOtherColumn.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, true);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTablesUnion.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, true);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTable.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, true);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsCustom.Where(x => x.Deploy)) cubeDim.CopyToModel(factTable, true);

            RebuildCompanyCubeDim(factTable, true);

            ((GlobalCubeDimensions as TabMeasGroupGlobalCubeDimensions)).CopyGlobalDimsToModelPbiXmla(factTable);

            // Clears and regenerates partitions on the model table using the PbiXmla builders.
            RebuildPartitionsPbiXmla(factTable);

            CheckIfDummyColumnNeeded(factTable);

            CopyTranslationsToModelCulturesObjectTranslations(factTable);
        }

        public Table RemoveMesGroupWizardObjectsOnModelTable(global::Microsoft.AnalysisServices.Tabular.Model model)
        {
            // Returns null and changes nothing when the model has no table for this group.
            var factTable = TabularUtils.GetExistingFactTable(model, this);

            if (factTable != null)
            {
                TabularUtils.RemoveTranslations(factTable);
                // Locked columns are read from the in-memory Table, not from the model table, and
                // are passed on to RemoveWizardObjectsFact.
                var allLockedCols = TabularUtils.GetAllFactTableLockedColumns(this.Table);
                TabularUtils.RemoveWizardObjectsFact(factTable, allLockedCols);
            }
            return factTable;
        }

        /// <summary>
        /// Ensures the table has the application-area annotation. Its value is taken from the
        /// parent cube's name with "Analysis" removed and then passed through RemoveWhiteSpaces.
        /// For example, a cube named "Sales Analysis" becomes "Sales " before RemoveWhiteSpaces
        /// runs. When the group is not yet added, or has no parent, the value is set to null, but
        /// the annotation itself stays on the table.
        /// </summary>
        protected override void SetAnalyticalObjectAreaNameAnnotation()
        {
            var appAreaAnnoName = EnumHelper.GetEnumDescription(BI4AnnotationType.ApplicationArea);
            var appAreaAnno = Table.Annotations.FirstOrDefault(x => x.Name == appAreaAnnoName);
            if (appAreaAnno == null)
            {
                // Created only once; later calls reuse the annotation found by name.
                appAreaAnno = new Annotation
                {
                    Name = appAreaAnnoName
                };
                Table.Annotations.Add(appAreaAnno);
            }
            if (IsAddedInParentCollection && Parent != null) appAreaAnno.Value = Parent.BI4Name.Replace("Analysis", "").RemoveWhiteSpaces();
            else
                appAreaAnno.Value = null;
        }

        /// <summary>
        /// Adds table to fact.
        /// </summary>
        /// <param name="sourceTable">The source table.</param>
        /// <param name="selectedStageTable">The selected stage table.</param>
        public void AddTableOnFact(SourceObjectBase sourceTable, StageTableObject selectedStageTable = null)
        {
            // Exact type checks are used, so subclasses of SourceTable or SourceFrameworkTable
            // match neither branch and nothing is staged. The base measures' data column names are
            // still refreshed in that case.
            if (sourceTable.GetType() == typeof(SourceTable))
            {
                SourceTable table = sourceTable as SourceTable;
                // Source tables are staged with the last argument false; framework tables below
                // use the method's default for it.
                var newStageTable = FactObject.Stage.AddTableToStage(table, FactObject.DwhObjectType, GetDecimalPrecisionFromInstance(), false);
                // A relation to the selected stage table is added only when one was passed and its
                // own source is exactly a SourceTable.
                if (FactObject.Stage.Tables.Count>0 && table!=null && selectedStageTable!=null && selectedStageTable.SourceTable!=null && selectedStageTable.SourceTable.GetType()==typeof(SourceTable))
                {
                    newStageTable.AddRelatedTableWithConditions(selectedStageTable);
                }
            }
            else if (sourceTable.GetType() == typeof(SourceFrameworkTable))
            {
                SourceFrameworkTable fwTable = sourceTable as SourceFrameworkTable;
                FactObject.Stage.AddTableToStage(fwTable, FactObject.DwhObjectType, GetDecimalPrecisionFromInstance());
            }
            // Staging changes the column set, so every base measure re-derives its data column
            // name afterwards.
            foreach (var measure in MeasureObjects) measure.SetDataColumnName();
        }

        public void RemoveTableFromFact(StageTableObject stageTableObject)
        {
            // Only the stage changes. Measures and cube dimensions built from that table's columns
            // stay in their lists until the Generate methods prune them.
            FactObject.Stage.RemoveTable(stageTableObject);
        }
        #endregion

        /// <summary>
        /// Base first, then base and custom measures. DAX and extended measures are not given the
        /// new language. Among cube dimensions, only those already added in the parent collection
        /// get it.
        /// </summary>
        public override void AddNewLanguage(int code)
        {
            base.AddNewLanguage(code);
            foreach (var measure in MeasureObjects) measure.AddNewLanguage(code);
            foreach (var measure in CustomMeasureObjects) measure.AddNewLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromField.Where(x => x.IsAddedInParentCollection)) cubeDim.AddNewLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOtherColumn.Where(x => x.IsAddedInParentCollection)) cubeDim.AddNewLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOptionField.Where(x => x.IsAddedInParentCollection)) cubeDim.AddNewLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTablesUnion.Where(x => x.IsAddedInParentCollection)) cubeDim.AddNewLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTable.Where(x => x.IsAddedInParentCollection)) cubeDim.AddNewLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsCustom.Where(x => x.IsAddedInParentCollection)) cubeDim.AddNewLanguage(code);
        }
        public override void DeleteLanguage(int code)
        {
            // Unlike AddNewLanguage, the code is removed from every cube dimension, whether or not
            // it was added.
            base.DeleteLanguage(code);
            foreach (var measure in MeasureObjects) measure.DeleteLanguage(code);
            foreach (var measure in CustomMeasureObjects) measure.DeleteLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromField) cubeDim.DeleteLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOtherColumn) cubeDim.DeleteLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromOptionField) cubeDim.DeleteLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTablesUnion) cubeDim.DeleteLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsFromTable) cubeDim.DeleteLanguage(code);
            foreach (CubeDimensionBase cubeDim in CubeDimensionsCustom) cubeDim.DeleteLanguage(code);
        }

        public override int GetInstanceDefaultLanguageCode()
        {
            // Needs both Parent and Parent.Parent set.
            return Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage;
        }
        #endregion

        #region **PRIVATE AND INTERNAL FUNCTIONS**

        #region *AnalyticalModelSynchro functions*
        /// <summary>
        /// Does nothing unless this group's name is OK. Any exception while building the dimension
        /// table or relation deselects the dimension instead of propagating, so the caller sees no
        /// error.
        /// </summary>
        internal void AddCubeDimension(CubeDimensionBase cubeDim)
        {
            if (NameState == CustomizationObjectState.OK)
            {
                try
                {
                    // The created or reused dimension table is stored on the cube dimension before
                    // it is notified that it was added.
                    cubeDim.AnalyticalMetadataObject = AddCubeDimensionTableAndRelation(cubeDim, Table);
                    cubeDim.OnAnalyticalComponentAddedInParentCollection();
                }
                catch (Exception)
                {
                    cubeDim.Deselect();
                }
            }
        }

        /// <summary>
        /// Copies one cube dimension onto a deployed fact table. It runs only when this group's
        /// name is OK. When the returned table isn't attached to a model, the table of the same
        /// name in the fact's model is used instead. If none exists, the method stops there without
        /// setting the description, partitions or translations.
        /// </summary>
        internal void CopyToModel(CubeDimensionBase cubeDim, Table factTable, bool isPbiXmla = false)
        {
            if (NameState == CustomizationObjectState.OK)
            {
                var dimTable = AddCubeDimensionTableAndRelation(cubeDim, factTable);

                if (dimTable != null && dimTable.Model == null)
                    dimTable = factTable.Model.Tables.FirstOrDefault(x => x.Name == dimTable.Name);
                if (dimTable == null)
                    return;

                // The description comes from the cube dimension's own in-memory table, not from
                // the reused model table.
                dimTable.Description = cubeDim.Table.Description;
                // Usar el parámetro isPbiXmla para llamar a la versión correspondiente
                if (isPbiXmla)
                    cubeDim.RebuildPartitionsPbiXmla(dimTable);
                else
                    cubeDim.RebuildPartitions(dimTable);

                // Translations are copied last, after partitions are rebuilt.
                cubeDim.CopyTranslationsToModelCulturesObjectTranslations(dimTable);
            }
        }

        /// <summary>
        /// Dispatches on the cube dimension's customization type to create or reuse the dimension
        /// table, then links the fact to it. Types not listed return null and add no relationship.
        /// </summary>
        private Table AddCubeDimensionTableAndRelation(CubeDimensionBase cubeDim, Table factTable)
        {
            Table tbl = null;

            switch (cubeDim.CustomizationType)
            {
                case CustObjType.BI4CubeDimFromField:
                    tbl = AddCubeDimensionFromField(cubeDim as CubeDimensionFromField, factTable);
                    // The cast selects the from-field overload of
                    // AddFactDimSingleColumnRelationship, which picks the dimension-side column by
                    // the rules for date, other-column and key-attribute dimensions.
                    AddFactDimSingleColumnRelationship(cubeDim as CubeDimensionFromField, factTable, tbl);
                    break;
                case CustObjType.BI4CubeDimFromOtherColumn:
                    tbl = AddCubeDimFromOtherColumn(cubeDim as CubeDimensionFromOtherColumn, factTable);
                    // With a dimension table, the from-field overload is used for the relation.
                    // Without one, only the fact column is ensured, cloned from ColumnOnFact when
                    // missing, and no relationship is created.
                    if (tbl != null) AddFactDimSingleColumnRelationship(cubeDim as CubeDimensionFromField, factTable, tbl);
                    else
                    {
                        var col = factTable.Columns.FirstOrDefault(x => x.Name == cubeDim.ColumnOnFact.Name);
                        if (col == null)
                        {
                            col = cubeDim.ColumnOnFact.Clone();
                            factTable.Columns.Add(col);
                        }
                    }
                    break;
                case CustObjType.BI4CubeDimFromOptionField:
                    tbl = AddCubeDimensionFromOptionField(cubeDim as CubeDimensionFromOptionField, factTable);
                    // All remaining types use the generic overload, which joins on the dimension's
                    // use-in-relation attribute column.
                    AddFactDimSingleColumnRelationship(cubeDim, factTable, tbl);
                    break;
                case CustObjType.BI4CubeDimFromMultipleTables:
                    tbl = AddCubeDimensionFromMultipleTables(cubeDim as CubeDimensionFromTablesUnion, factTable);
                    AddFactDimSingleColumnRelationship(cubeDim, factTable, tbl);
                    break;
                case CustObjType.BI4CubeDimFromTable:
                    tbl = AddCubeDimensionFromTable(cubeDim as CubeDimensionFromTable, factTable);
                    AddFactDimSingleColumnRelationship(cubeDim, factTable, tbl);
                    break;
                case CustObjType.BI4CubeDimCustom:
                    tbl = AddCubeDimensionCustom(cubeDim as CubeDimensionCustom, factTable);
                    AddFactDimSingleColumnRelationship(cubeDim, factTable, tbl);
                    break;
                case CustObjType.GlobalCubeDimension:
                    tbl = AddCubeDimensionGlobal(cubeDim as CubeDimensionGlobal, factTable);
                    AddFactDimSingleColumnRelationship(cubeDim, factTable, tbl);
                    break;

            }
            return tbl;
        }

        /// <summary>
        /// Detaches the dimension from this group's own Table, then notifies the dimension.
        /// </summary>
        protected internal void RemoveCubeDimension(CubeDimensionBase cubeDim)
        {
            RemoveCubeDimensionTableAndRelation(cubeDim, Table);
            cubeDim.OnAnalyticalComponentRemovedFromParentCollection();
        }
        private void RemoveCubeDimensionTableAndRelation(CubeDimensionBase cubeDim, Table factTable)
        {
            // The relationship and the fact column are removed first, for every type, before the
            // type-specific cleanup.
            RemoveFactDimSingleColumnRelationship(cubeDim, factTable);
            switch (cubeDim.CustomizationType)
            {
                case CustObjType.BI4CubeDimFromField:
                    RemoveCubeDimensionFromField(cubeDim as CubeDimensionFromField, factTable);
                    break;
                case CustObjType.BI4CubeDimFromOtherColumn:
                    RemoveCubeDimFromOtherColumn(cubeDim as CubeDimensionFromOtherColumn, factTable);
                    break;
                case CustObjType.BI4CubeDimFromOptionField:
                    RemoveCubeDimensionFromOptionField(cubeDim as CubeDimensionFromOptionField, factTable);
                    break;
                case CustObjType.BI4CubeDimFromMultipleTables:
                    RemoveCubeDimensionFromMultipleTables(cubeDim as CubeDimensionFromTablesUnion, factTable);
                    break;
                case CustObjType.BI4CubeDimFromTable:
                    RemoveCubeDimensionFromTable(cubeDim as CubeDimensionFromTable, factTable);
                    break;
                case CustObjType.BI4CubeDimCustom:
                    RemoveCubeDimensionCustom(cubeDim as CubeDimensionCustom, factTable);
                    break;
                case CustObjType.GlobalCubeDimension:
                    RemoveCubeDimensionGlobal(cubeDim as CubeDimensionGlobal, factTable);
                    break;
            }
        }

        /// <summary>
        /// Prepares the group for removal. Every deployed cube dimension is deselected, walking
        /// each list from last to first. The names of dimension objects tied to one type per list
        /// are collected and returned: from-field, other-column, option-field, multiple-tables, and
        /// BI4DimFromTable for both the table and the custom lists. A dimension shared by two
        /// entries is listed once per entry. The Company dimension, global dimensions and extended
        /// measures are then removed from Table.
        /// </summary>
        protected internal List<string> OnRemoveMeasureGroupObject()
        {
            List<string> dimsToBeRemoved = new List<string>();

            for (var i = CubeDimensionsFromField.Count - 1; i >= 0; i--)
            {
                CubeDimensionBase col = CubeDimensionsFromField[i];
                if (col.Deploy)
                {
                    // Only dimension objects of the matching type are reported, so a from-field
                    // entry pointing at a dimension of another type, such as the shared Date
                    // dimension, is not included.
                    if (col.DimensionObject != null && col.DimensionObject.CustomizationType == CustObjType.BI4DimFromField)
                        dimsToBeRemoved.Add(col.DimensionObject.BI4Name);
                    col.Deselect();
                }
            }
            for (var i = CubeDimensionsFromOtherColumn.Count - 1; i >= 0; i--)
            {
                CubeDimensionBase col = CubeDimensionsFromOtherColumn[i];
                if (col.Deploy)
                {
                    if (col.DimensionObject != null && col.DimensionObject.CustomizationType == CustObjType.BI4DimFromOtherColumn)
                        dimsToBeRemoved.Add(col.DimensionObject.BI4Name);
                    col.Deselect();
                }
            }
            for (var i = CubeDimensionsFromOptionField.Count - 1; i >= 0; i--)
            {
                CubeDimensionBase col = CubeDimensionsFromOptionField[i];
                if (col.Deploy)
                {
                    if (col.DimensionObject != null && col.DimensionObject.CustomizationType == CustObjType.BI4DimFromOptionField)
                        dimsToBeRemoved.Add(col.DimensionObject.BI4Name);
                    col.Deselect();
                }
            }
            for (var i = CubeDimensionsFromTablesUnion.Count - 1; i >= 0; i--)
            {
                CubeDimensionBase col = CubeDimensionsFromTablesUnion[i];
                if (col.Deploy)
                {
                    if (col.DimensionObject != null && col.DimensionObject.CustomizationType == CustObjType.BI4DimFromMultipleTables)
                        dimsToBeRemoved.Add(col.DimensionObject.BI4Name);
                    col.Deselect();
                }
            }
            for (var i = CubeDimensionsFromTable.Count - 1; i >= 0; i--)
            {
                CubeDimensionBase col = CubeDimensionsFromTable[i];
                if (col.Deploy)
                {
                    if (col.DimensionObject != null && col.DimensionObject.CustomizationType == CustObjType.BI4DimFromTable)
                        dimsToBeRemoved.Add(col.DimensionObject.BI4Name);
                    col.Deselect();
                }
            }
            for (var i = CubeDimensionsCustom.Count - 1; i >= 0; i--)
            {
                CubeDimensionBase col = CubeDimensionsCustom[i];
                if (col.Deploy)
                {
                    // Custom cube dimensions are reported only when their dimension object has
                    // type BI4DimFromTable.
                    if (col.DimensionObject != null && col.DimensionObject.CustomizationType == CustObjType.BI4DimFromTable)
                        dimsToBeRemoved.Add(col.DimensionObject.BI4Name);
                    col.Deselect();
                }
            }

            // Runs after all deselections, using this group's own Table.
            RemoveCompanyCubeDim(Table);
            GlobalCubeDimensions.RemoveAnalyticalCubeDimensions();

            RemoveAnalyticalExtendedMeasures();

            return dimsToBeRemoved;

        }

        #endregion

        #region *AnalyticalModelSynchro functions CUBE DIMENSIONS*

        /// <summary>
        /// Prunes stale candidates first, then adds one candidate per eligible staged column or
        /// relation that doesn't have one yet. Matching is by StageColumn reference, so repeated
        /// calls add nothing new. Candidates start undeployed unless their constructors say
        /// otherwise; this method never deploys them.
        /// </summary>
        public void GenerateCubeDimensionCandidates(IEnumerable<IDimensionObject> availableDimensionObjects)
        {
            RemoveUnusuedCubeDimensions();
            foreach (StageTableObject table in FactObject.Stage.Tables)
            {

                #region *SOURCE TABLES*

                // Only stage tables whose source is exactly SourceTable get relation-based and
                // option-field candidates; any other source falls to the framework branch.
                if (table.SourceTable != null && table.SourceTable.GetType() == typeof(SourceTable))
                {
                    GenerateCubeDimFromTableCandidates(table);
                    //Dimensions from fields
                    foreach (StageColumnObject stageColumn in table.Columns.Where(col => col.Use && col.ObjectType == StageColumnObjectType.Dimension && col.SourceColumn != null && col.SourceColumn.GetType() == typeof(SourceColumn)))
                    {
                        var sourceCol = stageColumn.SourceColumn as SourceColumn;

                        //Dimensions from OptionFields
                        if (sourceCol.OptionFieldValues != null)
                        {
                            // A column with option values becomes an option-field candidate unless
                            // its relation is one-to-many. A column with option values and a
                            // one-to-many relation gets no candidate from any branch.
                            if ((sourceCol.SourceRelation == null ||
                                sourceCol.SourceRelation != null && sourceCol.SourceRelation.RelationType != EnumSourceRelationType.OneToMany) 
                                && ! CubeDimensionsFromOptionField.Any(x => x.StageColumn == stageColumn))
                            {
                                //Create basic CUBEDIMENSION from OPTION FIELD
                                var cubeDim = new CubeDimensionFromOptionField(this, stageColumn);
                                // Without option values, a one-to-many relation makes a
                                // tables-union candidate; otherwise a from-field candidate is
                                // made.
                                CubeDimensionsFromOptionField.Add(cubeDim);
                            }
                        }
                        else
                        {
                            //Dimensions from TablesUnion
                            if (sourceCol.SourceRelation != null && sourceCol.SourceRelation.RelationType == EnumSourceRelationType.OneToMany &&
                                !CubeDimensionsFromTablesUnion.Any(x => x.StageColumn == stageColumn))
                            {
                                //Create basic CUBEDIMENSION from TABLES UNION
                                var cubeDim = new CubeDimensionFromTablesUnion(this, stageColumn, CustObjType.BI4CubeDimFromMultipleTables);
                                CubeDimensionsFromTablesUnion.Add(cubeDim);
                            }
                            //Dimensions from field Existing or With Rules
                            else if ((sourceCol.SourceRelation == null ||
                                sourceCol.SourceRelation != null && sourceCol.SourceRelation.RelationType != EnumSourceRelationType.OneToMany)
                                && !CubeDimensionsFromField.Any(x => x.StageColumn == stageColumn))
                            {
                                //Create basic CUBEDIMENSION from field WITH RULES
                                var dimObjectID = Utils.GenerateIDForDimensionsFromField(stageColumn);
                                TabularDimensionObject dimObject = null;
                                // The field type is compared case-insensitively, so "DateTime2"
                                // becomes "datetime2" and maps to the shared dimension named
                                // "Date". Other types look for a from-field dimension whose name
                                // equals the generated ID. If none matches, dimObject stays null
                                // and the candidate is still created.
                                if ((stageColumn.SourceColumn as SourceColumn).FieldType.ToLowerInvariant() == "datetime" ||
                                    (stageColumn.SourceColumn as SourceColumn).FieldType.ToLowerInvariant() == "date" ||
                                    (stageColumn.SourceColumn as SourceColumn).FieldType.ToLowerInvariant() == "datetime2")
                                    dimObject = availableDimensionObjects.FirstOrDefault(x => x.BI4Name == "Date") as TabularDimensionObject;
                                else
                                    dimObject = availableDimensionObjects.FirstOrDefault(x => (x as TabularDimensionObject).CustomizationType == CustObjType.BI4DimFromField && x.BI4Name == dimObjectID)
                                        as TabularDimensionObject;
                                // Each branch checks its own list for the stage column before
                                // adding, so a column appears at most once per list.
                                var cubeDim = new CubeDimensionFromField(this, dimObject, stageColumn, CustObjType.BI4CubeDimFromField);
                                CubeDimensionsFromField.Add(cubeDim);
                            }
                        }
                    }

                }
                #endregion

                #region *FWTABLES*

                else
                {
                    // Framework tables get from-field candidates only, for every used dimension
                    // column; the source column's type is not checked here.
                    foreach (StageColumnObject stageColumn in table.Columns.Where(col => col.Use && col.ObjectType == StageColumnObjectType.Dimension))
                    {
                        if (!CubeDimensionsFromField.Any(x => x.StageColumn == stageColumn))
                        {
                            //Create basic CUBEDIMENSION from field WITH RULES
                            var dimObjectID = Utils.GenerateIDForDimensionsFromField(stageColumn);
                            TabularDimensionObject dimObject = null;
                            // Same date rule as above, using DataType instead of FieldType. The
                            // non-date lookup here matches by name alone, without the from-field
                            // type filter.
                            if ((stageColumn.SourceColumn as SourceFrameworkColumn).DataType.ToLowerInvariant() == "datetime" ||
                                (stageColumn.SourceColumn as SourceFrameworkColumn).DataType.ToLowerInvariant() == "date" ||
                                (stageColumn.SourceColumn as SourceFrameworkColumn).DataType.ToLowerInvariant() == "datetime2")
                                dimObject = availableDimensionObjects.FirstOrDefault(x => x.BI4Name == "Date") as TabularDimensionObject;
                            else
                                dimObject = availableDimensionObjects.FirstOrDefault(x => x.BI4Name == dimObjectID) as TabularDimensionObject;
                            var cubeDim = new CubeDimensionFromField(this, dimObject, stageColumn, CustObjType.BI4CubeDimFromField);
                            CubeDimensionsFromField.Add(cubeDim);
                        }
                    }
                }
                #endregion
            }

            // Other columns are skipped entirely when the fact has none.
            if (FactObject.OtherColumnObjects != null)
            {
                foreach (StageColumnObject stageColumn in FactObject.OtherColumnObjects)
                {

                    //Create basic CUBEDIMENSION from field WITH RULES
                    if (!CubeDimensionsFromOtherColumn.Any(x => x.StageColumn == stageColumn))
                    {
                        TabularDimensionObject dimObject = null;
                        // Only date-typed other columns get a dimension object (the "Date"
                        // dimension); all others are created with a null one.
                        if (stageColumn.DataType.ToLowerInvariant() == "date" || stageColumn.DataType.ToLowerInvariant() == "datetime" || stageColumn.DataType.ToLowerInvariant() == "datetime2")
                            dimObject = availableDimensionObjects.FirstOrDefault(x => x.BI4Name == "Date") as TabularDimensionObject;
                        var cubeDim = new CubeDimensionFromOtherColumn(this, dimObject, stageColumn);
                        CubeDimensionsFromOtherColumn.Add(cubeDim);
                    }
                }
            }
        }

        // Nuevo parámetro ´isJsonReload´. Necesario cuando se está recargando desde un JSON. 
        // Se debe impedir que se borren las CUBE DIMENSIONS FROM TABLE que están seleccionadas y no
        // tienen una relación activa en que StageTable y la Tabla de relación
        protected internal void RemoveUnusuedCubeDimensions(bool isJsonReload = false)
        {
            //DIMENSION FROM FIELD
            for (var i = CubeDimensionsFromField.Count - 1; i >= 0; i--)
            {
                // A from-field candidate is dropped when its stage column is gone, no longer used,
                // or no longer a dimension column.
                CubeDimensionFromField cubeDimFromField = CubeDimensionsFromField[i];
                if (cubeDimFromField.StageColumn == null || (!cubeDimFromField.StageColumn.Use || cubeDimFromField.StageColumn.ObjectType != StageColumnObjectType.Dimension))
                {
                    // Deselect failures are ignored, and the finally block removes the entry
                    // whether Deselect succeeded or threw.
                    try
                    {
                        if (cubeDimFromField.Deploy) cubeDimFromField.Deselect();
                    }
                    catch (Exception)
                    { }
                    finally
                    {
                        CubeDimensionsFromField.RemoveAt(i);
                    }
                }
            }


            //DIMENSION FROM OTHER FIELD
            for (var i = CubeDimensionsFromOtherColumn.Count - 1; i >= 0; i--)
            {
                CubeDimensionFromOtherColumn cubeDimFromOtherField = CubeDimensionsFromOtherColumn[i];
                // An other-column candidate is dropped only when the fact's OtherColumnObjects
                // exists and no longer contains its column. If that list is null, nothing is
                // pruned.
                if (FactObject != null && FactObject.OtherColumnObjects != null && !FactObject.OtherColumnObjects.Contains(cubeDimFromOtherField.StageColumn))
                {
                    try
                    {
                        if (cubeDimFromOtherField.Deploy) cubeDimFromOtherField.Deselect();
                    }
                    catch (Exception)
                    { }
                    finally
                    {
                        CubeDimensionsFromOtherColumn.RemoveAt(i);
                    }
                }
            }


            //DIMENSION FROM OPTION FIELD
            for (var i = CubeDimensionsFromOptionField.Count - 1; i >= 0; i--)
            {
                // Same rule as for from-field candidates: a missing, unused or non-dimension stage
                // column drops the entry.
                CubeDimensionFromOptionField cubeDimFromOptionField = CubeDimensionsFromOptionField[i];
                if (cubeDimFromOptionField.StageColumn == null || (!cubeDimFromOptionField.StageColumn.Use || cubeDimFromOptionField.StageColumn.ObjectType != StageColumnObjectType.Dimension))
                {
                    try
                    {
                        if (cubeDimFromOptionField.Deploy) cubeDimFromOptionField.Deselect();
                    }
                    catch (Exception)
                    { }
                    finally
                    {
                        CubeDimensionsFromOptionField.RemoveAt(i);
                    }
                }
            }

            //DIMENSION FROM MULTIPLE TABLES
            for (var i = CubeDimensionsFromTablesUnion.Count - 1; i >= 0; i--)
            {
                // Tables-union candidates follow the same stage-column rule as from-field
                // candidates.
                CubeDimensionFromTablesUnion cubeDimFromMultTbl = CubeDimensionsFromTablesUnion[i];
                if (cubeDimFromMultTbl.StageColumn == null || (!cubeDimFromMultTbl.StageColumn.Use || cubeDimFromMultTbl.StageColumn.ObjectType != StageColumnObjectType.Dimension))
                {
                    try
                    {
                        if (cubeDimFromMultTbl.Deploy) cubeDimFromMultTbl.Deselect();
                    }
                    catch (Exception)
                    { }
                    finally
                    {
                        CubeDimensionsFromTablesUnion.RemoveAt(i);
                    }
                }
            }


            //DIMENSION FROM TABLE RELATION
            var sourceTableRelations = new List<TableRelation<SourceTable, SourceColumn>>();
            // Gathers the relations of every staged source table that has any, as the reference
            // set for table-based candidates.
            var stageTables = FactObject.Stage.Tables.Where(x => (x as StageTableObject)?.SourceTable != null && ((x as StageTableObject)?.SourceTable as SourceTable)?.TableRelations != null).Cast<StageTableObject>();
            if (stageTables != null) stageTables.ToList().ForEach(t => sourceTableRelations.AddRange((t.SourceTable as SourceTable).TableRelations.Select(x => x.TableRelation)));

            for (var i = CubeDimensionsFromTable.Count - 1; i >= 0; i--)
            {
                CubeDimensionFromTable cubeDimFromRelation = CubeDimensionsFromTable[i];
                // During a JSON reload every table-based candidate is kept. Otherwise a candidate
                // is removed when no staged relation points at the same RelatedTableID. A kept
                // candidate whose fact-dimension relation has no condition is deselected, in a
                // reload as well.
                if (!isJsonReload && 
                        !sourceTableRelations.Any(t => cubeDimFromRelation.SourceTableRelation.RelatedTableID == t.RelatedTableID))
                {
                    try
                    {
                        if (cubeDimFromRelation.Deploy) cubeDimFromRelation.Deselect();
                    }
                    catch (Exception)
                    { }
                    finally
                    {
                        CubeDimensionsFromTable.RemoveAt(i);
                    }
                }
                else if (!cubeDimFromRelation.FactDimensionRelation.HasAnyRelationshipCondition)
                        cubeDimFromRelation.Deselect();
            }
        }
        //--------------------------------------------------------
        // ADD/REMOVE CUBEDIMENSIONS
        //--------------------------------------------------------
        private Table AddCubeDimensionFromField(CubeDimensionFromField cubeDim, Table factTable)
        {
            // Rebuilds the dimension object first, so DimensionObject must be set here. Date
            // dimensions try an existing cube-dimension table, then an existing framework one,
            // then a clone. Other dimensions try the existing table, then a clone. The table is
            // then registered with the model object.
            Table tbl = null;
            cubeDim.DimensionObject.Rebuild();
            if (cubeDim.IsDateDimension())
            {
                tbl = TabularUtils.GetExistingCubeDimTable(factTable.Model, cubeDim);
                if (tbl == null)
                {
                    tbl = TabularUtils.GetExistingFramworkCubeDimTable(factTable.Model, cubeDim);
                    if (tbl == null) tbl = cubeDim.CreateTableCloneFromParentDimension();
                }
            }
            else
            {
                tbl = TabularUtils.GetExistingCubeDimTable(factTable.Model, cubeDim);
                if (tbl == null) tbl = cubeDim.CreateTableCloneFromParentDimension();
            }
            Parent.Parent.ModelObject.AddCubeDimensionObject(cubeDim, tbl, factTable.Model);
            return tbl;
        }
        private void RemoveCubeDimensionFromField(CubeDimensionFromField cubeDim, Table factTable)
        {
            // The cube-dimension object is removed but its dimension is left in place. For
            // non-date dimensions the dimension object is also removed from the cube's parent,
            // while the shared date dimension stays.
            TabularUtils.RemoveCubeDimensionObjectLeaveDimension(factTable.Model, cubeDim);
            if (!cubeDim.IsDateDimension())
            {
                Parent.Parent.RemoveDimensionObject(cubeDim.DimensionObject);
            }
        }

        private Table AddCubeDimFromOtherColumn(CubeDimensionFromOtherColumn cubeDim, Table factTable)
        {
            Table tbl = null;
            // DimensionObject may be null for non-date other columns, so it is rebuilt only when
            // present.
            cubeDim.DimensionObject?.Rebuild();
            if (cubeDim.IsDateDimension())
            {
                tbl = TabularUtils.GetExistingCubeDimTable(factTable.Model, cubeDim);
                if (tbl == null)
                {
                    tbl = TabularUtils.GetExistingFramworkCubeDimTable(factTable.Model, cubeDim);
                    if (tbl == null) tbl = cubeDim.CreateTableCloneFromParentDimension();
                }
                // For date columns the table is registered only when one is found or cloned.
                if (tbl != null) Parent.Parent.ModelObject.AddCubeDimensionObject(cubeDim, tbl, factTable.Model);
            }
            else
            {
                // Non-date other columns always get a fresh clone, never a reused table.
                tbl = cubeDim.CreateTableCloneFromParentDimension();
                Parent.Parent.ModelObject.AddCubeDimensionObject(cubeDim, tbl, factTable.Model);
            }

            return tbl;
        }
        private void RemoveCubeDimFromOtherColumn(CubeDimensionFromOtherColumn cubeDim, Table factTable)
        {
            // Date dimensions keep their fact column and dimension object; the non-date path
            // removes both.
            if (cubeDim.IsDateDimension())
                TabularUtils.RemoveCubeDimensionObjectLeaveDimension(factTable.Model, cubeDim);
            else
            {
                if (factTable.Columns.Contains(cubeDim.ColumnOnFact.Name)) factTable.Columns.Remove(cubeDim.ColumnOnFact.Name);
                TabularUtils.RemoveCubeDimensionObjectLeaveDimension(factTable.Model, cubeDim);
                Parent.Parent.RemoveDimensionObject(cubeDim.DimensionObject);
            }
        }

        private Table AddCubeDimensionFromOptionField(CubeDimensionFromOptionField cubeDim, Table factTable)
        {
            Table tbl = null;
            // The Existing action reuses a table already in the model when there is one; any other
            // action always clones.
            if (cubeDim.Action == CubeDimensionObjectAction.Existing)
            {
                tbl = TabularUtils.GetExistingCubeDimTable(factTable.Model, cubeDim);
                if (tbl == null) tbl = cubeDim.CreateTableCloneFromParentDimension();
            }
            else
                tbl = cubeDim.CreateTableCloneFromParentDimension();
            Parent.Parent.ModelObject.AddCubeDimensionObject(cubeDim, tbl, factTable.Model);
            return tbl;
        }
        private void RemoveCubeDimensionFromOptionField(CubeDimensionFromOptionField cubeDim, Table factTable)
        {
            TabularUtils.RemoveCubeDimensionObjectLeaveDimension(factTable.Model, cubeDim);
        }


        private Table AddCubeDimensionFromMultipleTables(CubeDimensionFromTablesUnion cubeDim, Table factTable)
        {
            Table tbl = null;

            // Same reuse-or-clone rule as option-field dimensions, driven by Action.
            if (cubeDim.Action == CubeDimensionObjectAction.Existing)
            {
                tbl = TabularUtils.GetExistingCubeDimTable(factTable.Model, cubeDim);
                if (tbl == null) tbl = cubeDim.CreateTableCloneFromParentDimension();
            }
            else
                tbl = cubeDim.CreateTableCloneFromParentDimension();

            Parent.Parent.ModelObject.AddCubeDimensionObject(cubeDim, tbl, factTable.Model);
            return tbl;
        }
        private void RemoveCubeDimensionFromMultipleTables(CubeDimensionFromTablesUnion cubeDim, Table factTable)
        {
            TabularUtils.RemoveCubeDimensionObjectLeaveDimension(factTable.Model, cubeDim);
        }


        private Table AddCubeDimensionFromTable(CubeDimensionFromTable cubeDim, Table factTable)
        {
            Table tbl = null;

            // The Existing flag allows reuse of a table already in the model.
            if (cubeDim.Existing)
            {
                tbl = TabularUtils.GetExistingCubeDimTable(factTable.Model, cubeDim);
                if (tbl == null)
                    tbl = cubeDim.CreateTableCloneFromParentDimension();
                // A reused table tagged as unused on facts is retagged as a table-based dimension.
                // Its description becomes that type's description, a "|" and this group's
                // GenerateNamedObjectId.
                if (TabularUtils.HasAnnotationWithValue(tbl.Annotations, BI4AnnotationType.CustType, Enums.Enums.EnumDesc(CustObjType.BI4CubeDimFromTableUnusedOnFacts)))
                {
                    TabularUtils.SetAnnotation(tbl.Annotations,BI4AnnotationType.CustType, Enums.Enums.EnumDesc(CustObjType.BI4CubeDimFromTable));
                    tbl.Description = Enums.Enums.EnumDesc(CustObjType.BI4CubeDimFromTable) +"|"+ GenerateNamedObjectId();
                }
            }
            else
            {
                tbl = cubeDim.CreateTableCloneFromParentDimension();
            }
            Parent.Parent.ModelObject.AddCubeDimensionObject(cubeDim, tbl, factTable.Model);
            return tbl;
        }
        private void RemoveCubeDimensionFromTable(CubeDimensionFromTable cubeDim, Table factTable)
        {
            TabularUtils.RemoveCubeDimensionObjectLeaveDimension(factTable.Model, cubeDim);
        }

        private void GenerateCubeDimFromTableCandidates(StageTableObject stageTable)
        {
                // The caller only passes stage tables whose source is a SourceTable. Relations are
                // visited by relation type, then RecId, so the first relation to a given related
                // table wins.
                foreach (SourceTableRelation tableRelation in (stageTable.SourceTable as SourceTable).TableRelations.OrderBy(x => x.RelationType).ThenBy(x => x.RecId))
                {
                    // Skips related tables that already have a candidate and the stage's main
                    // table. No candidate is made unless the main table and its source are
                    // present.
                    if (!CubeDimensionsFromTable.Any(x => x.SourceTableRelation.RelatedTableID == tableRelation.RelatedTableID) && FactObject.Stage.MainTable != null && (FactObject.Stage.MainTable as StageTableObject)?.SourceTable != null && (FactObject.Stage.MainTable as StageTableObject).SourceTable.ID != tableRelation.RelatedTableID)
                    {
                        CubeDimensionFromTable cubeDim = new CubeDimensionFromTable(this, tableRelation.TableRelation);
                        CubeDimensionsFromTable.Add(cubeDim);
                    }
                }
        }


        //-----------------------------------
        // CUSTOM
        //-----------------------------------
        private Table AddCubeDimensionCustom(CubeDimensionCustom cubeDim, Table factTable)
        {
            // Reuses the model table when present, else clones it. A table tagged as unused on
            // facts is retagged as custom, and its description is set to the custom type and this
            // group's id, joined by "|".
            Table tbl = TabularUtils.GetExistingCubeDimTable(factTable.Model, cubeDim);
            if (tbl == null) tbl = cubeDim.CreateTableCloneFromParentDimension();
            var factDimRelAnno = tbl.Annotations.FirstOrDefault(x => x.Name == Enums.Enums.EnumDesc(BI4AnnotationType.CustType));
            if (factDimRelAnno?.Value == Enums.Enums.EnumDesc(CustObjType.BI4CubeDimFromTableUnusedOnFacts))
            {
                factDimRelAnno.Value = Enums.Enums.EnumDesc(CustObjType.BI4CubeDimCustom);
                tbl.Description = Enums.Enums.EnumDesc(CustObjType.BI4CubeDimCustom) + "|" + GenerateNamedObjectId();
            }
            Parent.Parent.ModelObject.AddCubeDimensionObject(cubeDim, tbl, factTable.Model);
            return tbl;
        }
        private void RemoveCubeDimensionCustom(CubeDimensionCustom cubeDim, Table factTable)
        {
            TabularUtils.RemoveCubeDimensionObjectLeaveDimension(factTable.Model, cubeDim);
        }


        //FRONT-END USAGE
        public void AddCustomCubeDimension(ICubeDimCustom cubeDim)
        {
            // Only changes the list; it doesn't touch the tabular model.
            CubeDimensionsCustom.Add(cubeDim as CubeDimensionCustom);
        }
        public void RemoveCustomCubeDimension(ICubeDimCustom cubeDim)
        {
            var cubeDimCustom = cubeDim as CubeDimensionCustom;
            // Removal is by reference and ignored when the entry is absent.
            if (CubeDimensionsCustom.Contains(cubeDimCustom))
                CubeDimensionsCustom.Remove(cubeDimCustom);
        }


        //-----------------------------------
        // GLOBAL
        //-----------------------------------
        private Table AddCubeDimensionGlobal(CubeDimensionGlobal cubeDim, Table factTable)
        {
            // Reuses the model table when present, else clones it, then registers it.
            Table tbl = TabularUtils.GetExistingCubeDimTable(factTable.Model, cubeDim);
            if (tbl == null) tbl = cubeDim.CreateTableCloneFromParentDimension();
            Parent.Parent.ModelObject.AddCubeDimensionObject(cubeDim, tbl, factTable.Model);
            return tbl;
        }
        private void RemoveCubeDimensionGlobal(CubeDimensionGlobal cubeDim, Table factTable)
        {
            TabularUtils.RemoveCubeDimensionObjectLeaveDimension(factTable.Model, cubeDim);
        }

        //-----------------------------------
        // RELATIONSHIPS
        //-----------------------------------

        //Single column relationship between dim and fact
        private void AddFactDimSingleColumnRelationship(CubeDimensionBase cubeDim, Table factTable, Table dimTable)
        {


            // Ensures the fact column exists, cloning it from ColumnOnFact when missing. A
            // relationship is added only when none with this name exists. An existing one with
            // that name is left as it is, even if it joins other columns.
            var factColumn = factTable.Columns.FirstOrDefault(x => x.Name == cubeDim.ColumnOnFact.Name);
            if (factColumn == null)
            {
                factColumn = cubeDim.ColumnOnFact.Clone();
                factTable.Columns.Add(factColumn);
            }

            var relName = GetFactDimRelationshipName(cubeDim);
            if (!factTable.Model.Relationships.Any(x => x.Name == relName))
            {
                // The dimension side is the column named like the data column of the dimension's
                // use-in-relation attribute. It is null when no column matches.
                var primaryDimColumn = dimTable.Columns.FirstOrDefault(x => x.Name == cubeDim.DimensionObject.GetUseInRelationAtt()?.DataColumn.Name);
                var rel = new SingleColumnRelationship
                {
                    Name = relName,
                    FromColumn = factColumn,
                    ToColumn = primaryDimColumn
                };
                
                factTable.Model.Relationships.Add(rel);
            }

        }

        //FROM FIELD
        private void AddFactDimSingleColumnRelationship(CubeDimensionFromField cubeDim, Table factTable, Table dimTable)
        {


            // Ensures the fact column exists before relating it; a missing one is cloned from
            // ColumnOnFact.
            var factColumn = factTable.Columns.FirstOrDefault(x => x.Name == cubeDim.ColumnOnFact.Name);
            if (factColumn == null)
            {
                factColumn = cubeDim.ColumnOnFact.Clone();
                factTable.Columns.Add(factColumn);
            }

            var relName = GetFactDimRelationshipName(cubeDim);
            if (!factTable.Model.Relationships.Any(x => x.Name == relName))
            {
                Column primaryDimColumn = null;

                // The Date dimension always joins on DateID. Other-column dimensions join on the
                // first column of the dimension table. All others join on the column of the first
                // key attribute.
                if (cubeDim.DimensionObject.BI4Name == "Date")
                    primaryDimColumn = dimTable.Columns.FirstOrDefault(x => x.Name == "DateID");
                else if (cubeDim.DimensionObject.CustomizationType == CustObjType.BI4DimFromOtherColumn)
                {
                    primaryDimColumn = dimTable.Columns.FirstOrDefault();
                }
                else
                    primaryDimColumn = dimTable.Columns.FirstOrDefault(x => x.Name == cubeDim.DimensionObject.BaseAttributes.FirstOrDefault(y => y.CustomizationType == CustObjType.BI4KeyAttribute).DataColumn.Name);
                var rel = new SingleColumnRelationship
                {
                    Name = relName,
                    FromColumn = factColumn,
                    ToColumn = primaryDimColumn
                };

                factTable.Model.Relationships.Add(rel);
            }

        }

        /// <summary>
        /// Tolerates a table with no Model when looking up the relationship, and removes it only
        /// when it is a single-column relationship. The fact column is then removed by name.
        /// </summary>
        private void RemoveFactDimSingleColumnRelationship(CubeDimensionBase cubeDim, Table factTable)
        {

            var relName = GetFactDimRelationshipName(cubeDim);
            var rel = factTable.Model?.Relationships.FirstOrDefault(x => x.Name == relName) as SingleColumnRelationship;
            if (rel != null)
            {
                factTable.Model.Relationships.Remove(rel);
            }
            

            if (factTable.Columns.Contains(cubeDim.ColumnOnFact.Name))
            {
                factTable.Columns.Remove(cubeDim.ColumnOnFact.Name);
            }

        }

        internal string GetFactDimRelationshipName(CubeDimensionBase cubeDim)
        {
            // Both parts are trimmed. For example, a fact named " Sales " and a cube dimension
            // named "Customer" give "Sales-Customer".
            return this.BI4Name.Trim() + "-" + cubeDim.BI4Name.Trim();
        }

        internal string GetFactDimRelationshipName(string cubeDimName)
        {
            return this.BI4Name.Trim() + "-" + cubeDimName.Trim();
        }

        internal string GenerateGenericMgToCompanyDimRelationName()
        {
            // For a fact named "Sales" this yields "gen_Sales-Company".
            return string.Format("gen_{0}", GetFactDimRelationshipName("Company"));
        }


        //--------------------------------------------
        // GENERATE OPTIONAL COMPANY DIM (SI USE_COMPANY_ID)
        //--------------------------------------------
        private void RebuildCompanyCubeDim(Table factTable, bool isPbiXmla = false)
        {
            // With UseCompanyID set, AddCompanyCubeDim runs whenever no relationship named
            // "<fact>-Company" exists. AddCompanyCubeDim then checks the gen_-prefixed name itself
            // before adding a relationship. Without UseCompanyID, the Company column, relation
            // and, if unused, table are removed.
            if (FactObject.UseCompanyID)
            {

                var relName = GetFactDimRelationshipName("Company");
                if (! factTable.Model.Relationships.Any(x => x.Name == relName)) AddCompanyCubeDim(factTable, isPbiXmla);
            }
            else
            {
                RemoveCompanyCubeDim(factTable);
            }
        }


        private void AddCompanyCubeDim(Table factTable, bool isPbiXmla)
        {
            // The Company key column is hidden, Int64, and described by the Company-column
            // customization type.
            var factColumn = factTable.Columns.FirstOrDefault(x => x.Name == "CompanyID");
            if (factColumn == null)
            {
                factColumn = new DataColumn
                {
                    Name = "CompanyID",
                    DataType = DataType.Int64,
                    IsHidden = true,
                    Description = EnumHelper.GetEnumDescription(CustObjType.BI4MeasGroupColumnOfCompanyDimension)
                };
                factTable.Columns.Add(factColumn);
            }

            // With no staged tables the column stays without a source column, and no relationship
            // to Company is added.
            if (!FactObject.Stage.Tables.Any())
            {
                (factColumn as DataColumn).SourceColumn = null;
            }
            else
            {
                (factColumn as DataColumn).SourceColumn = "CompanyID";
                var genericRelationName = GenerateGenericMgToCompanyDimRelationName();
                if (!factTable.Model.Relationships.Any(x => x.Name == genericRelationName))
                {
                    // Needs a dimension object named "Company" in the cube's parent; without it,
                    // the column stays but no relation is made.
                    var firstDimension = Parent.Parent.DimensionObjects.FirstOrDefault(x => x.BI4Name == "Company");

                    if (firstDimension != null)
                    {
                        var dimTable = factTable.Model.Tables.FirstOrDefault(x => x.Name == "Company");

                        if (dimTable == null)
                        {
                            // The Company table is cloned into the model only once and reused by
                            // later groups.
                            dimTable = firstDimension.Table.Clone();
                            factTable.Model.Tables.Add(dimTable);
                        }

                        // Wrapped in a TableObject so it gets the same rebuild as cube-dimension
                        // tables, in the PbiXmla form when requested.
                        var tbl = new TableObject(dimTable); // Rebuild table the same as cube dim tables
                        if (isPbiXmla)
                            tbl.RebuildPbiXmla();
                        else
                            tbl.Rebuild();

                        // Joins to the Company dimension's key-attribute column.
                        var primaryDimColumn = dimTable.Columns.FirstOrDefault(x => x.Name == firstDimension.BaseAttributes.FirstOrDefault(y => y.CustomizationType == CustObjType.BI4KeyAttribute).DataColumn.Name);

                        var rel = new SingleColumnRelationship
                        {
                            Name = genericRelationName,
                            FromColumn = factColumn,
                            ToColumn = primaryDimColumn
                        };
                        factTable.Model.Relationships.Add(rel);
                    }
                }
            }

        }
        private void RemoveCompanyCubeDim(Table factTable)
        {
            //GLOBAL DIMENSION COLUMN
            if (factTable.Columns.Contains("CompanyID")) factTable.Columns.Remove("CompanyID");

            //GLOBAL DIMENSION RELATIONSHIP
            var genericRelationName = GenerateGenericMgToCompanyDimRelationName();
            // This group's generic relation is removed before the check below, so it can't keep
            // the Company table alive.
            var genericRelation = factTable.Model.Relationships.FirstOrDefault(x => x.Name == genericRelationName) as SingleColumnRelationship;
            if (genericRelation != null)
            {
                factTable.Model.Relationships.Remove(genericRelation);
            }

            //GLOBAL DIMENSION CUBE DIM
            var globalDimToRemove = factTable.Model.Relationships.FirstOrDefault(x => x.ToTable.Name == "Company");
            if (globalDimToRemove == null && factTable.Model.Tables.Any(x => x.Name == "Company"))
                factTable.Model.Tables.Remove("Company");
        }


        //-----------------------------------
        // MEASURES
        //-----------------------------------

        public void AddAnalyticalMeasure(DataColumnMeasureObjectBase measObject)
        {
            // Adds both the backing data column and the measure to Table, then notifies the
            // measure object.
            Table.Columns.Add(measObject.DataColumn);
            Table.Measures.Add(measObject.Measure);
            measObject.OnAnalyticalComponentAddedInParentCollection();
        }

        protected internal void AddAnalyticalMeasure(MeasureObjectBase measObject)
        {
            Table.Measures.Add(measObject.Measure);
            measObject.OnAnalyticalComponentAddedInParentCollection();
        }

        public void RemoveAnalyticalMeasure(DataColumnMeasureObjectBase measObject)
        {
            // Each part is removed only if Table holds it, so a partial or repeated removal
            // doesn't fail.
            if (measObject.Measure != null && Table.Measures.Contains(measObject.Measure))
                Table.Measures.Remove(measObject.Measure);
            if (measObject.DataColumn != null && Table.Columns.Contains(measObject.DataColumn))
                Table.Columns.Remove(measObject.DataColumn);
            measObject.OnAnalyticalComponentRemovedFromParentCollection();
        }

        /// <summary>
        /// Removes only the measure, not any column, then notifies the object.
        /// </summary>
        private void RemoveAnalyticalMeasure(MeasureObjectBase measObject)
        {
            if (measObject.Measure != null && Table.Measures.Contains(measObject.Measure))
                Table.Measures.Remove(measObject.Measure);
            measObject.OnAnalyticalComponentRemovedFromParentCollection();
        }

        #endregion

        #region *AnalyticalModelSynchro functions BASE MEASURES*

        /// <summary>
        /// Ignored when the measure object has no tabular measure. While the validator rejects the
        /// name, "BI4_" is prefixed again, so "Amount" may become "BI4_Amount" and then
        /// "BI4_BI4_Amount". It is added only when no base measure already has the final name.
        /// </summary>
        public void AddBaseMeasureObject(IMeasureObject measObject)
        {
            var measureObject = measObject as BaseMeasureObject;
            if (measureObject.Measure != null)
            {
                string validationError = null;
                while (!TabularValidators.CanAdd(this, measureObject, out validationError))
                {
                    measureObject.BI4Name = "BI4_" + measureObject.BI4Name;
                }
                if (!MeasureObjects.Any(x => x.BI4Name == measureObject.BI4Name))
                {
                    MeasureObjects.Add(measureObject);
                    AddAnalyticalMeasure(measureObject);
                    // Name and languages are set after the measure is attached to Table.
                    measureObject.SetBI4NameAndInitializeLanguagesForBaseMeasure();
                }
            }
        }

        public bool RemoveMeasureObject(BaseMeasureObject measObject)
        {
            // Turning off Use and UseOnAnalysis keeps GenerateBaseMeasures from recreating the
            // measure. This also applies when pruning removes a measure whose column became a
            // dimension, so that column then has Use false as well.
            if (measObject.StageColumn != null)
            {
                measObject.StageColumn.Use = false;
                measObject.StageColumn.UseOnAnalysis = false;
            }

            if (MeasureObjects.Contains(measObject))
            {
                MeasureObjects.Remove(measObject);
            }

            // Runs even when the object was not in the list; the checks inside make that harmless.
            RemoveAnalyticalMeasure(measObject);

            // True only when at least one extended measure built on it was removed.
            return RemoveMeasureObjectExtendedMeasures(measObject);
        }

        public void GenerateBaseMeasures()
        {
            // Pruning runs first, so no remaining entry has a null StageColumn when the lookup
            // below dereferences it.
            RemoveUnusuedBaseMeasureObjects();

            foreach (StageTableObject table in FactObject.Stage.Tables)
            {
                // System columns, unused columns and non-measure columns never produce base
                // measures.
                foreach (StageColumnObject stageColumn in table.Columns.Where(col => !col.IsSystem && col.Use && col.ObjectType == StageColumnObjectType.Measure))
                {
                    BaseMeasureObject measObject = MeasureObjects.FirstOrDefault(x => x.StageColumn.Equals(stageColumn));
                    if (measObject == null)
                    {
                        measObject = new BaseMeasureObject(this, stageColumn);
                        AddBaseMeasureObject(measObject);
                    }
                }
            }
        }

        private void RemoveUnusuedBaseMeasureObjects()
        {
            for (var i = MeasureObjects.Count - 1; i >= 0; i--)
            {
                BaseMeasureObject measObject = MeasureObjects[i];
                // Removes measures whose column is gone, unused, or no longer a measure column,
                // walking from the end of the list.
                if (measObject.StageColumn == null ||
                    measObject.StageColumn != null && (!measObject.StageColumn.Use || measObject.StageColumn.ObjectType != StageColumnObjectType.Measure))
                {
                    RemoveMeasureObject(measObject);
                }
            }
        }
        #endregion

        #region *AnalyticalModelSynchro functions CUSTOM MEASURES*

        public void AddCustomMeasureObject(IMeasureObject measObject)
        {
            var measureObject = measObject as CustomMeasureObject;
            // Skipped when a custom measure has the same BI4Name or Table already has a measure
            // with the same name; there is no renaming as with base measures.
            if (!CustomMeasureObjects.Any(x => x.BI4Name == measObject.BI4Name) && !Table.Measures.Any(x => x.Name == measureObject.Measure.Name))
            {
                CustomMeasureObjects.Add(measureObject);
                AddAnalyticalMeasure(measureObject);
            }
        }

        public bool RemoveCustomMeasureObject(IMeasureObject measObject)
        {
            var measureObject = measObject as CustomMeasureObject;
            if (CustomMeasureObjects.Contains(measureObject))
            {
                CustomMeasureObjects.Remove(measureObject);
                // The tabular measure is removed only when it is actually on Table.
                if (Table != null && measureObject.Measure != null && Table.Measures.Contains(measureObject.Measure)) RemoveAnalyticalMeasure(measureObject);
            }
            // Extended measures built on it are pruned even when it was not in the list.
            return RemoveMeasureObjectExtendedMeasures(measureObject);
        }

        #endregion

        #region *AnalyticalModelSynchro functions DAX MEASURES*

        public void AddDaxMeasureObject(DaxMeasureObject daxMeasureObject)
        {
            // Skipped on a duplicate BI4Name in the list or a clashing measure name on Table.
            if (!DaxMeasureObjects.Any(x => x.BI4Name == daxMeasureObject.BI4Name) && !Table.Measures.Any(x => x.Name == daxMeasureObject.Measure.Name))
            {
                DaxMeasureObjects.Add(daxMeasureObject);
                AddAnalyticalMeasure(daxMeasureObject);
            }
        }

        public bool RemoveDaxMeasureObject(DaxMeasureObject daxMeasureObject)
        {
            // List and Table are changed only when the object is in the list and its measure is on
            // Table. Otherwise both stay as they are.
            if (DaxMeasureObjects.Contains(daxMeasureObject) && Table != null && daxMeasureObject.Measure != null && Table.Measures.Contains(daxMeasureObject.Measure))
            {
                DaxMeasureObjects.Remove(daxMeasureObject);
                RemoveAnalyticalMeasure(daxMeasureObject);
            }
            // Extended measures on it are pruned in either case.
            return RemoveMeasureObjectExtendedMeasures(daxMeasureObject);
        }

        #endregion

        #region *AnalyticalModelSynchro functions EXTENDED MEASURES*

        public void AddExtendedMeasure(IMeasureObjectBase measureObj)
        {
            // Only wraps and lists the measure; its tabular measure is created when the group is
            // rebuilt.
            var measureObject = new ExtendedMeasureObject(measureObj as MeasureObjectBase, CustObjType.BI4ExtendedMeasure);
            ExtendedMeasures.Add(measureObject);
        }

        public void RemoveExtendedMeasure(IExtendedMeasureObject extendedMeasureObj)
        {
            ExtendedMeasures.Remove(extendedMeasureObj as ExtendedMeasureObject);
        }

        public bool RemoveMeasureObjectExtendedMeasures(MeasureObjectBase measureObject)
        {
            var extMeasures = ExtendedMeasures.Where(x => x.BaseMeasure == measureObject);
            if (extMeasures != null && extMeasures.Any())
            {
                // The query is re-evaluated by each ElementAt call, so removing from the last
                // match down keeps the lower indices valid.
                for (int i = extMeasures.Count() - 1; i >= 0; i--) ExtendedMeasures.Remove(extMeasures.ElementAt(i));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes from Table every measure tagged as extended, from last to first so the index
        /// stays valid after each removal.
        /// </summary>
        private void RemoveAnalyticalExtendedMeasures()
        {
            if (Table != null)
            {
                for (int i = Table.Measures.Count - 1; i >= 0; i--)
                {
                    var measure = Table.Measures.ElementAt(i);
                    var custType = TabularUtils.GetMeasureCustTypeDesc(measure);
                    if (custType == EnumHelper.GetEnumDescription(CustObjType.BI4ExtendedMeasure)) Table.Measures.Remove(measure);
                }
            }
        }

        #endregion

        #region *AnalyticalModelSynchro functions DISLAY FOLDER*

        public bool CanAddDisplayFolder(IDisplayFolder displayFolder)
        {
            // Display folders are kept at cube level; this group forwards to its parent cube.
            return Parent.CanAddDisplayFolder(displayFolder);
        }

        public void AddDisplayFolder(IDisplayFolder displayFolder)
        {
            Parent.AddDisplayFolder(displayFolder);
        }

        public void RemoveDisplayFolder(IDisplayFolder displayFolder)
        {
        }
        #endregion

        #region *AnalyticalModelSynchro functions OVERRIDE*

        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            base.OnAnalyticalComponentAddedInParentCollection();
        }
        #endregion

        #endregion

        //HELPERS
        public string GetDecimalPrecisionFromInstance()
        {
            // Requires both Parent and Parent.Parent.
            return Parent.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact;
        }

        //HELPERS
        public override string GenerateNamedObjectId()
        {
            // Matched against partition settings and written into cube-dimension table
            // descriptions; a null name gives an empty string.
            return BI4Name != null ? BI4Name.LettersOnly(true, true) : string.Empty;
        }
    }
}
