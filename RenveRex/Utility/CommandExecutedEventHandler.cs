/*
 * Parameterless void delegate for handlers that receive no event data.
 */
namespace RenveRex.Utility
{
    public delegate void CommandExecutedEventHandler();
}
