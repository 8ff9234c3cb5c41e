/*
 * Aggregation choices for tabular measures, each with an explicit number. Most have an upper-case
 * function name as their Description, such as DISTINCTCOUNT.
 */
using System.ComponentModel;

namespace RenveRex.Model.Enums
{
    public enum TabularMeasureAgregateFunction
    {
        [Description("SUM")]
        Sum = 0,
        [Description("AVERAGE")]
        Average = 1,
        [Description("COUNT")]
        Count = 2,
        [Description("MIN")]
        Min = 3,
        [Description("MAX")]
        Max = 4,
        [Description("DISTINCTCOUNT")]
        DistinctCount = 5,

        [Description("FIRSTNONBLANK")]
        First = 6,

        [Description("LASTNONBLANK")]
        Last = 7,

        /// <summary>
        /// LastChild and FirstChild carry no Description, so a lookup by description finds no text
        /// for them. Note that Last is 7 but LastChild is 8.
        /// </summary>
        LastChild = 8,
        FirstChild = 9,
        [Description("DISTINCTCOUNTNOBLANK")]
        DistinctCountNoBlank = 10,
    }
}
