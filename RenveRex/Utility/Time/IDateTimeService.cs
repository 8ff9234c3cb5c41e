/*
 * Interface with a single method, GetTime, that returns a DateTime.
 */
using System;

namespace RenveRex.Utility.Time
{
    public interface IDateTimeService
    {
        DateTime GetTime();
    }
}
