/*
 * Returns the message of the innermost exception in an InnerException chain, the same walk as
 * ExceptionExtension.DetailMessage but called as a plain static method.
 */
using System;

namespace RenveRex.Utility
{
    public static class ExceptionMessage
    {
        #region Methods - public
        public static string GetDetailMessage(Exception exc)
        {
            string message = string.Empty;
            while (true)
            {
                // Outer messages are dropped, so a wrapper around an SqlException yields only the
                // SqlException's message.
                if (exc.InnerException != null)
                {
                    exc = exc.InnerException;
                    continue;
                }
                else
                {

                    message = exc.Message;
                    break;
                }

            }
            return message;
        }
        #endregion
    }
}
