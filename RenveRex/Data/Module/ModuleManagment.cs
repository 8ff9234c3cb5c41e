/*
 * Keeps the instance's selected packages, cubes and dimensions in step with its merged table
 * collection and its process execution plans, with every change made on the object returned by
 * App.Instance and module data looked up through ModuleRepository. SelectPackage marks
 * dependencies, adds the tables of framework packages' cubes and dimensions that are not standard
 * modules, appends their procedures to existing plans, then rebuilds the instance's module name
 * lists. DeselectPackage goes through RemovePackageModulesFromList, which drops tables, indexes,
 * primary keys and procedure steps only where no other selected module still uses them.
 * CreateProcessFlow builds or rebuilds a standard or SSIS plan from the instance's cube and
 * dimension names in a fixed step order. CorrectProcessFlow re-marks plan steps as included or
 * excluded.
 */
using RenveRex.Data.Nav.Package;
using RenveRex.Model;
using RenveRex.Model.General;
using RenveRex.Model.Modules.ProcessFlow;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Data.Module
{
    /// <summary>
    /// Exported through MEF so a composition container can create it and hand it out. The importing
    /// constructor supplies every dependency, and the OnImportsSatisfied callback does nothing.
    /// </summary>
    [Export]
    public class ModuleManagment : IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Source of Instance. The Instance property reads App.Instance on every access, so if that
        /// object is replaced, the next call works on the new one.
        /// </summary>
        private IGlobal App;
        private ILoggerService Logger;

        /// <summary>
        /// MEF uses this constructor. The repository is imported by its IModuleRepository contract,
        /// and the other two arguments are imported by their own types.
        /// </summary>
        [ImportingConstructor]
        public ModuleManagment(IGlobal App, ILoggerService Logger,
            [Import(typeof(IModuleRepository))]IModuleRepository ModuleRepository)
        {
            this.App = App;
            this.Logger = Logger;
            this.ModuleRepository = ModuleRepository;
        }

        /// <summary>
        /// Public and settable. All package, metadata and standard-module lookups in this class go
        /// through whatever object this holds at call time.
        /// </summary>
        public IModuleRepository ModuleRepository { get; set; }

        /// <summary>
        /// Not cached. Each access reads App.Instance again.
        /// </summary>
        private RalreTo Instance { get { return this.App.Instance; } }

        /// <summary>
        /// Add module to modules lists
        /// </summary>
        /// <param name="module"></param>
        private void AddModuleToList(ModuleCore module)
        {
            // A module with no table data returns here, before IsSelected is set, so it stays
            // unselected and is never passed to AddModuleToCubesDimensions.
            TablesColumns moduleTableColumns = module.GetModuleTables();
            if (ObjectExtension.IsNull(moduleTableColumns)) return;

            moduleTableColumns.Tables.ForEach(table =>
            {
                // If index or primary key data cannot be set in the merged list, only WARNING_21
                // is logged with the stage table name. The table still goes through the dummy
                // update and selection below.
                if (!this.Instance.SetTableIndexAndPrimaryKeyInMergedList(table))
                {
                    this.Logger.LogWarning("WARNING_21", new string[] { table.TableNameStage });
                }
                //First add needed dummy tables and columns to master list, for currently selected table
                this.Instance.UpdateDummyTablesColumns(table);
                // Runs after the dummy tables and columns are in place for this table, as the
                // comment above requires.
                this.Instance.AddTableToSelectedList(table);
                // Applied to every table of the module, after it has been added to the selected
                // list.
                this.Instance.SetCheckForDeletedValue(table);
            });

            // Set only after all of the module's tables have been processed. It is then registered
            // in the repository's cube and dimension lists.
            module.IsSelected = true;
            this.ModuleRepository.AddModuleToCubesDimensions(module);
        }

        /// <summary>
        /// Deselect all packages
        /// </summary>
        public void Reset()
        {
            // Each selected package is marked unselected before DeselectPackage runs.
            // RemovePackageModulesFromList only gathers the other selected packages' cubes when
            // the package being removed is no longer selected. Only the IsSelected property
            // changes here, not the AllPackages collection, so the lazy Where filter stays valid
            // during the loop.
            foreach (var package in this.ModuleRepository.AllPackages.Where(x => x.IsSelected))
            {
                package.IsSelected = false;
                // Deselecting also re-enables the package and its dependencies and refreshes the
                // instance module lists. Packages are processed one at a time in AllPackages
                // order.
                this.DeselectPackage(package);
            }
        }

        /// <summary>
        /// Remove module from modules lists
        /// </summary>
        /// <param name="module"></param>
        private void RemoveModuleFromList(ModuleCore module, List<DimensionModule> allSelectedDimensions, List<CubeModule> allSelectedCubes)
        {
            //All already selected tables and columns
            List<TableStructure> selectedModulesTables = new List<TableStructure>();

            // The caller's two lists hold every module that must keep its tables: selected modules
            // of other packages plus, during a package removal, the package's cubes that have not
            // yet been processed.
            TablesColumns currentModulesTableColumns = module.GetModuleTables();
            // A module without table data returns at once. It is not marked unselected and not
            // removed from the repository's cube and dimension lists.
            if (currentModulesTableColumns == null) return;
            List<TableStructure> currentTables = currentModulesTableColumns.Tables;

            //Now iterate through all plugin dimensions (and their tables & columns) and fill the selected table/columns structures
            allSelectedDimensions.ForEach(dim =>
            {
                // Dimensions and cubes without table data add nothing to the set of tables still
                // in use.
                TablesColumns tableColumns = dim.GetModuleTables();
                if (tableColumns != null)
                {
                    // Tables are collected by reference. Several of them may share one
                    // TableNameStage, and all of them count below.
                    selectedModulesTables.AddRange(tableColumns.Tables);
                }
            });

            //Repeat for all plugin cubes and data columns
            allSelectedCubes.ForEach(cube =>
            {
                // Same collection step as for dimensions, so selectedModulesTables ends up holding
                // every table of every still-selected module.
                TablesColumns tableColumns = cube.GetModuleTables();
                if (tableColumns != null)
                {
                    selectedModulesTables.AddRange(tableColumns.Tables);
                }
            });


            // Each table of the removed module is matched by TableNameStage only. With no match
            // the whole table leaves the merged list. With a match, only the columns that no
            // same-named table still selects are dropped, and the table's dummy entries are
            // removed in both cases.
            foreach (var currTable in currentTables)
            {
                // Lazy query. Count() runs it once, and the candidate sequence is handed on
                // unevaluated, so it is enumerated again inside
                // DeselectTableColumnsFromTableStructure.
                var tableCandidate = selectedModulesTables.Where(t => t.TableNameStage == currTable.TableNameStage);
                //Case when current table was not found in already selected tables and columns
                if (tableCandidate.Count() == 0)
                {
                    // No still-selected module uses a table with this name, so it is deselected in
                    // the merged list.
                    this.Instance.DeselectTableFromMergedList(currTable);
                    // Done in both branches: the table's dummy entries go whether or not the table
                    // stays merged.
                    this.Instance.RemoveTableFromDummyCollection(currTable);
                }
                else
                {
                    // All same-named selected tables are passed, so a column stays if any one of
                    // them still selects it.
                    this.Instance.DeselectTableColumnsFromTableStructure(tableCandidate, currTable);
                    // After the column step the dummy table and its dummy columns are dropped from
                    // the dummy collection.
                    this.Instance.RemoveTableFromDummyCollection(currTable);
                    // Dummy columns are removed only in this branch. When the whole table was
                    // deselected, only the dummy table call is made.
                    this.Instance.RemoveColumnFromDummyCollection(currTable);
                }
            }

            //For each current table, find the ones from previous lists (all standard and selected plugins) with same name
            //-> throw away its indexes that are not currently selected
            //tableCandidate could be more than one - for example for table with name XYZ can be already selected XYZ_1, XYZ_2 or similar
            //So also consider indexes from all others (same name) tables as selected. If we find no previously selected tables with same name, 
            //we need to throw away all indexes from the master list
            List<TableIndex> allModuleTableIndexes = new List<TableIndex>();
            // Indexes are gathered from every still-selected table, whatever its name.
            foreach (var moduleTable in selectedModulesTables)
            {
                // Duplicates are kept. Only the IndexName is compared later.
                allModuleTableIndexes.AddRange(moduleTable.StageIndex);
            }

            // Only tables of the removed module whose name is still used. Tables with no
            // same-named selected table were already deselected above, so their indexes are left
            // as they are.
            var tables3 = currentTables.Where(s => selectedModulesTables.Where(t => t.TableNameStage == s.TableNameStage).Count() != 0);
            foreach (var currTab in tables3)
            {
                // An index is dropped only if no still-selected table of any name has an index
                // with that IndexName. For example, if XYZ has IX_A and IX_B and the remaining
                // tables carry only IX_A, then only IX_B is removed from the merged XYZ.
                var indexesToRemove = currTab.StageIndex.Where(s => allModuleTableIndexes.Where(x => x.IndexName == s.IndexName).Count() == 0);
                if (indexesToRemove.Count() > 0)
                {
                    // The first merged table with that stage name is used. If there is none,
                    // nothing is removed for this table.
                    var dbTable = this.Instance.MergedTableCollection.FirstOrDefault(t => t.TableNameStage == currTab.TableNameStage);
                    if (dbTable != null)
                    {
                        foreach (var removeIndex in indexesToRemove)
                        {
                            // Matched by IndexName against the merged table's own index objects,
                            // because the removed module's index objects are separate instances.
                            var index = dbTable.StageIndex.FirstOrDefault(ind => ind.IndexName == removeIndex.IndexName);
                            // Indexes the merged table no longer has are skipped.
                            if (index != null) dbTable.StageIndex.Remove(index);
                        }
                    }
                }
            }

            //For each current table, merge currently selected primary keys from all package tables with this name. Remove from master list all primary key
            //that are currently not selected in plugin tables
            List<string> allModuleTablePrimaryKeys = new List<string>();
            // Keys from all still-selected tables are gathered into one list of strings, with
            // duplicates allowed.
            foreach (var moduleTable in selectedModulesTables)
            {
                allModuleTablePrimaryKeys.AddRange(moduleTable.PrimaryKeys);
            }

            // Same filter as before, rebuilt for the primary key pass.
            tables3 = currentTables.Where(s => selectedModulesTables.Where(t => t.TableNameStage == s.TableNameStage).Count() != 0);
            foreach (var currTab in tables3)
            {
                // Exact string comparison. A key stays if any still-selected table, of any name,
                // lists it.
                var primaryKeysToRemove = currTab.PrimaryKeys.Where(s => allModuleTablePrimaryKeys.Where(x => x == s).Count() == 0);
                if (primaryKeysToRemove.Count() > 0)
                {
                    // SingleOrDefault expects at most one merged table per stage name and throws
                    // InvalidOperationException if there are more.
                    var selectedMergedTable = this.Instance.MergedTableCollection.SingleOrDefault(t => t.TableNameStage == currTab.TableNameStage);
                    foreach (var keyToRemove in primaryKeysToRemove)
                    {
                        // Removes the first matching string from the merged table's key list for
                        // each key to drop.
                        selectedMergedTable.PrimaryKeys.Remove(keyToRemove);
                    }
                }
            }

            // Cleared only after tables, indexes and keys have been corrected.
            module.IsSelected = false;

            // Repository lists are updated before the merged collection is corrected, so the
            // correction sees the module as removed.
            this.ModuleRepository.RemoveModuleFromCubesDimensions(module);
            // Runs once for each removed module. The package-level removal calls it again through
            // CorrectTablesColumnsMergedList.
            this.Instance.CorrectMergedCollection();

        }

        /// <summary>
        /// Remove selected package modules from list
        /// </summary>
        /// <param name="currentPackage"></param>
        private void RemovePackageModulesFromList(PackageModule currentPackage)
        {
            // Without a package list nothing is removed, and the caller still re-enables the
            // package.
            if (ModuleRepository.AllPackages == null) return;


            //Find all currently selected dimensions and cubes - exclude the processed package
            List<DimensionModule> allSelectedDimensions = new List<DimensionModule>();
            // These lists stay empty when currentPackage is still marked selected, because of the
            // condition in the loop below. In that case nothing outside the package protects its
            // modules.
            List<CubeModule> allSelectedCubes = new List<CubeModule>();

            // Working lists that hold only the cube being processed and its dimensions. They are
            // cleared after each pass.
            List<DimensionModule> currentPackageDimensions = new List<DimensionModule>();
            // Like the dimension list above, this holds at most one cube at a time.
            List<CubeModule> currentPackageCubes = new List<CubeModule>();

            // Gathers what other selected packages still use, so shared modules are not removed.
            foreach (var pack in ModuleRepository.AllPackages)
            {
                //check for selected packages only
                if (pack.IsSelected && pack != currentPackage && !currentPackage.IsSelected)
                {
                    // Only selected cubes count as still in use, but the dimensions of every cube
                    // of a selected package are kept, whether or not that cube is selected.
                    pack.Cubes.ForEach(c =>
                    {
                        if (c.IsSelected) allSelectedCubes.Add(c);
                        allSelectedDimensions.AddRange(c.Dimensions);
                    });
                }
            }

            // Get all cubes in selected package
            List<CubeModule> removeCubes = new List<CubeModule>();
            // Holds the package's cubes that have not been processed yet. The loop below shrinks
            // it by one cube per pass.
            currentPackage.Cubes.ForEach(c =>
            {
                removeCubes.Add(c);
            });

            // One pass per cube. In each pass the cube and its dimensions are removed unless other
            // packages or not-yet-processed cubes of this package still use them. Example: cubes A
            // and B share dimension D. In pass A, B is still pending, so D stays and only A is
            // removed. In pass B nothing protects D, so D and B are removed unless another package
            // holds them.
            currentPackage.Cubes.ForEach(cube =>
            {
                currentPackageCubes.Add(cube);
                // Dimensions are taken from this cube only, because the lists were cleared at the
                // end of the previous pass.
                currentPackageDimensions.AddRange(cube.Dimensions);

                //Take all currently selected dims/cubes and add them with copies of iterated method objects
                List<DimensionModule> allSelectedDimensions2 = new List<DimensionModule>();
                // A fresh copy for each pass, so the pending cubes added below do not build up in
                // the shared list.
                allSelectedDimensions2.AddRange(allSelectedDimensions);

                List<CubeModule> allSelectedCubes2 = new List<CubeModule>();
                allSelectedCubes2.AddRange(allSelectedCubes);

                // in first run-through, dimensions & cubes found in all cubes from same package as iterated cube & all first package's cubes remove from list
                // in other cases add rest of package cubes & dimensions - all selected modules without package and dimensions & cubes for selected cube
                foreach (var removeCube in removeCubes)
                {
                    // Every still-pending cube of this package except the current one counts as
                    // selected for this pass, with its dimensions.
                    if (removeCube != cube)
                    {
                        allSelectedCubes2.Add(removeCube);
                        allSelectedDimensions2.AddRange(removeCube.Dimensions);
                    }
                }

                //Remove modules in standard and plugin definitions
                var dimensionsToRemove = currentPackageDimensions.Where(d => !allSelectedDimensions2.Contains(d));
                // Materialised first so the removal calls cannot change the lazy Where while it is
                // being enumerated. Contains uses the modules' equality.
                dimensionsToRemove.ToList().ForEach(d =>
                {
                    // Tables, indexes and primary keys are removed before the procedures, and both
                    // steps use the same lists of modules that stay in use.
                    RemoveModuleFromList(d, allSelectedDimensions2, allSelectedCubes2);

                    //Remove procedures as well
                    RemoveProceduresFromProcessFlow(d, allSelectedDimensions2, allSelectedCubes2);

                });

                var cubesToRemove = currentPackageCubes.Where(c2 => !allSelectedCubes2.Contains(c2));
                // Cubes are removed after their dimensions within the same pass.
                cubesToRemove.ToList().ForEach(c3 =>
                {
                    RemoveModuleFromList(c3, allSelectedDimensions2, allSelectedCubes2);

                    //Remove procedures as well
                    RemoveProceduresFromProcessFlow(c3, allSelectedDimensions2, allSelectedCubes2);
                });

                // The processed cube no longer protects anything in later passes.
                removeCubes.Remove(cube);
                // Cleared so the next pass starts with only its own cube and dimensions.
                currentPackageCubes.Clear();
                currentPackageDimensions.Clear();
            });

            // Runs once after every cube of the package has been handled.
            this.CorrectTablesColumnsMergedList();
        }

        /// <summary>
        /// Refreshes every merged table still marked selected, then corrects the merged collection
        /// as a whole.
        /// </summary>
        private void CorrectTablesColumnsMergedList()
        {
            // Tables whose IsSelected is false are skipped, so tables deselected during removal
            // are not refreshed.
            foreach (var table in this.Instance.MergedTableCollection.Where(t => t.IsSelected))
            {
                this.Instance.UpdateSelectedTables(table);
            }

            //The table index collection is a special case - in merging tables, we already choose the most detailed view there is. BUT: The goal is to have all indexes in this merge table!
            //This means, when a plugin is now removed, we must take a look at the remaining cubes and dims to see if they have all the indexes that are in the merge table now
            this.Instance.CorrectMergedCollection();
        }

        /// <summary>
        /// Add info about cube and dimensions to all instance lists
        /// </summary>
        /// <param name="moduleList"></param>
        private void AddCubeDimensionToList<T>(List<T> moduleList) where T : ModuleCore
        {
            // A null list is ignored. An empty list adds nothing.
            if (moduleList != null)
            {
                if (moduleList.Count() > 0)
                {
                    foreach (var module in moduleList)
                    {
                        // Each module is added in list order. A module without tables is skipped
                        // inside AddModuleToList and stays unselected.
                        AddModuleToList(module);
                    }
                }
            }
        }

        /// <summary>
        /// Add procedures of cubes and dimensions to process flow
        /// </summary>
        /// <param name="moduleList"></param>
        private void AddCubeDimensionToProcessFlow<T>(List<T> moduleList) where T : ModuleCore
        {
            // A null or empty list adds no procedures.
            if (moduleList != null)
            {
                if (moduleList.Count() > 0)
                {
                    foreach (var module in moduleList)
                    {
                        // Each module's procedures are appended to every existing standard and
                        // SSIS plan.
                        AddProceduresToProcessFlow(module);
                    }
                }
            }
        }


        /// <summary>
        /// Get collection same type as standard (not overriden)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        private List<T> GetModuleCoreCollection<T>(List<T> collection) where T : ModuleCore
        {
            // Keeps the elements that the repository's standard cubes and dimensions do not
            // contain, compared with Contains and so with the modules' equality. The type filter
            // on the standard set has no effect on the result, because every element of the
            // collection is already a T.
            return collection.Where(c => !this.ModuleRepository.GetStandardCubesAndDimensions().Where(cd => cd is T).Contains(c)).ToList();
        }

        /// <summary>
        /// Add all selected cubes and dimensions from current package and from dependensies package to all lists -> plugins lists
        /// </summary>
        /// <param name="p"></param>
        private void AddModuleInfoToList(PackageModule p)
        {
            // Any failure inside is reported as ModuleCoreException ERROR_42 with the package
            // name.
            try
            {
                // Only packages whose ToString() returns one of these two names add anything.
                // Every other package, and a null one, passes through silently.
                if (p != null && (p.ToString() == "RenveRex.Data.Nav.Package.PackageFramework" || p.ToString() == "RenveRex.Data.Nav.Package.PackageFrameworkAzure"))
                {
                    // The dimensions of each cube are handled first, then the cubes themselves. A
                    // dimension shared by two cubes is handled once for each cube.
                    p.Cubes.ForEach(c =>
                    {
                        List<DimensionModule> cuecDimensions = GetModuleCoreCollection(c.Dimensions);
                        AddCubeDimensionToList(cuecDimensions);
                        // System packages get their tables added but no procedures in the plans.
                        if (!p.IsSystem)
                            AddCubeDimensionToProcessFlow(cuecDimensions);
                    });

                    List<CubeModule> pCubes = GetModuleCoreCollection(p.Cubes);
                    AddCubeDimensionToList(pCubes);
                    // Same rule for cubes: procedures are appended only for packages that are not
                    // system packages.
                    if (!p.IsSystem)
                        AddCubeDimensionToProcessFlow(pCubes);
                }
            }
            catch (Exception ex)
            {
                // A null package can reach the catch only if a later step failed, and then the
                // placeholder name is reported.
                var packageName = p != null ? p.Name : "empty package";
                var message = "Package " + packageName + " can not be added to internal package collection!\n" + ex.Message4BI();
                // The original exception is kept as the inner exception of the wrapper.
                throw new ModuleCoreException("ERROR_42", message, ex, packageName, "ModuleManagment.AddModuleInfoToList");
            }
        }

        /// <summary>
        /// Refresh internal list of selected modules(cubes,dimensions)
        /// </summary>
        private void RefreshInstanceModuleList()
        {
            // With no package selected the method returns before clearing, so the three instance
            // lists keep their previous contents, for example after the last package is
            // deselected.
            if (this.ModuleRepository.AllPackages.FirstOrDefault(x => x.IsSelected) == null) return;

            // Rebuilt from scratch on every call, so any entry not produced below disappears.
            Instance.Packages.Clear();
            Instance.Cubes.Clear();
            Instance.Dimensions.Clear();

            try
            {
                // Packages go in AllPackages order, and the first entry for a name wins the
                // de-duplication below.
                foreach (var p in this.ModuleRepository.AllPackages)
                {
                    //We need here only packages selected from GUI 
                    if (p.IsSelected)
                    {
                        //add selected packages to list
                        if (!Instance.Packages.Contains(this.ModuleRepository.GetModuleMetaData(p).ModuleName)) Instance.Packages.Add(this.ModuleRepository.GetModuleMetaData(p).ModuleName);

                        //add selected cubes and dimensions to list - cubes and dimensions arent serialized in any other class objects
                        p.Cubes.ForEach(c =>
                        {

                            // Every selected package adds its name above, but only the two
                            // framework packages add cubes and dimensions.
                            if (p.ToString() == "RenveRex.Data.Nav.Package.PackageFramework" || p.ToString() == "RenveRex.Data.Nav.Package.PackageFrameworkAzure")
                            {
                                // The instance entry copies the cube's current IsSelected value.
                                var cube = new InstanceModule()
                                {
                                    ModuleName = this.ModuleRepository.GetModuleMetaData(c).ModuleName,
                                    IsSelected = c.IsSelected
                                };
                                // Deduplicated by ModuleName. A cube reached through several
                                // packages keeps the IsSelected value from the first package.
                                if (Instance.Cubes.FirstOrDefault(c1 => c1.ModuleName == cube.ModuleName) == null) Instance.Cubes.Add(cube);

                                //check for license
                                c.Dimensions.ForEach(d =>
                                {
                                    // When no metadata is returned for a dimension, the entry is
                                    // named from a fixed prefix plus the current time, so such
                                    // entries are rarely merged by the name check below.
                                    var dim = new InstanceModule()
                                    {
                                        ModuleName = (this.ModuleRepository.GetModuleMetaData(d)) != null ? this.ModuleRepository.GetModuleMetaData(d).ModuleName : "licenseError" + DateTime.Now.ToString(),
                                        IsSelected = d.IsSelected
                                    };

                                    // Deduplicated by name in the same way as cubes.
                                    if (Instance.Dimensions.FirstOrDefault(d1 => d1.ModuleName == dim.ModuleName) == null) Instance.Dimensions.Add(dim);
                                });
                            }
                        });
                    }
                }
            }
            catch (LicenseProviderException ex)
            {
                // License failures are rewrapped as ERROR_45 with the original as the inner
                // exception.
                throw new ModuleCoreException("ERROR_45", ex.Message4BI(), ex, "", "ModuleManagment.RefreshInstanceModuleList");
            }
            catch (ModuleCoreException ex)
            {
                // Existing module errors are also rewrapped as ERROR_45, so their original code
                // survives only in the inner exception.
                throw new ModuleCoreException("ERROR_45", ex.Message4BI(), ex, "", "ModuleManagment.RefreshInstanceModuleList");
            }
            catch (Exception ex)
            {
                var message = "Can not update internal module list!\n" + ex.Message4BI();
                // Any other exception gets a general message and ERROR_45.
                throw new ModuleCoreException("ERROR_45", message, ex, "", "ModuleManagment.RefreshInstanceModuleList");
            }
        }

        /// <summary>
        /// Load ProcessFlow for module - its overriden method is used on intended module type
        /// </summary>
        /// <param name="moduleCore"></param>
        private void AddProceduresToProcessFlow(ModuleCore moduleCore)
        {
            // Nothing is added when there is no instance.
            if (this.Instance == null) return;

            // A module without a process flow adds no steps.
            var processFlow = moduleCore.GetProcessFlow();
            if (processFlow == null) return;

            // Standard plans: snapshot procedures first, then DWH procedures. No duplicate check
            // is made, so calling this twice for the same module adds its steps twice.
            foreach (var execPlan in this.Instance.ProcessExecutionPlans)
            {
                //ProcessSnapshotObjects
                foreach (var currProc in processFlow.ProcessFlowObject.ProcessSnapshotObjects)
                {
                    // For snapshot steps the module's Name is used as the group, and the metadata
                    // ModuleName as the module argument.
                    var groupName = GetModuleCoreName(moduleCore);
                    execPlan.AddNewSnapshotStep(groupName, currProc, this.ModuleRepository.GetModuleMetaData(moduleCore).ModuleName, EModuleType.Snapshot.ToString(), SqlType.Standard, DBType.Dwh_Snapshot, false);
                }

                //DWHObjects
                foreach (var currProc in processFlow.ProcessFlowObject.ProcessDwhObjects)
                {
                    // A DimensionModule becomes a Dimension step. Any other module takes the cube
                    // path and becomes a Fact step.
                    if (moduleCore is DimensionModule)
                    {
                        execPlan.AddNewStep((moduleCore as DimensionModule).Name, currProc, this.ModuleRepository.GetModuleMetaData(moduleCore).ModuleName, SqlType.Standard, DBType.Dwh, EModuleType.Dimension.ToString(), false);
                    }
                    else
                    {
                        execPlan.AddNewStep((moduleCore as CubeModule).Name, currProc, this.ModuleRepository.GetModuleMetaData(moduleCore).ModuleName, SqlType.Standard, DBType.Dwh, EModuleType.Fact.ToString(), false);
                    }
                }
            }

            // SSIS plans get the same steps, except that DWH procedures already present are
            // skipped.
            foreach (var execPlan in this.Instance.ProcessExecutionSSISPlans)
            {
                //ProcessSnapshotObjects
                foreach (var currProc in processFlow.ProcessFlowObject.ProcessSnapshotObjects)
                {
                    // Snapshot steps in SSIS plans are added without the duplicate check used for
                    // DWH steps below.
                    var groupName = GetModuleCoreName(moduleCore);
                    execPlan.AddNewSnapshotStep(groupName, currProc, this.ModuleRepository.GetModuleMetaData(moduleCore).ModuleName, EModuleType.Snapshot.ToString(), SqlType.Standard, DBType.Dwh_Snapshot, false);
                }

                //DWHObjects
                foreach (var currProc in processFlow.ProcessFlowObject.ProcessDwhObjects)
                {
                    // A DWH step is skipped when the plan already has a step with the same
                    // ModuleType and ScriptName, compared without case. Steps without SqlText
                    // never match.
                    if (execPlan.Steps.Any(l => l.SqlText != null && l.SqlText.ModuleType.ToUpper() == currProc.ModuleType.ToUpper() && l.SqlText.ScriptName.ToUpper() == currProc.ScriptName.ToUpper()))
                    {
                        continue;
                    }

                    // Same dimension or fact choice as for standard plans.
                    if (moduleCore is DimensionModule)
                    {
                        execPlan.AddNewStep((moduleCore as DimensionModule).Name, currProc, this.ModuleRepository.GetModuleMetaData(moduleCore).ModuleName, SqlType.Standard, DBType.Dwh, EModuleType.Dimension.ToString(), false);
                    }
                    else
                    {
                        execPlan.AddNewStep((moduleCore as CubeModule).Name, currProc, this.ModuleRepository.GetModuleMetaData(moduleCore).ModuleName, SqlType.Standard, DBType.Dwh, EModuleType.Fact.ToString(), false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns Name for a DimensionModule. Any other module is read as a CubeModule.
        /// </summary>
        private string GetModuleCoreName(ModuleCore moduleCore)
        {
            if (moduleCore is DimensionModule)
            {
                return (moduleCore as DimensionModule).Name;
            }
            else
            {
                return (moduleCore as CubeModule).Name;
            }
        }

        /// <summary>
        /// Create process flow
        /// </summary>
        public void CreateProcessFlow(bool isDefault, string planID = null, bool isSSIS = false, bool update = false)
        {
            // Custom scripts are read from the instance folders and passed to the full overload,
            // which decides where they go in the plan.
            var fileHelper = new FileHelper(Logger);
            // SSIS custom scripts are loaded only when a selected SSIS plan with a non-empty
            // PlanId exists, otherwise an empty dictionary is passed. The other folders are read
            // with an empty plan id, and a null or empty planID becomes "RenveRex".
            CreateProcessFlow(
                Instance.SelectedProcessExecutionSSISPlan != null && !string.IsNullOrEmpty(Instance.SelectedProcessExecutionSSISPlan.PlanId) ? fileHelper.GetCustomProcedures(RenveRex.Model.Enums.InstanceFolderType.SSISCustomScripts, Instance.InstancePath, Instance.SelectedProcessExecutionSSISPlan.PlanId) : new Dictionary<string, List<string>>(),
                fileHelper.GetCustomProcedures(RenveRex.Model.Enums.InstanceFolderType.SnapshotCustomScripts, Instance.InstancePath, ""),
                fileHelper.GetCustomProcedures(RenveRex.Model.Enums.InstanceFolderType.DimensionCustomScripts, Instance.InstancePath, ""),
                fileHelper.GetCustomProcedures(RenveRex.Model.Enums.InstanceFolderType.FactCustomScripts, Instance.InstancePath, ""),
                string.IsNullOrEmpty(planID) ? "RenveRex" : planID,
                isDefault,
                isSSIS,
                update);
        }

        /// <summary>
        /// Create default process flow - prepared for updating in a later version
        /// </summary>
        public bool CreateProcessFlow(
            Dictionary<string, List<string>> ssisCustomProcs,
            Dictionary<string, List<string>> snapshotCustomProcs,
            Dictionary<string, List<string>> dimensionCustomProcs,
            Dictionary<string, List<string>> factCustomProcs,
            string planID = "RenveRex", bool isDefault = true, bool isSSIS = false, bool update = false)
        {
            // Every failure below is logged as ERROR_43 and rethrown as ModuleCoreException
            // ERROR_159.
            try
            {
                // Each branch below assigns a plan, so by the end selectedPlan is never null.
                ProcessExecutionPlan selectedPlan = null;
                // Every path leaves this true, so the finished plan is always appended to its list
                // at the end.
                bool newCreatedPlan = true;
                if (!isSSIS)
                {
                    // When there is no standard plan at all, the new plan is forced to be the
                    // default one.
                    if (this.Instance.SelectedProcessExecutionPlan == null && this.Instance.ProcessExecutionPlans.Count == 0)
                    {
                        isDefault = true;
                        selectedPlan = new ProcessExecutionPlan();
                        selectedPlan.ModuleTypes = new ModuleType().ModuleTypes;
                        newCreatedPlan = true;
                    }

                    // In update mode the selected plan is emptied and taken out of the list. It is
                    // added back at the end with the newly built steps, keeping its id and default
                    // flag (as the SSIS branch replaces the selected SSIS plan).
                    if (this.Instance.SelectedProcessExecutionPlan != null && isDefault && update)
                    {
                        // Update takes this path only when isDefault is passed as true. Otherwise
                        // a new plan is built and appended next to the selected one.
                        planID = this.Instance.SelectedProcessExecutionPlan.PlanId;
                        isDefault = this.Instance.SelectedProcessExecutionPlan.IsDefault;
                        selectedPlan = this.Instance.SelectedProcessExecutionPlan;
                        selectedPlan.Steps = new List<ProcessExecutionStep>();
                        this.Instance.ProcessExecutionPlans.Remove(selectedPlan);
                        newCreatedPlan = true;
                    }

                    // Without the update path, a new standard plan is built. Existing plans with
                    // the same id are not removed.
                    if (selectedPlan == null)
                        selectedPlan = new Model.ProcessExecutionPlan();

                    // Module types are reset on both new and reused plans, and the id and default
                    // flag are applied from the parameters or from the values taken in update
                    // mode.
                    selectedPlan.ModuleTypes = new ModuleType().ModuleTypes;
                    selectedPlan.PlanId = planID;
                    selectedPlan.IsDefault = isDefault;
                }
                else
                {
                    // Without update a fresh SSIS plan is always built and marked as default. An
                    // existing plan with the same id is removed first (selected or not), so the id
                    // stays unique.
                    if (!update)
                    {
                        if (Instance.ProcessExecutionSSISPlans.Where(l => l.PlanId == planID).FirstOrDefault() != null)
                        {
                            Instance.ProcessExecutionSSISPlans.Remove(Instance.ProcessExecutionSSISPlans.Where(l => l.PlanId == planID).FirstOrDefault());
                        }
                        // The new SSIS plan starts with no steps and is marked as default,
                        // whatever isDefault was passed.
                        selectedPlan = new ProcessExecutionPlan();
                        selectedPlan.PlanId = planID;
                        selectedPlan.IsDefault = true;
                        selectedPlan.Steps = new List<ProcessExecutionStep>();
                        selectedPlan.ModuleTypes = new ModuleType().ModuleTypes;
                        newCreatedPlan = true;
                    }
                    else if (update)
                    {
                        // True when there is no selected SSIS plan to reuse.
                        bool isNewSelectedPlan = false;
                        // With no selected plan (no SSIS plans at all, or none selected), the plan
                        // is built new and nothing is removed.
                        if (Instance.SelectedProcessExecutionSSISPlan == null)
                        {
                            isNewSelectedPlan = true;
                        }

                        if (Instance.SelectedProcessExecutionSSISPlan != null && Instance.ProcessExecutionSSISPlans.Count > 0)
                        {
                            // The selected plan's module types are refreshed even when it is not
                            // the plan reused below.
                            Instance.SelectedProcessExecutionSSISPlan.ModuleTypes = new ModuleType().ModuleTypes;
                        }

                        if (!isNewSelectedPlan)
                        {
                            // The id and default flag come from the selected plan, but that plan
                            // object is reused only if it is a default plan with that id. A
                            // selected plan that is not default gives null here, and a new plan is
                            // built with its id.
                            planID = Instance.SelectedProcessExecutionSSISPlan.PlanId;
                            isDefault = Instance.SelectedProcessExecutionSSISPlan.IsDefault;
                            // FirstOrDefault keeps the first default plan with the id when several
                            // match.
                            selectedPlan = Instance.ProcessExecutionSSISPlans.FirstOrDefault(x => x.IsDefault && x.PlanId == planID);
                        }

                        if (selectedPlan == null)
                        {
                            // Built new when nothing matched, for example when no SSIS plan was
                            // selected.
                            selectedPlan = new ProcessExecutionPlan();
                            selectedPlan.ModuleTypes = new ModuleType().ModuleTypes;
                        }

                        // A new plan inherits the selected plan's id and flag, or keeps the
                        // parameters when there was no selected plan.
                        selectedPlan.PlanId = planID;
                        selectedPlan.IsDefault = isDefault;
                        // The reused plan's steps are cleared so the rebuild below does not
                        // duplicate them. A new plan replaces an unselected one of its id.
                        selectedPlan.Steps = new List<ProcessExecutionStep>();
                        // When no plan was selected, the first plan with this id is removed, and
                        // List.Remove does nothing when none exists. Otherwise the selected plan
                        // object itself is removed, even if it was not the one reused.
                        Instance.ProcessExecutionSSISPlans.Remove(isNewSelectedPlan ? Instance.ProcessExecutionSSISPlans.FirstOrDefault(l => l.PlanId == planID) : Instance.SelectedProcessExecutionSSISPlan);
                        newCreatedPlan = true;
                    }
                }

                // Only instance entries whose name matches a standard module's metadata name
                // become plan steps. Unmatched names, and modules that are not standard, add
                // nothing.
                List<ModuleCore> availableDimensions = new List<ModuleCore>();
                List<ModuleCore> availableCubes = new List<ModuleCore>();

                foreach (var dim in this.Instance.Dimensions)
                {
                    // SingleOrDefault throws InvalidOperationException if two standard dimensions
                    // share a metadata ModuleName, and that exception ends up as ERROR_159.
                    ModuleCore currDim = this.ModuleRepository.GetStandardCubesAndDimensions().SingleOrDefault(ld => ld is DimensionModule && this.ModuleRepository.GetModuleMetaData(ld).ModuleName == dim.ModuleName);
                    if (!ObjectExtension.IsNull(currDim)) availableDimensions.Add(currDim);
                }

                foreach (var cube in this.Instance.Cubes)
                {
                    // Matching for cubes works the same way as for dimensions.
                    ModuleCore currCube = this.ModuleRepository.GetStandardCubesAndDimensions().SingleOrDefault(lc => lc is CubeModule && this.ModuleRepository.GetModuleMetaData(lc).ModuleName == cube.ModuleName);
                    if (!ObjectExtension.IsNull(currCube)) availableCubes.Add(currCube);
                }

                // Step order: SSIS custom steps, dimension snapshots, cube snapshots, custom
                // snapshot steps, dimension DWH steps, custom dimension steps, DropFactIndexes,
                // fact DWH steps, CreateFactIndexes, custom fact steps.
                selectedPlan.AddSSISSteps(ssisCustomProcs);

                foreach (var dim in availableDimensions)
                {
                    var processFlow = dim.GetProcessFlow();
                    if (processFlow != null)
                    {
                        foreach (var proc in processFlow.ProcessFlowObject.ProcessSnapshotObjects)
                        {
                            var moduleInfo = this.ModuleRepository.GetModuleMetaData(dim);
                            if (moduleInfo != null)
                            {
                                // Dimension snapshot steps are grouped under the dimension's
                                // GroupName when it is set, otherwise under the metadata
                                // ModuleName.
                                if (!string.IsNullOrEmpty(dim.GroupName))
                                {
                                    selectedPlan.AddNewStep((dim as DimensionModule).Name, proc, dim.GroupName, SqlType.Standard, DBType.Dwh_Snapshot, EModuleType.Snapshot.ToString(), false);
                                }
                                else
                                    selectedPlan.AddNewStep((dim as DimensionModule).Name, proc, moduleInfo.ModuleName, SqlType.Standard, DBType.Dwh_Snapshot, EModuleType.Snapshot.ToString(), false);
                            }
                        }
                    }
                }

                foreach (var cube in availableCubes)
                {
                    var processFlow = cube.GetProcessFlow();
                    if (processFlow != null)
                    {
                        foreach (var proc in processFlow.ProcessFlowObject.ProcessSnapshotObjects)
                        {
                            var moduleInfo = this.ModuleRepository.GetModuleMetaData(cube);
                            if (moduleInfo != null)
                            {
                                // A cube snapshot step that fails to add is skipped silently, and
                                // the remaining steps are still added.
                                try
                                {
                                    selectedPlan.AddNewStep((cube as CubeModule).Name, proc, moduleInfo.ModuleName, SqlType.Standard, DBType.Dwh_Snapshot, EModuleType.Snapshot.ToString(), false);
                                }
                                catch (Exception) { }
                            }
                        }
                    }
                }

                // Custom snapshot steps follow all module snapshot steps.
                selectedPlan.AddSnapshotSteps(snapshotCustomProcs);

                foreach (var dim in availableDimensions)
                {
                    var processFlow = dim.GetProcessFlow();
                    if (processFlow != null)
                    {
                        foreach (var proc in processFlow.ProcessFlowObject.ProcessDwhObjects)
                        {
                            // Metadata lookup failures and step failures are both ignored, so one
                            // bad dimension procedure does not stop the plan.
                            try
                            {
                                var moduleInfo = this.ModuleRepository.GetModuleMetaData(dim);
                                if (moduleInfo != null)
                                {
                                    try
                                    {
                                        selectedPlan.AddNewStep((dim as DimensionModule).Name, proc, moduleInfo.ModuleName, SqlType.Standard, DBType.Dwh, EModuleType.Dimension.ToString(), false);
                                    }
                                    catch (Exception) { }
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }

                // Custom dimension steps come after all module dimension steps and before any fact
                // step.
                selectedPlan.AddDimensionSteps(dimensionCustomProcs);

                //DROP INDEXES PROCEDURE
                var cubesAdded = 0;
                foreach (var cube in availableCubes)
                {
                    var processFlow = cube.GetProcessFlow();
                    var procsAdded = 0;
                    if (processFlow != null)
                    {
                        foreach (var proc in processFlow.ProcessFlowObject.ProcessDwhObjects)
                        {
                            var moduleInfo = this.ModuleRepository.GetModuleMetaData(cube);

                            if (moduleInfo != null)
                            {
                                // True only for the first DWH procedure of the first cube. If that
                                // cube has no process flow, no DWH procedures or no metadata, the
                                // drop step is never added.
                                if (procsAdded == 0 & cubesAdded == 0)
                                {
                                    // A fixed setup procedure is placed before every fact step.
                                    selectedPlan.AddNewStep("DropFactIndexes", new ScriptType() { ScriptName = "[setup].[DropFactIndexes]", ModuleType = "FactDropConstraintIndex" }, "FactDropConstraintIndex", SqlType.Standard, DBType.Dwh, EModuleType.Fact.ToString(), false);
                                }

                                try
                                {
                                    // Fact step failures are ignored, as for dimensions.
                                    selectedPlan.AddNewStep((cube as CubeModule).Name, proc, this.ModuleRepository.GetModuleMetaData(cube).ModuleName, SqlType.Standard, DBType.Dwh, EModuleType.Fact.ToString(), false);
                                }
                                catch (Exception)
                                {
                                }
                            }

                            // Counted even when metadata is missing, so the count always reaches
                            // the number of procedures.
                            procsAdded++;
                        }
                    }

                    // Counts cubes whether or not they have a process flow.
                    cubesAdded++;
                    // Example: with 3 cubes, the create step follows the third cube once its
                    // procsAdded equals its DWH procedure count (0 without a process flow).
                    if (procsAdded == (processFlow == null ? 0 : processFlow.ProcessFlowObject.ProcessDwhObjects.Count) && cubesAdded == availableCubes.Count)
                    {
                        // Added after the last available cube even when the drop step was not
                        // added. With no available cubes, neither index step is added.
                        selectedPlan.AddNewStep("CreateFactIndexes", new ScriptType() { ScriptName = "[setup].[CreateFactIndexes]", ModuleType = "FactCreateConstraintIndex" }, "FactCreateConstraintIndex", SqlType.Standard, DBType.Dwh, EModuleType.Fact.ToString(), false);
                    }
                }
                // Custom fact steps come last, after the create-index step.
                selectedPlan.AddFactSteps(factCustomProcs);
                //END - CREATE INDEXES PROCEDURE

                if (selectedPlan != null)
                {
                    // Exactly one plan in the target list ends up selected: all others are cleared
                    // first.
                    if (isSSIS)
                    {
                        foreach (var prs in this.Instance.ProcessExecutionSSISPlans)
                        {
                            prs.IsSelected = false;
                        }

                        selectedPlan.IsSelected = true;
                        // In a plan that is not default, every step starts out excluded.
                        if (!selectedPlan.IsDefault)
                        {
                            foreach (var step in selectedPlan.Steps)
                            {
                                step.IsIncluded = false;
                            }
                        }

                        // Always true here, so the plan is appended. Plans replaced above were
                        // removed from the list earlier, so the list does not hold them twice.
                        if (newCreatedPlan)
                        {
                            Instance.ProcessExecutionSSISPlans.Add(selectedPlan);
                        }
                    }
                    else
                    {
                        // Same selection handling for standard plans.
                        foreach (var prs in this.Instance.ProcessExecutionPlans)
                        {
                            prs.IsSelected = false;
                        }
                        selectedPlan.IsSelected = true;
                        // Non-default standard plans also start with every step excluded.
                        if (!selectedPlan.IsDefault)
                        {
                            foreach (var step in selectedPlan.Steps)
                            {
                                step.IsIncluded = false;
                            }
                        }

                        // Always true here as well, so the plan is appended. The plan emptied in
                        // update mode was taken out of the list earlier, so it appears only once.
                        if (newCreatedPlan)
                        {
                            Instance.ProcessExecutionPlans.Add(selectedPlan);
                        }
                    }

                    // Marks the instance as changed before reporting success.
                    Instance.IsDirty = true;
                    // Every path that reaches this point returns true.
                    return true;
                }
                else return false;
            }
            catch (LicenseProviderException ex)
            {
                // The log entry's main message becomes the text of the ERROR_159 exception.
                LogErrorMessage logerror = Logger.LogErrorWithParams("ERROR_43", new string[] { ex.Message4BI() });
                throw new ModuleCoreException("ERROR_159", logerror.MainMessage, ex, "", "ModuleManagment.CreateDefaultProcessFlow");
            }
            catch (ModuleCoreException ex)
            {
                // Module errors are logged and rewrapped under ERROR_159 as well.
                LogErrorMessage logerror = Logger.LogErrorWithParams("ERROR_43", new string[] { ex.Message4BI() });
                throw new ModuleCoreException("ERROR_159", logerror.MainMessage, ex, "", "ModuleManagment.CreateDefaultProcessFlow");
            }
            catch (Exception ex)
            {
                var message = "Can not create default processflow for current instance!\n" + ex.Message4BI();
                // Any other exception is handled in the same way: logged as ERROR_43 and rethrown
                // as ERROR_159.
                LogErrorMessage logerror = Logger.LogErrorWithParams("ERROR_43", new string[] { ex.Message4BI() });
                throw new ModuleCoreException("ERROR_159", logerror.MainMessage, ex, "", "ModuleManagment.CreateDefaultProcessFlow");
            }
        }

        /// <summary>
        /// Drops a removed module's procedure steps from every standard plan unless a
        /// still-selected module has a procedure with the same name. SSIS plans are not changed.
        /// </summary>
        private void RemoveProceduresFromProcessFlow(ModuleCore moduleCore, List<DimensionModule> allSelectedDimensions, List<CubeModule> allSelectedCubes)
        {
            //Collect all procedures from all currently selected dimensions and cubes
            List<ScriptType> selectedModulesProcedures = new List<ScriptType>();
            // Holds the SequenceNumber values of the steps to delete in the current plan.
            List<int> plansToRemoveUnused = new List<int>();

            // Snapshot and DWH procedures of all still-selected modules form one pool.
            allSelectedDimensions.ForEach(dim =>
            {
                ProcessFlow dimProcFlow = dim.GetProcessFlow();
                if (dimProcFlow != null)
                {
                    selectedModulesProcedures.AddRange(dimProcFlow.ProcessFlowObject.ProcessSnapshotObjects);
                    selectedModulesProcedures.AddRange(dimProcFlow.ProcessFlowObject.ProcessDwhObjects);
                }
            });

            allSelectedCubes.ForEach(cube =>
            {
                ProcessFlow cubeProcFlow = cube.GetProcessFlow();
                if (cubeProcFlow != null)
                {
                    selectedModulesProcedures.AddRange(cubeProcFlow.ProcessFlowObject.ProcessSnapshotObjects);
                    selectedModulesProcedures.AddRange(cubeProcFlow.ProcessFlowObject.ProcessDwhObjects);
                }
            });


            // Read only after the pool is built, so a module without a process flow returns here
            // and nothing is removed.
            ProcessFlow selectedModuleProcFlow = moduleCore.GetProcessFlow();

            if (selectedModuleProcFlow == null) return;

            // Each standard plan is checked on its own, and its indexes are refreshed even when
            // nothing was removed.
            foreach (var plan in this.Instance.ProcessExecutionPlans)
            {
                // Reset for every plan, because the sequence numbers belong to one plan.
                plansToRemoveUnused = new List<int>();

                foreach (var currModuleProcessSnapshotProcedure in selectedModuleProcFlow.ProcessFlowObject.ProcessSnapshotObjects)
                {
                    // The removed module's procedure name is bracketed before it is compared with
                    // the pool names and with the step names. A procedure still in the pool keeps
                    // its steps.
                    if (!selectedModulesProcedures.Select(l => l.ScriptName).Contains(currModuleProcessSnapshotProcedure.ScriptName.AddBracketsToProcedureName()))
                    {
                        // Every step whose SqlText.ScriptName equals the bracketed name is marked,
                        // so repeated steps of the same procedure all go.
                        plansToRemoveUnused.AddRange(plan.Steps.Where(s => s.SqlText.ScriptName == currModuleProcessSnapshotProcedure.ScriptName.AddBracketsToProcedureName()).Select(s => s.SequenceNumber));
                    }
                }

                foreach (var currModuleProcessDwhProcedure in selectedModuleProcFlow.ProcessFlowObject.ProcessDwhObjects)
                {
                    // DWH procedures are checked with the same rule as snapshot procedures.
                    if (!selectedModulesProcedures.Select(l => l.ScriptName).Contains(currModuleProcessDwhProcedure.ScriptName.AddBracketsToProcedureName()))
                    {
                        plansToRemoveUnused.AddRange(plan.Steps.Where(s => s.SqlText.ScriptName == currModuleProcessDwhProcedure.ScriptName.AddBracketsToProcedureName()).Select(s => s.SequenceNumber));
                    }
                }

                if(plansToRemoveUnused.Count > 0)
                {
                    // A step matched by both a snapshot and a DWH name is listed only once.
                    plansToRemoveUnused = plansToRemoveUnused.Distinct().ToList();
                    foreach (var sequence in plansToRemoveUnused)
                    {
                        ProcessExecutionStep foundStep = null;
                        // Steps are found by SequenceNumber. SingleOrDefault throws if two steps
                        // share a number.
                        foundStep = plan.Steps.SingleOrDefault(s => s.SequenceNumber == sequence);
                        if (!ObjectExtension.IsNull(foundStep))
                            plan.Steps.Remove(foundStep);
                    }
                }

                // Runs after the removals so the remaining steps are renumbered or reindexed by
                // the plan.
                plan.RefreshIndexes();
            }
        }

        /// <summary>
        /// Copies the six version fields from the instance's DataVersion into the object passed in.
        /// When the instance has no DataVersion, the object is left as it is.
        /// </summary>
        private void CreateTempDataVersion(DataVersion dataVersion)
        {
            if (!ObjectExtension.IsNull(this.Instance.DataVersion))
            {
                dataVersion.RenveRexVersion = this.Instance.DataVersion.RenveRexVersion;
                dataVersion.DataSourceVersion = this.Instance.DataVersion.DataSourceVersion;
                dataVersion.SqlType = this.Instance.DataVersion.SqlType;
                dataVersion.SqlVersion = this.Instance.DataVersion.SqlVersion;
                dataVersion.AnalysisVersion = this.Instance.DataVersion.AnalysisVersion;
                dataVersion.AnalysisType = this.Instance.DataVersion.AnalysisType;
            }
        }

        /// <summary>
        /// Standard steps are re-marked first, then the explicit deselections are applied. In the
        /// other order the first step would include the deselected procedures again.
        /// </summary>
        public void CorrectProcessFlow(List<ModuleCore> selectedModules, List<ScriptType> deselectedProcedures = null)
        {
            try
            {
                this.RemoveOldStandardProcedures(selectedModules);
                this.DeselectProcedures(deselectedProcedures);
            }
            catch (Exception ex)
            {
                // Any failure in either step is rethrown as ERROR_44.
                throw new ModuleCoreException("ERROR_44", "Some errors ocurred while updating current processflow\n!" + ex.Message4BI(), ex, "", "ModuleManagment.CorrectProcessFlow");
            }
        }


        /// <summary>
        /// Steps are not deleted. Each standard step's IsIncluded is set from whether any selected
        /// module has a procedure with the same name.
        /// </summary>
        private void RemoveOldStandardProcedures(List<ModuleCore> selectedModules)
        {
            List<ScriptType> availableProcedures = new List<ScriptType>();
            foreach (var module in selectedModules)
            {
                ProcessFlow processFlow = module.GetProcessFlow();
                if (!ObjectExtension.IsNull(processFlow))
                {
                    // The names of the modules' own ScriptType objects are bracketed in place, so
                    // their process flows keep the bracketed names after this call.
                    availableProcedures.AddRange(CorrectProceduresNames(processFlow.ProcessFlowObject.ProcessSnapshotObjects));
                    availableProcedures.AddRange(CorrectProceduresNames(processFlow.ProcessFlowObject.ProcessDwhObjects));
                }
            }

            // Covers only the standard plans, not the SSIS ones.
            foreach (var ps in App.Instance.ProcessExecutionPlans)
            {
                // Only Standard steps are re-marked. Custom steps keep their IsIncluded value.
                foreach (var step in ps.Steps.Where(s => s.SqlType == SqlType.Standard))
                {
                    // Case-sensitive exact match. A step named [dwh].[LoadX] stays included only
                    // if some selected module's bracketed name is exactly [dwh].[LoadX].
                    bool isIncluded = availableProcedures.Where(l => l.ScriptName.ToString() == step.SqlText.ScriptName.ToString()).FirstOrDefault() != null;
                    step.IsIncluded = isIncluded;
                }
            }
        }

        private List<ScriptType> CorrectProceduresNames(List<ScriptType> procedureList)
        {
            // Returns a new list with the same ScriptType objects. Each ScriptName is overwritten
            // with the result of AddBracketsToProcedureName.
            List<ScriptType> proceduresCollection = procedureList.Aggregate(new List<ScriptType>(), (newCollection, currentProcedureName) =>
            {
                currentProcedureName.ScriptName = currentProcedureName.ScriptName.AddBracketsToProcedureName();
                newCollection.Add(currentProcedureName);
                return newCollection;
            });
            return proceduresCollection;
        }

        public void DeselectProcedures(List<ScriptType> deselectedProcedures)
        {
            // A null list changes nothing.
            if (deselectedProcedures != null)
            {
                foreach (var proc in deselectedProcedures)
                {
                    // Only the selected standard plan is searched. Names are compared after
                    // ToUpperTrim on both sides, and SingleOrDefault throws if two steps match.
                    var procedureStep = this.Instance.SelectedProcessExecutionPlan.Steps.SingleOrDefault(p => p.SqlText.ScriptName.ToUpperTrim().Equals(proc.ScriptName.ToUpperTrim()));
                    if (procedureStep != null)
                    {
                        // A procedure with no step in the plan is ignored.
                        procedureStep.IsIncluded = false;
                    }
                }
            }
        }
        #region Public Methods

        /// <summary>
        /// Select package and his dependencies 
        /// </summary>
        /// <param name="package"></param>
        public void SelectPackage(PackageModule package)
        {
            // The caller sets package.IsSelected before this runs, because the instance list
            // refresh at the end needs at least one selected package.
            try
            {
                //if package has dependencies, select it
                if (package.PackageDependencies != null)
                {
                    // Dependencies are handled before the package itself.
                    foreach (var pack in package.PackageDependencies)
                    {
                        //if dependency is already selected, we dont need to add those modules, otherwise they will duplicate
                        if (!pack.IsSelected)
                        {
                            pack.IsSelected = true;
                            // Only dependencies not yet selected are added, so their modules are
                            // not added twice.
                            AddModuleInfoToList(pack);
                        }

                        // Every dependency is disabled, even one that was already selected, until
                        // the package is deselected again.
                        pack.IsEnabled = false;
                    }
                }

                //select modules also in main package
                AddModuleInfoToList(package);

                //update overrided dimensions
                this.ModuleRepository.AllPackages.Where(pack => pack.IsSelected && pack.OverridedDimensions != null).ToList().ForEach(p =>
                    p.OverridedDimensions.ForEach(dim => dim.IsSelected = false));


                // Rebuilt after the dependencies and the package have been added.
                RefreshInstanceModuleList();
            }
            catch (ModuleCoreException ex)
            {
                // On a module error the package is rolled back through DeselectPackage before the
                // error is rethrown with its original code.
                if (!ObjectExtension.IsNull(package))
                {
                    package.IsSelected = false;
                    this.DeselectPackage(package);
                }

                // The package name or a placeholder is attached to the rethrown error.
                var packageName = package != null ? package.Name : "empty package";
                throw new ModuleCoreException(ex.Code, ex.Message4BI(), ex, packageName, "ModuleManagment.SelectPackage");
            }
            catch (Exception ex)
            {
                // Other failures are logged as ERROR_46 and thrown as ERROR_160 without the
                // rollback done for module errors.
                var packageName = package != null ? package.Name : "empty package";
                var logerror = Logger.LogErrorWithParams("ERROR_46", new[] { packageName });
                throw new ModuleCoreException("ERROR_160", logerror.MainMessage + "\n" + ex.Message4BI(), ex, packageName, "ModuleManagment.SelectPackage");
            }
        }

        /// <summary>
        /// Deselect package and his dependencies 
        /// </summary>
        /// <param name="package"></param>
        public void DeselectPackage(PackageModule package)
        {
            // Failures are wrapped so that every error leaving this method carries the package
            // name.
            try
            {
                // A package without a cube list skips module removal and keeps its IsEnabled
                // value.
                if (package.Cubes != null)
                {
                    //get all cubes and dimensions, check if some not removed in dependensies, if yes,let it, otherwise remove it
                    RemovePackageModulesFromList(package);
                    package.IsEnabled = true;
                }

                //if package has dependencies, enable them
                if (package.PackageDependencies != null)
                {
                    // Dependencies are re-enabled and every dimension of their cubes is marked
                    // selected again. The dependencies themselves stay selected.
                    foreach (var pack in package.PackageDependencies)
                    {
                        pack.IsEnabled = true;
                        pack.Cubes.ForEach(c => c.Dimensions.ForEach(d => d.IsSelected = true));
                    }
                }

                //update overrided dimensions
                this.ModuleRepository.AllPackages.Where(pack => pack.IsSelected && pack.OverridedDimensions != null).ToList().ForEach(p =>
                    p.OverridedDimensions.ForEach(dim => dim.IsSelected = false));

                // Rebuilt last, but it keeps the old lists when no package is selected any more.
                RefreshInstanceModuleList();
            }
            catch (ModuleCoreException ex)
            {
                // Module errors keep their code and gain the package name.
                var packageName = package != null ? package.Name : "empty package";
                throw new ModuleCoreException(ex.Code, ex.Message4BI(), ex, packageName, "ModuleManagment.DeselectPackage");
            }
            catch (Exception ex)
            {
                // Other failures are logged as ERROR_47 and thrown as ERROR_201.
                var packageName = package != null ? package.Name : "empty package";
                var message = "Can not remove package '" + packageName + "' to internal collection list!\n" + ex.Message4BI();
                var logerror = Logger.LogErrorWithParams("ERROR_47", new[] { packageName });
                throw new ModuleCoreException("ERROR_201", logerror.MainMessage + "\n" + ex.Message4BI(), ex, packageName, "ModuleManagment.DeselectPackage");
            }
        }

        /// <summary>
        /// Packages are updated in list order. The first failure stops the loop, and packages
        /// already updated stay as they are.
        /// </summary>
        public void UpdatePackageInLists(List<PackageModule> packageList, bool changeEnableProperty = true, bool? selected = null)
        {
            // Holds the name of the package being processed, so the error reports the one that
            // failed.
            var packageName = string.Empty;

            try
            {
                foreach (var package in packageList)
                {
                    packageName = package.Name;
                    UpdatePackage(package, changeEnableProperty, selected);
                }
            }
            catch (ModuleCoreException ex)
            {
                // Module errors keep their code.
                throw new ModuleCoreException(ex.Code, ex.Message4BI(), ex, packageName, "ModuleManagment.UpdatePackageList");
            }
            catch (Exception ex)
            {
                var message = "Some errors ocurred while updating internal package list!\n" + ex.Message4BI();
                // Other failures are logged as ERROR_48 and thrown as ERROR_202.
                var logerror = this.Logger.LogErrorWithParams("ERROR_48", new string[] { ex.Message4BI() });
                throw new ModuleCoreException("ERROR_202", logerror.MainMessage, ex, packageName, "ModuleManagment.UpdatePackageList");
            }
        }

        /// <summary>
        /// The package's IsSelected value, after any override, decides whether it is selected or
        /// deselected.
        /// </summary>
        public void UpdatePackage(PackageModule package, bool changeEnableProperty = true, bool? selected = null)
        {
            bool isEnabled = false;

            // Stored before Select or Deselect, which can change IsEnabled, so it can be restored
            // afterwards.
            if (!changeEnableProperty) isEnabled = package.IsEnabled;

            // A given value overrides IsSelected, and null keeps the current value.
            if (!selected.IsNull()) package.IsSelected = selected.Value;

            // Selection or deselection follows the package's current IsSelected value.
            if (package.IsSelected)
            {
                this.SelectPackage(package);
            }
            else this.DeselectPackage(package);

            // Restores the saved value, so only the selection changes when changeEnableProperty is
            // false.
            if (!changeEnableProperty) package.IsEnabled = isEnabled;

            // Runs after every selection or deselection.
            this.Instance.RestoreSelectedTableModules();

        }

        /// <summary>
        /// Update tables and columns from processed package
        /// </summary>
        public void UpdateMergedTablesColumns()
        {
            //go through all tables and columns in new selected package
            try
            {
                // Only standard cubes and dimensions are merged. A module without tables or a
                // table list is skipped.
                foreach (var currModule in this.ModuleRepository.GetStandardCubesAndDimensions())
                {
                    // Unlike AddModuleToList, tables are not added to the selected list here, and
                    // a failed index or primary key update is not logged.
                    TablesColumns packageTableColumns = currModule.GetModuleTables();
                    if (packageTableColumns == null) continue;
                    if (packageTableColumns.Tables == null) continue;

                    packageTableColumns.Tables.ForEach(table =>
                    {
                        // The bool result is ignored.
                        this.Instance.SetTableIndexAndPrimaryKeyInMergedList(table);

                        //First add needed dummy tables and columns to master list, for currently selected table
                        this.Instance.UpdateDummyTablesColumns(table);
                    });
                }

                // Runs once after all standard modules have been merged.
                this.Instance.RestoreSelectedTableModules();
            }
            catch (LicenseProviderException ex)
            {
                // License failures are wrapped as ERROR_49.
                throw new ModuleCoreException("ERROR_49", ex.Message4BI(), ex, "", "ModuleManagment.UpdateMergedTablesColumns");
            }
            catch (ModuleCoreException ex)
            {
                // Module errors keep their code.
                throw new ModuleCoreException(ex.Code, ex.Message4BI(), ex, "", "ModuleManagment.UpdateMergedTablesColumns");
            }
            catch (Exception ex)
            {
                var message = "Error(s) ocurred while updating tables and columns collection!\n" + ex.Message4BI();
                // Any other failure becomes ERROR_49 with a general message.
                throw new ModuleCoreException("ERROR_49", message, ex, "", "ModuleManagment.UpdateMergedTablesColumns");
            }
        }


        #endregion
        /// <summary>
        /// MEF calls this once the imports are set. It does nothing, because the constructor
        /// already stores every dependency.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
    }
}
