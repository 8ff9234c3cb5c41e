/*
 * Restores the runtime links and derived state of analytical model objects after they are loaded
 * from JSON, and writes every problem it finds to a shared wizard log. Each deserializer wraps one
 * object, and the public entry point picks the dimension, calculation group, cube or measure group
 * routine by the object's exact runtime type. The cube routine creates a new deserializer for each
 * measure group. The measure group routine in turn creates one for each cube dimension and measure
 * and calls the private routines on those instances, so parents must be wired before children are
 * processed. Objects that fail validation or throw are deselected or removed from their parent
 * collections instead of stopping the whole load.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility.LoggerService.WizardLog;
using System;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Deserializer
{
    /// <summary>
    /// Holds one named object and the log. Each instance handles only that object, and nested
    /// objects get their own instance that shares the same log.
    /// </summary>
    public class WizardNamedObjectDeserializer
    {
        /// <summary>
        /// The object being restored. Each routine casts it to a concrete type and relies on the
        /// dispatch or its caller having matched that type.
        /// </summary>
        private INamedObject NamedObject { get; set; }
        /// <summary>
        /// Passed unchanged to every nested deserializer, so all messages from one cube load land
        /// in the same log.
        /// </summary>
        private IWizardLogService WizardLog { get; set; }

        public WizardNamedObjectDeserializer(INamedObject namedObject, IWizardLogService wizardLog)
        {
            NamedObject = namedObject;
            WizardLog = wizardLog;
        }

        /// <summary>
        /// Compares the exact runtime type with ==, not "is", so a subclass of one of the four
        /// handled types returns false just like any unhandled type. Cube dimensions and measures
        /// never come through here; they are reached only through the measure group routine.
        /// </summary>
        public bool SetPropertiesAfterJsonDeserialization()
        {
            Type doType = NamedObject.GetType();

            if (doType == typeof(TabularDimensionObject))
                return SetTabularDimProperties();
            else if (doType == typeof(TabularCubeObject))
                return SetTabularCubeProperties();
            else if (doType == typeof(TabularMeasureGroupObject))
                return SetTabularMeasureGroupProperties();
            else if (doType == typeof(TabularDimCalcGroupObject))
                return SetTabularDimCalcGroupProperties();
            else
                return false;
        }

        #region Dimension

        /// <summary>
        /// Restores a tabular dimension in a fixed order: analytical name, description and
        /// annotation, then DWH source tables, then base attributes, custom attributes and
        /// hierarchies. It returns false on a missing source, on an option-field dimension with no
        /// enum metadata, or on any exception not handled per item. Work already done is not rolled
        /// back.
        /// </summary>
        private bool SetTabularDimProperties()
        {
            TabularDimensionObject tDim = NamedObject as TabularDimensionObject;

            try
            {
                // The name comes from BI4Name before anything else, so later log messages and
                // child rebuilds see the final name.
                tDim.AnalyticalObject.Name = tDim.BI4Name;
                tDim.SetAnalyticalObjectDescription();
                tDim.SetAnalyticalObjectAnnotation();

                if (tDim.DwhDimensionObject != null)
                {
                    // If this returns false, the whole dimension stops here. An error is logged
                    // according to the table layout, and the method returns before any attribute
                    // is touched.
                    bool successSourceSet = tDim.DwhDimensionObject.SetStageTableObjectsAfterDeserialization();

                    if (!successSourceSet)
                    {
                        if (tDim.DwhDimensionObject.GetType() == typeof(DwhDimensionSingleTable))
                        {
                            // Only the first table flagged IsMainTable is used for the message.
                            // When no table is flagged, or its name is empty, the message is
                            // logged without a table name.
                            string mainTable = (tDim.DwhDimensionObject as DwhDimensionSingleTable).Stage.Tables.FirstOrDefault(x => x.IsMainTable)?.FullTableName();
                            if (!string.IsNullOrEmpty(mainTable))
                                WizardLog.LogError(WizardLoggerHelper.StructureMessage(tDim, "Missing source for main dimension table! Table name: " + mainTable));
                            else
                                WizardLog.LogError(WizardLoggerHelper.StructureMessage(tDim, "Missing source for main dimension table!"));
                        }
                        else if (tDim.DwhDimensionObject.GetType() == typeof(DwhDimensionMultipleTables))
                        {
                            WizardLog.LogError(WizardLoggerHelper.StructureMessage(tDim, "No block on dimension!"));
                        }
                        // Returns false for every layout, including one that matches neither type
                        // above and so logs nothing.
                        return false;
                    }
                    // Dropped stage tables do not fail the dimension; each one is reported as a
                    // warning and processing continues.
                    if (tDim.DwhDimensionObject.RemovedSourceTables != null && tDim.DwhDimensionObject.RemovedSourceTables.Any())
                    {
                        foreach (StageTableObject removedSrc in tDim.DwhDimensionObject.RemovedSourceTables)
                        {
                            WizardLog.LogWarning(WizardLoggerHelper.StructureMessage(tDim, "removed stage table: " + removedSrc.FullTableName()));
                        }
                    }
                    if (tDim.CustomizationType == CustObjType.BI4DimFromOptionField)
                    {
                        // Rejects an option-field dimension only when no column qualifies. A
                        // column qualifies if it has a stage and source column, the source column's
                        // exact type is SourceColumn, and it has option field values.
                        // A single qualifying column is enough to pass.
                        if (!tDim.DwhDimensionObject.DwhColumns.Any(x => x.StageColumn != null && x.StageColumn.SourceColumn != null
                                                            && x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (x.StageColumn.SourceColumn as SourceColumn).OptionFieldValues != null))
                        {
                            WizardLog.LogError(WizardLoggerHelper.StructureMessage(tDim, "Mising metadata source for enum."));
                            return false;
                        }
                    }
                }

                // Only base and key attribute types are restored here; other entries in
                // BaseAttributes are left untouched. Parent is set before the attribute's own
                // restore so that step can reach the dimension.
                foreach (BaseAttributeObject attrObj in tDim.BaseAttributes.Where(x => x.CustomizationType == CustObjType.BI4BaseAttribute || x.CustomizationType == CustObjType.BI4KeyAttribute))
                {
                    attrObj.Parent = tDim;
                    attrObj.SetPropertiesAfterJsonDeserialization();
                    // Key attributes are added on both the DWH and tabular side, and other base
                    // attributes go through AddBaseAttribute. Rebuild and RefreshBI4Name run only
                    // after the attribute is attached.
                    if (attrObj.CustomizationType == CustObjType.BI4KeyAttribute)
                        tDim.AddBaseAttributeOnDwhAndTabular(attrObj, true);
                    else
                        tDim.AddBaseAttribute(attrObj, true);
                    attrObj.Rebuild();
                    attrObj.RefreshBI4Name();
                }
                if (tDim.CustomAttributes != null)
                {
                    var tdimcustattrobjs = tDim.CustomAttributes.Where(x => x.CustomizationType == CustObjType.BI4CustomAttribute);

                    // The Where query is deferred, so Count and each ElementAt re-run it. Walking
                    // from the last index down means a removal in the catch only affects positions
                    // already visited.
                    for (int i = tdimcustattrobjs.Count() - 1; i >= 0; i--)
                    {
                        CustomAttributeObject customAttr = tdimcustattrobjs.ElementAt(i);
                        customAttr.Parent = tDim;
                        customAttr.SetPropertiesAfterJsonDeserialization();
                        // A failure to add one custom attribute detaches only that attribute and
                        // skips its Rebuild and rename, and the dimension still succeeds.
                        // Exceptions thrown elsewhere in this loop reach the outer catch and fail
                        // the whole dimension.
                        try
                        {
                            tDim.AddCustomDimensionAttributeObject(customAttr);
                        }
                        catch (Exception)
                        {
                            tDim.RemoveCustomDimensionAttributeObject(customAttr);
                            continue;
                        }
                        customAttr.Rebuild();
                        customAttr.RefreshBI4Name();
                    }
                }

                if (tDim.Hierarchies != null)
                {
                    // Only BI4Hierarchy entries are restored. Each one is attached after its own
                    // restore and rebuilt afterwards.
                    foreach (HierarchyObject hier in tDim.Hierarchies.Where(x => x.CustomizationType == CustObjType.BI4Hierarchy))
                    {
                        hier.Parent = tDim;
                        hier.SetPropertiesAfterJsonDeserialization();
                        tDim.AddDimensionHierarchyObjectOnDeserialization(hier);
                        hier.Rebuild();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure that reaches here is logged with its message and reported as false.
                // Attributes already attached stay attached.
                WizardLog.LogError(WizardLoggerHelper.StructureMessage(tDim, "Exception: " + ex.Message));
                return false;
            }

            return true;
        }

        #endregion

        #region Dimension calculation group

        /// <summary>
        /// Calculation groups only need their analytical name and description restored. There are
        /// no children and no failure path, so this returns true unless a call throws, which then
        /// propagates to the caller.
        /// </summary>
        private bool SetTabularDimCalcGroupProperties()
        {
            TabularDimCalcGroupObject tDimCalcGroup = NamedObject as TabularDimCalcGroupObject;

            tDimCalcGroup.AnalyticalObject.Name = tDimCalcGroup.BI4Name;
            tDimCalcGroup.SetAnalyticalObjectDescription();

            return true;
        }

        #endregion

        #region Cube

        /// <summary>
        /// Parent is set first because the measure group routine reaches the model through
        /// Parent.Parent. The loop walks backward because a failed group is removed from the same
        /// list, and walking backward keeps unvisited indices intact. Returns true once the loop
        /// completes.
        /// </summary>
        private bool SetTabularCubeProperties()
        {
            TabularCubeObject tCube = NamedObject as TabularCubeObject;

            for (int i = tCube.MeasureGroupObjects.Count - 1; i >= 0; i--)
            {
                TabularMeasureGroupObject mGroup = tCube.MeasureGroupObjects[i];
                mGroup.Parent = tCube;

                // Each group gets a fresh deserializer. A false result covers both a missing fact
                // source and any logged exception. A fact group whose table is already in the
                // model removes itself and returns true, so it is not removed a second time here.
                var mGroupSetter = new WizardNamedObjectDeserializer(mGroup, WizardLog);
                if (!mGroupSetter.SetPropertiesAfterJsonDeserialization())
                    tCube.RemoveMeasureGroupObject(mGroup);
            }

            return true;
        }

        #endregion

        #region Measure Group

        /// <summary>
        /// Only BI4Fact groups are restored; any other type returns true untouched. The steps run
        /// in this order: wire every child's parent, set fact sources, prune unused cube
        /// dimensions, restore each cube dimension and measure, then rebuild partitions.
        /// </summary>
        private bool SetTabularMeasureGroupProperties()
        {
            TabularMeasureGroupObject tMeasGr = NamedObject as TabularMeasureGroupObject;
            try
            {
                if (tMeasGr.CustomizationType == CustObjType.BI4Fact)
                {
                    try
                    {
                        // Model tables are matched by name. If a table with that name is already
                        // present, the group is dropped from its cube instead of being restored.
                        // Example: if two groups both name table "Sales", the first adds it and
                        // the second is removed.
                        if (!tMeasGr.Parent.Parent.ModelObject.Model.Tables.Contains(tMeasGr.Table.Name))
                        {
                            tMeasGr.Parent.Parent.ModelObject.Model.Tables.Add(tMeasGr.Table);
                            tMeasGr.AnalyticalObject.Name = tMeasGr.BI4Name;
                            tMeasGr.SetAnalyticalObjectDescription();
                            tMeasGr.SetAnalyticalObjectAnnotation();

                            // All child Parent links are set before any child is processed, so the
                            // cube dimension and measure routines can reach this group through
                            // Parent.
                            foreach (CubeDimensionFromField cDim in tMeasGr.CubeDimensionsFromField)
                                cDim.Parent = tMeasGr;

                            foreach (CubeDimensionFromOtherColumn cDim in tMeasGr.CubeDimensionsFromOtherColumn)
                                cDim.Parent = tMeasGr;

                            foreach (CubeDimensionFromOptionField cDim in tMeasGr.CubeDimensionsFromOptionField)
                                cDim.Parent = tMeasGr;

                            foreach (CubeDimensionFromTable cDim in tMeasGr.CubeDimensionsFromTable)
                                cDim.Parent = tMeasGr;

                            foreach (CubeDimensionFromTablesUnion cDim in tMeasGr.CubeDimensionsFromTablesUnion)
                                cDim.Parent = tMeasGr;

                            foreach (CubeDimensionCustom cDim in tMeasGr.CubeDimensionsCustom)
                                cDim.Parent = tMeasGr;

                            foreach (BaseMeasureObject meas in tMeasGr.MeasureObjects)
                                meas.Parent = tMeasGr;

                            foreach (CustomMeasureObject meas in tMeasGr.CustomMeasureObjects)
                                meas.Parent = tMeasGr;

                            foreach (DaxMeasureObject meas in tMeasGr.DaxMeasureObjects)
                                meas.Parent = tMeasGr;

                            bool successSourceSet = tMeasGr.FactObject.SetStageTableObjectsAfterDeserialization();
                            // Removed stage tables are warned about before the success check, so
                            // they are reported even when the group then fails.
                            if (tMeasGr.FactObject.RemovedSourceTables.Any())
                            {
                                foreach (StageTableObject removedSrc in tMeasGr.FactObject.RemovedSourceTables)
                                {
                                    WizardLog.LogWarning(WizardLoggerHelper.StructureMessage(tMeasGr, "removed stage table: " + removedSrc.FullTableName()));
                                }
                            }
                            if (!successSourceSet)
                            {
                                WizardLog.LogError(WizardLoggerHelper.StructureMessage(tMeasGr, "Missing source for main fact table!"));
                                return false;
                            }

                            // Unused cube dimensions are pruned before the per-dimension restore,
                            // so the loops below only visit dimensions still present.
                            tMeasGr.RemoveUnusuedCubeDimensions(true);

                            // Set from field dims
                            for (int i = tMeasGr.CubeDimensionsFromField.Count - 1; i >= 0; i--)
                            {
                                // Each cube dimension list is walked backward because the restore
                                // may deselect or remove entries. The returned status is not used
                                // here; logging happens inside the cube dimension routine.
                                CubeDimensionFromField cubeDim = tMeasGr.CubeDimensionsFromField[i];
                                var cubeDimSetter = new WizardNamedObjectDeserializer(cubeDim, WizardLog);
                                CubeDimDeserializationStatus successProcessCubeDim = cubeDimSetter.SetCubeDimensionPropertiesAfterJsonDeserialization();
                            }

                            // Set from other column dims
                            for (int i = tMeasGr.CubeDimensionsFromOtherColumn.Count - 1; i >= 0; i--)
                            {
                                CubeDimensionFromOtherColumn cubeDim = tMeasGr.CubeDimensionsFromOtherColumn[i];
                                var cubeDimSetter = new WizardNamedObjectDeserializer(cubeDim, WizardLog);
                                CubeDimDeserializationStatus successProcessCubeDim = cubeDimSetter.SetCubeDimensionPropertiesAfterJsonDeserialization();
                            }

                            // Set from enum dims
                            for (int i = tMeasGr.CubeDimensionsFromOptionField.Count - 1; i >= 0; i--)
                            {
                                CubeDimensionFromOptionField cubeDim = tMeasGr.CubeDimensionsFromOptionField[i];
                                var cubeDimSetter = new WizardNamedObjectDeserializer(cubeDim, WizardLog);
                                CubeDimDeserializationStatus successProcessCubeDim = cubeDimSetter.SetCubeDimensionPropertiesAfterJsonDeserialization();
                            }

                            // Set from table dims
                            for (int i = tMeasGr.CubeDimensionsFromTable.Count - 1; i >= 0; i--)
                            {
                                CubeDimensionFromTable cubeDim = tMeasGr.CubeDimensionsFromTable[i];
                                var cubeDimSetter = new WizardNamedObjectDeserializer(cubeDim, WizardLog);
                                CubeDimDeserializationStatus successProcessCubeDim = cubeDimSetter.SetCubeDimensionPropertiesAfterJsonDeserialization();
                            }

                            // Set unioned dims
                            for (int i = tMeasGr.CubeDimensionsFromTablesUnion.Count - 1; i >= 0; i--)
                            {
                                CubeDimensionFromTablesUnion cubeDim = tMeasGr.CubeDimensionsFromTablesUnion[i];
                                var cubeDimSetter = new WizardNamedObjectDeserializer(cubeDim, WizardLog);
                                CubeDimDeserializationStatus successProcessCubeDim = cubeDimSetter.SetCubeDimensionPropertiesAfterJsonDeserialization();
                            }

                            // Set from custom dims
                            for (int i = tMeasGr.CubeDimensionsCustom.Count - 1; i >= 0; i--)
                            {
                                CubeDimensionCustom cubeDim = tMeasGr.CubeDimensionsCustom[i];
                                var cubeDimSetter = new WizardNamedObjectDeserializer(cubeDim, WizardLog);
                                CubeDimDeserializationStatus successProcessCubeDim = cubeDimSetter.SetCubeDimensionPropertiesAfterJsonDeserialization();
                            }

                            // Measure
                            for (int k = tMeasGr.MeasureObjects.Count - 1; k >= 0; k--)
                            {
                                // Measures of other customization types are skipped. A measure is
                                // removed here only on an Exception status; Removed and
                                // DeselectedAndRemoved mean the measure routine has already
                                // removed it.
                                BaseMeasureObject baseMeassureObj = tMeasGr.MeasureObjects[k];
                                if (baseMeassureObj.CustomizationType == CustObjType.BI4BaseMeasure)
                                {
                                    var measureSetter = new WizardNamedObjectDeserializer(baseMeassureObj, WizardLog);
                                    MeasureDeserializationStatus measDeserialization = measureSetter.SetBaseMeasurePropertiesAfterJsonDeserialization();
                                    if (measDeserialization == MeasureDeserializationStatus.Exception)
                                    {
                                        // Contains stops a second removal when the measure was
                                        // already taken out of the list before the exception was
                                        // raised.
                                        if (tMeasGr.MeasureObjects.Contains(baseMeassureObj))
                                            tMeasGr.RemoveMeasureObject(baseMeassureObj);
                                    }
                                }
                            }
                            // Custom measures follow the same pattern: each BI4CustomMeasure is
                            // restored and is removed here only when its restore threw.
                            for (int k = tMeasGr.CustomMeasureObjects.Count - 1; k >= 0; k--)
                            {
                                CustomMeasureObject customMeasureObj = tMeasGr.CustomMeasureObjects[k];
                                if (customMeasureObj.CustomizationType == CustObjType.BI4CustomMeasure)
                                {
                                    var measureSetter = new WizardNamedObjectDeserializer(customMeasureObj, WizardLog);
                                    MeasureDeserializationStatus measDeserialization = measureSetter.SetCustomMeasurePropertiesAfterJsonDeserialization();
                                    if (measDeserialization == MeasureDeserializationStatus.Exception)
                                    {
                                        if (tMeasGr.CustomMeasureObjects.Contains(customMeasureObj))
                                            tMeasGr.RemoveCustomMeasureObject(customMeasureObj);
                                    }
                                }
                            }
                            // DAX measures follow the same pattern, filtered on BI4DaxMeasure.
                            for (int k = tMeasGr.DaxMeasureObjects.Count - 1; k >= 0; k--)
                            {
                                DaxMeasureObject daxMeasureObj = tMeasGr.DaxMeasureObjects[k];
                                if (daxMeasureObj.CustomizationType == CustObjType.BI4DaxMeasure)
                                {
                                    var measureSetter = new WizardNamedObjectDeserializer(daxMeasureObj, WizardLog);
                                    MeasureDeserializationStatus measDeserialization = measureSetter.SetDaxMeasurePropertiesAfterJsonDeserialization();
                                    if (measDeserialization == MeasureDeserializationStatus.Exception)
                                    {
                                        if (tMeasGr.DaxMeasureObjects.Contains(daxMeasureObj))
                                            tMeasGr.RemoveDaxMeasureObject(daxMeasureObj);
                                    }
                                }
                            }
                            // Runs only after every dimension and measure is settled, so the
                            // notification and the partition rebuild see the final set of
                            // children.
                            tMeasGr.OnAnalyticalComponentAddedInParentCollection();
                            tMeasGr.RebuildPartitions(null);
                        }
                        else
                            tMeasGr.Parent.MeasureGroupObjects.Remove(tMeasGr);

                    }
                    catch (InvalidOperationException invop)
                    {
                        // The outer handler below catches the wrapped exception at once, so an
                        // InvalidOperationException ends with the same logged message and false
                        // result as any other exception.
                        throw new System.ArgumentException(invop.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Work already done, such as the table added to the model, stays in place when
                // this returns false.
                WizardLog.LogError(WizardLoggerHelper.StructureMessage(tMeasGr, "Exception: " + ex.Message));
                return false;
            }

            return true;
        }

        #endregion

        #region Cube dim

        /// <summary>
        /// If the cube dimension's own restore does not return Ok, this logs a message chosen by
        /// that status and returns it; a status outside the listed ones is returned without a
        /// message. Only on Ok does it go on to restore initial state, align relation column names
        /// and, for deployed dimensions, validate and attach to the measure group.
        /// </summary>
        private CubeDimDeserializationStatus SetCubeDimensionPropertiesAfterJsonDeserialization()
        {
            CubeDimensionBase cDim = NamedObject as CubeDimensionBase;

            try
            {
                CubeDimDeserializationStatus dimObjStatus = cDim.SetDimensionObjectAfterJsonDeserialization();
                if (dimObjStatus != CubeDimDeserializationStatus.Ok)
                {
                    if (dimObjStatus == CubeDimDeserializationStatus.Deselected_NoParentDim)
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "No parent dimension! CubeDim deselected."));
                    else if (dimObjStatus == CubeDimDeserializationStatus.Deselected_NoDateDimOnDb)
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "No date dim on db! CubeDim deselected."));
                    else if (dimObjStatus == CubeDimDeserializationStatus.Deselected_MissingSourceEnum)
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "Missing source enum! CubeDim deselected."));
                    else if (dimObjStatus == CubeDimDeserializationStatus.Deselected_MissingSourceTable)
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "Missing source table! CubeDim deselected."));
                    else if (dimObjStatus == CubeDimDeserializationStatus.DeselectedAndRemoved_NoParentDim)
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "No parent dimension! CubeDim deselected and deleted."));
                    else if (dimObjStatus == CubeDimDeserializationStatus.DeselectedAndRemoved_NoDateDimOnDb)
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "No date dim on db! CubeDim deselected and deleted."));
                    else if (dimObjStatus == CubeDimDeserializationStatus.DeselectedAndRemoved_MissingSourceEnum)
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "Missing source enum! CubeDim deselected and deleted."));
                    else if (dimObjStatus == CubeDimDeserializationStatus.DeselectedAndRemoved_MissingSourceTable)
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "Missing source table! CubeDim deselected and deleted."));

                    return dimObjStatus;
                }
                // Runs only once the dimension object has been resolved, because the relation
                // alignment below reads DimensionObject.
                cDim.SetInitialStateAfterJsonDeserialization();

                if (cDim.DimensionObject != null && cDim.FactDimensionRelation != null)
                {
                    if (cDim.FactDimensionRelation.RelatedFieldRelationships != null)
                    {
                        foreach (var rel in cDim.FactDimensionRelation.RelatedFieldRelationships)
                        {
                            // Matches each relation column to a dimension attribute column without
                            // regard to case and copies the dimension's spelling onto the
                            // relation. Example: relation "customerid" matches attribute column
                            // "CustomerId", so the relation becomes "CustomerId". The first
                            // matching attribute wins, and unmatched relations keep their name.
                            BaseAttributeObject diminfo = cDim.DimensionObject.BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.ColumnName.ToLower() == rel.RelationColumn.ColumnName.ToLowerInvariant());
                            if (diminfo != null)
                                rel.RelationColumn.ColumnName = diminfo.DwhColumn.ColumnName;
                        }
                    }
                    // Applies the same case alignment to fixed-field relations.
                    if (cDim.FactDimensionRelation.RelatedFixedFieldRelationships != null)
                    {
                        foreach (var rel in cDim.FactDimensionRelation.RelatedFixedFieldRelationships)
                        {
                            BaseAttributeObject diminfo = cDim.DimensionObject.BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.ColumnName.ToLower() == rel.RelationColumn.ColumnName.ToLowerInvariant());
                            if (diminfo != null)
                                rel.RelationColumn.ColumnName = diminfo.DwhColumn.ColumnName;
                        }
                    }
                    // Applies the same case alignment to string-field relations.
                    if (cDim.FactDimensionRelation.RelatedStringFieldRelationships != null)
                    {
                        foreach (var rel in cDim.FactDimensionRelation.RelatedStringFieldRelationships)
                        {
                            BaseAttributeObject diminfo = cDim.DimensionObject.BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.ColumnName.ToLower() == rel.RelationColumn.ColumnName.ToLowerInvariant());
                            if (diminfo != null)
                                rel.RelationColumn.ColumnName = diminfo.DwhColumn.ColumnName;
                        }
                    }
                }

                // Only dimensions marked for deploy are validated and attached. Any other
                // dimension stays in its list unattached and keeps the Ok status.
                if (cDim.Deploy)
                {
                    string msg;
                    // If validation fails, the dimension is deselected but stays in its list, and
                    // the status becomes Deselected_CannotAddToFact.
                    if (TabularValidators.CanAddAfterReloading(cDim.Parent, cDim, out msg))
                    {
                        cDim.CheckLanguagesAfterJsonDeserialization();
                        cDim.Parent.AddCubeDimension(cDim);
                    }
                    else
                    {
                        cDim.Deselect();
                        dimObjStatus = CubeDimDeserializationStatus.Deselected_CannotAddToFact;
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "Unsuccessful validation, cannot add to measure group."));
                    }
                }

                // The name is refreshed for every dimension that passed the first status check,
                // whether or not it was attached.
                cDim.RefreshBI4Name();
                return dimObjStatus;
            }
            catch (Exception ex)
            {
                WizardLog.LogError(WizardLoggerHelper.StructureMessage(cDim, "Exception: " + ex.Message));
                return CubeDimDeserializationStatus.Exception;
            }
        }

        #endregion

        #region Measure

        /// <summary>
        /// A base measure with no stage column is dropped from its group at once, without a log
        /// entry. Otherwise its analytical properties are restored. When it is used on analysis, it
        /// is validated and added to the group; a measure not used on analysis keeps status Ok and
        /// is not added.
        /// </summary>
        private MeasureDeserializationStatus SetBaseMeasurePropertiesAfterJsonDeserialization()
        {
            BaseMeasureObject baseMeasure = NamedObject as BaseMeasureObject;
            try
            {

                if (baseMeasure.StageColumn == null)
                {
                    baseMeasure.Parent.RemoveMeasureObject(baseMeasure);
                    return MeasureDeserializationStatus.DeselectedAndRemoved;
                }

                MeasureDeserializationStatus status = MeasureDeserializationStatus.Ok;

                baseMeasure.AnalyticalObject.Name = baseMeasure.BI4Name;
                baseMeasure.SetAnalyticalObjectDescription();
                baseMeasure.SetAnalyticalObjectAnnotation();
                baseMeasure.SetDataColumnName();

                if (baseMeasure.UseOnAnalysis)
                {
                    string validationMsg;
                    if (TabularValidators.CanAdd(baseMeasure.Parent, baseMeasure, out validationMsg))
                    {
                        baseMeasure.Parent.AddAnalyticalMeasure(baseMeasure);
                        baseMeasure.Rebuild();
                    }
                    else
                    {
                        // A failed validation always removes the measure. The status records
                        // whether its stage column was in use: DeselectedAndRemoved if so,
                        // otherwise Removed. StageColumn cannot be null here because of the check
                        // above.
                        status = MeasureDeserializationStatus.Removed;
                        if (baseMeasure.StageColumn != null && baseMeasure.StageColumn.Use)
                            status = MeasureDeserializationStatus.DeselectedAndRemoved;
                        baseMeasure.Parent.RemoveMeasureObject(baseMeasure);
                        if (status == MeasureDeserializationStatus.Removed)
                            WizardLog.LogError(WizardLoggerHelper.StructureMessage(baseMeasure, "Cannot add. Removed. Msg: " + validationMsg));
                        else if (status == MeasureDeserializationStatus.DeselectedAndRemoved)
                            WizardLog.LogError(WizardLoggerHelper.StructureMessage(baseMeasure, "Cannot add. Deselected & removed. Msg: " + validationMsg));
                    }
                }

                return status;
            }
            catch (Exception ex)
            {
                WizardLog.LogError(WizardLoggerHelper.StructureMessage(baseMeasure, "Exception: " + ex.Message));
                return MeasureDeserializationStatus.Exception;
            }
        }
        /// <summary>
        /// Follows the base measure flow without the stage column check, so a failed validation
        /// always yields Removed.
        /// </summary>
        private MeasureDeserializationStatus SetCustomMeasurePropertiesAfterJsonDeserialization()
        {
            CustomMeasureObject customMeasure = NamedObject as CustomMeasureObject;
            try
            {
                MeasureDeserializationStatus status = MeasureDeserializationStatus.Ok;

                customMeasure.AnalyticalObject.Name = customMeasure.BI4Name;
                customMeasure.SetAnalyticalObjectDescription();
                customMeasure.SetAnalyticalObjectAnnotation();
                customMeasure.SetDataColumnName();

                if (customMeasure.UseOnAnalysis)
                {
                    string validationMsg;
                    if (TabularValidators.CanAdd(customMeasure.Parent, customMeasure, out validationMsg))
                    {
                        customMeasure.Parent.AddAnalyticalMeasure(customMeasure);
                        customMeasure.Rebuild();
                    }
                    else
                    {
                        status = MeasureDeserializationStatus.Removed;
                        customMeasure.Parent.RemoveCustomMeasureObject(customMeasure);
                        WizardLog.LogError(WizardLoggerHelper.StructureMessage(customMeasure, "Cannot add. Removed. msg: " + validationMsg));
                    }
                }

                return status;
            }
            catch (Exception ex)
            {
                WizardLog.LogError(WizardLoggerHelper.StructureMessage(customMeasure, "Exception: " + ex.Message));
                return MeasureDeserializationStatus.Exception;
            }
        }
        /// <summary>
        /// Unlike base and custom measures, a DAX measure is validated and added whatever its
        /// UseOnAnalysis value, and its own restore method handles its naming instead of this
        /// routine.
        /// </summary>
        private MeasureDeserializationStatus SetDaxMeasurePropertiesAfterJsonDeserialization()
        {
            DaxMeasureObject daxMeasure = NamedObject as DaxMeasureObject;
            try
            {
                MeasureDeserializationStatus status = MeasureDeserializationStatus.Ok;

                daxMeasure.SetPropertiesAfterJsonDeserialization();

                string validationMsg;
                if (TabularValidators.CanAdd(daxMeasure.Parent, daxMeasure, out validationMsg))
                {
                    daxMeasure.Parent.AddAnalyticalMeasure(daxMeasure);
                    daxMeasure.Rebuild();
                }
                else
                {
                    status = MeasureDeserializationStatus.Removed;
                    daxMeasure.Parent.RemoveDaxMeasureObject(daxMeasure);
                    WizardLog.LogError(WizardLoggerHelper.StructureMessage(daxMeasure, "Cannot add. Removed. msg: " + validationMsg));
                }

                return status;
            }
            catch (Exception ex)
            {
                WizardLog.LogError(WizardLoggerHelper.StructureMessage(daxMeasure, "Exception: " + ex.Message));
                return MeasureDeserializationStatus.Exception;
            }
        }

        #endregion
    }
}
