/*
 * Manages a cube dimension built from a single stage column of a measure group. It picks an
 * existing DimensionObject or creates one based on the column's exact source type, keeps the field
 * attribute's name in step with BI4Name, and flags duplicated cube dimensions when the name
 * changes. The "Date" analytical ID is handled on its own: removing or deselecting a date column
 * leaves that dimension in place. Other dimensions are removed, and their script folders and
 * config files are deleted under the instance path once no cube references them. After JSON
 * loading, SetPropertiesAfterJsonDeserialization must run to relink or recreate the dimension
 * object.
 */
using System;
using System.IO;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class DimensionActionItemFromField : DimensionActionItemBase, ICubeDimFromField
    {
        public StageColumnObject StageColumn { get; set; }

        [JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                // Builds the text line by line, skipping table or field when their names are null,
                // then appends the dimension info.
                string des = string.Empty;

                if (StageColumn != null)
                {
                    if (StageColumn.Parent != null && StageColumn.Parent.Name != null) des += "Table: " + StageColumn.Parent.Name + Environment.NewLine;
                    if (StageColumn.Name != null) des += "Field: " + StageColumn.Name + Environment.NewLine;
                }

                des += DimensionInfo();

                // TrimEnd with the newline characters strips every trailing CR or LF, including
                // any left by DimensionInfo; e.g. "Table: T\nField: F\n" plus an empty info
                // becomes "Table: T\nField: F".
                return des.TrimEnd(Environment.NewLine.ToCharArray());
            }
        }

        /// <summary>
        /// Used by JSON deserialization; the dimension object is linked later in
        /// SetPropertiesAfterJsonDeserialization, not here.
        /// </summary>
        [JsonConstructor]
        public DimensionActionItemFromField() : base()
        {

        }

        public DimensionActionItemFromField(MeasureGroupObject parent, CustomizationType customizationType)
            : base(parent, customizationType)
        {

        }

        public DimensionActionItemFromField(MeasureGroupObject parent, StageColumnObject stageColumn, DimensionObject existingDim, CustomizationType customizationType = CustomizationType.CustomDimFromField)
            : base(parent, customizationType)
        {
            // StageColumn must be assigned first, because both the generated name and
            // SetDimensionObject read it.
            StageColumn = stageColumn;
            BI4Name = Utils.GenerateNameForCubeDimensionFromField(StageColumn);

            SetDimensionObject(existingDim);
        }
        
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            // Relinks by the stored analytical ID against the analysis database's dimension
            // objects; a missing match yields null and takes the create branch.
            var dim = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);
            // In the create branch, the source type is matched exactly with GetType, so a subclass
            // of these column types matches none and no dimension object is created.
            if (dim != null)
            {
                //set DimensionObject if exist
                SetDimensionObjectAfterJsonDeserialization(dim);
            }
            else
            {
                //create a new DimensionObject instance if doesn't exist
                if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn))
                    CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn.SourceColumn as SourceColumn);
                else if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceFrameworkColumn))
                    CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn.SourceColumn as SourceFrameworkColumn);
                else if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourcePbiDatamartColumn))
                    CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn.SourceColumn as SourcePbiDatamartColumn);

                // Deselect runs only when the dimension had to be recreated; a relinked item keeps
                // its selection.
                Deselect();
            }

            // Runs in both branches, after the dimension object has been set.
            RefreshBI4Name();
        }

        public override void RemoveDimensionActionItem()
        {
            // Exact, case-sensitive match on "Date".
            if (DimensionObjectAnalyticalID == "Date")
            {
                //the standard Date DimensionObject is left in place
                Parent.RemoveDimensionActionItemLeaveDimension(this);
            }
            else
            {
                //also customized DimensionObject is removed
                Parent.RemoveDimensionActionItem(this);
                // Scripts are deleted after the item is removed from its parent, since the
                // deletion is skipped while any cube still references the dimension ID.
                DeleteScriptsAndConfigFile(DimensionObjectAnalyticalID);
            }

            base.RemoveDimensionActionItem();
        }

        public override void Rebuild()
        {
            // Dimension objects of any other customization type are not rebuilt here; only this
            // item's base state is.
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromField)
                DimensionObject.Rebuild();

            base.Rebuild();
        }

        public override DwhColumnObject GenerateDwhColumnOnFact()
        {
            // The fact column takes the data type of the dimension's DWH primary key, so the
            // fact-side column matches the key it joins to.
            return new DwhColumnObject(StageColumn, ColumnOnFactName, DimensionObject.DwhDimensionObject.TablePrimaryKey.ColumnDataType, true);
        }

        public override ViewColumn GenerateViewColumnOnFact(StageColumnObject stageColumn)
        {
            // Works on the passed column, not on this item's StageColumn.
            string viewColumnName = Utils.GenerateFactViewColumnName(stageColumn);

            var viewCol = new ViewColumn(stageColumn, DwhObjectType.Fact, viewColumnName, false);

            // A non-blank custom SQL expression takes precedence; otherwise only "datetime"
            // columns (case-insensitive) get the default expression, and all other types keep the
            // plain column.
            if (!string.IsNullOrWhiteSpace(stageColumn.CustomSqlViewExpression))
                viewCol.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
            else if (stageColumn.DataType.ToLowerInvariant() == "datetime")
                viewCol.CreateDefaultDateTimeExpression();

            return viewCol;
        }

        public override void OnBI4NameChanged()
        {
            base.OnBI4NameChanged();
            // Renames the dimension's field attribute to the new BI4Name after the base handling.
            SetFieldAttributeName(BI4Name);

            // The duplicate check runs only for items not yet in the parent collection whose name
            // state is still OK.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK)
            {
                if (DataSource4Customization != null)
                {
                    // Resolves the cube dimension on the cube, then the database dimension with
                    // the same ID; any null along the way skips the check.
                    var cubeDim = Parent.ParentCubeObject.FindCubeDimensionOnCube(CubeDimension);
                    if (cubeDim != null && cubeDim.DimensionID != null)
                    {
                        var dim = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.Find(x => x.Dimension.ID == cubeDim.DimensionID);
                        if (dim != null)
                        {
                            //check if DimensionObject CREATION TYPE IS OK
                            if (dim.CustomizationType != CustomizationType.CustomDimFromField && dim.AnalyticalObjectId != "Date")
                            {
                                // Only a dimension that is neither from-field nor "Date" is
                                // checked; a non-null message marks this item Bad_Duplicated.
                                var errorMessage = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                                if (errorMessage != null)
                                {
                                    RefreshObjectState(errorMessage, CustomizationObjectState.Bad_Duplicated);
                                }
                            }
                        }
                    }
                }
            }

            // Runs last so it sees any NameState change made above.
            RefreshRolePlayingDimensionsInfo();
        }

        public override void RefreshRolePlayingDimensionsInfo()
        {
            // Role-playing info applies only to a "Date" item that is not yet added, has an OK
            // name and has a parent with a cube.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK
                && DimensionObjectAnalyticalID == "Date"
                && Parent != null
                && Parent.ParentCubeObject != null)
            {
                // Collects cube dimensions that use the same dimension ID but are not yet in this
                // measure group, i.e. the other role-playing uses of the date dimension.
                var res = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>().Where(x => x.DimensionID != null && x.DimensionID == DimensionObjectAnalyticalID && !Parent.MeasureGroup.Dimensions.Contains(x.ID)).ToList();
                if (res != null && res.Count > 0)
                {
                    RolePlayingDimensionsInfo = GenerateRolePlayingDimensionsInfoString(res);
                }
                else RolePlayingDimensionsInfo = null;
            }
            else RolePlayingDimensionsInfo = null;

            // Raised on every call, including when the info is cleared to null.
            OnPropertyChanged("RolePlayingDimensionsInfo");
        }

        private void SetFieldAttributeName(string name)
        {
            // Renames the first non-key attribute backed by a non-system stage column; if there is
            // none, nothing changes.
            if (DimensionObject != null && DimensionObject.DimensionAttributes != null)
            {
                //in same time can be only one field
                var fieldAtt = DimensionObject.DimensionAttributes.FirstOrDefault(x => x.DimensionAttribute.Usage != AttributeUsage.Key && x.DwhColumn != null && x.DwhColumn.StageColumn != null && !x.DwhColumn.StageColumn.IsSystem);
                if (fieldAtt != null)
                {
                    fieldAtt.BI4Name = name;
                }
            }
        }

        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            // Translations already on the cube dimension take precedence. Failing that, a "Date"
            // item with a source column is cleared, then seeded from the dimension object, and
            // then overlaid with the source column's translations, so those are applied last. All
            // other items use the base behavior.
            if (!TryMergeTranslationsFromExistingCubeDimension())
            {
                if (DimensionObjectAnalyticalID == "Date" && StageColumn.SourceColumn != null)
                {
                    ClearTranslations();
                    if (DimensionObject != null) InitializeLanguagesFromParentComponentObject(DimensionObject);
                    EditTranslations(StageColumn.SourceColumn.Translations);
                }
                else
                    base.InitializeLanguagesOnCubeDimensionSelected();
            }
        }

        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            try
            {
                if (DimensionObjectAnalyticalID == "Date")
                {
                    // Looks the cube dimension up by this item's AnalyticalObjectId, not by
                    // DimensionObjectAnalyticalID.
                    var cubeDim = Parent.ParentCubeObject.Cube.Dimensions.Find(AnalyticalObjectId);
                    if (cubeDim != null && cubeDim.Translations != null && cubeDim.Translations.Count > 0)
                    {
                        SetLanguagesFromCubeDimension(cubeDim);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void SelectDimensionActionItem()
        {
            try
            {
                // An ArgumentException from selection is handled here by clearing Deploy and
                // deselecting the item.
                base.SelectDimensionActionItem();
            }
            catch (ArgumentException)
            {
                //should not happen, because an item cannot be added when the same Dimension from Field instance already exists
                Deploy = false;
                DeselectDimensionActionItem();
            }
        }

        public override void DeselectDimensionActionItem()
        {
            // A date is recognized only for exact SourceColumn or SourceFrameworkColumn types
            // whose DataTypeName is "datetime" or "date", in any case. Any other column, including
            // SourcePbiDatamartColumn, takes the last branch.
            DimensionObject dim;
            //checking if DimensionActionItem is Date
            if (StageColumn.SourceColumn != null 
                && StageColumn.SourceColumn.GetType() == typeof(SourceColumn) 
                && (StageColumn.SourceColumn as SourceColumn).DataTypeName != null 
                && (((StageColumn.SourceColumn as SourceColumn).DataTypeName.ToLowerInvariant() == "datetime")
                    || ((StageColumn.SourceColumn as SourceColumn).DataTypeName.ToLowerInvariant() == "date")))
            {
                //this is Date,
                Parent.RemoveDimensionActionItemLeaveDimension(this);
                //return standard(not customized) _Date_ dimension
                dim = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(x => x.Dimension.ID == "Date");
            }
            else if (StageColumn.SourceColumn != null
                && StageColumn.SourceColumn.GetType() == typeof(SourceFrameworkColumn)
                && (StageColumn.SourceColumn as SourceFrameworkColumn).DataTypeName != null 
                && (((StageColumn.SourceColumn as SourceFrameworkColumn).DataTypeName.ToLowerInvariant() == "datetime")
                    || ((StageColumn.SourceColumn as SourceFrameworkColumn).DataTypeName.ToLowerInvariant() == "date")))
            {
                // Same as the SourceColumn date branch: the shared "Date" dimension stays in place
                // and is restored as this item's dimension.
                Parent.RemoveDimensionActionItemLeaveDimension(this);
                dim = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(x => x.Dimension.ID == "Date");
            }
            else
            {
                // For a non-date column, the item is removed together with its dimension, and the
                // dimension is looked up again by the ID generated from the stage column.
                Parent.RemoveDimensionActionItem(this);

                //return customized dimension
                string dimObjectID = Utils.GenerateIDForDimensionsFromField(StageColumn);
                dim = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(x => x.Dimension.ID == dimObjectID);

                // Uses the ID of the dimension still set before SetDimensionObject below; the
                // files remain if any cube still references it.
                DeleteScriptsAndConfigFile(DimensionObjectAnalyticalID);

            }

            // A null lookup result makes SetDimensionObject create a fresh default object before
            // the base deselection runs.
            SetDimensionObject(dim);
            base.DeselectDimensionActionItem();
        }

        protected virtual void DeleteScriptsAndConfigFile(string dimensionId)
        {
            // Resolves to null if any link from Parent down to the instance is missing, and in
            // that case nothing is deleted.
            string mainFolderPath = (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.Parent != null && Parent.ParentCubeObject.Parent.CustomizationDataSource != null && Parent.ParentCubeObject.Parent.CustomizationDataSource.Instance != null) ? Parent.ParentCubeObject.Parent.CustomizationDataSource.Instance.InstancePath : null;
            if (mainFolderPath == null || dimensionId == null) return;

            // Files are deleted only when no cube in the parent references the dimension ID.
            if (!Parent.ParentCubeObject.Parent.IsDimensionReferencedInAnyCube(dimensionId))
            {
                //delete all scripts node
                string stagePath = Path.Combine(mainFolderPath, "1 Stage (DW)");
                string dimPath = Path.Combine(mainFolderPath, "3 Dimensions (DW)");
                string cubesPath = Path.Combine(mainFolderPath, "5 Cubes (SSAS)");
                string wizPath = Path.Combine(mainFolderPath, "6 Wizard");

                // Deletes in order: the stage folder, the dimension folder (recursively), the
                // cube's .dim file and the wizard's .bi4dim file. The first failure silently stops
                // the remaining deletions, and earlier ones stay done.
                try
                {
                    string nodePath = Path.Combine(stagePath, dimensionId);
                    if (FileSystemProxy.DirectoryExists(nodePath)) FileSystemProxy.DeleteDirectory(nodePath, true);
                    nodePath = Path.Combine(dimPath, dimensionId);
                    if (FileSystemProxy.DirectoryExists(nodePath)) FileSystemProxy.DeleteDirectory(nodePath, true);

                    nodePath = Path.Combine(cubesPath, dimensionId + ".dim");
                    if (FileSystemProxy.FileExists(nodePath))
                        FileSystemProxy.DeleteFile(nodePath);

                    var filepath = Path.Combine(wizPath, dimensionId + ".bi4dim");
                    if (FileSystemProxy.FileExists(filepath))
                        FileSystemProxy.DeleteFile(filepath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A non-null argument is taken as is. For null, a default is created from the ID generated
        /// from StageColumn, chosen by the exact source column type. If StageColumn, its source
        /// column or the type does not match, DimensionObject is left unchanged.
        /// </summary>
        protected virtual void SetDimensionObject(DimensionObject dimObj)
        {
            if (dimObj != null)
            {
                DimensionObject = dimObj;
            }
            else
            {
                //create default object if does not exist
                string dimObjectID = Utils.GenerateIDForDimensionsFromField(StageColumn);

                if (StageColumn != null && StageColumn.SourceColumn != null)
                {
                    var typeObject = StageColumn.SourceColumn.GetType();
                    if (typeObject == typeof(SourceColumn))
                        CreateNewDimensionObject(dimObjectID, StageColumn.SourceColumn as SourceColumn);
                    else if (typeObject == typeof(SourceFrameworkColumn))
                        CreateNewDimensionObject(dimObjectID, StageColumn.SourceColumn as SourceFrameworkColumn);
                    else if (typeObject == typeof(SourcePbiDatamartColumn))
                        CreateNewDimensionObject(dimObjectID, StageColumn.SourceColumn as SourcePbiDatamartColumn);
                }
            }
        }
    }
}
