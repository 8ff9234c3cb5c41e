/*
 * Result categories; ActionResult.GetResultType produces every value except CRITICAL_ERROR.
 */
namespace RenveRex.Utility.Enums
{
    public enum MessageType
    {
        WARNING,
        ERROR,
        INFO,
        CRITICAL_ERROR,
        SUCCESS
    }
}
