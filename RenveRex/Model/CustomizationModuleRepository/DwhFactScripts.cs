/*
 * Bundles the create-table, truncate and load scripts of one fact table, all three built in the
 * constructor from the same fact object. GenerateAndSaveScripts writes them into one folder in
 * that order, passing 1, 2 and 3.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Wrapper for fact scripts
    /// </summary>
    public class DwhFactScripts
    {
        /// <summary>
        /// Private setters mean only Init sets these, so each instance keeps the scripts built for
        /// its own fact object.
        /// </summary>
        public FactCreateTableScript CreateTable { get; private set; }
        public FactTruncateScript Truncate { get; private set; }
        public FactLoadScript Load { get; private set; }

        private string _factTableName = string.Empty;

        #region properties
        public string TableName { get { return _factTableName; } }
        #endregion

        #region ctor
        public DwhFactScripts(string tableName, FactObjectCore factObject)
        {
            _factTableName = tableName;
            Init(factObject);
        }
        #endregion

        #region public methods
        public void GenerateAndSaveScripts(string folderPath)
        {
            CreateTable.GenerateAndSaveScript(folderPath, 1);
            Truncate.GenerateAndSaveScript(folderPath, 2);
            Load.GenerateAndSaveScript(folderPath, 3);
        }
        #endregion

        #region private methods
        private void Init(FactObjectCore factObject)
        {
            CreateTable = new FactCreateTableScript(factObject);
            Truncate = new FactTruncateScript(factObject);
            Load = new FactLoadScript(factObject);
        }
        #endregion
    }
}
