/*
 * Contract that writes measure groups and calculation groups back to an instance file given by its
 * location.
 */
using System.Collections.Generic;
using RenveRex.Model.General;

namespace RenveRex.Model.Interface.Services
{
    public interface IWriteBackService
    {
        void UpdateMeasures(string instanceFileLocation, List<MeasureGroup> measureGroups);
        void UpdateCalculationGroups(string instanceFileLocation, List<CalculationGroup> calculationGroups);
    }
}
