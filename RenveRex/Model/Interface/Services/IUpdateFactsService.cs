/*
 * Wizard update service for facts, added singly or as a list. It has an incremental-processing
 * flag, the last processed fact as a tuple, and a setter for fact-and-dimension scope and update
 * areas.
 */
using System;
using System.Collections.Generic;
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.Interface.Services
{
    public interface IUpdateFactsService : IWizardUpdateServiceBase, IService
    {
        Tuple<string, int> LastProcessedFact { get; set; }

        bool ProcessIncremental { get; set; }

        void AddFactToUpdate(IMeasureGroupObject fact);

        void AddFactsToUpdate(List<IMeasureGroupObject> facts);

        void SetUpdateAreasType(bool factAndDims, bool updateStage, bool updateDwh, bool updateAnalysis);
    }


}
