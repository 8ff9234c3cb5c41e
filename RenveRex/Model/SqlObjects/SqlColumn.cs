/*
 * Models one select-list or table column: its alias, prefix, name and optional expression. It can
 * rebuild the parser field from its text. The parsing constructor recognises the T-SQL form "alias
 * = expression" as well as the parser's own alias. OwnerTable resolves the column's table by
 * matching FieldPrefix against table and join aliases of a parent SqlSelectStatement.
 * DisplayNameEdit rewrites the column text as "alias = source" and pushes it into the parser
 * field.
 */
using RenveRex.Utility;
using gudusoft.gsqlparser;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.SqlObjects
{
    public class SqlColumn : SqlObject
    {
        SqlTable ownerTable;

        public SqlColumn()
        {
        }

        public SqlColumn(string nodeName) : base(nodeName)
        {
        }

        /// <summary>
        /// Setting ownerTable here makes OwnerTable return it without searching the parent select.
        /// </summary>
        public SqlColumn(string nodeName, SqlTable parent, string prefix , string name) : this(nodeName)
        {
            ownerTable = parent;
            FieldPrefix = prefix;
            this.name = name;
           
        }
        /// <summary>
        /// For "[Total] = a.Qty * 2", the text before the first '=' is "[Total] ". It passes
        /// IsAliasPrefix, so the alias is "[Total]" after RemoveBrackets. For "CASE WHEN x = 1 THEN
        /// ..." the prefix holds spaces and fails the check, so the parser's FieldAlias is used
        /// instead.
        /// </summary>
        public SqlColumn(TLzField field, SqlObject parent = null) : base(field)
        {
            if (field.AsText.Contains('=') && IsAliasPrefix(field.AsText.Remove(field.AsText.IndexOf('='))))
                FieldAlias = field.AsText.Remove(field.AsText.IndexOf('=')).Trim().RemoveBrackets();
            else
                FieldAlias = field.FieldAlias.RemoveBrackets();
            if (field.FieldExpr != null)
            {
                FieldExpr = new SqlCustomExpression(field.FieldExpr);
            }
            FieldPrefix = field.FieldPrefix.RemoveBrackets();
            Name = field.FieldName.RemoveBrackets();
           
        }

        /// <summary>
        /// Accepts three forms. The first is a bracketed name whose first ']' is its last
        /// character. The second is a name quoted with " or ' whose next matching quote is its last
        /// character. The third is a non-empty run of letters, digits, '_', '@', '#' or '$'.
        /// Whitespace-only or empty text returns false.
        /// </summary>
        private static bool IsAliasPrefix(string text)
        {
            string s = text.Trim();
            if (s.Length > 1 && s[0] == '[' && s.IndexOf(']') == s.Length - 1)
                return true;
            if (s.Length > 1 && (s[0] == '"' || s[0] == '\'') && s.IndexOf(s[0], 1) == s.Length - 1)
                return true;
            return s.Length > 0 && s.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$');
        }

        /// <summary>
        /// Works only when the parent is a SqlSelectStatement. It checks each table's alias, then
        /// that table's join aliases, and stops at the first match. The comparison is ordinal and
        /// case-sensitive, so prefix "t" does not match alias "T". With no match, OwnerTable keeps
        /// its previous value.
        /// </summary>
        public void SetOwnerTable()
        {
            if (ParentObject != null && ParentObject is SqlSelectStatement)
            {
                foreach (SqlTable table in (ParentObject as SqlSelectStatement).Tables)
                {
                    if (!String.IsNullOrWhiteSpace(table.TableAlias) && table.TableAlias.Equals(FieldPrefix))
                    {
                        OwnerTable = table;
                        break;
                    }
                    foreach(SqlJoin join in table.JoinItems)
                    {
                        if (!String.IsNullOrWhiteSpace(join.JoinItemTable.TableAlias) && join.JoinItemTable.TableAlias.Equals(FieldPrefix))
                        {
                            OwnerTable = join.JoinItemTable; 
                            return;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// The new field is attached to the parent's parser object when there is a parent. Its
        /// expression text is copied before the whole field text is set.
        /// </summary>
        protected override TLzComponent CreateActualObject()
        {
            TLzField field = null;
            if (ParentObject != null)
                field = new TLzField(ParentObject.ActualStatement);
            else
                field = new TLzField(null);
            if (FieldExpr != null)
            {
                field.FieldExpr = new TLzCustomExpression(field);
                field.FieldExpr.AsText = FieldExpr.Text;
            }
            field.AsText = Text;
            return field;
        }

        /// <summary>
        /// Returns the stored table when one is set. Otherwise it searches the parent select with
        /// the same matching as SetOwnerTable, without storing the result, and returns null when
        /// nothing matches.
        /// </summary>
        public SqlTable OwnerTable
        {
            get
            {
                if (ownerTable == null)
                {
                    if (ParentObject != null && ParentObject is SqlSelectStatement)
                    {
                        foreach (SqlTable table in (ParentObject as SqlSelectStatement).Tables)
                        {
                            if (!String.IsNullOrWhiteSpace(table.TableAlias) && table.TableAlias.Equals(FieldPrefix))
                            {
                                return table;
                            }
                            foreach (SqlJoin join in table.JoinItems)
                            {
                                if (!String.IsNullOrWhiteSpace(join.JoinItemTable.TableAlias) && join.JoinItemTable.TableAlias.Equals(FieldPrefix))
                                {
                                    return join.JoinItemTable;
                                }
                            }

                        }
                    }
                }
                else
                    return ownerTable;
                return null;

            }
            set
            {
                this.ownerTable = value;
            }
        }
        public SqlObject FieldExpr { get; set; }

        /// <summary>
        /// For prefix "t", Name "Qty" and no expression, setting "Quantity" gives Text "Quantity =
        /// t.Qty". An empty string keeps the previous alias, but null is stored as given. The
        /// setter raises change events for DisplayName and FieldAlias, then writes Text into the
        /// underlying parser field.
        /// </summary>
        public string DisplayNameEdit
        {
            get
            {
                if (String.IsNullOrEmpty(FieldAlias))
                    return "";
                return FieldAlias;
            }
            set
            {
                string lastAlias = this.FieldAlias;
                
                    this.FieldAlias = value;
                string fieldData = string.Empty;
                if (FieldExpr != null)
                    fieldData = FieldExpr.Text;
                else
                    fieldData = this.FieldFullname;
                if (this.FieldAlias == "")
                    this.FieldAlias = lastAlias;

                this.Text = this.FieldAlias + " = " + fieldData;
                OnPropertyChanged("DisplayName");
                OnPropertyChanged("FieldAlias");
                this.Field.AsText = this.Text;
            }
        }

        /// <summary>
        /// An expression column shows its alias, or the expression's Name, which
        /// SqlCustomExpression always sets to "(Custom Expression)". A plain column shows its
        /// alias, or else its Name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (FieldExpr != null)
                {
                    if (!String.IsNullOrEmpty(FieldAlias))
                        return FieldAlias;
                    return (FieldExpr as SqlCustomExpression).Name;
                }
                else if (!String.IsNullOrEmpty(FieldAlias))
                    return FieldAlias;
                else return this.Name;
            }
        }
        public string FieldAlias { get; set; }
        public string FieldPrefix { get; set; }


        /// <summary>
        /// Gives "t.Qty" with prefix "t". When the prefix is null or whitespace it gives only Name.
        /// </summary>
        public string FieldFullname
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(FieldPrefix))
                {
                    return FieldPrefix + "." + Name;
                }
                else return Name;
            }
        }

        TLzField Field
        {
            get
            {
                return this.ActualStatement as TLzField;
            }
        }

        /// <summary>
        /// Uses name as the node name. It copies the first child only as a new SqlObject with the
        /// same name, and copies the alias and raw text. FieldExpr is assigned, so the clone shares
        /// the same expression object. FieldPrefix and the owner table are not copied.
        /// </summary>
        public SqlColumn Clone()
        {
            SqlColumn clone = new SqlColumn(name);
            if (this.ChildItems.Count > 0)
                clone.ChildItems.Add(new SqlObject(this.ChildItems[0].Name));
            clone.FieldExpr = this.FieldExpr;
            clone.FieldAlias = this.FieldAlias;
            clone.text = this.text;
            return clone;
        }
    }
}
