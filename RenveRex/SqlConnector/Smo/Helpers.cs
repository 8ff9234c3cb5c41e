/*
 * Holds a shared string constant, a default financial dimension name.
 */
namespace RenveRex.SqlConnector.Smo
{
    public class Helpers
    {
        #region Constants

        public const string FIN_DIM_DEFAULT_NAME = "FinancialDimension";

        #endregion Constants
    }
}
