using System;
using RenveRex.Licensing;
using RenveRex.Model;
using Xunit;

namespace RenveRex.Tests.Services
{
    /// <summary>
    /// The checks process and deployment run on the instance's licence (LicenseHelper).
    /// </summary>
    public class LicenceChecksTests
    {
        private static LicenseXml Licence(bool offline, string expires, string maxVersion)
        {
            var licence = new LicenseXml { IsOffline = offline, ExpirationDate = expires, RegistrationKey = "KEY" };
            licence.LicenseInformation.EnhancementMaxVer = maxVersion;
            return licence;
        }

        [Fact]
        public void AnExpiredLicenceIsRefused()
        {
            var helper = new LicenseHelper();
            var today = new DateTime(2026, 12, 13);

            Assert.False(helper.ChkLicenseExpDate(Licence(true, "2026-12-12", "9.0.0"), today));
            Assert.True(helper.ChkLicenseExpDate(Licence(true, "2026-12-13", "9.0.0"), today));
        }

        [Fact]
        public void AVersionNewerThanTheOfflineLicenceCoversIsRefused()
        {
            var helper = new LicenseHelper();

            Assert.False(helper.ChkLicenseEnhDate(Licence(true, "2099-01-01", "5.6.0"), new Version(5, 6, 1)));
            Assert.True(helper.ChkLicenseEnhDate(Licence(true, "2099-01-01", "5.6.0"), new Version(5, 6, 0)));
        }

        [Fact]
        public void AnOnlineLicenceIsRefusedWhenTheLicenceServiceDoesNotAnswer()
        {
            LicensingServiceTests.WithLicenceServiceNotAnswering(port =>
                Assert.ThrowsAny<Exception>(() => new LicenseHelper().ChkLicenseEnhDate(Licence(false, "2099-01-01", "9.0.0"), new Version(5, 6, 0))));
        }
    }
}
