using System;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Module
{
    /// <summary>
    /// Exports a module as ModuleCore, with the metadata that ModuleRepository reads through
    /// IModuleCoreMetadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleUsageAttribute : ExportAttribute, IModuleCoreMetadata
    {
        public ModuleUsageAttribute() : base(typeof(ModuleCore))
        {
        }

        public string ModuleName { get; set; }
        public string ModuleID { get; set; }
        public InstanceType InstanceType { get; set; }
        public Type ModuleType { get; set; }
        public int Order { get; set; }
    }
}
