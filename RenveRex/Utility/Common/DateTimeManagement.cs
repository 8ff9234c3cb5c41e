/*
 * Builds and returns a new DateTimeProvider with four time services registered in a fixed order.
 * Each call creates a fresh provider, so services added to one provider never appear in another.
 */
namespace RenveRex.Utility.Common
{
    using RenveRex.Utility.Time;

    public class DateTimeManagement
    {
        public DateTimeManagement( )
        {
        }

        public DateTimeProvider InitializeActualDateTime( )
        {
            DateTimeProvider dateTimeProvider = new DateTimeProvider();

            dateTimeProvider.AddDateTimeService(new RenveRexDateTimeService());
            dateTimeProvider.AddDateTimeService(new GeonamesDateTimeService());
            dateTimeProvider.AddDateTimeService(new TimeApiDateTimeService());
            dateTimeProvider.AddDateTimeService(new EarthToolsDateTimeService());

            return dateTimeProvider;
        }
    }
}
