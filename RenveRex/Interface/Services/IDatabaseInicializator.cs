/*
 * Contract for checking, and if needed initializing, a database.
 */
namespace RenveRex.Interface.Services
{
    public interface IDatabaseInicializator
    {
        /// <summary>
        /// isNewDatabase is passed by ref, so implementations can set it for the caller.
        /// </summary>
        bool CheckAndInitializeDatabase(ref bool isNewDatabase, bool forceDropDatabase);
    }
}
