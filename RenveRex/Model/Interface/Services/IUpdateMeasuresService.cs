/*
 * Wizard update service that adds DAX measures of a selected tabular measure group to update.
 */
using System.Collections.Generic;
using RenveRex.Model.CustomizationModuleRepository.Tabular;

namespace RenveRex.Model.Interface.Services
{
    public interface IUpdateMeasuresService : IWizardUpdateServiceBase, IService
    {
        void AddObjectsToUpdate(TabularMeasureGroupObject selectedMgObj, List<DaxMeasureObject> measures);
    }
}
