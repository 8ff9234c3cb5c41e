namespace RenveRex.Utility
{
    /// <summary>
    /// Extension to Exception that enables definition of dedicated message for the user
    /// </summary>
    public interface IBI4Exception
    {
        /// <summary>
        /// This property will be logged as user message
        /// </summary>
        string Message4BI();
        /// <summary>
        /// Error code parameter is the code of logger message
        /// </summary>
        string Code { get; }

        /// <summary>
        /// Name of the method where errors happens
        /// </summary>
        string MethodName { get; }

        /// <summary>
        /// Colloquial parameter that defines the technical error message
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Exception stack trace. It will be logged as an inner exception separately 
        /// </summary>
        string StackTrace { get; }
    }
}
