/*
 * Builds the script for a stored procedure that drops and recreates MainTable, adds its primary
 * key and other constraints, creates its indexes, and then calls a setup procedure. The script
 * then executes the new procedure at once. Each placeholder in Template is paired with a generator
 * method that reads MainTable, so MainTable must be set before generation. SourceTables and Init
 * only affect the setup call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class TableModule : Module
    {
        public StageTable MainTable;
        public List<SourceTable> SourceTables = new List<SourceTable>();
        public bool Init = true;

        public TableModule(string name, DataSource dataSource)
            : base(name, dataSource)
        {
            GenerateTemplate();
        }

        public void GenerateTemplate()
        {
            Template = "EXEC dbo.DropObject '<BI4NAME>', 'P'\nGO\nCREATE PROCEDURE <BI4NAME> AS\nEXEC dbo.DropObject '<BI4TABLEFULLNAME>', 'T'\n\tCREATE TABLE <BI4TABLEFULLNAME>\n\t(\n<BI4COLUMNS>\n\t)\n<BI4CONSTRAINTS>\n<BI4INDEXES>\n<BI4INIT>\nGO\nEXEC <BI4NAME>\nGO\n";

            Map.Clear();
            Map.Add(@"\<BI4NAME\>", GetName);
            Map.Add(@"\<BI4INIT\>", GenerateInit);
            Map.Add(@"\<BI4TABLEFULLNAME\>", GetTableFullName);
            Map.Add(@"\<BI4CONSTRAINTS\>", GenerateConstraints);
            Map.Add(@"\<BI4INDEXES\>", GenerateIndexes);
            Map.Add(@"\<BI4COLUMNS\>", GenerateColumns);            
        }
        
        /// <summary>
        /// The IDs are collected as "id," pieces and the trailing comma is cut off: IDs 3 and 7
        /// give "3,7", and an empty list gives "" because the length is clamped at 0. Any Type
        /// other than "fact" gets the dimension call, and only when Init is true.
        /// </summary>
        public string GenerateInit()
        {
            string sourceTables = "";
            foreach (var item in SourceTables) sourceTables += item.ID +",";

            if (Type != "fact")
                return (Init ? "\tEXEC setup.InitializeDimension '" + MainTable.Schema + "', '" + MainTable.Name + "'" : "");
            else
                return "\tEXEC setup.InitializeDWTable '" + MainTable.Schema +"', '" + MainTable.Name + "', '" + sourceTables.Substring(0, Math.Max(0, sourceTables.Length - 1)) + "'";
        }

        /// <summary>
        /// Writes identity columns first, each followed by ",\n", so they lead the CREATE TABLE
        /// list. Non-identity columns follow, and a comma is left off only after the last of them.
        /// IDENTITY(start,increment) is added for identity columns, and NOT NULL is added unless
        /// isNull is set.
        /// </summary>
        public string GenerateColumns()
        {
            string result = "";

            string temp;
            foreach (StageColumn column in MainTable.Columns.Where(x => x.IsIdentity == true))
            {
                temp = result;
                result = temp + "\t\t" + column.NameQ + " " + column.Type + " " + (!column.IsIdentity ? "" : "IDENTITY(" + column.StartID + "," + column.IncrementID + ") ") + (column.isNull ? "" : "NOT NULL ") + ",\n";
            }

            foreach (StageColumn column in MainTable.Columns.Where(x => x.IsIdentity == false))
            {
                temp = result;
                result = temp + "\t\t" + column.NameQ + " " + column.Type + " " + (!column.IsIdentity ? "" : "IDENTITY(" + column.StartID + "," + column.IncrementID + ") ") + (column.isNull ? "" : "NOT NULL ") + (MainTable.Columns.Where(x => x.IsIdentity == false).ToList().IndexOf(column) < MainTable.Columns.Where(x => x.IsIdentity == false).Count() - 1 ? ",\n" : "");
            }

            return result;
        }

        /// <summary>
        /// The primary key line lists its columns comma-separated. The PRIMARY KEY and CLUSTERED
        /// keywords appear only when isPrimary and isClustered are set. Each further constraint
        /// gets its own ALTER TABLE line, with its Type text pasted as the definition.
        /// </summary>
        public string GenerateConstraints()
        {
            string result = "";

            if (MainTable.PrimaryKey != null)
            {
                string columnsPK = "";
                foreach (var column in MainTable.PrimaryKey.Columns)
                {
                    columnsPK += column.NameQ + (MainTable.PrimaryKey.Columns.IndexOf(column) < MainTable.PrimaryKey.Columns.Count - 1 ? "," : "");
                }

                result += "\tALTER TABLE " + GetTableFullName() + " WITH NOCHECK ADD CONSTRAINT " + MainTable.PrimaryKey.Name + " " + (MainTable.PrimaryKey.isPrimary ? "PRIMARY KEY " : "") + (MainTable.PrimaryKey.isClustered ? "CLUSTERED " : "") + "(" + columnsPK + ")\n";
            }

            foreach (var item in MainTable.Constraints)
            {
                result += "\tALTER TABLE " + GetTableFullName() + " WITH NOCHECK ADD CONSTRAINT " + item.Name + " " + item.Type + "" + (MainTable.Constraints.IndexOf(item) < MainTable.Constraints.Count - 1 ? "\n" : "");
            }
            return result;
        }

        /// <summary>
        /// Each index becomes CREATE [UNIQUE ][CLUSTERED] INDEX name ON table(cols), with its
        /// columns comma-separated.
        /// </summary>
        public string GenerateIndexes()
        {
            string result = "";
            string columnsIDX;

            foreach (var index in MainTable.Indexes)
            {
                columnsIDX = "";
                foreach (var column in index.Columns)
                {
                    columnsIDX += column.NameQ + (index.Columns.IndexOf(column) < index.Columns.Count - 1 ? "," : "");
                }

                result += "\tCREATE " + (index.isUnique ? "UNIQUE " : "") + (index.isClustered ? "CLUSTERED" : "") + " INDEX " + index.Name + " ON " + MainTable.FullNameQ + "(" + columnsIDX + ")";
            }


            return result;
        }

        public string GetName()
        {
            return Type + ".[" + Name + "]";
        }
        public string GetTableFullName()
        {
            return MainTable.FullNameQ;
        }
    }
}
