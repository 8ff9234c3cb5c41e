/*
 * Named measure group holding display folders, measures and cube dimensions. Base measures are
 * generated or added one at a time, and custom removal returns a bool. Cube-dimension candidates
 * are generated from the dimension objects passed in.
 */
using System.Collections.Generic;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Tasking;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IMeasureGroupObject : INamedObject, IWizDisplayFoldersParentObject
    {
        MeasureGroupGlobalCubeDimensionsCore GlobalCubeDimensions { get; }

        DataSource4Customization CustomizationDataSource { get; }        

        void GenerateBaseMeasures();
        void AddBaseMeasureObject(IMeasureObject measObject);

        void AddCustomMeasureObject(IMeasureObject measObject);
        bool RemoveCustomMeasureObject(IMeasureObject measObject);

        void AddExtendedMeasure(IMeasureObjectBase measureObj);
        /// <summary>
        /// AddExtendedMeasure accepts any IMeasureObjectBase, but removal needs an
        /// IExtendedMeasureObject, so an added measure of another kind can't be passed here.
        /// </summary>
        void RemoveExtendedMeasure(IExtendedMeasureObject extendedMeasureObj);

        void GenerateCubeDimensionCandidates(IEnumerable<IDimensionObject> availableDimensionObjects);
        void AddCustomCubeDimension(ICubeDimCustom cubeDim);
        void RemoveCustomCubeDimension(ICubeDimCustom cubeDim);
        string GetDecimalPrecisionFromInstance();
    }
}
