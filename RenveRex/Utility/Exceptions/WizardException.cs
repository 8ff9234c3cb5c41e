/*
 * Wizard exception; the message-only constructor passes null for code, inner exception and method
 * name, while the other forwards all four.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class WizardException : BI4Exception, IBI4Exception
    {
        public WizardException(string message) : base(null, message, null, null)
        {
        }
        public WizardException(string code, string message, Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {
           
        }
    }
}
