/*
 * Applies measure and calculation-group definitions passed in by the caller to a tabular model
 * loaded from an instance file, deploying each change as it goes. Both public methods start the
 * same way: they open the instance, check the license and reload the wizard data sources, and only
 * after that do they read DataSource.TabularDatabaseObject. UpdateMeasures matches each incoming
 * group to a cube by table name, then updates or creates DAX measures and creates any missing
 * display folders. UpdateCalculationGroups serializes each group with a new precedence, builds a
 * calc group object from that JSON, and then either replaces an existing group or adds a new one.
 * Both update services are reused for every group: each time they are cleared, filled, configured
 * and then executed.
 */
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.General;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using System.IO;

namespace RenveRex.Service.Customization
{
    /// <summary>
    /// Registers this class with MEF under the IWriteBackService contract, so consumers get it
    /// through that interface.
    /// </summary>
    [Export(typeof(IWriteBackService))]
    public class WriteBackService: ServiceBase, IWriteBackService
    {
        [Import(typeof(IUpdateMeasuresService))]
        IUpdateMeasuresService _updateMeasuresService = null;

        [Import(typeof(IWizardDataSources))]
        IWizardDataSources _wizardDataSources = null;

        [Import(typeof(ILicenseService))]
        ILicenseService _licensingService = null;

        /// <summary>
        /// Unlike the other dependencies, this one is not passed to the constructor. MEF fills it
        /// only when it imports fields after construction, so it can be used in the public methods
        /// but not in the constructor.
        /// </summary>
        [Import(typeof(IRalreToService))]
        IRalreToService _instanceService;

        [Import(typeof(IUpdateDimCalcGroupsService))]
        IUpdateDimCalcGroupsService _updateDimCalcGroupsService = null;

        private List<DaxMeasureObject> MeasuresToUpdate { get; set; } = new List<DaxMeasureObject>();

        /// <summary>
        /// MEF builds the service through this constructor. Four of the imported dependencies are
        /// assigned here as well as being marked with Import on their fields.
        /// </summary>
        [ImportingConstructor]
        public WriteBackService(ILoggerService logger, IGlobal app, IUpdateMeasuresService updateMeasuresService, IWizardDataSources wizardDataSources, ILicenseService licensingService, IUpdateDimCalcGroupsService updateDimCalcGroupsService)
            : base(logger, app)
        {
            _updateMeasuresService = updateMeasuresService;
            _wizardDataSources = wizardDataSources;
            _licensingService = licensingService;
            _updateDimCalcGroupsService = updateDimCalcGroupsService;
        }

