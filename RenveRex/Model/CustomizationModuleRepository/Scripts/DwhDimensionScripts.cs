/*
 * Bundles the table-creation, view and load scripts of a warehouse dimension, all built from one
 * dimension object at construction, and writes them to a folder in the order create, view, load
 * with the numbers 1 to 3. The table name is only stored and returned; it is not handed to the
 * scripts. Procedure-name queries go to the view script.
 */
using System;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Scripts
{
    /// <summary>
    /// Container for all sql scripts for an Dwh Dimension that is being built from a metadata model dimension object that is resource base on a table.
    /// </summary>
    public class DwhDimensionScripts
    {
        /// <summary>
        /// Unlike View and Load, a caller can swap this script after construction, and
        /// GenerateAndSaveScripts then uses whichever object is set.
        /// </summary>
        public CreateTable CreateTable { get; set; }
        public View View { get; private set; }
        public Load Load { get; private set; }

        private string _dimTableName = String.Empty;
        public string TableName => _dimTableName;

        public DwhDimensionScripts(string tableName, DwhDimensionCore dwhDimensionObject)
        {
            _dimTableName = tableName;
            Init(dwhDimensionObject);
        }

        public void GenerateAndSaveScripts(string folderPath)
        {
            CreateTable.GenerateAndSaveScript(folderPath, 1);
            View.GenerateAndSaveScript(folderPath, 2);
            Load.GenerateAndSaveScript(folderPath, 3);
        }

        public string GetDimViewProcedureName()
        {
            return View.GetProcedureName();
        }

        public string GetDimViewProcedureNameQ()
        {
            return View.GetProcedureNameQ();
        }

        private void Init(DwhDimensionCore dwhDimensionObject)
        {
            CreateTable = new CreateTable(dwhDimensionObject);
            View = new View(dwhDimensionObject);
            Load = new Load(dwhDimensionObject);

        }
    }
}
