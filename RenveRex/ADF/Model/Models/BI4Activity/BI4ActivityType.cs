/*
 * Six activity kinds, with default underlying values 0 through 5.
 */
namespace RenveRex.ADF.Model.Models.BI4Activity
{
    public enum BI4ActivityType
    {
        COPY,
        WEB,
        CUSTOM,
        IF_CONDITION,
        STORED_PROCEDURE,
        USQL
    }
}
