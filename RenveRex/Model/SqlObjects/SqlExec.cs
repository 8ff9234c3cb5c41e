/*
 * Wraps an MSSQL EXECUTE statement. Rebuilding it yields a new, empty execute object that carries
 * nothing from this wrapper.
 */
using gudusoft.gsqlparser;

namespace RenveRex.Model.SqlObjects
{
    public class SqlExec : SqlStatement
    {
        public SqlExec(TMssqlExecute exec) : base(exec)
        {

        }

        public SqlExec()
        {

        }

        protected override TLzComponent CreateActualObject()
        {
            TMssqlExecute exec = new TMssqlExecute(TDbVendor.DbVMssql);
            
            return exec;
        }
    }
}
