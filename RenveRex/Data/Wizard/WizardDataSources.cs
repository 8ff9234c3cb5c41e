/*
 * Serves the customization wizard. It prepares one shared DataSource4Customization for the current
 * instance and reloads its cubes, dimensions and tables from the wizard folders. It also deletes
 * cubes along with the dimensions the wizard made for them, and writes dimension and calc-group
 * configuration and scripts back to disk. Most public entry points branch on the instance's target
 * mode: the tabular model is used for the tabular and Power BI XMLA modes, and the analysis model
 * or the DWH sources otherwise. InitDataSource4Customization must run before DataSource is
 * dereferenced; the reload methods call it themselves, while the delete and generate methods use
 * DataSource as it already is. LoadInfo is the shared state that tells the data source which parts
 * are already in memory, so reloads skip those parts until SetLoadedFalse clears the flags.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System;
using RenveRex.Utility;
using RenveRex.Model.Enums;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using System.IO;

using RenveRex.Utility.LoggerService.WizardLog;
using RenveRex.Model.WizardDataSource;
using RenveRex.Model.General.External;

namespace RenveRex.Data.Wizard
{
    /// <summary>
    /// Wizard back end, exported through MEF as the only IWizardDataSources part. It keeps one
    /// DataSource4Customization and branches on Instance.InstanceTargetMode: the tabular and Power BI modes work on
    /// the tabular model, and the other modes work on the analysis (multidimensional) model or the
    /// DWH-only sources.
    /// </summary>
    [Export(typeof(IWizardDataSources))]
    public class WizardDataSources : IWizardDataSources
    {

        /// <summary>
        /// Injected services, set once by the importing constructor and read through the properties
        /// below.
        /// </summary>
        IConnector _connector;
        IGlobal _global;
        Module.IModuleRepository _moduleRepository;
        IWizardLogService _wizardLog;

        /// <summary>
        /// The 'as' cast yields null instead of throwing when the injected IGlobal is not an
        /// AppInstance.
        /// </summary>
        public AppInstance App { get { return Global as AppInstance; } }
        /// <summary>
        /// Read from Global on every access, so after another instance is opened every method here
        /// works on the new one; InitDataSource4Customization compares it with the instance the
        /// data source holds.
        /// </summary>
        public RalreTo Instance { get { return Global.Instance; } }
        public IConnector Connector { get { return _connector; } }
        public IGlobal Global { get { return _global; } }
        Module.IModuleRepository ModuleRepository { get { return _moduleRepository; } }
        IWizardLogService WizardLog { get { return _wizardLog; } }

        /// <summary>
        /// Null until the first InitDataSource4Customization call, which creates it; later calls
        /// reuse the same object and rebind it to the current instance.
        /// </summary>
        public DataSource4Customization DataSource { get; set; }

        /// <summary>
        /// Passed into each reload so that parts already in memory are not read again. It is
        /// cleared only by SetLoadedFalse, which runs on an instance switch or a full reload.
        /// </summary>
        public WizardSourcesLoadInfo LoadInfo { get; private set; }

        /// <summary>
        /// MEF builds this part with its four dependencies. LoadInfo starts new here, so nothing
        /// counts as loaded until a reload sets the flags.
        /// </summary>
        [ImportingConstructor]
        public WizardDataSources(IConnector connector, IGlobal global, Module.IModuleRepository moduleRepo, IWizardLogService wizardLog)
        {
            _connector = connector;
            _global = global;
            _moduleRepository = moduleRepo;
            _wizardLog = wizardLog;

            LoadInfo = new WizardSourcesLoadInfo();
        }

        /// <summary>
        /// Makes DataSource ready for the current Instance: it is created on first use and rebound
        /// on later calls, then the analysis database object is created if it does not exist yet.
        /// Every reload method starts with this call, so it can run many times per session.
        /// </summary>
        public void InitDataSource4Customization()
        {
            // The wizard log goes to WizardLog.log in the folder of the instance being customized.
            WizardLog.InitLogger(Instance.InstancePath, Global.RenveRexVersion);
            // First call: the data source is built from the current instance, connector and wizard
            // log.
            if (DataSource == null)
                DataSource = new DataSource4Customization(Instance, Connector, WizardLog);
            else
            {
                // Another instance opened since: what is loaded is the previous instance's.
                if (DataSource.Instance != Instance)
                    LoadInfo.SetLoadedFalse();
                // Rebinding happens even when the instance is unchanged, so a replaced connector
                // is picked up as well.
                DataSource.RefreshConnectorAndInstance(Instance, Connector);
            }

            // The customization databases are made once here; the reloads make them new when they
            // fill them, so what is loaded stays while the load flags say so.
            if (DataSource.AnalysisDatabaseObject == null)
                DataSource.RefreshAnalysisDatabaseObject();
        }

        /// <summary>
        /// Asks the data source whether customization metadata already exists. Wizard errors go on
        /// with their own code and method name; any other error becomes ERROR_MD1 with the original
        /// exception as the inner one.
        /// </summary>
        public bool ExistsMetaData()
        {
            try
            {
                return DataSource.CheckExistingMetaData();
            }
            catch (WizardException ex)
            {
                // A new exception is built from the caught one, keeping its code, message, inner
                // exception and method name.
                throw new WizardException(ex.Code, ex.Message, ex.InnerException, ex.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_MD1", ex.Message, ex, "DataSource4Customization.existsMetaData");
            }
        }

        /// <summary>
        /// Works only in the tabular and PBI XMLA modes and does nothing in the others. Each
        /// wizard-made dimension the model no longer uses has its artifacts deleted through
        /// WizardTabularDimension and is then dropped from DimensionObjects.
        /// </summary>
        public void DeleteAllNonUsedDimensions()
        {
            if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular
                || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                // The loop walks backwards so that RemoveAt(i) does not shift the items still to
                // visit. For example, with three dimensions, removing index 2 leaves indices 0 and
                // 1 where they were.
                for (int i = DataSource.TabularDatabaseObject.DimensionObjects.Count - 1; i >= 0; i--)
                {
                    var dim = DataSource.TabularDatabaseObject.DimensionObjects.ElementAt(i);
                    // A dimension the model still uses is kept, whatever its customization type.
                    if (DataSource.TabularDatabaseObject.ModelObject.IsDimensionUsedOnModel(dim))
                        continue;

                    // Only these five wizard-made dimension kinds are deleted; any other type
                    // reaches default and stays in the list.
                    switch (dim.CustomizationType)
                    {
                        case CustObjType.BI4DimFromField:
                        case CustObjType.BI4DimFromOtherColumn:
                        case CustObjType.BI4DimFromOptionField:
                        case CustObjType.BI4DimFromMultipleTables:
                        case CustObjType.BI4DimFromTable:
                            {
                                WizardTabularDimension dimWizard = new WizardTabularDimension(Instance, dim, DataSource, this);
                                dimWizard.DeleteDimension();
                                // The dimension leaves the in-memory list only after
                                // DeleteDimension returns. If that call throws, the dimension
                                // stays in the list and the exception ends the loop.
                                DataSource.TabularDatabaseObject.DimensionObjects.RemoveAt(i);

                                break;
                            }
                        default:
                            // Here continue moves to the next index, the same as leaving the
                            // switch would.
                            continue;
                    };
                }
            }
        }

        /// <summary>
        /// Deletes one cube chosen by id, together with the dimensions removed with it, its
        /// scripts, its manual-script dimension folder and its configuration file. In the tabular
        /// modes the id is matched against GenerateNamedObjectId(); in the other modes it is
        /// matched against CubeObject.ID. Access and IO failures are reported as ERROR_W12 and
        /// ERROR_W13.
        /// </summary>
        public void DeleteCube(string cubeId)
        {
            if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular
                || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                TabularCubeObject cubeObject = DataSource.TabularDatabaseObject.CubeObjects.FirstOrDefault(x => x.GenerateNamedObjectId() == cubeId);
                WizardTabularCube cubeWizard = new WizardTabularCube(Instance, cubeObject, DataSource, this);

                try
                {
                    // RemoveCubeObject takes the cube out of the tabular database and returns the
                    // names of the dimensions removed with it; each name is cleaned up below.
                    var removedDims = DataSource.TabularDatabaseObject.RemoveCubeObject(cubeObject);

                    foreach (string dimName in removedDims)
                    {
                        TabularDimensionObject dimObject = DataSource.TabularDatabaseObject.DimensionObjects
                            .FirstOrDefault(x => x.BI4Name == dimName);

                        // Field, other-column and option-field dimensions still in memory get a
                        // full DeleteDimension. Any other name, including one no longer found in
                        // DimensionObjects, only has its scripts and configuration removed by id.
                        if (dimObject != null && (
                            dimObject.CustomizationType == CustObjType.BI4DimFromField
                            || dimObject.CustomizationType == CustObjType.BI4DimFromOtherColumn
                            || dimObject.CustomizationType == CustObjType.BI4DimFromOptionField)
                            )
                        {

                            cubeWizard.DeleteDimension(dimObject);
                        }
                        else
                        {
                            // The id for DeleteDimensionScriptsAndConfig is built from the BI4
                            // name with TabularUtils.DimensionNamedObjectId.
                            cubeWizard.DeleteDimensionScriptsAndConfig(TabularUtils.DimensionNamedObjectId(dimName));
                        }
                    }

                    // Cube scripts are cleared only after the dimensions are handled; then the
                    // cube's manual-script dimension folder and its configuration file are deleted
                    // from the instance folder.
                    cubeWizard.ClearCubeScripts();
                    FileHelper.DeleteFolderInManualScriptsDimFolders(Instance.InstancePath, cubeObject.GenerateNamedObjectId());
                    FileHelper.DeleteWizardCubeConfigurationFile(Instance.InstancePath, cubeObject.GenerateNamedObjectId(), Instance.InstanceTargetMode);
                }
                catch (WizardException ex)
                {
                    // The method name is set to this method so the error points at the cube
                    // deletion.
                    throw new WizardException(ex.Code, ex.Message, ex.InnerException, "WizardDataSources.DeleteCube");
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "WizardDataSources.DeleteCube");
                }
                catch (IOException ex)
                {
                    throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "WizardDataSources.DeleteCube");
                }
            }
            else
            {
                // Analysis branch: the cube is looked up by ID in the analysis database object.
                CubeObject cubeObject = DataSource.AnalysisDatabaseObject.CubeObjects.FirstOrDefault(x => x.ID == cubeId);
                WizardCube cubeWizard = new WizardCube(Instance, cubeObject, DataSource, this);

                try
                {
                    // Dimensions from field or other column that belong to this cube are removed
                    // before the cube scripts are cleared.
                    cubeWizard.DeleteRelatedDimensionsFromFieldOtherColumnOnCube();
                    cubeWizard.ClearCubeScripts();

                    // Standard cubes stay in the analysis database object and only customized
                    // cubes are removed from it. The folder and configuration deletions below run
                    // for both kinds.
                    if (cubeObject != null && cubeObject.CustomizationType != CustomizationType.Standard)
                        DataSource.AnalysisDatabaseObject.RemoveCubeObject(cubeObject);

                    FileHelper.DeleteFolderInManualScriptsDimFolders(Instance.InstancePath, cubeObject.GenerateNamedObjectId());
                    // The configuration file is keyed here by AnalyticalObjectId, while the
                    // manual-script folder on the line above uses GenerateNamedObjectId().
                    FileHelper.DeleteWizardCubeConfigurationFile(Instance.InstancePath, cubeObject.AnalyticalObjectId, Instance.InstanceTargetMode);
                }
                catch (WizardException ex)
                {
                    throw new WizardException(ex.Code, ex.Message, ex.InnerException, "ManageCubeViewModel.DeleteCube");
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "ManageCubeViewModel.DeleteCube");
                }
                catch (IOException ex)
                {
                    throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "ManageCubeViewModel.DeleteCube");
                }
            }
        }

        /// <summary>
        /// Works like DeleteCube, but also deletes the dimensions that the cube's measure groups
        /// deployed through the wizard. When the cube object has no measure groups in memory, its
        /// saved configuration file is read back to find those dimensions.
        /// </summary>
        public void DeleteCubeAndDimensionsOnCube(string cubeId)
        {
            if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular
                || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                TabularCubeObject cubeObject = DataSource.TabularDatabaseObject.CubeObjects.FirstOrDefault(x => x.GenerateNamedObjectId() == cubeId);
                WizardTabularCube cubeWizard = new WizardTabularCube(Instance, cubeObject, DataSource, this);

                try
                {
                    // The cube is removed from the tabular database first. The names returned here
                    // are used only in the branch where the cube still has measure groups.
                    var removedDims = DataSource.TabularDatabaseObject.RemoveCubeObject(cubeObject);

                    // With no measure groups in memory, the dimensions to delete come from the
                    // cube configuration saved in the WizardCubes folder.
                    if (cubeObject.MeasureGroupObjects.Count == 0)
                    {
                        string cubeFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardCubes, Instance.InstancePath);
                        var cubeConfig = FileHelper.DeserializeTabularCubeObjectConfiguration(cubeFolder, cubeObject.GenerateNamedObjectId());

                        // When no saved configuration is found there is no dimension list, so only
                        // the cube scripts and files below are cleaned up.
                        if (cubeConfig != null)
                        {
                            foreach (var mg in cubeConfig.MeasureGroupObjects)
                            {
                                // Each action list is filtered by Deploy, so only dimensions the
                                // wizard deployed are touched. A dimension is deleted only when
                                // its type matches the list and the model does not use it. A name
                                // missing from DimensionObjects still has its scripts and
                                // configuration removed by id.
                                foreach (var dimAction in mg.CubeDimensionsFromField.Where(x => x.Deploy))
                                {
                                    var dimObject = DataSource.TabularDatabaseObject.DimensionObjects
                                        .FirstOrDefault(x => x.BI4Name == dimAction.DimensionObjectName);

                                    if (dimObject != null)
                                    {
                                        // Example: a BI4DimFromField dimension the model still
                                        // uses is kept, and the same dimension is deleted once the
                                        // model no longer uses it.
                                        if (dimObject.CustomizationType == CustObjType.BI4DimFromField 
                                            && !DataSource.TabularDatabaseObject.ModelObject.IsDimensionUsedOnModel(dimObject))
                                        {
                                            cubeWizard.DeleteDimension(dimObject);
                                        }
                                    }
                                    else
                                        cubeWizard.DeleteDimensionScriptsAndConfig(TabularUtils.DimensionNamedObjectId(dimAction.DimensionObjectName));
                                }

                                // Other-column actions, checked against BI4DimFromOtherColumn
                                // under the same rules.
                                foreach (var dimAction in mg.CubeDimensionsFromOtherColumn.Where(x => x.Deploy))
                                {
                                    var dimObject = DataSource.TabularDatabaseObject.DimensionObjects
                                        .FirstOrDefault(x => x.BI4Name == dimAction.DimensionObjectName);

                                    if (dimObject != null)
                                    {
                                        if (dimObject.CustomizationType == CustObjType.BI4DimFromOtherColumn
                                            && !DataSource.TabularDatabaseObject.ModelObject.IsDimensionUsedOnModel(dimObject))
                                        {
                                            cubeWizard.DeleteDimension(dimObject);
                                        }
                                    }
                                    else
                                        cubeWizard.DeleteDimensionScriptsAndConfig(TabularUtils.DimensionNamedObjectId(dimAction.DimensionObjectName));
                                }

                                // Option-field actions, checked against BI4DimFromOptionField.
                                foreach (var dimAction in mg.CubeDimensionsFromOptionField.Where(x => x.Deploy))
                                {
                                    var dimObject = DataSource.TabularDatabaseObject.DimensionObjects
                                        .FirstOrDefault(x => x.BI4Name == dimAction.DimensionObjectName);

                                    if (dimObject != null)
                                    {
                                        if (dimObject.CustomizationType == CustObjType.BI4DimFromOptionField
                                            && !DataSource.TabularDatabaseObject.ModelObject.IsDimensionUsedOnModel(dimObject))
                                        {
                                            cubeWizard.DeleteDimension(dimObject);
                                        }
                                    }
                                    else
                                        cubeWizard.DeleteDimensionScriptsAndConfig(TabularUtils.DimensionNamedObjectId(dimAction.DimensionObjectName));
                                }

                                // Tables-union actions correspond to dimensions of type
                                // BI4DimFromMultipleTables.
                                foreach (var dimAction in mg.CubeDimensionsFromTablesUnion.Where(x => x.Deploy))
                                {
                                    var dimObject = DataSource.TabularDatabaseObject.DimensionObjects
                                        .FirstOrDefault(x => x.BI4Name == dimAction.DimensionObjectName);

                                    if (dimObject != null)
                                    {
                                        if (dimObject.CustomizationType == CustObjType.BI4DimFromMultipleTables
                                            && !DataSource.TabularDatabaseObject.ModelObject.IsDimensionUsedOnModel(dimObject))
                                        {
                                            cubeWizard.DeleteDimension(dimObject);
                                        }
                                    }
                                    else
                                        cubeWizard.DeleteDimensionScriptsAndConfig(TabularUtils.DimensionNamedObjectId(dimAction.DimensionObjectName));
                                }

                                // Table actions, checked against BI4DimFromTable.
                                foreach (var dimAction in mg.CubeDimensionsFromTable.Where(x => x.Deploy))
                                {
                                    var dimObject = DataSource.TabularDatabaseObject.DimensionObjects
                                        .FirstOrDefault(x => x.BI4Name == dimAction.DimensionObjectName);

                                    if (dimObject != null)
                                    {
                                        if (dimObject.CustomizationType == CustObjType.BI4DimFromTable
                                            && !DataSource.TabularDatabaseObject.ModelObject.IsDimensionUsedOnModel(dimObject))
                                        {
                                            cubeWizard.DeleteDimension(dimObject);
                                        }
                                    }
                                    else
                                        cubeWizard.DeleteDimensionScriptsAndConfig(TabularUtils.DimensionNamedObjectId(dimAction.DimensionObjectName));
                                }

                                // Custom actions go through the same BI4DimFromTable type check
                                // and model-use check as the table actions.
                                foreach (var dimAction in mg.CubeDimensionsCustom.Where(x => x.Deploy))
                                {
                                    var dimObject = DataSource.TabularDatabaseObject.DimensionObjects
                                        .FirstOrDefault(x => x.BI4Name == dimAction.DimensionObjectName);

                                    if (dimObject != null)
                                    {
                                        if (dimObject.CustomizationType == CustObjType.BI4DimFromTable
                                            && !DataSource.TabularDatabaseObject.ModelObject.IsDimensionUsedOnModel(dimObject))
                                        {
                                            cubeWizard.DeleteDimension(dimObject);
                                        }
                                    }
                                    else
                                        cubeWizard.DeleteDimensionScriptsAndConfig(TabularUtils.DimensionNamedObjectId(dimAction.DimensionObjectName));
                                }

                            }
                        }
                    }
                    else
                    {
                        // The cube still has measure groups: every dimension name returned by
                        // RemoveCubeObject is deleted, with no type or model-use check here. Names
                        // not found in memory only have their scripts and configuration removed.
                        var cubeConfig = cubeObject;
                        foreach (string dimName in removedDims)
                        {
                            TabularDimensionObject dimObject = DataSource.TabularDatabaseObject.DimensionObjects
                            .FirstOrDefault(x => x.BI4Name == dimName);

                            if (dimObject != null)
                                cubeWizard.DeleteDimension(dimObject);
                            else
                                cubeWizard.DeleteDimensionScriptsAndConfig(TabularUtils.DimensionNamedObjectId(dimName));
                        }
                    }

                    // Cleanup shared by both branches, run after all dimensions are handled.
                    cubeWizard.ClearCubeScripts();
                    FileHelper.DeleteFolderInManualScriptsDimFolders(Instance.InstancePath, cubeObject.GenerateNamedObjectId());
                    FileHelper.DeleteWizardCubeConfigurationFile(Instance.InstancePath, cubeObject.GenerateNamedObjectId(), Instance.InstanceTargetMode);
                }
                catch (WizardException ex)
                {
                    throw new WizardException(ex.Code, ex.Message, ex.InnerException, "WizardDataSources.DeleteCubeAndDimensionsOnCube");
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "WizardDataSources.DeleteCubeAndDimensionsOnCube");
                }
                catch (IOException ex)
                {
                    throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "WizardDataSources.DeleteCubeAndDimensionsOnCube");
                }
            }
            else
            {
                try
                {
                    // The lookup sits inside the try, so errors raised while finding the cube or
                    // building its wizard are converted too.
                    CubeObject SelectedCube = DataSource.AnalysisDatabaseObject.CubeObjects.FirstOrDefault(x => x.ID == cubeId);
                    WizardCube cubeWizard = new WizardCube(Instance, SelectedCube, DataSource, this);

                    // A custom cube with no measure groups loaded needs its saved configuration to
                    // know which dimensions it added. Every other cube goes through
                    // DeleteAllRelatedDimensionsOnCube instead.
                    if (SelectedCube.CustomizationType == CustomizationType.CustomCube && SelectedCube.MeasureGroupObjects.Count == 0)
                    {
                        string cubeFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardCubes, Instance.InstancePath);
                        var cubeConfig = FileHelper.DeserializeCubeObjectConfiguration(cubeFolder, SelectedCube.AnalyticalObjectId);

                        if (cubeConfig != null)
                        {
                            // Only custom-fact measure groups added dimensions through the
                            // wizard. Other measure groups are left alone.
                            foreach (var mgCust in cubeConfig.MeasureGroupObjects.Where(x => x.CustomizationType == CustomizationType.CustomFact))
                            {
                                foreach (var dimAction in mgCust.DimensionActionItemsFromField)
                                {
                                    // A dimension that another cube still references is kept; only
                                    // dimensions used by this cube alone are deleted, by
                                    // analytical id.
                                    if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(dimAction.DimensionObjectAnalyticalID))
                                        cubeWizard.DeleteDimension(dimAction.DimensionObjectAnalyticalID);
                                }

                                // This list may be null in a configuration file, so it is checked
                                // first. Its dimensions get the same other-cube
                                // reference check.
                                if (mgCust.DimensionActionItemsFromOtherColumn != null)
                                {
                                    foreach (var dimAction in mgCust.DimensionActionItemsFromOtherColumn)
                                    {
                                        if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(dimAction.DimensionObjectAnalyticalID))
                                            cubeWizard.DeleteDimension(dimAction.DimensionObjectAnalyticalID);
                                    }
                                }

                                // The remaining action lists follow the same rule: delete only
                                // when no other cube references the dimension.
                                foreach (var dimAction in mgCust.DimensionActionItemsFromOptionField)
                                {
                                    if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(dimAction.DimensionObjectAnalyticalID))
                                        cubeWizard.DeleteDimension(dimAction.DimensionObjectAnalyticalID);
                                }

                                foreach (var dimAction in mgCust.DimensionActionItemsFromTablesUnion)
                                {
                                    if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(dimAction.DimensionObjectAnalyticalID))
                                        cubeWizard.DeleteDimension(dimAction.DimensionObjectAnalyticalID);
                                }

                                foreach (var dimAction in mgCust.DimensionActionItemsFromRelation)
                                {
                                    if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(dimAction.DimensionObjectAnalyticalID))
                                        cubeWizard.DeleteDimension(dimAction.DimensionObjectAnalyticalID);
                                }

                                foreach (var dimAction in mgCust.DimensionActionItemsCustom)
                                {
                                    if (!SelectedCube.IsDimensionObjectReferencedInAnyOtherCube(dimAction.DimensionObjectAnalyticalID))
                                        cubeWizard.DeleteDimension(dimAction.DimensionObjectAnalyticalID);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Standard cubes, and custom cubes whose measure groups are loaded, delete
                        // their related dimensions through the cube wizard.
                        cubeWizard.DeleteAllRelatedDimensionsOnCube();
                    }

                    cubeWizard.ClearCubeScripts();

                    // The cube is looked up again by ID in the live list before removal, and
                    // Standard cubes are kept as in DeleteCube.
                    var cubeToRemove = DataSource.AnalysisDatabaseObject.CubeObjects.Find(x => x.ID == SelectedCube.ID);

                    if (cubeToRemove != null && cubeToRemove.CustomizationType != CustomizationType.Standard)
                        DataSource.AnalysisDatabaseObject.RemoveCubeObject(cubeToRemove);

                    FileHelper.DeleteFolderInManualScriptsDimFolders(Instance.InstancePath, SelectedCube.GenerateNamedObjectId());
                    FileHelper.DeleteWizardCubeConfigurationFile(Instance.InstancePath, SelectedCube.AnalyticalObjectId, Instance.InstanceTargetMode);

                }
                catch (WizardException ex)
                {
                    throw new WizardException(ex.Code, ex.Message, ex.InnerException, "WizardDataSources.DeleteCubeAndDimensionsOnCube");
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "WizardDataSources.DeleteCubeAndDimensionsOnCube");
                }
                catch (IOException ex)
                {
                    throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "WizardDataSources.DeleteCubeAndDimensionsOnCube");
                }
            }
        }

        /// <summary>
        /// Brings the in-memory customization objects up to date for the current target mode. With
        /// reloadAll every load flag is cleared first, so everything is read again. Otherwise the
        /// data source skips the parts LoadInfo marks as loaded.
        /// </summary>
        public void ReloadWizardDataSources(bool reloadAll = false)
        {
            // Runs first because it may already clear the flags when the instance has changed.
            InitDataSource4Customization();

            try
            {
                if (reloadAll)
                {
                    LoadInfo.SetLoadedFalse();
                }

                string wizardCubesFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardCubes, Instance.InstancePath);
                string wizardDimensionsFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardDimensions, Instance.InstancePath);

                // Multidimensional mode: the post-processing steps run only when ReloadDataSources
                // returns true.
                if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_MultiDim)
                {
                    if (DataSource.ReloadDataSources(LoadInfo, wizardCubesFolder, wizardDimensionsFolder))
                    {
                        // The order matters. First, standard and overridden dimensions get their
                        // module link and index. Next, overridden dimensions without a
                        // configuration file revert to standard. Last, fact-table dimensions are
                        // bound to their measure groups or removed.
                        AppendDimensionModulesToStdDimensions(ModuleRepository);
                        CheckOverridenDimsWithoutBi4DimFile();
                        SetMeasureGroupToFactTableRelatedDimensions();
                    }
                }
                else if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                {

                    // Framework tables are gathered only while the analysis part is not loaded;
                    // otherwise an empty list is passed on.
                    List<Table> tables = new List<Table>();
                    if (LoadInfo.IsAnalysisLoaded(Instance.InstanceTargetMode) == false)
                    {
                        // The framework package is found under either of two names. If no such
                        // package exists, or it has no cube, the table list stays empty.
                        var framework = ModuleRepository.AllPackages.FirstOrDefault(x => x.Name == "Framework" || x.Name == "FrameworkAzure");
                        if (framework != null)
                        {
                            var frameworkCube = framework.Cubes.FirstOrDefault();

                            if (frameworkCube != null)
                            {
                                foreach (var dim in frameworkCube.Dimensions)
                                {
                                    try
                                    {
                                        // The Date Tool dimension is skipped and contributes no
                                        // table.
                                        if (dim.Name == "Date Tool")
                                            continue;

                                        var dimData = dim.LoadTabularAnalyticalObject();
                                        // Only loaded objects that are Table instances are kept;
                                        // other results are ignored.
                                        if (dimData != null && dimData is Table)
                                            tables.Add((Table)dimData);
                                    }
                                    catch (Exception ex)
                                    {

                                        // Any failure while loading a framework dimension stops
                                        // the whole reload with ERROR_W95, which names that
                                        // dimension.
                                        throw new WizardException("ERROR_W95", $"Error on deserializing {dim.FriendlyName} from framework. Please contact RenveRex support.", ex.InnerException, "WizardDataSources.ReloadWizardDataSources");
                                    }
                                }
                            }
                        }
                    }

                    string wizardTablesFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardTables, Instance.InstancePath);

                    // The tabular reload gets the WizardCubes and WizardTables folders plus the
                    // framework tables gathered above.
                    if (DataSource.ReloadDataSourcesTabular(LoadInfo, wizardCubesFolder, wizardTablesFolder, tables))
                    {
                    }
                }
                else if (Instance.InstanceTargetMode == InstanceTargetMode.Dwh)
                {
                    // DWH mode collects analytical modules from the framework cube instead of
                    // tables, using the instance language and its translation setting.
                    List<object> list = new List<object>();
                    if (LoadInfo.IsAnalysisLoaded(Instance.InstanceTargetMode) == false)
                    {
                        var framework = ModuleRepository.AllPackages.FirstOrDefault(x => x.Name == "Framework" || x.Name == "FrameworkAzure");
                        if (framework != null)
                        {
                            var frameworkCube = framework.Cubes.FirstOrDefault();

                            if (frameworkCube != null)
                            {
                                foreach (var dim in frameworkCube.Dimensions)
                                {
                                    try
                                    {
                                        if (dim.Name == "Date Tool")
                                            continue;

                                        AnalyticalModule analyticalObject = dim.GetModuleAnalyticalDataSourceViewTables(this.Instance.Language, this.Instance.IsTranslateNeeded(), false);
                                        if (analyticalObject != null)
                                            list.Add(analyticalObject);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                    // Called even when the list is empty, for example when the analysis part is
                    // already loaded.
                    DataSource.ReloadDataSourcesDwhOnly(LoadInfo, wizardCubesFolder, list);
                }
            }
            catch (WizardException)
            {
                // WizardException is rethrown unchanged, and no other exception type is caught
                // here.
                throw;
            }
        }

        /// <summary>
        /// Reads the tabular cube partitions from the WizardCubes folder on the first call, then
        /// marks them as loaded.
        /// </summary>
        public void ReloadPartitions()
        {
            InitDataSource4Customization();
            // Loaded partitions are the partitions wizard's (Generate and Deploy build from them),
            // so they are read only when not loaded.
            if (LoadInfo.AreTabularCubePartitionsLoaded)
                return;

            string folder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardCubes, Instance.InstancePath);
            DataSource.ReloadTabularPartitions(folder);
            // The flag is set only after a successful read, so a failure leaves it false and the
            // next call tries again.
            LoadInfo.AreTabularCubePartitionsLoaded = true;
        }

        /// <summary>
        /// Initializes the data source, then has it load the metadata tables for the given Power BI
        /// datamart source. No load flag is checked, so every call reads again.
        /// </summary>
        public void ReloadPbiDatamartSourceTables(RenveRex.Model.General.PBI.PbiDatamartDataSource pbiDatamartDataSource)
        {
            InitDataSource4Customization();
            DataSource.ReloadPbiDatamartMetadataTables(pbiDatamartDataSource);
        }

        /// <summary>
        /// Same pattern as the datamart reload, for an external data source; this also reads on
        /// every call.
        /// </summary>
        public void ReloadExternalDataSourceTables(ExternalDataSource externalDataSource)
        {
            InitDataSource4Customization();
            DataSource.ReloadExternalDataSourceMetadataTables(externalDataSource);
        }

        /// <summary>
        /// Cube generation is handed to a new WizardGenerator that receives this object.
        /// </summary>
        public void GenerateAllCubesScripts()
        {
            WizardGenerator generator = new WizardGenerator(this);
            generator.GenerateAllCubes();
        }

        /// <summary>
        /// Writes configuration and scripts for dimensions. In tabular modes, once the model is
        /// built only the manageable dimensions are taken, and before that every wizard dimension
        /// is. Other modes take the analysis database's manageable dimensions.
        /// </summary>
        public void GenerateAllDimensionsScripts()
        {
            IEnumerable<IDimensionObject> dimsToGenerate = null;

            if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular
                 || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                if (DataSource.TabularDatabaseObject.ModelObject.IsModelBuilded)
                    dimsToGenerate = DataSource.TabularDatabaseObject.GetManageableDimensions();
                else
                    dimsToGenerate = DataSource.TabularDatabaseObject.GetAllWizardDimensionObjects();
            }
            else
                dimsToGenerate = DataSource.AnalysisDatabaseObject.GetManageableDimensions();

            try
            {
                // Every configuration file is saved before any rebuild starts, so a rebuild error
                // leaves the saved configurations on disk.
                foreach (var dim in dimsToGenerate)
                    SaveDimensionConfiguration(dim);

                // The rebuild and the script writing are chosen by mode.
                if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                    RebuildAndSaveTabularDimensions(dimsToGenerate);
                else
                    MultiDimDimensionsRebuildAndSaveScripts(dimsToGenerate);

                // The selected process plan is reloaded last, so it picks up the custom procedures
                // now present in the instance folders.
                ReloadSelectedProcessExecutionPlan();

            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "WizardDataSources.GenerateAllDimensionsScripts");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "WizardDataSources.GenerateAllDimensionsScripts");
            }
        }

        /// <summary>
        /// Tabular only: rebuilds the dimension calc groups in the model, saves a configuration
        /// file for each one, then saves the whole model. Wizard errors are rebuilt with their own
        /// data; other errors map to W12, W13 or W48.
        /// </summary>
        public void GenerateAllDimCalcGroupsScripts()
        {
            try
            {
                DataSource.TabularDatabaseObject.ModelObject.RebuildDimCalcGroups();
                foreach (var dimCalcGroupObject in DataSource.TabularDatabaseObject.DimCalcGroups)
                    FileHelper.SaveWizardDimensionCalcGroupConfigurationFile(Instance.InstancePath, dimCalcGroupObject);

                // The model is saved last so the file holds the rebuilt calc groups.
                FileHelper.SaveTabularModel(Instance.InstancePath, DataSource.TabularDatabaseObject.ModelObject);
            }
            catch (WizardException ex)
            {
                string message = ex.Message;
                throw new WizardException(ex.Code, message, ex.InnerException, ex.MethodName);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "WizardDataSources.GenerateAllDimCalcGroupsScripts");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "WizardDataSources.GenerateAllDimCalcGroupsScripts");
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W48", ex.Message4BI(), ex.InnerException, "WizardDataSources.GenerateAllDimCalcGroupsScripts");
            }
        }

        /// <summary>
        /// Analysis scripts for all cubes are produced by a new WizardGenerator.
        /// </summary>
        public void GenerateAnalysisScripts()
        {
            WizardGenerator generator = new WizardGenerator(this);
            generator.GenerateAllCubesAnalysis();
        }

        /// <summary>
        /// Rebuilds each multidimensional dimension and saves its scripts, stopping at the first
        /// failure. dimName tracks the current dimension so the error message can name it.
        /// </summary>
        private void MultiDimDimensionsRebuildAndSaveScripts(IEnumerable<IDimensionObject> dimsToGenerate)
        {
            string dimName = "";
            try
            {
                foreach (var dimObject in dimsToGenerate)
                {
                    dimName = dimObject.BI4Name;
                    dimObject.Rebuild();

                    // A dimension that fails its state check after the rebuild stops the loop with
                    // ERROR_W32 before its scripts are written. Dimensions handled before it
                    // already have their scripts saved.
                    if (!dimObject.RefreshDimensionState())
                    {
                        throw new WizardException("ERROR_W32", "Dimension is not structured ok. Please check attributes configuration.", null, "WizardDataSources.MultiDimDimensionsRebuildAndSaveScripts");
                    }

                    FileHelper.SaveWizardDimensionScripts(Instance.InstancePath, dimObject, Instance.InstanceTargetMode);
                }
            }
            catch (WizardException easeException)
            {
                // Example: a failure on a dimension named Sales gives "Dimension: Sales", a new
                // line, then the original message. When no name is set, the original message is
                // kept.
                string message = string.IsNullOrWhiteSpace(dimName) ? easeException.Message : $"Dimension: {dimName}{Environment.NewLine}{easeException.Message}";
                throw new WizardException(easeException.Code, message, easeException.InnerException, easeException.MethodName);
            }
        }

        /// <summary>
        /// Tabular: saves each dimension's configuration, rebuilds all the given dimensions in the
        /// model with a single call, writes each dimension's scripts, then saves the model.
        /// </summary>
        private void RebuildAndSaveTabularDimensions(IEnumerable<IDimensionObject> dimsToGenerate)
        {
            string dimName = "";
            try
            {
                // Cast is lazy: a non-tabular item throws InvalidCastException only when the loop
                // enumerates it, and the last catch maps that to ERROR_W32.
                var list = dimsToGenerate.Cast<TabularDimensionObject>();

                foreach (var dimObject in list)
                {
                    dimName = dimObject.BI4Name;
                    SaveDimensionConfiguration(dimObject);
                }

                // Cleared so that errors from the model rebuild or the saving are not tagged with
                // the last dimension whose configuration was saved.
                dimName = string.Empty;

                DataSource.TabularDatabaseObject.ModelObject.RebuildDimensions(list);

                foreach (var dimObject in dimsToGenerate)
                    FileHelper.SaveWizardDimensionScripts(Instance.InstancePath, dimObject, Instance.InstanceTargetMode);

                FileHelper.SaveTabularModel(Instance.InstancePath, DataSource.TabularDatabaseObject.ModelObject);
            }
            catch (WizardException easeException)
            {
                string message = string.IsNullOrWhiteSpace(dimName) ? easeException.Message : $"Dimension: {dimName}{Environment.NewLine}{easeException.Message}";

                throw new WizardException(easeException.Code, message, easeException.InnerException, easeException.MethodName);
            }
            catch (Exception exception)
            {
                // Any non-wizard error, IO errors included, becomes ERROR_W32, because only
                // WizardException is caught before this handler.
                throw new WizardException("ERROR_W32", exception.Message, exception.InnerException, "WizardDataSources.RebuildAndSaveTabularDimensions");
            }
        }

        /// <summary>
        /// Saves one dimension's configuration file and ignores null. Wizard errors get the
        /// dimension name as a prefix when the dimension has one. Access, IO and other errors map
        /// to W12, W13 and W15.
        /// </summary>
        private void SaveDimensionConfiguration(IDimensionObject dimObject)
        {
            if (dimObject != null)
            {
                try
                {
                    FileHelper.SaveWizardDimensionConfigurationFile(Instance.InstancePath, dimObject, Instance.InstanceTargetMode);
                }
                catch (WizardException easeException)
                {
                    string message = string.IsNullOrWhiteSpace(dimObject.BI4Name) ? easeException.Message : $"Dimension: {dimObject.BI4Name}{Environment.NewLine}{easeException.Message}";
                    throw new WizardException(easeException.Code, message, easeException.InnerException, "WizardDataSources.SaveDimensionConfiguration");
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "WizardDataSources.SaveDimensionConfiguration");
                }
                catch (IOException ex)
                {
                    throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "WizardDataSources.SaveDimensionConfiguration");
                }
                catch (Exception ex)
                {
                    throw new WizardException("ERROR_W15", ex.Message4BI(), ex.InnerException, "WizardDataSources.SaveDimensionConfiguration");
                }
            }
        }

        /// <summary>
        /// Saves a cube's configuration file, and a null cube does nothing. Errors map to the same
        /// scheme, with W14 for unexpected ones.
        /// </summary>
        private void SaveCubeConfiguration(ICubeObject cubeObject)
        {
            try
            {
                if (cubeObject != null)
                {
                    FileHelper.SaveWizardCubeConfigurationFile(Instance.InstancePath, cubeObject);
                }
            }
            catch (WizardException easeException)
            {
                throw new WizardException(easeException.Code, easeException.Message4BI(), easeException.InnerException, "WizardDataSources.SaveCubeConfiguration");
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "WizardDataSources.SaveCubeConfiguration");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "WizardDataSources.SaveCubeConfiguration");
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W14", ex.Message4BI(), ex.InnerException, "WizardDataSources.SaveCubeConfiguration");
            }
        }

        /// <summary>
        /// Links each standard or overridden dimension that has an analytical id to the selected
        /// dimension module with the same id. Overridden dimensions that have no DWH dimension
        /// index also get one.
        /// </summary>
        private void AppendDimensionModulesToStdDimensions(Module.IModuleRepository moduleRepo)
        {
            // ToList builds a separate list of the matching dimensions before the loop starts.
            List<DimensionObject> copyStdDimensions = DataSource.AnalysisDatabaseObject.DimensionObjects.Where(x => x.CustomizationType == CustomizationType.Standard || x.CustomizationType == CustomizationType.CustomOverridenDimFromTable).ToList();

            // The foreach variable is typed StdDimensionObject, so each item is cast on the way
            // in; dimensions with a null AnalyticalObjectId are skipped.
            foreach (StdDimensionObject stdDim in copyStdDimensions.Where(x => x.AnalyticalObjectId != null))
            {
                // Only modules marked IsSelected are considered. When none matches,
                // DimensionModule keeps whatever value it had.
                ModuleCore module = moduleRepo.Dimensions.FirstOrDefault(x => x.IsSelected && x.AnalyticalObjectId == stdDim.AnalyticalObjectId);

                if (module != null)
                {
                    stdDim.DimensionModule = module as DimensionModule;
                }
                if (stdDim.CustomizationType == CustomizationType.CustomOverridenDimFromTable)
                {
                    if (stdDim.DwhDimensionObject.DimensionIndex == null)
                        stdDim.InitDimIndexForStdOverridenDimension();
                }
            }
        }

        /// <summary>
        /// An overridden dimension whose wizard configuration file is absent from the instance
        /// folder is turned back into a standard one.
        /// </summary>
        private void CheckOverridenDimsWithoutBi4DimFile()
        {
            IEnumerable<DimensionObject> overridenDims = DataSource.AnalysisDatabaseObject.DimensionObjects.Where(x => x.CustomizationType == CustomizationType.CustomOverridenDimFromTable);

            foreach (var dim in overridenDims)
            {
                if (!FileHelper.WizardDimensionConfigurationFileExists(Instance.InstancePath, dim.AnalyticalObjectId))
                {
                    (dim as StdDimensionObject).ReturnFromCustomOverridenToStd();
                }
            }
        }

        /// <summary>
        /// Binds each fact-table-related dimension to the measure group, searched across all cubes,
        /// whose AnalyticalObjectId equals the dimension's FactTableId. When none matches, the
        /// dimension's script and configuration files are deleted and it is removed from the
        /// analysis database.
        /// </summary>
        private void SetMeasureGroupToFactTableRelatedDimensions()
        {
            // The loop walks backwards because RemoveDimensionObject can take items out of this
            // list during the loop.
            for (int i = DataSource.AnalysisDatabaseObject.DimensionObjects.Count - 1; i >= 0; i--)
            {
                DimensionObject dimObject = DataSource.AnalysisDatabaseObject.DimensionObjects[i];

                // The type is compared exactly, so a subclass of DimensionObjectFactTableRelated
                // would not match.
                if (dimObject.GetType() == typeof(DimensionObjectFactTableRelated))
                {
                    MeasureGroupObject measureGroup = DataSource.AnalysisDatabaseObject.CubeObjects.SelectMany(x => x.MeasureGroupObjects).FirstOrDefault(mg => mg.AnalyticalObjectId == (dimObject as DimensionObjectFactTableRelated).FactTableId);

                    if (measureGroup != null)
                    {
                        (dimObject as DimensionObjectFactTableRelated).RelatedMeasureGroupObject = measureGroup;
                    }
                    else
                    {
                        FileHelper.DeleteWizardDimensionScripts(Instance.InstancePath, dimObject.AnalyticalObjectId, Instance.InstanceTargetMode);
                        FileHelper.DeleteWizardDimensionConfigurationFile(Instance.InstancePath, dimObject.AnalyticalObjectId, Instance.InstanceTargetMode);

                        DataSource.AnalysisDatabaseObject.RemoveDimensionObject(dimObject);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the selected process execution plan from the custom procedures in the
        /// instance's snapshot, dimension and fact folders, plus the SSIS folder in SSIS edit mode.
        /// Old custom steps are removed before new ones are added, and indexes are refreshed at the
        /// end. Nothing changes when no plan is selected.
        /// </summary>
        public void ReloadSelectedProcessExecutionPlan()
        {
            FileHelper fileHelper = new FileHelper(null);
            var newPlanId = string.Empty;

            // IsSSISEditPFEnabled selects the SSIS plan; the other plan gets no SSIS steps.
            if (Instance.IsSSISEditPFEnabled)
            {
                if (Instance.SelectedProcessExecutionSSISPlan == null)
                    return;

                newPlanId = Instance.SelectedProcessExecutionSSISPlan.PlanId;
                Instance.SelectedProcessExecutionSSISPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.BIPSnapshots, Instance.InstancePath, ""), EModuleType.Snapshot);
                Instance.SelectedProcessExecutionSSISPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.BIPDimensions, Instance.InstancePath, ""), EModuleType.Dimension);
                Instance.SelectedProcessExecutionSSISPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.BIPFacts, Instance.InstancePath, ""), EModuleType.Fact);
                // The SSIS folder lookup is the only one given the plan id; the other lookups pass
                // an empty string.
                Instance.SelectedProcessExecutionSSISPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.BIPSSIS, Instance.InstancePath, newPlanId), EModuleType.SSIS);
                Instance.SelectedProcessExecutionSSISPlan.AddSnapshotSteps(fileHelper.GetCustomProcedures(InstanceFolderType.BIPSnapshots, Instance.InstancePath, ""));
                Instance.SelectedProcessExecutionSSISPlan.AddDimensionSteps(fileHelper.GetCustomProcedures(InstanceFolderType.BIPDimensions, Instance.InstancePath, ""));
                Instance.SelectedProcessExecutionSSISPlan.AddFactSteps(fileHelper.GetCustomProcedures(InstanceFolderType.BIPFacts, Instance.InstancePath, ""));
                Instance.SelectedProcessExecutionSSISPlan.AddSSISSteps(fileHelper.GetCustomProcedures(InstanceFolderType.BIPSSIS, Instance.InstancePath, newPlanId));
                // Indexes are refreshed only after all removals and additions are done.
                Instance.SelectedProcessExecutionSSISPlan.RefreshIndexes();
            }
            else
            {
                if (Instance.SelectedProcessExecutionPlan == null)
                    return;

                newPlanId = Instance.SelectedProcessExecutionPlan.PlanId;
                Instance.SelectedProcessExecutionPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.BIPSnapshots, Instance.InstancePath, ""), EModuleType.Snapshot);
                Instance.SelectedProcessExecutionPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.BIPDimensions, Instance.InstancePath, ""), EModuleType.Dimension);
                Instance.SelectedProcessExecutionPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.BIPFacts, Instance.InstancePath, ""), EModuleType.Fact);
                Instance.SelectedProcessExecutionPlan.AddSnapshotSteps(fileHelper.GetCustomProcedures(InstanceFolderType.BIPSnapshots, Instance.InstancePath, ""));
                Instance.SelectedProcessExecutionPlan.AddDimensionSteps(fileHelper.GetCustomProcedures(InstanceFolderType.BIPDimensions, Instance.InstancePath, ""));
                Instance.SelectedProcessExecutionPlan.AddFactSteps(fileHelper.GetCustomProcedures(InstanceFolderType.BIPFacts, Instance.InstancePath, ""));
                // The same final index refresh is done for the non-SSIS plan.
                Instance.SelectedProcessExecutionPlan.RefreshIndexes();
            }

        }
    }
}
