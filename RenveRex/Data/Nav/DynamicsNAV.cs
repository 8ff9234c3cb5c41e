/*
 * Maps NAV release labels to numeric version strings; "NAV 2009" maps to "6.0".
 */
using RenveRex.Data.Module;
using System.Collections.Generic;

namespace RenveRex.Data.Nav
{
    public class DynamicsNAV
    {
        public static Dictionary<string, string> Versions
        {
            get
            {
                // Built fresh on each read, so changes to a returned dictionary do not reach later
                // readers.
                return new Dictionary<string, string>() {
                    { "NAV 3.1",  "3.1" },
                    { "NAV 3.6",  "3.6" },
                    { "NAV 3.7",  "3.7" },
                    { "NAV 4.0",  "4.0" },
                    { "NAV 5.0",  "5.0" },
                    { "NAV 2009", "6.0" }
                };
            }
        }
    }
}
