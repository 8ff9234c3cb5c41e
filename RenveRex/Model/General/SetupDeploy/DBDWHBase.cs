/*
 * Base for a database object identified by schema and name, with an IsSelected flag for choosing
 * it.
 */
namespace RenveRex.Model.General.SetupDeploy
{
    public abstract class DBDWHBase
    {
        public string Schema { get; set; }

        public string Name { get; set; }

        public bool IsSelected { get; set; }

        protected DBDWHBase()
        {
        }
    }
}
