using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Model.General.Instance;

namespace RenveRex.Model.Interface
{
    /// <summary>
    /// Deploys and processes multidimensional analysis databases. It holds server resources, so
    /// dispose it when finished.
    /// </summary>
    public interface IAnalysisDatabaseConnector : IAnalysisDatabaseConnectorCore, IDisposable
    {
        Microsoft.AnalysisServices.Database AnalysisDatabase { get; }

        bool FillDatasourceViews(List<String> tableNames, DatabaseDataSource WarehouseDataSource);
        System.Collections.Generic.IList<string> GetDBRolesFileNames(string instancePath);

        #region roles and permissions (for DWH database only at this moment

        /// <summary>
        /// Writes the roles of db to files under InstancePath. These methods cover the warehouse
        /// database only.
        /// </summary>
        bool SerializeRolesAndPermissions(Microsoft.AnalysisServices.Database db, string InstancePath);
        bool WriteRolesAndPermissions(string InstancePath, string dbNameSSAS);
        bool ApplyRolesAndPermissions(string InstancePath);



        #endregion

        #region DIMENSION

        /// <summary>
        /// The single and list overloads both return false when the dimension cannot be added.
        /// </summary>
        bool AddDimensions(Dimension dimension);
        bool AddDimensions(List<Dimension> dimensions);

        /// <summary>
        /// 1. creates attributes own hierarchies or composite key attribute (if required), sets formatstring, keyfield, namefield, expressionsource
        /// 2. creates hierarchies, levels and sets uniquename, hide
        /// </summary>
        bool AddAtributesAndHierarchiesToDimension(Dimension managedDimension);
        /// <summary>
        /// The dimension is looked up by ID, not by name.
        /// </summary>
        bool ProcessDimension(string dimensionID);
        /// <summary>
        /// Tihs function should be called after dimensions have been added to the measure group ONLY in case of ABLMI!!!
        /// </summary>
        void ProcessDateToolDimension();

        #endregion

        #region CUBE

        /// <summary>
        /// The cube is looked up by name, while ProcessCube and AddMeasureGroupToCube use the ID.
        /// </summary>
        Cube GetCubeSSAS(string cubeName);
        /// <remarks>Posible exception: A CubeDimension named "OSA-1" already exists in collection.</remarks>
        bool AddCube(Cube cube);

        /// <summary>
        /// The cube has to exist already, because it is looked up by cubeId.
        /// </summary>
        bool AddMeasureGroupToCube(string cubeId, MeasureGroup measGroup);

        /// <summary>
        /// this function should not add anything - only refresh underlying and processdate dimensions!
        /// </summary>
        bool ProcessCube(string cubeID);

        bool TranslateCubeCommands(Cube mergedCube, List<ScriptTranslation> translations);
        /// <summary>
        /// This overload takes translations grouped by a string key, while the other takes one flat
        /// list.
        /// </summary>
        bool TranslateCubeCommands(Cube mergedCube, Dictionary<string, List<ScriptTranslation>> translations);
        /// <summary>
        /// Replaces oldName with newName in the translations of d.
        /// </summary>
        bool ChangeTranslationsINGlobalDim(Dimension d, string oldName, string newName);
        bool TranslateItemDimInCubes(Cube analyticalObject, List<CompanyObject> itemDimensionName);
        bool TranslateGlobalDimInCubes(Cube analyticalObject, List<CompanyObject> globalDimensionName);
        /// <summary>
        /// Applies the same global dimension names to each cube in the list.
        /// </summary>
        bool TranslateGlobalDimInCubes(List<Cube> analyticalObjects, List<CompanyObject> globalDimensionName);

        #endregion
    }
}
