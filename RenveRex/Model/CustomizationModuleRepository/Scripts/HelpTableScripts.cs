/*
 * Generates the create-table and load scripts for one help table and writes both into a folder.
 * The two script objects are built in the constructor and written with file numbers 1 and 3, which
 * start their file names.
 */
using RenveRex.Model.CustomizationModuleRepository.Framework;
using RenveRex.Model.CustomizationModuleRepository.Scripts.Help;

namespace RenveRex.Model.CustomizationModuleRepository.Scripts
{
    public class HelpTableScripts
    {
        private readonly string _tableName;

        private HelpCreateTable CreateTable { get; set; }
        private HelpLoad Load { get; set; }

        public HelpTableScripts(FrameworkTableObject helpTableObject)
        {
            _tableName = helpTableObject.DWHTableName;
            this.Init(helpTableObject);
        }

        private void Init(FrameworkTableObject helpTableObject)
        {
            this.CreateTable = new HelpCreateTable(helpTableObject);
            this.Load = new HelpLoad(helpTableObject);
        }

        public void GenerateAndSaveScripts(string folderPath)
        {
            this.CreateTable.GenerateAndSaveScript(folderPath, 1);
            this.Load.GenerateAndSaveScript(folderPath, 3);
        }
    }
}
