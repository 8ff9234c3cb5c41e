/*
 * A SqlObject for one join condition. The two-argument constructor uses the given string as both
 * Name and Text, and JoinQualType is stored as given.
 */
namespace RenveRex.Model.SqlObjects
{
    public class SqlJoinQual : SqlObject
    {
        public SqlJoinQual()
        {
        }

        public SqlJoinQual(gudusoft.gsqlparser.TLzComponent component, string name) : base(component)
        {
            this.text = name;
            this.name = name;            
        }

        public SqlJoinQualType JoinQualType { get; set; }
    }
}
