using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using RenveRex.Data;
using RenveRex.Service;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// The custom-deployment flag of DeploymentService is one value, whether DeployEditedDimension
    /// or the one-click installation (IsCustomDeployment) sets it, and DeployAll reads it.
    /// </summary>
    public class CustomDeploymentTests
    {
        [Fact]
        public void TheFullDeploymentOfAnEditedDimensionRunsAsACustomDeployment()
        {
            var licence = new LicenceReadStopsTheDeployment();
            var service = new DeploymentService(null, licence.Instance, null, null, null, null, null, null, false, null, null, null, null, null);
            licence.Service = service;

            Assert.Throws<InvalidOperationException>(() => service.DeployEditedDimension(null));

            Assert.True(licence.CustomWhenDeployAllStarted);
        }

        /// <summary>
        /// DeployAll first reads the licence: keeps whether the service was then in a custom
        /// deployment, and stops the run there.
        /// </summary>
        private class LicenceReadStopsTheDeployment : RealProxy
        {
            public DeploymentService Service;
            public bool CustomWhenDeployAllStarted;

            public LicenceReadStopsTheDeployment() : base(typeof(ILicenseProvider)) { }

            public ILicenseProvider Instance => (ILicenseProvider)GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                CustomWhenDeployAllStarted = Service.IsCustomDeployment;
                return new ReturnMessage(new InvalidOperationException("stop"), (IMethodCallMessage)msg);
            }
        }
    }
}
