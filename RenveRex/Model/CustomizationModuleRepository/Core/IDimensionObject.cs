/*
 * Named dimension assembled from stage tables, attributes and hierarchies, each with its own add
 * and remove pair. The two InitializeDimensionFromTable overloads differ by source kind: the
 * SourceTable overload returns a StageTableObject, and the SourceFrameworkTable overload returns
 * nothing. The state queries return booleans, and the decimal precision comes back as a string.
 */
using RenveRex.Utility;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IDimensionObject : INamedObject
    {
        // dimension table methods
        void AddDimensionTable(SourceObjectBase sourceTable, StageTableObject selectedStageTable);
        /// <summary>
        /// Removal is keyed by the stage table alone, not by the source object that was passed to
        /// AddDimensionTable.
        /// </summary>
        void RemoveDimensionTable(StageTableObject sourceTable);

        // dimension attribute methods
        void AddCustomDimensionAttributeObject(IDimAtt dimAtt);
        void RemoveCustomDimensionAttributeObject(IDimAtt dimAtt);

        // dimension hierarchy methods
        void AddDimensionHierarchyObject(IHierarchyObject dimHierarchy);
        void RemoveDimensionHierarchyObject(IHierarchyObject dimHierarchy);

        StageTableObject InitializeDimensionFromTable(SourceTable sourceTable);
        void InitializeDimensionFromTable(SourceFrameworkTable sourceTable);

        /// <summary>
        /// Generate standard dimension attributes based on dimension source table.
        /// </summary>
        void GenerateBaseDimensionAttributes();

        string GetDecimalPrecisionFromInstance();
        bool RefreshDimensionState();
        bool CanManageDimension();
    }
}
