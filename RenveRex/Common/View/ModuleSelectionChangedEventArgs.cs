/*
 * Declares the callback shape that receives the selected module.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Common.View
{
    public delegate void ModuleSelectionChangedEventArgs(ModuleCore selectedModule);
}
