/*
 * Maps display labels of AX releases to version strings. The getter builds a new dictionary on
 * each read, so one caller's edits never show up for another.
 */
using System.Collections.Generic;

namespace RenveRex.Data.AX
{
    public class DynamicsAX
    {
        public static Dictionary<string, string> Versions
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "AX 3.0",        "3.0" },
                    { "AX 4.0",        "4.0" },
                    { "AX 2009",       "5.0" },
                    { "AX 2012",       "6.0" },
                };
            }
        }
    }
}
