/*
 * Supplies a fixed list of module types, each an OrderID paired with the name text of an
 * EModuleType value.
 */
namespace RenveRex.Model.General
{
    using RenveRex.Module.Classes.Base;
    using System.Collections.Generic;

    public class ModuleType
    {
        public ModuleType()
        {
            // OrderIDs run 1 to 4 in list order, with None last; the public setter lets callers
            // replace this list.
            this.ModuleTypes = new List<ModuleTypeModel> {
            new ModuleTypeModel {OrderID = 1, ModuleName= EModuleType.Dimension.ToString()},
            new ModuleTypeModel {OrderID = 2, ModuleName= EModuleType.Fact.ToString()},
            new ModuleTypeModel {OrderID = 3, ModuleName= EModuleType.Snapshot.ToString()},
            new ModuleTypeModel {OrderID = 4, ModuleName= EModuleType.None.ToString()}
            };
        }

        public List<ModuleTypeModel> ModuleTypes { get; set; }
    }
}
