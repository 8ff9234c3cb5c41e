/*
 * Six update-area options, each of three prefixes paired with All and FactOnly variants.
 */
namespace RenveRex.Service.Customization
{
    public enum UpdateAreaType
    {
        /// <summary>
        /// Explicit numbers keep each member's integer value fixed even if members are reordered.
        /// </summary>
        StageDwhAnalyticsAll = 0,
        StageDwhAnalyticsFactOnly = 1,
        DwhAnalyticsAll = 2,
        DwhAnalyticsFactOnly = 3,
        AnalyticsAll = 4,
        AnalyticsFactOnly = 5
    }
}
