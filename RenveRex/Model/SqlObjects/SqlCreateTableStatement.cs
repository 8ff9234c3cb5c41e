/*
 * Wraps a parsed CREATE TABLE statement as a SqlTable holding its columns. It can append raw
 * column definitions straight to the parser statement.
 */
using gudusoft.gsqlparser;

namespace RenveRex.Model.SqlObjects
{
    public class SqlCreateTableStatement : SqlStatement
    {
        SqlTable table;
        public SqlCreateTableStatement (gudusoft.gsqlparser.TCreateTableSqlStatement createTableStatement) : base (createTableStatement)
        {

            // With no parsed table, Table stays null.
            if (createTableStatement.Table != null)
            {
                SqlTable createdTable = new SqlTable(createTableStatement.Table, null);
                table = createdTable;
                if (createTableStatement.Table.Fields != null)

                    foreach (TLzField column in createTableStatement.Table.Fields)
                    {
                        // Columns go onto the wrapper table in parser order, each with no parent.
                        createdTable.AddColumn(new SqlColumn(column, null));
                    }

            }
        }

        public SqlTable Table
        {
            get
            {
                return this.table;
            }
            set
            {
                this.table = value;
            }

        }

        /// <summary>
        /// Appends a field built from raw text to the parser statement's own field list. It does
        /// not add a SqlColumn to Table, so the wrapper's column list is not updated.
        /// </summary>
        public void AddCreateItem(string fieldText)
        {
            TCreateTableSqlStatement createTableStatment = this.ActualStatement as TCreateTableSqlStatement;
            TLzField field = new TLzField(createTableStatment);
            field.AsText = fieldText;
            createTableStatment.Table.Fields.Add(field);
        }

        public SqlCreateTableStatement() :base()
        {

        }
    }
}
