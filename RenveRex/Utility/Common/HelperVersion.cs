/*
 * Checks whether a licence version covers a program version, ignoring the revision part.
 */
using System;

namespace RenveRex.Utility.Common
{
    public class HelperVersion
    {
        public HelperVersion()
        {
        }

        public bool CompareVersion (Version program, Version License)
        {
            Version pr = new Version($"{program.Major}.{program.Minor}.{program.Build}");
            Version lic = new Version($"{License.Major}.{License.Minor}.{License.Build}");

            if (lic >= pr)
            {
                return true;
            }
            return false;

        }

    }

}
