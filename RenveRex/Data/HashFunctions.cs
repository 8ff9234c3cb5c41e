/*
 * Declares the metadata a module exposes (name, ID, instance kind, CLR type, order) and the enums
 * that classify module instances and module scripts. InstanceType folds many alias names onto four
 * base values. It then continues the numbering after System for the licence kinds, so Demo and
 * Production never collide with a base value.
 */
using System;

namespace RenveRex.Data
{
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
    public enum InstanceType
    {
        /// <summary>
        /// Navision is 0, so default(InstanceType) is Navision, and so is every alias assigned to
        /// it below, including None and Default.
        /// </summary>
        Navision = 0,
        Axapta,
        Common,
        System,
        // The names the NAV modules, the AX modules and the callers give these values.
        Nav = Navision, NAV = Navision, Standard = Navision, Core = Navision, Dynamics365 = Navision, Master = Navision, Main = Navision, None = Navision, Default = Navision, SolutionInstance = Navision, Customer = Navision, Singleton = Navision, OnlyOne = Navision, SINGLETON = Navision, Mono = Navision, FullInstance = Navision, Data = Navision, Cube = Navision,
        Ax = Axapta, AX = Axapta, SINGLE = Axapta, Instance = Axapta, StandardInstance = Axapta, Entity = Axapta, Multi = Axapta, AX2012 = Axapta, TransactionFact = Axapta, Multiple = Axapta, Tabular = Axapta, OriginalVersion = Axapta, Single = Axapta, ERPBuiltIn = Axapta, Dimension = Axapta,
        Global = Common,
        // The licence's kind (LicenseXml.Type).
        Demo = System + 1,
        Production
    }

    public enum ModuleScriptType
    {
        View,
        Load,
        Table,
        All
    }
}
