/*
 * Field data types with fixed integer codes; each member states its value explicitly.
 */
using System;

namespace AXServerConnector.Model.Metadata
{
    public enum ESFieldType
    { 
     String=0,
        Integer=1,
        Real=2,
        Date=3,
        Enum=4,
        RString=5,
        UtcDateTime=6,
        Container=7,
        VarString=8,
        Record=9,
        Class=10,
        UserType=11,
        AnyType=12,
        BLOB=13,
        Void=14,
        Guid=15,
        Int64=16,
        Time=17,
        Int32=18,
        Double=19,
        DateTime=20,
        Object=21,
        /// <summary>
        /// Set to 100, apart from the run from 0 to 21.
        /// </summary>
        Unknnown=100
    }
}
