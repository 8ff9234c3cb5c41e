/*
 * Keeps the catalogue of modules (packages, cubes and dimensions) that are imported lazily with
 * their metadata, and works out which of them the current license and instance type allow.
 * SetProperties stores the instance type and license, and SetModulesDataVersions or
 * UpdateLicenseModulesProperties then rebuilds AllPackages, AllCubes and AllDimensions. Expiration
 * dates pass down from each package to its cubes and from each cube to its dimensions.
 * CubesAndDimensions holds the working selection: it is filled from saved instance settings, split
 * into system and standard parts, and merged into stage tables. The last group of methods switches
 * off packages that a given data-source version cannot serve.
 */
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Data.Module
{
    /// <summary>
    /// Exported under the interface type, so importers ask for IModuleRepository and get this
    /// class.
    /// </summary>
    [Export (typeof(IModuleRepository))]
    public class ModuleRepository : IModuleRepository
    {
        #region members
        #region properties
        /// <summary>
        /// Each entry is Lazy, so its metadata (name, type, instance type, ID) can be read without
        /// creating the module. Reading Value creates the shared instance, and code below relies on
        /// IsValueCreated to tell which instances exist.
        /// </summary>
        [ImportMany(RequiredCreationPolicy = CreationPolicy.Shared, AllowRecomposition = true)]
        /// <summary>
        /// All available core modules no matter of package
        /// </summary>
        public IEnumerable<Lazy<ModuleCore, IModuleCoreMetadata>> AvailableModules { get; set; }

        /// <summary>
        /// Set only through SetProperties. Lookups match modules whose metadata has this instance
        /// type or InstanceType.Global.
        /// </summary>
        private InstanceType InstanceType { get; set; }
        /// <summary>
        /// All packages from available core packages
        /// </summary>
        public List<PackageModule> AllPackages { get; private set; }
        /// <summary>
        /// All cubs from available core cubes
        /// </summary>
        public List<CubeModule> AllCubes { get; private set; }
        /// <summary>
        /// All dimensions from available core
        /// </summary>
        public List<DimensionModule> AllDimensions { get; private set; }
        /// <summary>
        /// Get or set cube/dimension collection (children of sales/purchase package)
        /// </summary>
        public List<ModuleCore> CubesAndDimensions { get; set; }

        /// <summary>
        /// Gets only dimensions, from CubesAndDimensions collection
        /// </summary>
        public List<ModuleCore> Dimensions
        {
            // Returns a new filtered list, so adding to the result does not change
            // CubesAndDimensions. It returns null only when CubesAndDimensions is null.
            get
            {
                if (!CubesAndDimensions.IsNull())
                {
                    IEnumerable<ModuleCore> list = CubesAndDimensions.Where(cd => cd is DimensionModule);
                    if (!list.IsNull()) return list.ToList();
                    else return null;
                }
                else return null;
            }
        }

        /// <summary>
        /// Gets only cubes, from CubesAndDimensions collection
        /// </summary>
        public List<ModuleCore> Cubes
        {
            // Same as Dimensions, but keeps only CubeModule entries, in the order they have in
            // CubesAndDimensions.
            get
            {
                if (!CubesAndDimensions.IsNull())
                {
                    IEnumerable<ModuleCore> list = CubesAndDimensions.Where(cd => cd is CubeModule);
                    if (!list.IsNull()) return list.ToList();
                    else return null;
                }
                else return null;
            }
        }

        /// <summary>
        /// Stays null until SetProperties is called. When it is null,
        /// UpdateAvailableModuleCollection builds empty lists and UpdateCubeDimensionExpirationDate
        /// disables every module instance that has been created.
        /// </summary>
        LicenseXml license = null;
        /// <summary>
        /// The lazy entries behind AllPackages, AllCubes and AllDimensions. They are set to null
        /// again whenever the lists are rebuilt without a license.
        /// </summary>
        IEnumerable<Lazy<ModuleCore, IModuleCoreMetadata>> _allCorePackages = null;
        IEnumerable<Lazy<ModuleCore, IModuleCoreMetadata>> _allCoreCubes = null;
        IEnumerable<Lazy<ModuleCore, IModuleCoreMetadata>> _allCoreDimensions = null;
        #endregion
        #endregion

        #region methods
        #region public
        public ModuleRepository()
        {
            // Starts empty so that Contains, Add and Clear work before any restore runs.
            CubesAndDimensions = new List<ModuleCore>();
        }

        /// <summary>
        /// Only stores the values and rebuilds nothing, so UpdateLicenseModulesProperties or
        /// SetModulesDataVersions must run afterwards for the lists to reflect them.
        /// </summary>
        public void SetProperties(InstanceType InstanceType, LicenseXml license)
        {
            this.InstanceType = InstanceType;
            this.license = license;
        }

        /// <summary>
        /// Removes selected module from CubesAndDimensions collection
        /// </summary>
        /// <param name="module"></param>
        public void RemoveModuleFromCubesDimensions(ModuleCore module)
        {
            // The Contains check makes removing a module that is not in the list a no-op.
            if (CubesAndDimensions.Contains(module)) CubesAndDimensions.Remove(module);
        }

        /// <summary>
        /// Add selected module to CubesAndDimensions collection
        /// </summary>
        /// <param name="module"></param>
        public void AddModuleToCubesDimensions(ModuleCore module)
        {
            // Adding the same module twice leaves a single entry, so restore code can call this
            // freely.
            if (!CubesAndDimensions.Contains(module)) CubesAndDimensions.Add(module);
        }

        /// <summary>
        /// Returns cubes and dimensions of system packages that are in CubesAndDimensions collection
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ModuleCore> GetSystemCubesAndDimensions()
        {
            // Stays null until UpdateAvailableModuleCollection has built AllPackages. After a run
            // without a license it returns an empty sequence instead.
            if (AllPackages == null) return null;
            IEnumerable<PackageModule> packages = AllPackages.Where(x => x.IsSystem);
            List<ModuleCore> list = new List<ModuleCore>();
            // Walks the cubes of the system packages and keeps those that are in the working
            // selection. The next line does the same for the dimensions of those cubes.
            list.AddRange(packages.SelectMany(x => x.Cubes).Where(y => CubesAndDimensions.Contains(y)));
            list.AddRange(packages.SelectMany(x => x.Cubes).SelectMany(y => y.Dimensions).Where(y => CubesAndDimensions.Contains(y)));
            // Distinct removes repeats. For example, if cubes C1 and C2 both hold dimension D and
            // D is selected, D is added twice and returned once.
            return list.Distinct();
        }

        /// <summary>
        /// Returns cubes and dimensions of standard packages that are in CubesAndDimensions collection
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ModuleCore> GetStandardCubesAndDimensions()
        {
            // Mirror of GetSystemCubesAndDimensions for packages whose IsSystem is false, so the
            // two methods split the selection by package kind.
            if (AllPackages == null) return null;
            else
            {
                IEnumerable<PackageModule> packages = AllPackages.Where(x => !x.IsSystem);
                List<ModuleCore> list = new List<ModuleCore>();
                list.AddRange(packages.SelectMany(x => x.Cubes).Where(y => CubesAndDimensions.Contains(y)));
                list.AddRange(packages.SelectMany(x => x.Cubes).SelectMany(y => y.Dimensions).Where(y => CubesAndDimensions.Contains(y)));
                return list.Distinct();
            }
        }

        /// <summary>
        /// Returns merged tables of all selected cubes and dimensions
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MergedTable> GetAllDefaultSelectedTables()
        {
            // Output follows the order of CubesAndDimensions. Each stage table appears once, keyed
            // by TableNameStage.
            List<MergedTable> list = new List<MergedTable>();
            MergedTable mergedTable;
            // Entries whose IsSelected is false stay in CubesAndDimensions but add no tables here.
            foreach (ModuleCore module in CubesAndDimensions.Where(x => x.IsSelected))
            {
                foreach (TableStructure ts in module.GetModuleTables().Tables)
                {
                    // The first module that uses a stage table supplies its structure. Later
                    // modules can only add columns to it.
                    if (!list.Any(x => x.TableNameStage == ts.TableNameStage))
                    {
                        mergedTable = MergedTable.GetMergedTableFromTableStructure(ts);
                        list.Add(mergedTable);
                    }
                    else
                    {
                        // Columns are merged by ColumnNameStage. For example, if a cube gives
                        // table T the columns a and b and a dimension gives T the columns b and c,
                        // the result is one table T with a, b and c, and b taken from the cube.
                        foreach (ColumnStructure column in ts.Columns)
                        {
                            MergedColumn col = MergedColumn.GetMergedColumnFromColumnStructure(column);
                            MergedTable existingTable = list.First(x => x.TableNameStage == ts.TableNameStage);
                            if (!existingTable.MergedColumns.Any(x => x.ColumnNameStage == col.ColumnNameStage))
                                existingTable.MergedColumns.Add(col);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Restores modules where IsSelected == true, based on IModuleCoreMetadata.ModuleName property
        /// </summary>
        /// <param name="packages"></param>
        /// <param name="cubes"></param>
        /// <param name="dimensions"></param>
        public void RestoreAllModules(List<string> packages, List<InstanceModule> cubes, List<InstanceModule> dimensions)
        {
            // Any failure, including a SingleOrDefault that finds two modules with one name, is
            // rethrown as ERROR_57 carrying the license registration key, so SetProperties must
            // have supplied a license.
            try
            {
                //Clear current cube/dimension collection and set values based on current/old instance settings
                if (packages != null && packages.Count > 0) RestorePackages(packages);
                // Packages are only flagged and never stored in CubesAndDimensions. The list is
                // cleared before cubes and then dimensions are added, so cube entries come before
                // dimension entries.
                CubesAndDimensions.Clear();
                if (cubes != null && cubes.Count > 0) RestoreModules(cubes);
                if (dimensions != null && dimensions.Count > 0) RestoreModules(dimensions);
            }
            catch (Exception ex)
            {
                string message = "Error(s) ocurred while restoring bi4 modules from current instance!\n";
                throw new Utility.Exceptions.LicenseProviderException("ERROR_57", message + ex.Message4BI(),
                  license.RegistrationKey, "", ex, "LicenseProvider.RestoreAllModules");
            }
        }

        /// <summary>
        /// Only listed packages get IsSelected set to true. Other packages keep their flag, and
        /// names with no matching module are skipped.
        /// </summary>
        private void RestorePackages(List<string> collection)
        {
            collection.ForEach(
                  s =>
                  {
                      // Matches on the name and on this instance type or Global. SingleOrDefault
                      // throws if more than one module fits.
                      Lazy<ModuleCore, IModuleCoreMetadata> module = AvailableModules.SingleOrDefault
                        (m => m.Metadata.ModuleName == s
                        && (m.Metadata.InstanceType == InstanceType || m.Metadata.InstanceType == InstanceType.Global));
                      if (module != null)
                          module.Value.IsSelected = true;
                  });
        }

        /// <summary>
        /// Each saved entry brings its IsSelected flag back onto the module, so a restored module
        /// can be present in CubesAndDimensions but not selected.
        /// </summary>
        private void RestoreModules(List<InstanceModule> modules)
        {
            foreach (InstanceModule s in modules)
            {
                Lazy<ModuleCore, IModuleCoreMetadata> module = AvailableModules.SingleOrDefault
                  (m => m.Metadata.ModuleName == s.ModuleName
                  && (m.Metadata.InstanceType == InstanceType || m.Metadata.InstanceType == InstanceType.Global));
                if (module != null)
                {
                    // Reading Value creates the module instance if it does not exist yet.
                    module.Value.IsSelected = s.IsSelected;
                    AddModuleToCubesDimensions(module.Value);
                }
            }
        }

        /// <summary>
        /// Reading Value on every entry creates all module instances, so the IsValueCreated filters
        /// below then cover every module. The license refresh runs afterwards.
        /// </summary>
        public void SetModulesDataVersions(DataVersion dataVersion)
        {
            AvailableModules.ToList().ForEach(module =>
            {
                module.Value.DataVersion = dataVersion;
            });
            UpdateLicenseModulesProperties();
        }

        /// <summary>
        /// Sets all available packages as not selected
        /// </summary>
        public void ResetModules()
        {
            // AllPackages holds the same instances as the package entries of AvailableModules, so
            // the second loop sets these packages again. The first loop still matters when
            // AvailableModules is null.
            if (AllPackages != null)
            {
                foreach (PackageModule m in AllPackages)
                {
                    m.IsSelected = false;
                    m.IsEnabled = true;
                    m.ExpirationDate = DateTime.MinValue;
                }
            }

            if (AvailableModules != null)
            {
                // Unlike ResetModuleExpiration, this enables every module and creates any instance
                // that did not exist yet.
                foreach (Lazy<ModuleCore, IModuleCoreMetadata> m in AvailableModules)
                {
                    m.Value.IsSelected = false;
                    m.Value.IsEnabled = true;
                    m.Value.ExpirationDate = DateTime.MinValue;
                }
            }

            // The working selection is emptied together with the flags.
            CubesAndDimensions.Clear();
        }



        /// <summary>
        /// Updates current cubes i dimensions expiration date usin license xml data
        /// </summary>
        public void UpdateLicenseModulesProperties()
        {
            // The order matters. Step one turns every created module off, step two turns back on
            // only those reached from the license, and step three turns everything off again when
            // the license is missing, invalid or cancelled. Without step one, modules dropped from
            // the license would stay enabled.
            ResetModuleExpiration();
            UpdateAvailableModuleCollection();
            UpdateCubeDimensionExpirationDate();
        }
        #endregion

        #region private
        private void ResetModuleExpiration()
        {
            // Only instances that already exist are reset, so this step never creates modules.
            foreach (Lazy<ModuleCore, IModuleCoreMetadata> m in AvailableModules.Where(x => x.IsValueCreated))
            {
                m.Value.ExpirationDate = DateTime.MinValue;
                m.Value.IsEnabled = false;
            }
        }

        /// <summary>
        /// Surves as source of information which modules can be selected (are active)
        /// Source: AvailableModules, license and InstanceType
        /// </summary>
        private void UpdateAvailableModuleCollection()
        {
            try
            {
                if (license != null)
                {
                    // Each level is built from the one above it: licensed packages, then their
                    // cubes, then those cubes' dimensions. Each level is sorted by Name.
                    _allCorePackages = getPackagesOnLicense();
                    // The name order here also decides which package's date a shared cube ends up
                    // with in getAllCubesFromPackages.
                    AllPackages = _allCorePackages.Select(ap => ap.Value as PackageModule).OrderBy(apo => apo.Name).ToList();

                    _allCoreCubes = getAllCubesFromPackages(AllPackages);
                    AllCubes = _allCoreCubes.Select(ap => ap.Value as CubeModule).OrderBy(apo => apo.Name).ToList();

                    _allCoreDimensions = getAllDimensionsFromCubes(AllCubes);
                    AllDimensions = _allCoreDimensions.Select(ap => ap.Value as DimensionModule).OrderBy(apo => apo.Name).ToList();
                }
                else
                {
                    // Without a license the lists are empty rather than null, so callers such as
                    // GetSystemCubesAndDimensions get empty results.
                    AllPackages = new List<PackageModule>();
                    AllCubes = new List<CubeModule>();
                    AllDimensions = new List<DimensionModule>();
                    _allCorePackages = null;
                    _allCoreCubes = null;
                    _allCoreDimensions = null;
                }
            }
            catch (Exception ex)
            {
                string message = "Can not load all available bi4 modules for current instance and license!\n";
                // Failures while building the lists, such as duplicate license IDs, duplicate
                // module names or an unparsable expiration date, arrive here and are rethrown as
                // ERROR_56.
                throw new Utility.Exceptions.LicenseProviderException("ERROR_56", message + ex.Message4BI(),
                    license.RegistrationKey, "", ex, "LicenseProvider.UpdateAvailableModuleCollection");
            }
        }

        /// <summary>
        /// When the license is valid this method changes nothing, and the dates set while the lists
        /// were built remain.
        /// </summary>
        private void UpdateCubeDimensionExpirationDate()
        {
            try
            {
                // Without a license read yet (data versions set on a first open) the modules are
                // switched off as for an invalid one.
                if (license == null || !license.IsLicenseValid || license.IsCancaled)
                {
                    foreach (Lazy<ModuleCore, IModuleCoreMetadata> m in AvailableModules.Where(x => x.IsValueCreated))
                    {
                        m.Value.ExpirationDate = DateTime.MinValue;
                        m.Value.IsEnabled = false;
                    }
                }
            }
            catch (InvalidOperationException ex1)
            {
                throw new Utility.Exceptions.LicenseProviderException("ERROR_33", "Modules can not be updated! It might be more then one renverex module with same ID!",
                  license.RegistrationKey, "", ex1, "LicenseProvider.UpdateCubeDimensionExpirationDate");
            }
            catch (Exception ex2)
            {
                throw new Utility.Exceptions.LicenseProviderException("ERROR_33", "Modules can not be updated! It might be more then one renverex module with same ID!",
                  license.RegistrationKey, "", ex2, "LicenseProvider.UpdateCubeDimensionExpirationDate");
            }
        }

        /// <summary>
        /// Only package modules for this instance type or Global are kept, and only if the license
        /// lists their ModuleID. Packages missing from the license keep the disabled state set by
        /// ResetModuleExpiration.
        /// </summary>
        private IEnumerable<Lazy<ModuleCore, IModuleCoreMetadata>> getPackagesOnLicense()
        {
            List<Lazy<ModuleCore, IModuleCoreMetadata>> list = new List<Lazy<ModuleCore, IModuleCoreMetadata>>();
            IEnumerable<Lazy<ModuleCore, IModuleCoreMetadata>> packages = AvailableModules.Where(a => a.Metadata.ModuleType == typeof(PackageModule)
             && (a.Metadata.InstanceType == InstanceType || a.Metadata.InstanceType == InstanceType.Global));
            LicenseModule licenseModule;
            foreach (Lazy<ModuleCore, IModuleCoreMetadata> package in packages)
            {
                // SingleOrDefault throws InvalidOperationException if the license lists the same
                // module ID twice.
                licenseModule = license.Modules.SingleOrDefault(l => l.RenveRexModuleID == package.Metadata.ModuleID);
                if (licenseModule != null)
                {
                    package.Value.ExpirationDate = DateTime.Parse(licenseModule.ExpirationDate);
                    package.Value.IsEnabled = true;
                    // DateTime.Parse reads the license date string using the current culture and
                    // throws FormatException if the string is not a valid date.
                    list.Add(package);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns cubs based on packages
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Lazy<ModuleCore, IModuleCoreMetadata>> getAllCubesFromPackages(IEnumerable<PackageModule> packages)
        {
            // The metadata is read from the cube object's own attribute, and the lookup needs an
            // exact instance-type match, with no fallback to Global.
            List<Lazy<ModuleCore, IModuleCoreMetadata>> list = new List<Lazy<ModuleCore, IModuleCoreMetadata>>();
            Lazy<ModuleCore, IModuleCoreMetadata> cube;

            foreach (PackageModule package in packages)
            {
                IModuleCoreMetadata cubeMetadata;
                foreach (CubeModule cubeOnPackage in package.Cubes)
                {
                    cubeMetadata = GetModuleMetaData(cubeOnPackage);
                    // Single throws if no available module, or more than one, has this name and
                    // instance type; the AX and NAV modules share many names.
                    cube = AvailableModules.Single(x => x.Metadata.ModuleName.Equals(cubeMetadata.ModuleName) && x.Metadata.InstanceType == cubeMetadata.InstanceType);
                    // A cube that belongs to several packages keeps the date of the last one
                    // processed. For example, if package A expires in March and package B in June
                    // and both contain cube C, then C gets June, because AllPackages is sorted by
                    // Name.
                    cube.Value.ExpirationDate = package.ExpirationDate;
                    cube.Value.IsEnabled = true;

                    // The Contains check keeps a cube that is shared between packages in the list
                    // only once.
                    if (!list.Contains(cube))
                        list.Add(cube);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns dimensions based on cubes
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Lazy<ModuleCore, IModuleCoreMetadata>> getAllDimensionsFromCubes(IEnumerable<CubeModule> cubes)
        {
            // Works like getAllCubesFromPackages, one level down. A dimension that is shared by
            // several cubes ends with the expiration date of the last of those cubes in AllCubes
            // order.
            List<Lazy<ModuleCore, IModuleCoreMetadata>> list = new List<Lazy<ModuleCore, IModuleCoreMetadata>>();
            Lazy<ModuleCore, IModuleCoreMetadata> dim;
            foreach (CubeModule cube in cubes)
            {
                IModuleCoreMetadata dimMetadata;
                foreach (DimensionModule dimOnCube in cube.Dimensions)
                {
                    dimMetadata = GetModuleMetaData(dimOnCube);
                    dim = AvailableModules.Single(x => x.Metadata.ModuleName.Equals(dimMetadata.ModuleName) && x.Metadata.InstanceType == dimMetadata.InstanceType);
                    dim.Value.ExpirationDate = cube.ExpirationDate;
                    dim.Value.IsEnabled = true;

                    if (!list.Contains(dim))
                        list.Add(dim);
                }
            }

            return list;
        }
        #endregion
        #endregion
        #region Disable packages
        /// <summary>
        /// </summary>
        /// <param name="dataSourceVersion"></param>
        /// <returns></returns>
        public List<PackageModule> GetDisabledPackageModulesForMultiSource(string dataSourceVersion)
        {
            // A version string that cannot be read becomes -1, so it counts as older than 5. For
            // example, "4.0" gives 4, and "5.1" gives 5.1, which returns an empty list.
            decimal version = dataSourceVersion.DecimalValue() == null ? -1 : dataSourceVersion.DecimalValue().Value;
            List<PackageModule> disabledPackages = GetDisabledPackageListForMultiSource();
            List<PackageModule> returnLst = new List<PackageModule>();

            foreach (PackageModule disabledPackage in disabledPackages)
            {
                // Below version 5, every package from GetDisabledPackageListForMultiSource is
                // returned, but only the two packages with these display names are switched off.
                // At version 5 or later no package is touched, and none is enabled again.
                if (version < 5)
                {
                    if (disabledPackage.Name == "Jobs & Resources")
                    {
                        disabledPackage.IsEnabled = false;
                        disabledPackage.IsSelected = false;
                    }
                    if (disabledPackage.Name == "Service Management")
                    {
                        disabledPackage.IsEnabled = false;
                        disabledPackage.IsSelected = false;
                    }
                    returnLst.Add(disabledPackage);
                }
            }
            return returnLst;
        }

        /// <summary>
        /// Needs AllPackages to be built, because Where on a null source throws
        /// ArgumentNullException. Only the three named packages are considered.
        /// </summary>
        public List<PackageModule> GetDisabledPackageModulesForSingleSource(string dataSourceVersion = "")
        {
            List<PackageModule> disabledPackageLst = new List<PackageModule>();

            IEnumerable<PackageModule> allVisiblePackageLst = AllPackages.Where(p => GetModuleMetaData(p).ModuleName == "PackageSalesBudget" || GetModuleMetaData(p).ModuleName == "PackageServiceManagement" || GetModuleMetaData(p).ModuleName == "PackagePurchaseBudget");
            IModuleCoreMetadata metadata;
            foreach (PackageModule pm in allVisiblePackageLst)
            {
                metadata = GetModuleMetaData(pm);
                // Versions are compared as exact strings. For "3.1", "3.6" and "3.7" the name
                // checks repeat the filter above, so all three packages are disabled. Any other
                // string, including the default "", disables nothing.
                if (dataSourceVersion == "3.1")
                {
                    if (metadata != null)
                    {
                        if (metadata.ModuleName == "PackageSalesBudget" || metadata.ModuleName == "PackageServiceManagement" || metadata.ModuleName == "PackagePurchaseBudget")
                        {
                            DisablePackage(pm, metadata.ModuleName, disabledPackageLst);
                        }
                    }
                }

                if (dataSourceVersion == "3.6")
                {
                    if (metadata.ModuleName == "PackageServiceManagement" || metadata.ModuleName == "PackageSalesBudget" || metadata.ModuleName == "PackagePurchaseBudget")
                    {
                        DisablePackage(pm, metadata.ModuleName, disabledPackageLst);
                    }
                }

                if (dataSourceVersion == "3.7")
                {
                    if (metadata.ModuleName == "PackageServiceManagement" || metadata.ModuleName == "PackageSalesBudget" || metadata.ModuleName == "PackagePurchaseBudget")
                    {
                        DisablePackage(pm, metadata.ModuleName, disabledPackageLst);
                    }
                }

                // For "4.0" only the service management package is disabled, and the two budget
                // packages keep their state.
                if (dataSourceVersion == "4.0")
                {
                    if (metadata.ModuleName == "PackageServiceManagement")
                    {
                        DisablePackage(pm, metadata.ModuleName, disabledPackageLst);
                    }
                }
            }

            return disabledPackageLst;
        }

        /// <summary>
        /// The flags are set on the package that was passed in, while the list receives the
        /// AllPackages entry with that metadata name. GetPackageByMetaDataName throws if two
        /// packages share the name.
        /// </summary>
        private void DisablePackage(PackageModule r, string name, List<PackageModule> disabledPackages)
        {
            r.IsEnabled = false;
            r.IsSelected = false;
            PackageModule packageModule = GetPackageByMetaDataName(name);
            if (!packageModule.IsNull()) disabledPackages.Add(packageModule);
        }

        /// <summary>
        /// </summary>
        /// <returns></returns>
        public List<PackageModule> GetDisabledPackageListForMultiSource()
        {
            // The package metadata must match the instance type exactly, so Global packages are
            // never returned. The list is empty when AllPackages has not been built.
            List<PackageModule> _list = new List<PackageModule>();
            if (InstanceType == InstanceType.Nav)
            {
                if (AllPackages != null)
                    _list = AllPackages.Where(p => DisableNavPackagesList.Contains(GetModuleMetaData(p).ModuleName) && GetModuleMetaData(p).InstanceType == InstanceType).ToList();
            }
            else
            {
                if (AllPackages != null)
                    _list = AllPackages.Where(p => DisableAXPackagesList.Contains(GetModuleMetaData(p).ModuleName) && GetModuleMetaData(p).InstanceType == InstanceType).ToList();
            }
            return _list;
        }

        /// <summary>
        /// A new list is built on each read, so callers cannot change the shared set of names.
        /// </summary>
        private List<string> DisableNavPackagesList
        {
            get
            {
                return new List<string>() {
                    "PackageJobAndResources",
                    "PackageServiceManagement"
                };
            }
        }

        /// <summary>
        /// The list is empty, so GetDisabledPackageListForMultiSource returns nothing for any
        /// instance type other than Nav.
        /// </summary>
        private List<string> DisableAXPackagesList
        {
            get
            {
                return new List<string>();
            }
        }
        #endregion

        #region support methods
        /// <summary>
        /// Reads the attributes on the module's runtime type and returns the first one that
        /// implements IModuleCoreMetadata. If there is none, or the module is null, the exception
        /// is rethrown as ERROR_34 with the license registration key.
        /// </summary>
        public IModuleCoreMetadata GetModuleMetaData(ModuleCore module)
        {
            string strModule = string.Empty;
            try
            {
                Attribute[] attributes = Attribute.GetCustomAttributes(module.GetType());
                return attributes.First(x => x is IModuleCoreMetadata) as IModuleCoreMetadata;
            }
            catch (InvalidOperationException ex1)
            {
                string message = "RenveRex license might not be properly generated! More than one element satisfies the condition!" +
                  " Please contact us on email (support@vendor.example) for more information! \nRenveRex module: " + strModule;
                throw new Utility.Exceptions.LicenseProviderException("ERROR_34", message,
                  license.RegistrationKey, "", ex1, "LicenseProvider.GetModuleMetaData");
            }
            catch (Exception ex2)
            {
                string message = "RenveRex license might not be properly generated! More than one element satisfies the condition!" +
                  " Please contact us on email (support@vendor.example) for more information! \nRenveRex module: " + strModule;
                throw new Utility.Exceptions.LicenseProviderException("ERROR_34", message,
                  license.RegistrationKey, "", ex2, "LicenseProvider.GetModuleMetaData");
            }
        }

        private PackageModule GetPackageByMetaDataName(string name)
        {
            // Returns null when no package has this name and throws when two do. It reads each
            // package's attributes once per comparison.
            return AllPackages.SingleOrDefault(p => GetModuleMetaData(p).ModuleName == name);
        }
        #endregion
    }
}
