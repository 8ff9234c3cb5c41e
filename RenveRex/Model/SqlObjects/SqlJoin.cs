/*
 * Models one JOIN. The constructor maps the parsed join type and wraps the joined table. It splits
 * the ON condition into separate equality conditions when every AND-joined part qualifies, and
 * otherwise keeps it whole as one custom expression. AddJoinQual and RemoveJoinQual keep the
 * JoinQual list and the parser join item's ON text in step. AddJoinQual also registers column
 * operands of a condition on their owner tables. CreateActualObject rebuilds a parser join item
 * from JoinType, JoinItemTable and the condition Names, and it needs ParentObject set because the
 * new item is created under the parent's statement.
 */
using gudusoft.gsqlparser;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.SqlObjects
{    
    /// <summary>
    /// Sql join object
    /// </summary>
    public class SqlJoin : SqlObject
    {
        public SqlJoin()
        {
        }

        /// <summary>
        /// When a parent is given it becomes ParentObject, and its own ParentObject is passed to
        /// the SqlTable constructor along with the parsed table.
        /// </summary>
        public SqlJoin(gudusoft.gsqlparser.TLzJoinItem component, SqlObject parent = null)
            : base(component)
        {
            Text = component.AsText;
            this.parentObject = parent;
            // Join types not listed here leave JoinType at its default value. sjtFullOuter maps to
            // LeftOuter here and LeftOuter maps back to sjtFullOuter in CreateActualObject, so
            // each listed parsed type is kept through a rebuild.
            if (component.JoinType == TSelectJoinType.sjtCross)
            {
                JoinType = SqlJoinType.Cross;
                name = "CROSS JOIN";
            }
            else if (component.JoinType == TSelectJoinType.sjtFullOuter)
            {
                JoinType = SqlJoinType.LeftOuter;
                name = "LEFT OUTER JOIN";
            }
            else if (component.JoinType == TSelectJoinType.sjtRightOuter)
            {
                JoinType = SqlJoinType.RightOuter;
                name = "RIGHT OUTER JOIN";
            }            
            else if (component.JoinType == TSelectJoinType.sjtOuter)
            {
                JoinType = SqlJoinType.Outer;
                name = "FULL OUTER JOIN";
            }            
            else if (component.JoinType == TSelectJoinType.sjtSelf)
            {
                JoinType = SqlJoinType.Self;
                name = "SELF JOIN";
            }
            else if (component.JoinType == TSelectJoinType.sjtInner)
            {
                JoinType = SqlJoinType.Inner;
                name = "INNER JOIN";
            }
            else if (component.JoinType == TSelectJoinType.sjtRight)
            {
                JoinType = SqlJoinType.Right;
                name = "RIGHT JOIN";
            }            
            else if (component.JoinType == TSelectJoinType.sjtLeft)
            {
                JoinType = SqlJoinType.Left;
                name = "LEFT JOIN";
            }
            if(parent == null)
                JoinItemTable = new SqlTable(component.JoinItemTable);
            else
                JoinItemTable = new SqlTable(component.JoinItemTable, parent.ParentObject);

            // Name ends as the joined table's display name, replacing the join text set in the
            // branch above.
            name = JoinItemTable.DisplayName;
            JoinQual = new List<SqlObject>();
            
            if (component.JoinQual != null)
            {
                List<SqlObject> parsedJoinQuals = new List<SqlObject>();
                // If every AND-joined part is a column-or-constant equality, each becomes its own
                // condition; if any part fails, the partly filled list is discarded and the whole
                // ON expression is kept as one SqlCustomExpression. For example "a.id = b.id AND
                // b.x = 1" gives two conditions, while "a.id = b.id OR b.x = 1" gives one
                // expression.
                if (IterateCustomExpression(component.JoinQual, parsedJoinQuals))
                {
                    foreach (SqlObject item in parsedJoinQuals)
                        AddJoinQual(item);
                }
                else
                    AddJoinQual(new SqlCustomExpression(component.JoinQual));                
            }

        }
        /// <summary>
        /// ParentObject must be set, because its ActualStatement, built on demand if not cached, is
        /// the owner of the new join item.
        /// </summary>
        protected override gudusoft.gsqlparser.TLzComponent CreateActualObject()
        {
            TLzJoinItem joinItem = new TLzJoinItem(ParentObject.ActualStatement);
            if (JoinType == SqlJoinType.Cross)
                joinItem.JoinType = TSelectJoinType.sjtCross;
            else if (JoinType == SqlJoinType.Inner)
                joinItem.JoinType = TSelectJoinType.sjtInner;
            else if (JoinType == SqlJoinType.Left)
                joinItem.JoinType = TSelectJoinType.sjtLeft;
            else if (JoinType == SqlJoinType.LeftOuter)
                joinItem.JoinType = TSelectJoinType.sjtFullOuter;
            else if (JoinType == SqlJoinType.Outer)
                joinItem.JoinType = TSelectJoinType.sjtOuter;
            else if (JoinType == SqlJoinType.Right)
                joinItem.JoinType = TSelectJoinType.sjtRight;
            else if (JoinType == SqlJoinType.RightOuter)
                joinItem.JoinType = TSelectJoinType.sjtRightOuter;
            else if (JoinType == SqlJoinType.Self)
                joinItem.JoinType = TSelectJoinType.sjtSelf;


            joinItem.JoinItemTableType = TJoinTableType.jttTable;
            joinItem.JoinItemTable = new TLzTable(null);
            joinItem.JoinItemTable = JoinItemTable.ActualStatement as TLzTable;
            // Conditions are always joined with AND and written as an ON clause. For example, "a.x
            // = b.x" and "a.y = 1" give "a.x = b.x AND a.y = 1". With no conditions, no ON clause
            // is written.
            if (JoinQual != null && JoinQual.Count > 0)
            {
                joinItem.JoinQual = new TLzCustomExpression(null);
                joinItem.JoinQualType = TSelectJoinQual.sjqOn;
                joinItem.JoinQual.AsText = JoinQual.Select(x => x.Name).Aggregate((current, next) => current + " AND " + next);
            }
            return joinItem;
        }

        /// <summary>
        /// Makes this join the condition's parent and, for a SqlCondition, places each column
        /// operand under its owner table. A condition whose Name is already in the list is not
        /// added again, but it still gets these side effects.
        /// </summary>
        public void AddJoinQual(SqlObject joinQual)
        {
            joinQual.ParentObject = this;
            if (joinQual is General.SqlObjects.SqlCondition)
            {
                foreach (var item in new List<SqlObject> { (joinQual as General.SqlObjects.SqlCondition).operatorLeft, (joinQual as General.SqlObjects.SqlCondition).operatorRight })
                {
                    if (item is SqlColumn)
                    {
                        SqlColumn col = item as SqlColumn;
                        //If join qual has been created manually then set the owner table
                        if (ParentObject != null)
                        {
                            // The column's parent becomes this join's grandparent, the object the
                            // constructor passes to JoinItemTable, before SetOwnerTable resolves
                            // its table.
                            col.ParentObject = ParentObject.ParentObject;
                            col.SetOwnerTable();
                        }

                        // The column is added only when its owner table has no child with the same
                        // Name, and it is then reparented to that table.
                        if (col.OwnerTable != null && !col.OwnerTable.ChildItems.Any(x => x.Name == col.Name))
                        {
                            col.OwnerTable.AddColumn(col);                            
                            col.ParentObject = col.OwnerTable;
                        }
                    }
                }
            }
            // Conditions are matched by Name, so a second condition with the same text is ignored.
            if (JoinQual.FirstOrDefault(x => x.Name == joinQual.Name) == null)
            {
                JoinQual.Add(joinQual);
                // Reading ActualStatement builds the parser join item through CreateActualObject
                // if none is cached. After the add the ON text covers the whole list, and a single
                // condition gives just its Name.
                if (ActualStatement != null && ActualStatement is gudusoft.gsqlparser.TLzJoinItem)
                {
                    if ((ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual == null)
                        (ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual = new gudusoft.gsqlparser.TLzCustomExpression(null);
                    if (JoinQual.Count > 1)
                        (ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual.AsText = JoinQual.Select(x => x.Name).Aggregate((current, next) => current + " AND " + next);
                    else if (JoinQual.Count == 1)
                        (ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual.AsText = JoinQual[0].Name;
                    else
                        (ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual.AsText = string.Empty;
                }
            }
        }

        public void RemoveJoinQual(SqlObject joinQual)
        {
            // List.Remove drops the first matching entry and leaves the list unchanged when none
            // matches, and the ON text is rewritten either way.
            JoinQual.Remove(joinQual);
            if (ActualStatement != null && ActualStatement is gudusoft.gsqlparser.TLzJoinItem)
            {
                if ((ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual == null)
                    (ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual = new gudusoft.gsqlparser.TLzCustomExpression(null);
                // Two or more conditions are joined with AND, one gives its Name, and none leaves
                // an empty text while the expression object stays in place.
                if (JoinQual.Count > 1)
                    (ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual.AsText = JoinQual.Select(x => x.Name).Aggregate((current, next) => current + " AND " + next);
                else if (JoinQual.Count == 1)
                    (ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual.AsText = JoinQual[0].Name;
                else
                    (ActualStatement as gudusoft.gsqlparser.TLzJoinItem).JoinQual.AsText = string.Empty;
            }
        }

        /// <summary>
        /// Conditions in the order they were added, with distinct Names when filled through
        /// AddJoinQual. The parsing constructor creates the list, but the parameterless one leaves
        /// it null, so it must be assigned before AddJoinQual or RemoveJoinQual is called.
        /// </summary>
        public List<SqlObject> JoinQual { get; set; }

        /// <summary>
        /// Gets or sets the type of join, e.g. inner join, left outer join.
        /// </summary>
        public SqlJoinType JoinType { get; set; }

        /// <summary>
        /// Gets or sets the join table.
        /// </summary>
        public SqlTable JoinItemTable { get; set; }

        /// <summary>
        /// Reads JoinItemTable, which the parameterless constructor leaves null, so a table must be
        /// set first.
        /// </summary>
        public string DisplayName 
        { 
            get
            {
                return JoinItemTable.DisplayName;
            }
        }
    }
}
