/*
 * Gives each SQL Server version its own bit so that several can combine in one value; All is
 * 1|2|4|8 = 15.
 */
using System;
using System.ServiceModel.Channels;

namespace RenveRex.Model.General.Database.DataTypes
{
    [Flags]
    public enum ESqlServerVersion
    {
        None = 0,
        v9_00 = 1,
        v10_00 = 2,
        v10_50 = 4,
        v11_00 = 8,
        All = v9_00 | v10_00 | v10_50 | v11_00,
    }
}
