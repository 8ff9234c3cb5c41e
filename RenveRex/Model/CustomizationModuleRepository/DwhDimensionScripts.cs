/*
 * Bundles the three SQL scripts of one warehouse dimension (table creation, view and load), all
 * built from the same dimension object with the schema "dim". The constructor stores the table
 * name and builds the three scripts at once, so they exist before any other member is used. Saving
 * writes them into one folder, and the procedure-name getters forward to the view script.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Wrapper for instatiation of dimension scripts
    /// </summary>
    public class DwhDimensionScripts
    {
        #region public fields
        /// <summary>
        /// Unlike View and Load, this setter is public, so callers can replace the create-table
        /// script after construction.
        /// </summary>
        public CreateTable CreateTable { get; set; }
        public View View { get; private set; }
        public Load Load { get; private set; }
        #endregion

        #region private fields
        private string _schema = "dim";
        private string _dimTableName = string.Empty;
        #endregion

        #region public properties
        public string TableName { get { return _dimTableName; } }
        #endregion

        #region ctor
        public DwhDimensionScripts(string tableName, DwhDimensionObjectBase dwhDimensionObject)
        {
            _dimTableName = tableName;
            Init(dwhDimensionObject);
        }
        #endregion

        #region public methods
        public void GenerateAndSaveScripts(string folderPath)
        {
            // Fixed order: create table, view, then load, passed 1, 2 and 3.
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
        #endregion

        #region private methods
        private void Init(DwhDimensionObjectBase dwhDimensionObject)
        {
            CreateTable = new CreateTable(dwhDimensionObject, "dim");
            View = new View(dwhDimensionObject, "dim");
            Load = new Load(dwhDimensionObject, "dim");
        }
        #endregion
    }
}
