/*
 * Represents a cube dimension action item generated from one stage column, where the analytical ID
 * "Date" marks a shared dimension that is kept when the item is removed. Construction derives
 * BI4Name from the stage column. After JSON load, the item reconnects to a dimension object by
 * DimensionObjectAnalyticalID, or else creates one from the column and deselects itself. A BI4Name
 * change copies the name onto the dimension's field attribute, runs a duplicate check, and
 * rebuilds the role-playing hint, which only Date items show. Removing or deselecting either keeps
 * the dimension (for Date or date-typed columns) or removes it and deletes its generated folders
 * and files when no cube references it. The class also builds the fact-side DWH column and view
 * column for the stage column.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using Newtonsoft.Json;
using Microsoft.AnalysisServices;
using System.Windows;

using RenveRex.Model.Enums;
using RenveRex.Model.CustomizationModuleRepository.Core;


namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// From-field cube dimension item; StageColumn, the name helpers and the dimension binding come
    /// from CubeDimensionObjectFromFieldBase.
    /// </summary>
    public class CubeDimensionObjectFromField : CubeDimensionObjectFromFieldBase
    {
        #region Constructors/Init
        [JsonConstructor]
        public CubeDimensionObjectFromField()
        {
        }
        
        /// <summary>
        /// The base constructor stores the stage column and binds existingDim, or creates a
        /// dimension object from the column with the given id, before the name is generated.
        /// </summary>
        public CubeDimensionObjectFromField(MeasureGroupObject parent,
                                            StageColumnObject stageColumn,
                                            string id,
                                            DimensionObject existingDim,
                                            CustomizationType customizationType = CustomizationType.CustomDimFromField)
                                          : base(parent, stageColumn, id, existingDim, customizationType)
        {
            // Setting BI4Name last means the generated name applies to an item whose column and
            // dimension are already set.
            BI4Name = Utils.GenerateNameForCubeDimensionFromField(stageColumn);
        }
        #endregion
        #region Methods
        /// <summary>
        /// When no dimension object matches the saved analytical ID, a new one is created from the
        /// stage column, if there is one, and the item is deselected. RefreshBI4Name runs in both
        /// branches, so the name always matches the dimension finally bound.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            DimensionObject dimensionObject = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);

            if (dimensionObject != null)
            {
                // we have a successful connection
                SetDimensionObjectAfterJsonDeserialization(dimensionObject);
            }
            else
            {
                // a dimObj with the saved id wasn't found
                if (StageColumn != null)
                    CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn);

                Deselect();
            }

            RefreshBI4Name();
        }

        //Called before deleting an action item.
        public override void RemoveCubeDimensionObject()
        {
            // The shared Date dimension stays in the model. Any other dimension is removed
            // together with its generated folders and files, which are deleted only if no cube
            // still references the ID. The base removal always runs last.
            if (DimensionObjectAnalyticalID == "Date")
                Parent.RemoveDimensionActionItemLeaveDimension(this);
            else
            {
                Parent.RemoveDimensionActionItem(this);
                DeleteScriptsAndConfigFile(DimensionObjectAnalyticalID);
            }

            base.RemoveCubeDimensionObject();
        }

        public override DwhColumnObject GenerateDwhColumnOnFact()
        {
            // The fact column takes its data type from the primary key of the dimension's DWH
            // table, so the foreign key matches the key type. DimensionObject and its
            // DwhDimensionObject must be set.
            return new DwhColumnObject(StageColumn, ColumnOnFactName, DimensionObject.DwhDimensionObject.TablePrimaryKey.ColumnDataType, true);
        }

        public override ViewColumn GenerateViewColumnOnFact(StageColumnObject stageColumn)
        {
            // A custom SQL expression on the stage column takes precedence. Failing that,
            // "datetime" and "datetime2" columns, compared case-insensitively, get the default
            // date-time expression. All other types produce a plain column with a generated name.
            string complete = Utils.GenerateFactViewColumnName(stageColumn);

            ViewColumn viewColumn = new ViewColumn(stageColumn, DwhObjectType.Fact, complete, useOriginAlias: false);

            if (!string.IsNullOrWhiteSpace(stageColumn.CustomSqlViewExpression))
                viewColumn.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
            else if (stageColumn.DataType.ToLowerInvariant() == "datetime" || stageColumn.DataType.ToLowerInvariant() == "datetime2")
                viewColumn.CreateDefaultDateTimeExpression();

            return viewColumn;
        }

        #region Protected
        /// <summary>
        /// The name is copied to the field attribute before any state check, so the attribute
        /// follows every rename. The duplicate check only runs for an item that is not yet in the
        /// parent collection, has an OK state and has a data source. Unlike the custom item, this
        /// method never sets the state back to OK.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            base.OnBI4NameChanged();

            SetFieldAttributeName(BI4Name);

            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK)
            {
                if (DataSource4Customization != null)
                {
                    CubeDimension cd = Parent.ParentCubeObject.FindCubeDimensionOnCube(CubeDimension);

                    if (cd != null && cd.DimensionID != null)
                    {
                        DimensionObject dimObj = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.Find(x => x.Dimension.ID == cd.DimensionID);

                        if (dimObj != null)
                        {
                            // Cube dimensions backed by a from-field dimension or the Date
                            // dimension are accepted without a duplicate check. Any other backing
                            // dimension must pass CanAddCubeDimensionToCube or is marked
                            // Bad_Duplicated.
                            if (dimObj.CustomizationType == CustomizationType.CustomDimFromField || dimObj.AnalyticalObjectId == "Date")
                            {
                                //everything is ok
                            }
                            else
                            {
                                string complete = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                                if (complete != null)
                                {
                                    RefreshObjectState(complete, CustomizationObjectState.Bad_Duplicated);
                                }
                                else
                                {
                                    //everything is ok
                                }
                            }
                        }
                        else
                        {
                            //everything is ok
                        }
                    }
                    else
                    {
                        //everything is ok
                    }
                }
                else
                {
                    //nothing to do
                }
            }

            RefreshRolePlayingDimensionsInfo();
        }

        /// <summary>
        /// Apart from the extra Date condition, this builds the same candidate list and hint text
        /// as the custom item. Any other item, state or missing parent chain sets the hint to null.
        /// </summary>
        public override void RefreshRolePlayingDimensionsInfo()
        {
            //We should only display this for the Date dimension.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK && DimensionObjectAnalyticalID == "Date"
                && Parent != null && Parent.ParentCubeObject != null)
            {
                List<CubeDimension> dims = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>().Where(x => x.DimensionID != null &&
                                            x.DimensionID == DimensionObjectAnalyticalID && !Parent.MeasureGroup.Dimensions.Contains(x.ID)).ToList();

                if (dims != null && dims.Count > 0)
                {
                    RolePlayingDimensionsInfo = DimensionOnCubeString() + Environment.NewLine + Environment.NewLine +
                        "An existing Cube Dimensions can be used by entering it's name (blank spaces are ignored)" + Environment.NewLine +
                        "or a new Role-Playing Dimension can be created by entering a new name." + Environment.NewLine + Environment.NewLine +
                        "Available Cube Dimensions:";

                    foreach (CubeDimension dim in dims)
                    {
                        RolePlayingDimensionsInfo = RolePlayingDimensionsInfo + Environment.NewLine + "\t" + dim.Name;
                    }
                }
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;
        }

        /// <summary>
        /// Merged translations win. Otherwise, a Date item whose stage column has a source column
        /// starts from empty translations, takes the dimension object's translations if bound, and
        /// then applies the source column's translations last. All other items use the base
        /// initialization. For a Date item, StageColumn must not be null here.
        /// </summary>
        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            //Merge translations from an existing cube dimension if there is one. Part of the dimension merging feature.
            if (!TryMergeTranslationsFromExistingCubeDimension())
            {
                if (DimensionObjectAnalyticalID == "Date" && StageColumn.SourceColumn != null)
                {
                    ClearTranslations();
                    if (DimensionObject != null)
                        InitializeLanguagesFromParentComponentObject(DimensionObject);

                    EditTranslations(StageColumn.SourceColumn.Translations);

                    return;
                }

                base.InitializeLanguagesOnCubeDimensionSelected();
            }
        }

        //Merge translations from an existing cube dimension if there is one. Part of the dimension merging feature.
        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            // Only Date items can merge. The lookup uses this item's AnalyticalObjectId, and the
            // found cube dimension must have at least one translation. Any exception is reported
            // as false, so the caller falls back to normal initialization.
            try
            {
                //Only applies to Date dimensions.
                if(DimensionObjectAnalyticalID == "Date")
                { 
                    CubeDimension candidate = Parent.ParentCubeObject.Cube.Dimensions.Find(AnalyticalObjectId);
                    if (candidate != null && candidate.Translations != null && candidate.Translations.Count > 0)
                    {
                        SetLanguagesFromCubeDimension(candidate);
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

        /// <summary>
        /// An ArgumentException thrown during the base selection turns the item into a
        /// non-deployed, deselected item instead of propagating.
        /// </summary>
        public override void SelectDimensionActionItem()
        {
            try
            {
                base.SelectDimensionActionItem();
            }
            catch (System.ArgumentException)
            {
                //continue removing action
                Deploy = false;
                DeselectDimensionActionItem();
            }
        }

        /// <summary>
        /// A date-typed source column (datetime, date or datetime2, compared case-insensitively)
        /// keeps the dimension and rebinds to the dimension with ID "Date". It reads FieldType on a
        /// SourceColumn and DataType on a SourceFrameworkColumn. The exact GetType comparison sends
        /// subclasses to the last branch. For example, FieldType "DateTime" lowercases to
        /// "datetime" and takes the first branch.
        /// </summary>
        public override void DeselectDimensionActionItem()
        {
            string dimObjectID = null;
            DimensionObject dimObj;
            string[] DateTypes = new string[] { "datetime", "date", "datetime2" };

            if (StageColumn != null && StageColumn.SourceColumn != null &&
                StageColumn.SourceColumn.GetType() == typeof(SourceColumn) &&
                !string.IsNullOrEmpty((StageColumn.SourceColumn as SourceColumn).FieldType) &&
                DateTypes.Contains((StageColumn.SourceColumn as SourceColumn).FieldType.ToLowerInvariant()))
            {
                Parent.RemoveDimensionActionItemLeaveDimension(this);

                dimObj = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(x => x.Dimension.ID == "Date");
            }
            else if (StageColumn != null && StageColumn.SourceColumn != null &&
                     StageColumn.SourceColumn.GetType() == typeof(SourceFrameworkColumn) &&
                     !string.IsNullOrEmpty((StageColumn.SourceColumn as SourceFrameworkColumn).DataType) &&
                     DateTypes.Contains((StageColumn.SourceColumn as SourceFrameworkColumn).DataType.ToLowerInvariant()))
            {
                Parent.RemoveDimensionActionItemLeaveDimension(this);

                dimObj = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(x => x.Dimension.ID == "Date");
            }
            else
            {
                Parent.RemoveDimensionActionItem(this);

                // Other columns remove the dimension, recompute its ID from the stage column, and
                // rebind to the dimension with that ID. The old DimensionObjectAnalyticalID is
                // passed to the file cleanup before SetDimensionObject changes the binding.
                dimObjectID = StageColumn != null ? Utils.GenerateIDForDimensionsFromField(StageColumn) : null;
                dimObj = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(x => x.Dimension.ID == dimObjectID);
                DeleteScriptsAndConfigFile(DimensionObjectAnalyticalID);
            }

            // If no matching dimension object exists, SetDimensionObject creates one from the
            // stage column with dimObjectID. That ID is still null in the two date branches.
            SetDimensionObject(dimObj, dimObjectID);

            base.DeselectDimensionActionItem();
        }

        /// <summary>
        /// Resolves the instance path through the whole parent chain and returns without action if
        /// any link is missing or the ID is null. Files are deleted only if no cube in the database
        /// references the dimension.
        /// </summary>
        protected override void DeleteScriptsAndConfigFile(string dimensionId)
        {
            string instancePath = (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.Parent != null
                && Parent.ParentCubeObject.Parent.CustomizationDataSource != null && Parent.ParentCubeObject.Parent.CustomizationDataSource.Instance != null) ?
                Parent.ParentCubeObject.Parent.CustomizationDataSource.Instance.InstancePath : null;
            if (instancePath == null || dimensionId == null) return;

            if (!Parent.ParentCubeObject.Parent.IsDimensionReferencedInAnyCube(dimensionId))
            {
                // For an ID of "Product", this removes the folders "1 Stage (DW)\Product" and "3
                // Dimensions (DW)\Product" with their contents, then the files "5 Cubes
                // (SSAS)\Product.dim" and "6 Wizard\Product.bi4dim". An exception at any step
                // skips the remaining deletions without being reported.
                string stageDwh = Path.Combine(instancePath, "1 Stage (DW)");
                string dimensionDwh = Path.Combine(instancePath, "3 Dimensions (DW)");
                string cubesSsas = Path.Combine(instancePath, "5 Cubes (SSAS)");
                string wizzardFolder = Path.Combine(instancePath, "6 Wizard");

                try
                {
                    string path = Path.Combine(stageDwh, dimensionId);
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);

                    path = Path.Combine(dimensionDwh, dimensionId);
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);

                    path = Path.Combine(cubesSsas, dimensionId + ".dim");
                    if (File.Exists(path))
                        File.Delete(path);

                    path = Path.Combine(wizzardFolder, dimensionId + ".bi4dim");
                    if (File.Exists(path))
                        File.Delete(path);
                }
                catch (Exception)
                {
                }
            }
        }

        //Sets the a given name on the cube dimension object's single custom attribute (Used to create Role-Playing Dimensions).
        private void SetFieldAttributeName(string name)
        {
            // The target attribute is the first one that is not used as the key and whose DWH
            // column comes from a non-system stage column. If there is none, nothing is renamed.
            if (DimensionObject != null && DimensionObject.DimensionAttributes != null)
            {
                DimensionAttributeObject attr = DimensionObject.DimensionAttributes.FirstOrDefault(x =>
                                                         x.DimensionAttribute.Usage != AttributeUsage.Key &&
                                                         x.DwhColumn != null && x.DwhColumn.StageColumn != null && !x.DwhColumn.StageColumn.IsSystem);
                if (attr != null)
                {
                    attr.BI4Name = name;
                }
            }
        }
        #endregion
        #endregion
    }
}
