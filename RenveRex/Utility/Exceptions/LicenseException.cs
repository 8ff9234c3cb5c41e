/*
 * Exception built from a code alone, with an empty message and no inner exception.
 */
namespace RenveRex.Utility.Exceptions
{
    public class LicenseException : BI4Exception, IBI4Exception
    {
        public LicenseException(string code) : base(code, "", null) { }
    }
}
