/*
 * Removes a cube's generated wizard artifacts: its script files and the custom dimensions attached
 * to its custom-fact measure groups. The instance supplies the path and target mode that
 * FileHelper uses to find files. The customization data source's analysis database object holds
 * the dimension list that is edited in memory. Deleting a dimension clears its scripts, removes it
 * from that list and deletes its configuration file. Access failures are rethrown as
 * WizardException ERROR_W12 and I/O failures mostly as ERROR_W13.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System;
using System.IO;
using System.Linq;

namespace RenveRex.Data.Wizard
{
    public class WizardCube
    {
        CubeObject SelectedCube { get; set; }
        DataSource4Customization DataSource { get; set; }
        RalreTo Instance { get; set; }




        IWizardDataSources WizardDataSources { get; set; }
        /// <summary>
        /// Stores the references without checking them. A null cube makes the cube methods do
        /// nothing, while a null Instance or DataSource fails only when a dimension is deleted.
        /// </summary>
        public WizardCube(RalreTo Instance, CubeObject SelectedCube, DataSource4Customization DataSource, IWizardDataSources WizardDataSources)
        {
            this.SelectedCube = SelectedCube;
            this.DataSource = DataSource;
            this.Instance = Instance;
            this.WizardDataSources = WizardDataSources;
        }


        public void ClearCubeScripts()
        {
            try
            {
                //Delete all the scripts of this cube
                if (SelectedCube != null && SelectedCube.AnalyticalObjectId != null)
                {
                    // Script files are found by instance path, cube analytical id and target mode.
                    // The execution plan is reloaded only after the deletion succeeds.
                    FileHelper.DeleteWizardCubeScripts(Instance.InstancePath, SelectedCube.AnalyticalObjectId, Instance.InstanceTargetMode);
                    this.WizardDataSources.ReloadSelectedProcessExecutionPlan();
                }
            }
            catch (WizardException wiEX)
            {
                
                // Rethrown as a new WizardException carrying the same code, message, inner
                // exception and method name.
                throw new WizardException(wiEX.Code, wiEX.Message, wiEX.InnerException, wiEX.MethodName);
            }
            catch (UnauthorizedAccessException uaEX)
            {
                // Access denial becomes ERROR_W12 with an empty message.
                throw new WizardException("ERROR_W12", "", uaEX.InnerException, "ManageCubeViewModel.ClearCubeScripts");
            }
            catch (IOException ioEX)
            {
                throw new WizardException("ERROR_W13", "", ioEX.InnerException, "ManageCubeViewModel.ClearCubeScripts");
            }
        }

        /// <summary>
        /// For each custom-fact measure group, walks six lists of dimension action items. It
        /// deletes the dimensions that are non-null, already added to their parent collection and
        /// of the customization type that matches the list.
        /// </summary>
        public void DeleteAllRelatedDimensionsOnCube()
        {
            if (SelectedCube != null)
            {
                // Only custom-fact measure groups are walked. Other measure groups
                // are not walked.
                foreach (MeasureGroupObject mg in SelectedCube.MeasureGroupObjects.Where(x => x.CustomizationType == CustomizationType.CustomFact))
                {
                    //MG FROM FIELD
                    foreach (CubeDimensionObjectFromField item in mg.DimensionActionItemsFromField.Where(x => x.DimensionObject != null && x.DimensionObject.IsAddedInParentCollection && x.DimensionObject.CustomizationType == CustomizationType.CustomDimFromField))
                    {
                        // Keeps any dimension that another cube still references. For example, a
                        // dimension shared by this cube and a second cube keeps its files and its
                        // list entry.
                        if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(item.DimensionObjectAnalyticalID))
                            DeleteDimension(item.DimensionObject);
                    }

                    //MG FROM OTHER COLUMN
                    if (mg.DimensionActionItemsFromOtherColumn != null)
                    {
                        // This list is the only one that is null-checked. Its dimensions are
                        // deleted without checking whether another cube still references them.
                        foreach (CubeDimensionObjectFromOtherColumn item in mg.DimensionActionItemsFromOtherColumn.Where(x => x.DimensionObject != null && x.DimensionObject.IsAddedInParentCollection && x.DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn))
                        {
                            DeleteDimension(item.DimensionObject);
                        }
                    }

                    //MG FROM OPTION FIELD
                    foreach (CubeDimensionObjectFromOptionField item in mg.DimensionActionItemsFromOptionField.Where(x => x.DimensionObject != null && x.DimensionObject.IsAddedInParentCollection && x.DimensionObject.CustomizationType == CustomizationType.CustomDimFromOptionField))
                    {
                        if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(item.DimensionObjectAnalyticalID))
                            DeleteDimension(item.DimensionObject);
                    }

                    //MG FROM TABLESUNION
                    foreach (CubeDimensionObjectFromTablesUnion item in mg.DimensionActionItemsFromTablesUnion.Where(x => x.DimensionObject != null && x.DimensionObject.IsAddedInParentCollection && x.DimensionObject.CustomizationType == CustomizationType.CustomDimFromTablesUnion))
                    {
                        if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(item.DimensionObjectAnalyticalID))
                            DeleteDimension(item.DimensionObject);
                    }

                    //MG FROM RELATION
                    foreach (CubeDimensionObjectFromRelation item in mg.DimensionActionItemsFromRelation.Where(x => x.DimensionObject != null && x.DimensionObject.IsAddedInParentCollection && x.DimensionObject.CustomizationType == CustomizationType.CustomDimFromTable))
                    {
                        // Relation items and custom items both select dimensions of type
                        // CustomDimFromTable.
                        if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(item.DimensionObjectAnalyticalID))
                            DeleteDimension(item.DimensionObject);
                    }

                    //MG CUSTOM
                    foreach (CubeDimensionObjectCustom item in mg.DimensionActionItemsCustom.Where(x => x.DimensionObject != null && x.DimensionObject.IsAddedInParentCollection && x.DimensionObject.CustomizationType == CustomizationType.CustomDimFromTable))
                    {
                        if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(item.DimensionObjectAnalyticalID))
                            DeleteDimension(item.DimensionObject);
                    }

                }

            }
        }

        /// <summary>
        /// A narrower pass that handles only the from-field and other-column lists. It drops the
        /// IsAddedInParentCollection filter, so dimensions not yet added to their parent collection
        /// are deleted too.
        /// </summary>
        public void DeleteRelatedDimensionsFromFieldOtherColumnOnCube()
        {
            if (SelectedCube != null)
            {

                foreach (MeasureGroupObject mg in SelectedCube.MeasureGroupObjects.Where(x => x.CustomizationType == CustomizationType.CustomFact))
                {
                    //MG FROM FIELD
                    foreach (CubeDimensionObjectFromField item in mg.DimensionActionItemsFromField.Where(x => x.DimensionObject != null && x.DimensionObject.CustomizationType == CustomizationType.CustomDimFromField))
                    {
                        if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(item.DimensionObjectAnalyticalID))
                            DeleteDimension(item.DimensionObject);
                    }

                    //MG FROM OTHER COLUMN
                    if (mg.DimensionActionItemsFromOtherColumn != null)
                    {
                        foreach (CubeDimensionObjectFromOtherColumn item in mg.DimensionActionItemsFromOtherColumn.Where(x => x.DimensionObject != null && x.DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn))
                        {
                            DeleteDimension(item.DimensionObject);
                        }
                    }
                }
            }
        }

        //very similar method and exist in 2 places
        private void ClearDimensionScripts(DimensionObject dimObject)
        {
            // Unlike the string overload, this overload swallows an IOException. A failed script
            // delete therefore does not stop DeleteDimension from removing the list entry and the
            // configuration file.
            try
            {
                FileHelper.DeleteWizardDimensionScripts(Instance.InstancePath, dimObject.AnalyticalObjectId, Instance.InstanceTargetMode);
            }
            catch (UnauthorizedAccessException uaEX)
            {
                throw new WizardException("ERROR_W12", "", uaEX.InnerException, "ManageCubeViewModel.DeleteDimensionScripts");
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Same file deletion as the object overload, but an IOException here becomes ERROR_W13.
        /// </summary>
        private void ClearDimensionScripts(string dimObjectId)
        {
            try
            {
                FileHelper.DeleteWizardDimensionScripts(Instance.InstancePath, dimObjectId, Instance.InstanceTargetMode);
            }
            catch (UnauthorizedAccessException uaEX)
            {
                throw new WizardException("ERROR_W12", "", uaEX.InnerException, "ManageCubeViewModel.DeleteDimensionScripts");
            }
            catch (IOException ioEX)
            {
                throw new WizardException("ERROR_W13", "", ioEX.InnerException, "ManageCubeViewModel.DeleteDimensionScripts");
            }
        }

        /// <summary>
        /// Files are addressed by AnalyticalObjectId, while the list entry is matched by ID. Steps
        /// run in order: scripts, then the in-memory list, then the configuration file. A failure
        /// at the last step throws after the entry is already gone.
        /// </summary>
        public void DeleteDimension(DimensionObject dimObject)
        {
            try
            {
                ClearDimensionScripts(dimObject);

                // Find returns null when no dimension has this ID. The list then stays unchanged
                // and the configuration file is still deleted.
                DimensionObject objToDelete = DataSource.AnalysisDatabaseObject.DimensionObjects.Find(x => x.ID == dimObject.ID);
                if (objToDelete != null)
                    DataSource.AnalysisDatabaseObject.RemoveDimensionObject(objToDelete);

                FileHelper.DeleteWizardDimensionConfigurationFile(Instance.InstancePath, dimObject.AnalyticalObjectId, Instance.InstanceTargetMode);

            }
            catch (UnauthorizedAccessException uaEX)
            {
                throw new WizardException("ERROR_W12", "", uaEX.InnerException, "ManageCubeViewModel.DeleteDimension");
            }
            catch (IOException ioEX)
            {
                throw new WizardException("ERROR_W13", "", ioEX.InnerException, "ManageCubeViewModel.DeleteDimension");

            }

        }

        /// <summary>
        /// The single string serves both as the analytical id for the files and as the ID matched
        /// in the list. The configuration file is deleted before the list entry, so a file error
        /// leaves the dimension in the list.
        /// </summary>
        public void DeleteDimension(string dimObjectId)
        {
            try
            {
                ClearDimensionScripts(dimObjectId);
                FileHelper.DeleteWizardDimensionConfigurationFile(Instance.InstancePath, dimObjectId, Instance.InstanceTargetMode);

                DimensionObject objToDelete = DataSource.AnalysisDatabaseObject.DimensionObjects.Find(x => x.ID == dimObjectId);
                if (objToDelete != null)
                {
                    DataSource.AnalysisDatabaseObject.RemoveDimensionObject(objToDelete);
                }
            }
            catch (UnauthorizedAccessException uaEX)
            {
                throw new WizardException("ERROR_W12", "", uaEX.InnerException, "ManageCubeViewModel.DeleteDimension");
            }
            catch (IOException ioEX)
            {
                throw new WizardException("ERROR_W13", "", ioEX.InnerException, "ManageCubeViewModel.DeleteDimension");

            }

        }
    }
}
