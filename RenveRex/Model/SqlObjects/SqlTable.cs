/*
 * Wraps a table reference from the gudusoft SQL parser as a node in the model's object tree. The
 * parser-based constructor gathers the statement's fields that carry the table's alias as child
 * columns, wraps each join item, and turns a subquery into a union, a select or a custom
 * expression. For a union or select, it copies the subquery's columns onto the table. AddJoinItem
 * writes through to the underlying parser table, and CreateActualObject builds a new parser table
 * from the name, alias and prefix.
 */
using gudusoft.gsqlparser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;


namespace RenveRex.Model.SqlObjects
{
    public class SqlTable : SqlObject
    {
        #region Private

        private string tableAlias = string.Empty;

        #endregion

        #region Properties

        public string DisplayName
        {
            // A subquery shows as its alias, or as the custom expression's name when it has no
            // alias. A named table with prefix dbo and name Orders shows as "Orders (dbo)".
            get
            {
                if (SubQuery != null)
                {
                    if (!string.IsNullOrEmpty(TableAlias))
                        return TableAlias;       
                    return (SubQuery as SqlCustomExpression).Name;
                }
                else if( !string.IsNullOrEmpty(TablePrefix))
                {
                    return Name + " (" + TablePrefix + ")";
                }
                return Name;
            }
        }
        public List<SqlJoin> JoinItems { get; set; }
        public SqlStatement SubQuery { get; set; }
        /// <summary>
        /// The wrapped parser object viewed as a TLzTable, or null when it is of another type.
        /// </summary>
        private TLzTable Table => this.ActualStatement as TLzTable;

        public string TableAlias 
        { 
            get => tableAlias;            
            set
            {
                tableAlias = value;
                // Raises the change notification on every assignment, even when the value is the
                // same.
                OnPropertyChanged("TableAlias");
            }
        }

        public string TableFullname
        {
            get
            {
                // With prefix dbo and name Orders this gives "dbo.Orders"; without a prefix it
                // returns the alias, not the name.
                if (!string.IsNullOrWhiteSpace(this.TablePrefix))
                {
                    return this.TablePrefix + "." + this.Name;
                }
                return this.TableAlias;
            }
        }
        public string TablePrefix { get; set; }



        public bool Used { get; set; }

        #endregion


        #region Methods

        public SqlTable()
        {
            this.JoinItems = new List<SqlJoin>();
        }

        public SqlTable(TLzTable table, SqlObject parent = null) : base(table)
        {
            this.ParentObject = parent;
            this.JoinItems = new List<SqlJoin>();
            this.text = table.AsText;

            // Columns are gathered only when the owner is a statement and the table has an alias;
            // each field whose prefix equals that alias, compared case-sensitively, becomes a
            // child column owned by this table.
            if (table.Owner is TCustomSqlStatement && !string.IsNullOrEmpty(table.TableAlias))
            {
                foreach (TLzField field in (table.Owner as TCustomSqlStatement).Fields)
                {                    
                    if (field.FieldPrefix.Equals(table.TableAlias))
                    {
                        SqlColumn sqlColumn = new SqlColumn(field);
                        sqlColumn.Name = field.FieldName;                        
                        sqlColumn.OwnerTable = this;
                        sqlColumn.ParentObject = this;
                        this.ChildItems.Add(sqlColumn);
                    }                    
                }
            }            

            // Each join item on the table's owning join is wrapped with this table as its parent.
            if (table.OwnerJoin != null)
            {
                foreach (TLzJoinItem item in table.OwnerJoin.JoinItems)
                {
                    SqlJoin sqlJoin = new SqlJoin(item, this);                    
                    JoinItems.Add(sqlJoin);
                }
            }

            if (table.SubQuery != null)
            {
                if (table.SubQuery is TSelectSqlStatement)
                {
                    TSelectSqlStatement select = table.SubQuery as TSelectSqlStatement;

                    // A UNION becomes a SqlUnion, a plain select becomes a SqlSelectStatement, and
                    // any other set type becomes an opaque custom expression.
                    if (select.SelectSetType == TSelectSetType.setUnion) SubQuery = new SqlUnion(select);
                    else if (select.SelectSetType == TSelectSetType.none) SubQuery = new SqlSelectStatement(select);
                    else SubQuery = new SqlCustomExpression(table.SubQuery); 

                    SubQuery.ParentObject = this;
                    
                    // The columns of a union or select are cloned onto this table so they can be
                    // referred to through it; each clone points to this table as owner and parent.
                    if(!(SubQuery is SqlCustomExpression))
                    {
                        foreach (SqlColumn col in SubQuery.ChildItems)
                        {
                            SqlColumn c = col.Clone();

                            c.OwnerTable = this;
                            c.ParentObject = this;
                            this.ChildItems.Add(c);
                        }
                    }                    
                }
                else SubQuery = new SqlCustomExpression(table.SubQuery);
            }

            // Name, prefix and alias are set last, and setting TableAlias raises its change
            // notification.
            this.Name = table.TableName;
            this.TablePrefix  = table.TablePrefix;
            this.TableAlias = table.TableAlias;
        }

