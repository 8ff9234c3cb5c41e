using System;

namespace RenveRex.Data
{
    /// <summary>
    /// Metadata a module exposes for discovery, with Order giving its place among modules.
    /// </summary>
    public interface IModuleCoreMetadata
    {
        string ModuleName { get; }
        string ModuleID { get; }
        Module.InstanceType InstanceType { get; }
        Type ModuleType { get; }
        int Order { get; }
    }
}

namespace RenveRex.Data.Module
{
    /// <summary>
    /// Values are implicit after Navision = 0, so adding a member in the middle shifts the values
    /// of those after it.
    /// </summary>
    public enum InstanceType
    {
        Navision = 0,
        Axapta,
        Common,
        System
    }

    public enum ModuleScriptType
    {
        View,
        Load,
        Table,
        All
    }
}
