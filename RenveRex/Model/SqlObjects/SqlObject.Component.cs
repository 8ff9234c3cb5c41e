using gudusoft.gsqlparser;

namespace RenveRex.Model.SqlObjects
{
    public partial class SqlObject
    {
        /// <summary>
        /// Wraps a parser object; name and text start as the object's SQL text, and subclasses
        /// replace them with what they read from it.
        /// </summary>
        public SqlObject(TLzComponent component)
        {
            actualStatement = component;
            if (component != null)
            {
                text = component.AsText;
                name = component.AsText;
            }
        }
    }

    public partial class SqlStatement
    {
        public SqlStatement(TLzComponent component) : base(component)
        {
        }
    }
}
