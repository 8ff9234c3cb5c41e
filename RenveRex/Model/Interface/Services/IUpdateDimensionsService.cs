/*
 * Wizard update service for dimensions. It tracks the last processed dimension as a string and int
 * pair, and maps dimension names to related facts.
 */
using System;
using System.Collections.Generic;
using RenveRex.Model.CustomizationModuleRepository.Core;
using Microsoft.AnalysisServices;

namespace RenveRex.Model.Interface.Services
{
    public interface IUpdateDimensionsService : IWizardUpdateServiceBase, IService
    {
        Tuple<string, int> LastProcessedDimension { get; set; }
        Dictionary<string, List<string>> DimsWithRelatedFacts { get; }
        /// <summary>
        /// cubes defaults to null.
        /// </summary>
        void AddObjectsToUpdate(List<IDimensionObject> dimensions, List<Cube> cubes = null);
    }

}
