/*
 * Defines the log categories used in console lines and a holder pairing a message with its type.
 */
namespace RenveRex
{
    public enum LogType { INFO, WARNING, ERROR, FINISH }

    public class LogData
    {
        public string Message { get; set; }
        public LogType Type { get; set; }
        public LogData(string Message, LogType Type)
        {
            this.Message = Message;
            this.Type = Type;
        }
    }
}