        public void UpdateMeasures(string instanceFileLocation, List<MeasureGroup> measureGroups)
        {
            this.Logger.LogInfo("INFO_52", new string[] { "Opening instance from file '" + instanceFileLocation + "'" });
            // The instance is opened from its file path, with the file's directory as the second
            // argument. If opening fails, ERROR_186 is thrown before the license is checked or any
            // model data is read.
            if (!_instanceService.OpenInstance(instanceFileLocation, System.IO.Path.GetDirectoryName(instanceFileLocation)))
                throw new BI4Exception("ERROR_186", "Failed to open instance: '" + instanceFileLocation + "'!", null, "WriteBackService.OpenInstanceAutoExecution");

            this.Logger.LogInfo("INFO_52", new string[] { "Checking license ..." });
            if (!_licensingService.CheckLicenseValidity())
                throw new BI4Exception("ERROR_32", "License check failed!", null, "WriteBackService.OpenInstanceAutoExecution");

            this.Logger.LogInfo("INFO_52", new string[] { "Reloading wizard data sources ..." });
            // Every DataSource lookup below runs after this reload, so it works on the reloaded
            // model.
            _wizardDataSources.ReloadWizardDataSources(true);

            // If the model has no cubes or the caller's list is empty, nothing is deployed; only
            // the opening, license check and reload have run. A null list throws from Count().
            if (_wizardDataSources.DataSource.TabularDatabaseObject.CubeObjects.Count() > 0 && measureGroups.Count() > 0)
            {
                foreach(MeasureGroup measureGroup in measureGroups)
                {
                    string tableName = measureGroup.tableName;
                    TabularCubeObject cube = new TabularCubeObject();
                    // Each group is looked up in the first cube holding a measure group named after
                    // its table; if no cube holds one, the group is skipped.
                    cube = _wizardDataSources.DataSource.TabularDatabaseObject.CubeObjects.Where(x => x.MeasureGroupObjects.Any(m => m.BI4Name == tableName)).FirstOrDefault();
                    if (cube != null)
                    {
                        TabularMeasureGroupObject tabularMeasureGroup = new TabularMeasureGroupObject();
                        tabularMeasureGroup = cube.MeasureGroupObjects.Where(x => x.BI4Name == tableName).FirstOrDefault();
                        if (tabularMeasureGroup != null)
                        {
                            List<DaxMeasureObject> measureObjectList = new List<DaxMeasureObject>();
                            foreach(Measure measure in measureGroup.Measures)
                            {
                                string measureName = measure.Name;
                                string expression = measure.Expression;
                                string displayFolder = measure.DisplayFolder;

                                //Create display folder if missing
                                if (!string.IsNullOrEmpty(displayFolder))
                                {
                                    // A candidate folder with one translation (LCID 1033, empty
                                    // text) is built for every measure that has a folder name. It
                                    // is added to the cube only if no folder with that name exists
                                    // yet, or if the cube's folder list is still null.
                                    TabularDisplayFolderObject tabularDisplayFolderObject = new TabularDisplayFolderObject();
                                    tabularDisplayFolderObject.DisplayFolderName = displayFolder;
                                    tabularDisplayFolderObject.Translations = new Dictionary<int, string>();
                                    tabularDisplayFolderObject.Translations.Add(1033, "");

                                    if (cube.DisplayFolderObjects != null)
                                    {
                                        if (cube.DisplayFolderObjects.Where(x => x.DisplayFolderName == displayFolder).Count() == 0)
                                        {
                                            cube.AddDisplayFolder(tabularDisplayFolderObject);
                                        }
                                    }
                                    else
                                    {
                                        cube.AddDisplayFolder(tabularDisplayFolderObject);
                                    }
                                }

                                DaxMeasureObject daxMeasureObject = new DaxMeasureObject();
                                // An existing measure is matched by BI4Name within the group and
                                // edited in place. Only its expression and, when a folder name is
                                // given, its display folders are overwritten; an empty folder name
                                // leaves its current folders as they are.
                                daxMeasureObject = tabularMeasureGroup.DaxMeasureObjects.Where(x => x.BI4Name == measureName).FirstOrDefault();
                                if (daxMeasureObject != null)
                                {
                                    daxMeasureObject.Expression = expression;
                                    if (!string.IsNullOrEmpty(displayFolder))
                                        daxMeasureObject.SetMeasureDisplayFolders(cube.DisplayFolderObjects.Where(x => x.DisplayFolderName == displayFolder).ToList());
                                    measureObjectList.Add(daxMeasureObject);
                                }
                                else
                                {
                                    // A new measure is created with the group as its owner and is
                                    // also registered on the group through AddDaxMeasureObject
                                    // before it is queued.
                                    daxMeasureObject = new DaxMeasureObject(tabularMeasureGroup);
                                    daxMeasureObject.BI4Name = measureName;
                                    daxMeasureObject.Expression = expression;
                                    if (!string.IsNullOrEmpty(displayFolder))
                                        daxMeasureObject.SetMeasureDisplayFolders(cube.DisplayFolderObjects.Where(x => x.DisplayFolderName == displayFolder).ToList());
                                    tabularMeasureGroup.AddDaxMeasureObject(daxMeasureObject);
                                    measureObjectList.Add(daxMeasureObject);
                                }
                            }

                            // Clearing first keeps measures from the previous group out of this
                            // deployment. For example, groups A and B lead to two ExecuteUpdateNow
                            // calls, and the second carries only B's measures.
                            _updateMeasuresService.ClearObjectsToUpdate();
                            _updateMeasuresService.AddObjectsToUpdate(tabularMeasureGroup, measureObjectList);
                            this.Logger.LogInfo("INFO_52", new string[] { "Executing update measures (group: "+ tableName + ") ..." });
                            _updateMeasuresService.SetDeployProcessOptions(true, true);
                            _updateMeasuresService.SetUpdateAreas(true, true, true);
                            // The deployment runs only after the objects are queued and the deploy
                            // and update-area options are set, so it uses the settings chosen just
                            // above.
                            _updateMeasuresService.ExecuteUpdateNow(null);
                        }
                    }
                }
            }
        }

