/*
 * Exception built from a code alone, with an empty message and no inner exception.
 */
namespace RenveRex.Utility.Exceptions
{
    public class OldLicenseException : BI4Exception, IBI4Exception
    {
        public OldLicenseException(string code) : base(code, "", null) { }
    }
}
