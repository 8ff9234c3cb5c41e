/*
 * Base node of the model tree. Each node has a Name, a Text, a parent, child nodes and a parser
 * component in ActualStatement. ActualStatement is built lazily by the virtual CreateActualObject,
 * which derived types override to rebuild a parser object from their model state, and
 * RegenerateStatement forces that rebuild. IterateCustomExpression and Evaluate turn an AND chain
 * of simple equalities into a flat list of SqlCondition nodes, which SqlJoin and
 * SqlSelectStatement use for ON and WHERE clauses.
 */
using RenveRex.Model.General.SqlObjects;
using RenveRex.Utility;
using gudusoft.gsqlparser;
using System.Collections.Generic;

namespace RenveRex.Model.SqlObjects
{
    public partial class SqlObject : ViewModelBase<SqlObject>
    {
        /// <summary>
        /// Cached parser object; null means it has not been built or assigned yet.
        /// </summary>
        private TLzComponent actualStatement;

        private List<SqlObject> childItems = null; 
        protected string name = string.Empty;
        protected SqlObject parentObject = null;
        protected string text = string.Empty;

        public TLzComponent ActualStatement 
        { 
            get
            {
                // The base CreateActualObject returns null, so for a type that does not override
                // it the getter returns null and tries again on every read.
                if (actualStatement == null)
                {
                    actualStatement = CreateActualObject();
                }
                return actualStatement;
            }
            set
            {
                actualStatement = value;
            }
        }

        /// <summary>
        /// The list is created on first read and again whenever the field is null, so the getter
        /// does not return null.
        /// </summary>
        public List<SqlObject> ChildItems 
        { 
            get
            {
                if (childItems == null)
                    childItems = new List<SqlObject>();
                return childItems;
            }
            set
            {
                childItems = value;
            }
        }

        public string Name 
        { 
            get
            {                
                return name;
            }
            set
            {
                // Only Name raises a change notification; Text and ParentObject are stored without
                // one.
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public SqlObject ParentObject 
        { 
            get
            {
                return parentObject;
            }
            set
            {
                parentObject = value;
            }
        }

        public string Text 
        { 
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public SqlObject(string nodeName) 
        { 
            name = nodeName;
        }

        public SqlObject()
        {            
        }

        /// <summary>
        /// Flattens a tree of AND nodes into obj, adding one SqlCondition for each leaf that passes
        /// Evaluate. It returns false on a null node, on an AND node with a missing side or a side
        /// that is not a custom expression, and on a leaf that fails Evaluate. Conditions added
        /// before a failure stay in obj, so callers pass a fresh list and discard it when the
        /// result is false.
        /// </summary>
        protected bool IterateCustomExpression(TLzCustomExpression exp, List<SqlObject> obj)
        {
            if (exp == null)
                return false;
            else
            {
                // The left side is walked before the right, so "a = b AND c = 1 AND d = e" yields
                // three conditions in source order.
                if (exp.oper == TLzOpType.sotAnd)
                {
                    if (exp.lexpr != null)
                    {
                        if (exp.lexpr is TLzCustomExpression)
                        {
                            if (!IterateCustomExpression(exp.lexpr as TLzCustomExpression, obj))
                                return false;

                        }
                        else
                            return false;
                    }
                    else
                        return false;
                    if (exp.rexpr != null)
                    {
                        if (exp.rexpr is TLzCustomExpression)
                        {
                            if (!IterateCustomExpression(exp.rexpr as TLzCustomExpression, obj))
                                return false;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                {
                    if (!Evaluate(exp))
                        return false;
                    SqlCondition newObj = new General.SqlObjects.SqlCondition(exp);
                    obj.Add(newObj);
                }
                return true;
            }
        }

        /// <summary>
        /// Accepts only "=" with both sides being a column or a constant. Each side must be a
        /// custom expression, otherwise the method returns false.
        /// </summary>
        public bool Evaluate(TLzCustomExpression exp)
        {
            if (exp.rexpr == null || exp.lexpr == null)
                return false;
            if (!(exp.rexpr is TLzCustomExpression) || !(exp.lexpr is TLzCustomExpression))
                return false;
            // Each side's own lexpr is tested, so a side counts when it wraps an attribute or a
            // constant; "a.x > 1" passes these tests and is rejected only by the operator check.
            if (!((exp.rexpr as TLzCustomExpression).lexpr is TLz_Attr))
                if (!((exp.rexpr as TLzCustomExpression).lexpr is TLz_Const))
                    return false;
            if (!((exp.lexpr as TLzCustomExpression).lexpr is TLz_Attr))
                if (!((exp.lexpr as TLzCustomExpression).lexpr is TLz_Const))
                    return false;
            if (!((exp.oper == TLzOpType.sotEqual)))
                return false;
            return true;
        }

        /// <summary>
        /// Sets this node as the parent before appending; nothing stops the same child from being
        /// appended twice.
        /// </summary>
        public void AddChild(SqlObject statement)
        {
            statement.ParentObject = this;
            ChildItems.Add(statement);
        }

        /// <summary>
        /// Replaces the cached parser object even when one exists, while the ActualStatement getter
        /// builds only when the cache is empty.
        /// </summary>
        public void RegenerateStatement()
        {
            actualStatement = CreateActualObject();
        }

        /// <summary>
        /// Derived types override this to build a parser object from their model state; the base
        /// builds none.
        /// </summary>
        protected virtual TLzComponent CreateActualObject()
        {
            return null;
        }
    }
}
