/*
 * Wraps a parsed MSSQL ALTER TABLE statement as a table plus a list of column items, and can
 * rebuild a parser statement from them. Parsing always records the type as AddColumn and reads
 * only columns from an ADD option. Rebuilding emits an option entry only for AddColumn, and
 * appends every item's parser field to it.
 */
using RenveRex.Model.General.SqlObjects;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenveRex.Model.SqlObjects
{
    public class SqlAlterTableStatement : SqlStatement
    {
        SqlAlterType type;
        SqlTable table;
        List<SqlAlterItem> alterItems;

        /// <summary>
        /// Builds the table wrapper from the parsed table, with no parent. The type is fixed to
        /// AddColumn whatever the statement holds.
        /// </summary>
        public SqlAlterTableStatement(gudusoft.gsqlparser.TAlterTableStatement alterStatement) : base(alterStatement)
        {
            table = new SqlTable(alterStatement.Table, null);
            type = SqlAlterType.AddColumn;

            alterItems = new List<SqlAlterItem>();

            // Fallback option used when the statement has no AddColumn entry. Its fields become
            // the items in that case.
            gudusoft.gsqlparser.TLzAlterTableOption alterOption = new gudusoft.gsqlparser.TLzAlterTableOption(alterStatement);

            // Scans every option without stopping, so when several are AddColumn the last one
            // supplies the columns.
            foreach (gudusoft.gsqlparser.TLzAlterTableOption option in alterStatement.AlterTableOptionList)
                if (option.atOption == gudusoft.gsqlparser.TLzAlterTableOptionType.AddColumn)
                    alterOption = option;

            // Each parsed field becomes a SqlColumn, wrapped as one alter item, in source order.
            foreach (gudusoft.gsqlparser.TLzField field in alterOption.fields)
            {
                SqlColumn col = new SqlColumn(field, null);
                alterItems.Add(new SqlAlterItem(col));

            }


        }
        /// <summary>
        /// Leaves Table null. CreateActualObject reads Table.ActualStatement, so Table must be
        /// assigned before the statement is rebuilt.
        /// </summary>
        public SqlAlterTableStatement (SqlAlterType type)
        {
            this.type = type;
            alterItems = new List<SqlAlterItem>();
        }
        /// <summary>
        /// Creates a fresh MSSQL ALTER TABLE with the wrapped table's parser object.
        /// </summary>
        protected override gudusoft.gsqlparser.TLzComponent CreateActualObject()
        {
            gudusoft.gsqlparser.TAlterTableStatement alterStatement = new gudusoft.gsqlparser.TAlterTableStatement(gudusoft.gsqlparser.TDbVendor.DbVMssql);
            alterStatement.Table = Table.ActualStatement as gudusoft.gsqlparser.TLzTable;

            gudusoft.gsqlparser.TLzAlterTableOption option = new gudusoft.gsqlparser.TLzAlterTableOption(alterStatement);

            // The option joins AlterTableOptionList only for AddColumn. For other types the fields
            // are still added to the option, but the option is not attached to the statement.
            if (type == SqlAlterType.AddColumn)
            {
                option.atOption = gudusoft.gsqlparser.TLzAlterTableOptionType.AddColumn;
                alterStatement.AlterTableOptionList.Add(option);

            }
            if(alterItems != null)
            {
                foreach(SqlAlterItem item in alterItems)
                {
                    // Takes each column's parser object. A non-TLzField object becomes null
                    // through the as cast.
                    option.fields.Add(item.Column.ActualStatement as gudusoft.gsqlparser.TLzField);
                }
            }
            return alterStatement;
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
        /// Read-only view over the live list, so items added later through AddAlterItem still show
        /// through it.
        /// </summary>
        public ReadOnlyCollection<SqlAlterItem> AlterItems
        {
            get
            {
                return this.alterItems.AsReadOnly();
            }

        }

        /// <summary>
        /// The new column carries only raw text and no parser field. It gets a parser object only
        /// through its own CreateActualObject.
        /// </summary>
        public void AddAlterItem (string fieldText)
        {
            SqlColumn col = new SqlColumn();
            col.Text = fieldText;
            this.alterItems.Add(new SqlAlterItem(col));
        }


    }
}