        public void UpdateCalculationGroups(string instanceFileLocation, List<CalculationGroup> calculationGroups)
        {
            this.Logger.LogInfo("INFO_52", new string[] { "Opening instance from file '" + instanceFileLocation + "'" });
            // The same prelude as UpdateMeasures: a failed open throws ERROR_186 and a failed
            // license check throws ERROR_32, both before any calc group is touched.
            if (!_instanceService.OpenInstance(instanceFileLocation, System.IO.Path.GetDirectoryName(instanceFileLocation)))
                throw new BI4Exception("ERROR_186", "Failed to open instance: '" + instanceFileLocation + "'!", null, "WriteBackService.OpenInstanceAutoExecution");

            this.Logger.LogInfo("INFO_52", new string[] { "Checking license ..." });
            if (!_licensingService.CheckLicenseValidity())
                throw new BI4Exception("ERROR_32", "License check failed!", null, "WriteBackService.OpenInstanceAutoExecution");

            this.Logger.LogInfo("INFO_52", new string[] { "Reloading wizard data sources ..." });
            _wizardDataSources.ReloadWizardDataSources(true);

            // Precedence starts at the number of existing calc groups and goes up by one before
            // each incoming group. With 3 existing groups and 2 incoming, they get 4 and 5, and a
            // group that replaces an existing one also gets the new number.
            int precedence = _wizardDataSources.DataSource.TabularDatabaseObject.DimCalcGroups.Count();

            CustomizationTabularDatabase tabularDatabase = _wizardDataSources.DataSource.TabularDatabaseObject;
            List<int> availableLanguage = _wizardDataSources.DataSource.AvailableLanguages;

            if (calculationGroups.Count() > 0)
            {


                foreach (CalculationGroup calculationGroup in calculationGroups)
                {
                    precedence++;
                    TabularDimCalcGroupObject tabularDimCalcGroupObject = new TabularDimCalcGroupObject(tabularDatabase, availableLanguage, RenveRex.Model.CustomizationModuleRepository.Tabular.CustObjType.BI4DimFromCalculationGroup);


                    // The group's name comes from createOrReplace.object.table and is later used
                    // to find an existing group with the same BI4Name.
                    string calGroupName = calculationGroup.createOrReplace.@object.table.ToString();
                    // The caller's object is changed before serialization so that the JSON carries
                    // the new precedence instead of the value that was passed in.
                    calculationGroup.createOrReplace.table.calculationGroup.precedence = precedence; // override precedence
                    string jsonTable = JsonConvert.SerializeObject(calculationGroup);

                    // The serialized group is read as a TMSL command script to fill the new calc
                    // group object.
                    tabularDimCalcGroupObject.CreateFromTmslCommandScript(jsonTable);
                    tabularDimCalcGroupObject.BI4Name = calGroupName;
                    TabularDimCalcGroupObject tabularDimCalcGroupObjectExisting = _wizardDataSources.DataSource.TabularDatabaseObject.DimCalcGroups.Where(x => x.BI4Name == calGroupName).FirstOrDefault();

                    //is CalcGroup already exists
                    if (tabularDimCalcGroupObjectExisting != null)
                    {
                        // When replacing, the existing object is kept and only its JsonTable is
                        // taken from the object just built; that newly built object is then
                        // discarded.
                        tabularDimCalcGroupObjectExisting.JsonTable = tabularDimCalcGroupObject.JsonTable;
                        _updateDimCalcGroupsService.ClearObjectsToUpdate();
                        _updateDimCalcGroupsService.AddDimCalcGroupToUpdate(tabularDimCalcGroupObjectExisting);
                        this.Logger.LogInfo("INFO_52", new string[] { "Executing update calculation group: " + calGroupName + " ..." });
                        _updateDimCalcGroupsService.SetDeployProcessOptions(true, true);
                        _updateDimCalcGroupsService.SetUpdateAreas(true, true, true);
                        _updateDimCalcGroupsService.ExecuteUpdateNow(null);
                        // The calc group scripts are regenerated after each group is deployed, so
                        // they reflect the change just made.
                        _wizardDataSources.GenerateAllDimCalcGroupsScripts();
                    }
                    // It does not yet exist, so it was added per TMSL
                    else
                    {
                        // The new group is added to the database before it is deployed. A later
                        // entry in the same list with the same name therefore finds it and takes
                        // the replace path.
                        _wizardDataSources.DataSource.TabularDatabaseObject.AddDimensionCalcGroupObject(tabularDimCalcGroupObject);
                        _updateDimCalcGroupsService.ClearObjectsToUpdate();
                        _updateDimCalcGroupsService.AddDimCalcGroupToUpdate(tabularDimCalcGroupObject);
                        this.Logger.LogInfo("INFO_52", new string[] { "Executing update calculation group: " + calGroupName + " ..." });
                        _updateDimCalcGroupsService.SetDeployProcessOptions(true, true);
                        _updateDimCalcGroupsService.SetUpdateAreas(true, true, true);
                        _updateDimCalcGroupsService.ExecuteUpdateNow(null);
                        _wizardDataSources.GenerateAllDimCalcGroupsScripts();
                    }
                }
            }
        }
    }
}