        public SqlTable(string name) : base(name)
        {
            this.JoinItems = new List<SqlJoin>();
        }

        public void AddJoinItem(SqlJoin join)
        {
            join.ParentObject = this;
            this.JoinItems.Add(join);

            // Creates the parser-side join container on first use so the join's parser item can be
            // appended. Table must be non-null here, so the method needs a table backed by a
            // TLzTable.
            if(Table.OwnerJoin == null){Table.OwnerJoin = new TLzJoin(null); }

            Table.OwnerJoin.JoinItems.Add((join.ActualStatement as TLzJoinItem));
        }

        protected override TLzComponent CreateActualObject()
        {            
            
            TLzTable tLzTable = new TLzTable(null);

            tLzTable.TableName = this.Name;
            tLzTable.TableAlias = this.TableAlias;
            tLzTable.TablePrefix = this.TablePrefix;
            
            return tLzTable;
        }

        public void AddColumn(SqlColumn column)
        {
            // A column added this way gets the table's parent as its parent, whereas columns made
            // by the parser constructor have the table itself as parent.
            column.ParentObject = this.ParentObject;
            column.OwnerTable = this;

            this.ChildItems.Add(column);
        }

        public void RefreshFieldPrefixes()
        {
            foreach (var item in ChildItems)                
            {
                SqlColumn c = item as SqlColumn;

                // Non-column children are skipped. Run this after changing TableAlias so the
                // column prefixes follow the new alias.
                if (c != null) c.FieldPrefix = this.TableAlias;                
            }
        }

        public void AddDefaultBi4Columns()
        {
            // Adds an int-typed DataSourceID column when none exists, and gives an existing one an
            // int type child if it has none; names are matched exactly and case-sensitively, so a
            // second call changes nothing.
            SqlObject c1 = ChildItems.FirstOrDefault(x => x.Name.Equals("DataSourceID"));
            if(c1 == null)
            {
                SqlColumn c = new SqlColumn( "DataSourceID");
                c.ChildItems.Add(new SqlObject("int"));
                AddColumn(c);
            }
            else if (c1.ChildItems.Count == 0)
                c1.ChildItems.Add(new SqlObject("int"));

            SqlObject c2 = ChildItems.FirstOrDefault(x => x.Name.Equals("CompanyID"));

            if (c2 == null)
            {
                SqlColumn c= new SqlColumn( "CompanyID");
                c.ChildItems.Add(new SqlObject("int"));
                AddColumn(c);
            }
            else if (c2.ChildItems.Count == 0)
                c2.ChildItems.Add(new SqlObject("int"));
        }


        /// <summary>
        /// Copies the name, the text, the parent, the prefix and a clone of each column; the
        /// subquery is shared rather than copied, while the alias and the join items are not
        /// carried over.
        /// </summary>
        public SqlTable Clone()
        {
            SqlTable sq = new SqlTable(this.name);

            sq.ChildItems = new List<SqlObject>();

            foreach (SqlColumn col in this.ChildItems)
            {
                sq.AddColumn(col.Clone());
            }

            sq.TablePrefix = this.TablePrefix;
            sq.SubQuery = this.SubQuery;
            sq.Text = this.text;
            sq.ParentObject = this.parentObject;

            return sq;
        }
        #endregion

    }
}
