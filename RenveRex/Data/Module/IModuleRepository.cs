/*
 * Contract for the module catalogue: complete lists by module kind, a settable combined list of
 * cubes and dimensions with separate Dimensions and Cubes views over it, and methods that set up,
 * restore, reset or version the modules.
 */
using RenveRex.Model;
using System.Collections.Generic;

namespace RenveRex.Data.Module
{
    /// <summary>
    /// The modules of the instance's type that its licence covers, and the cubes and dimensions
    /// selected from them.
    /// </summary>
    public interface IModuleRepository
    {
        List<PackageModule> AllPackages { get; }
        List<CubeModule> AllCubes { get; }
        List<DimensionModule> AllDimensions { get; }
        List<ModuleCore> CubesAndDimensions { get; set; }
        List<ModuleCore> Dimensions { get; }
        List<ModuleCore> Cubes { get; }

        /// <summary>
        /// Takes the instance type and the licence, the same types that ILicenseProvider exposes as
        /// InstanceType and License.
        /// </summary>
        void SetProperties(InstanceType InstanceType, LicenseXml license);
        void RemoveModuleFromCubesDimensions(ModuleCore module);
        void AddModuleToCubesDimensions(ModuleCore module);
        IEnumerable<ModuleCore> GetStandardCubesAndDimensions();
        IEnumerable<MergedTable> GetAllDefaultSelectedTables();
        /// <summary>
        /// Packages come back by name only; cubes and dimensions come as InstanceModule records
        /// that also carry their selection.
        /// </summary>
        void RestoreAllModules(List<string> packages, List<InstanceModule> cubes, List<InstanceModule> dimensions);
        void ResetModules();
        void SetModulesDataVersions(DataVersion dataVersion);
        void UpdateLicenseModulesProperties();
        /// <summary>
        /// Returns the IModuleCoreMetadata that ModuleUsageAttribute implements: name, ID, instance
        /// type, module type and order.
        /// </summary>
        IModuleCoreMetadata GetModuleMetaData(ModuleCore module);
    }
}
