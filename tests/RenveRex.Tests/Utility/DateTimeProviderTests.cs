/*
 * Tests that DateTimeProvider passes over a time service that throws and answers from the next one
 * registered. The tests use a stub that returns a fixed time, or throws when it is given none.
 */
using System;
using RenveRex.Utility.Time;
using Xunit;

namespace RenveRex.Tests.Utility
{
    public class DateTimeProviderTests
    {
        private class FixedTimeService : IDateTimeService
        {
            private readonly DateTime? time;

            public FixedTimeService(DateTime? time)
            {
                this.time = time;
            }

            public DateTime GetTime()
            {
                if (time == null)
                    throw new InvalidOperationException("no answer");
                return time.Value;
            }
        }

        [Fact]
        public void AServiceThatFailsIsPassedOverForTheNext()
        {
            var provider = new DateTimeProvider();
            // Registered first and throwing on every call, so the date asserted below has to come
            // from the second service.
            provider.AddDateTimeService(new FixedTimeService(null));
            provider.AddDateTimeService(new FixedTimeService(new DateTime(2026, 12, 13)));

            Assert.Equal(new DateTime(2026, 12, 13), provider.GetDateTime());
        }
    }
}
