/*
 * Exception from license provision that keeps the license key and a path and lists both in
 * Message4BI.
 */
using System;

namespace RenveRex.Utility.Exceptions
{
    public class LicenseProviderException : BI4Exception, IBI4Exception
    {
        public string LicenseKey { get; private set; }
        public string Path { get; private set; }

        public LicenseProviderException(string code, string message, string licenseKey, string path, Exception innerException, string methodName = "")
            : base(code, message, innerException, methodName)
        {
            LicenseKey = licenseKey;
            this.Path = path;
        }


        public override string Message4BI()
        {
            string tmp = "Code: " + this.Code + "";
            tmp = tmp + "\n\nMethod name: " + this.MethodName;
            // License key and path are always written, so an empty or null value shows as a bare
            // label between the method name and Source.
            tmp = tmp + "\n\nLicense key: " + this.LicenseKey;
            tmp = tmp + "\n\nPath: " + this.Path;
            tmp = tmp + "\n\nSource: " + this.Source;
            tmp = tmp + "\n----------------\n\nBI4Message: " + this.Message;
            return tmp;
        }
    }
}
