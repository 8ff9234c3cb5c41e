using System;
using System.IO;
using System.Reflection;
using System.Threading;
using RenveRex.BI4Installation;
using RenveRex.Model;
using RenveRex.Utility.Common;
using Xunit;

namespace RenveRex.Tests.Installation
{
    /// <summary>
    /// The one-click installation (InstanceInstallation.Run; with every step switched off no server is asked) and
    /// its framework check.
    /// </summary>
    public class InstanceInstallationTests
    {
        [Fact]
        public void MetadataIsReadFromTheSourceOnlyWhenNoneIsSavedInTheInstanceFolder()
        {
            // DSMetaData reads the saved file while ReadMetaDataFromAX is false, and the source when it is true.
            Assert.False(RunInstallation(saveMetadataFile: true).ReadMetaDataFromAX);
            Assert.True(RunInstallation(saveMetadataFile: false).ReadMetaDataFromAX);
        }

        /// <summary>
        /// The installation's first step asks the warehouse server whether the warehouse and its framework exist,
        /// over the connection string the warehouse source builds. With no server there the connection fails (under
        /// Mono SqlClient cannot connect at all), not the string: a key SqlClient refuses throws ArgumentException.
        /// </summary>
        [Fact]
        public void FrameworkCheckConnectsWithTheWarehouseConnectionString()
        {
            var instance = new RalreTo { WarehouseDataSource = new DatabaseDataSource { ServerInstanceName = "localhost,1", DatabaseName = "RenveRexDWH" } };
            var installation = new InstanceInstallation { Instance = instance };

            foreach (string check in new[] { "DBExists", "FrameworkExists" })
            {
                PropertyInfo exists = typeof(InstanceInstallation).GetProperty(check, BindingFlags.NonPublic | BindingFlags.Instance);
                var refused = Assert.Throws<TargetInvocationException>(() => exists.GetValue(installation));
                Assert.False(refused.InnerException is ArgumentException, refused.InnerException.Message);
            }
        }

        [Fact]
        public void AManualScriptsDeployThatThrowsLeavesLaterDeploysUnlimited()
        {
            // A deployment service with no instance throws as soon as the stage deploy starts.
            var deployment = (RenveRex.Service.DeploymentService)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(RenveRex.Service.DeploymentService));
            var instance = new RalreTo();
            var installation = new InstanceInstallation { Instance = instance, DeploymentService = deployment };
            installation.DeselectAll();
            installation.DeployManualScripts = true;

            MethodInfo step = typeof(InstanceInstallation).GetMethod("DeployManualScriptsWrapper", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Throws<TargetInvocationException>(() => step.Invoke(installation, null));
            Assert.False(instance.DeployOnlyManualScripts);
            Assert.False(deployment.IsCustomDeployment);
        }

        private static RalreTo RunInstallation(bool saveMetadataFile)
        {
            string folder = Path.Combine(Path.GetTempPath(), "rr-install-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                if (saveMetadataFile)
                {
                    // The tables file DSMetaData writes when it reads the source's metadata.
                    string tablesFile = new HelperInstanceFolderFile(folder).mdTablesFileName;
                    Directory.CreateDirectory(Path.GetDirectoryName(tablesFile));
                    File.WriteAllText(tablesFile, "");
                }

                var instance = new RalreTo { Name = "Demo", InstancePath = folder, ReadMetaDataFromAX = false };
                var installation = new InstanceInstallation { Instance = instance };
                installation.DeselectAll();
                var finished = new ManualResetEventSlim();
                installation.StepCompleted += (s, e) => { if (e.Message != null && e.Message.StartsWith("Installation completed")) finished.Set(); };

                installation.Run();

                Assert.True(finished.Wait(TimeSpan.FromSeconds(60)));
                return instance;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
