/*
 * A schema or table entry of the DWH configuration; the second constructor sets all three fields,
 * and the entry stays unselected unless isSelected is passed.
 */
namespace RenveRex.Model.General.SetupDeploy
{
    public class DBDWHSchemaTables : DBDWHBase
    {
        public DBDWHSchemaTables()
        {
        }

        public DBDWHSchemaTables(string schema, string name, bool isSelected = false)
        {
            Schema = schema;
            Name = name;
            IsSelected = isSelected;
        }
    }
}
