/*
 * Builds the script for a stored procedure that updates MainTable from the Update block and then
 * inserts into it from the Insert block. GenerateTemplate pairs each escaped placeholder in
 * Template with the method that produces its text. MainTable must be set before either generator
 * runs with its block present. A missing block yields an empty section.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class Load : Module
    {
        public StageTable MainTable;
        public Block Update;
        public Block Insert;

        public Load(string name, DataSource dataSource)
            : base(name, dataSource)
        {
            GenerateTemplate();
        }

        public void GenerateTemplate()
        {
            Template = "EXEC dbo.DropObject '<BI4NAME>', 'P'\nGO\nCREATE PROCEDURE <BI4NAME> AS\n<BI4UPDATE>\n<BI4INSERT>\nGO\n";

            // Clearing first lets GenerateTemplate run again without leaving the earlier
            // placeholder entries behind.
            Map.Clear();
            Map.Add(@"\<BI4NAME\>", GetName);
            Map.Add(@"\<BI4UPDATE\>", GenerateUpdate);
            Map.Add(@"\<BI4INSERT\>", GenerateInsert);            
        }

        public string GenerateUpdate()
        {
            if (Update == null)
                return "";

            // The SET list is built from the columns of the block's table, followed by FROM, the
            // joins and an optional WHERE.
            return "\tUPDATE " + MainTable.FullNameQ +  " SET\n\n" +GenerateAtributes(Update) + "\n\tFROM\n\n\t" + Update.Table.FullNameQ + "\n" + GenerateRelations(Update) + "\n" + GenerateFilters(Update);
        }

        public string GenerateInsert()
        {
            if (Insert == null)
                return "";

            // The target column list comes from MainTable's non-identity columns. The SELECT list
            // comes from the Insert block's table, so both lists must line up in order and count.
            return "\tINSERT INTO " + MainTable.FullNameQ + "\n\t(\n" + GenerateColumns() + "\n\t)\n\tSELECT\n" + GenerateAtributes(Insert) + "\n\tFROM\n\n\t" + Insert.Table.FullNameQ + "\n\t" + GenerateRelations(Insert) + "\n" + GenerateFilters(Insert);
        }

        /// <summary>
        /// Builds a fresh Atribute from each column of the block's table rather than reading
        /// block.Atributes. Items are separated by ",\n" with nothing after the last, so columns A
        /// and B give "\t\tA,\n\t\tB".
        /// </summary>
        public string GenerateAtributes(Block block)
        {
            string result = "";
            foreach (var column in block.Table.Columns)
            {
                var attribute = new Atribute(column);
                result += "\t\t" + attribute.FullNameQ + (block.Table.Columns.IndexOf(column) < block.Table.Columns.Count - 1 ? ",\n" : "");
            }

            return result;
        }
        
        /// <summary>
        /// Emits one INNER JOIN per relation with its conditions joined by AND, and puts a newline
        /// between joins but not after the last one.
        /// </summary>
        public string GenerateRelations(Block block)
        {
            string result = "";

            if (block.Table.Relations.Count == 0)
                result = "";
 
            foreach (var relation in block.Table.Relations)
            {
                result += "\t\tINNER JOIN " + relation.Table.FullNameQ + " ON ";

                foreach (var condition in relation.Conditions)
                {
                    result += condition.FullNameQ;
                    if (relation.Conditions.IndexOf(condition) < relation.Conditions.Count - 1)
                        result += " AND ";
                }

                if (block.Table.Relations.IndexOf(relation) < block.Table.Relations.Count - 1)
                    result += "\n";

            }

            return result;
        }

        public string GenerateColumns()
        {
            string result = "";
            // Identity columns are skipped because SQL Server fills them itself and rejects
            // explicit values by default.
            foreach (StageColumn column in MainTable.Columns.Where(x => x.IsIdentity == false))
            {
                result += "\t\t" + column.NameQ + (MainTable.Columns.Where(x => x.IsIdentity == false).ToList().IndexOf(column) < MainTable.Columns.Where(x => x.IsIdentity == false).Count() - 1 ? ",\n" : "");
            }

            return result;
        }

        /// <summary>
        /// With no filters this returns just "\n". Otherwise it returns WHERE followed by the
        /// conditions joined by AND.
        /// </summary>
        public string GenerateFilters(Block block)
        {

            string filters = "\tWHERE\n\t\t";

            if (block.Filters.Count == 0)
                filters = "";

            foreach (var filter in block.Filters)
            {
                filters += filter.FullNameQ;
                if (block.Filters.IndexOf(filter) < block.Filters.Count - 1)
                    filters += " AND ";
            }
            return filters + "\n";
        }

        public string GetName()
        {
            // Type comes from the base Module, so a "fact" type and name X give "fact.[X]".
            return Type +".[" + Name + "]";
        }
    }
}
