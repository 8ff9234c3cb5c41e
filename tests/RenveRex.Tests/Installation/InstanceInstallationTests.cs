using System;
using System.IO;
using System.Threading;
using RenveRex.BI4Installation;
using RenveRex.Model;
using RenveRex.Utility.Common;
using Xunit;

namespace RenveRex.Tests.Installation
{
    /// <summary>
    /// The one-click installation (InstanceInstallation.Run) with every step switched off: no server is asked.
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
