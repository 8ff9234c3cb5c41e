using System.Collections.Generic;
using AXServerConnector.Model.Metadata;
using RenveRex.Model;
using RenveRex.Model.AX;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// The framework deploy registers the instance in setup.Instance (DeployStageWorker.InitDBInstance);
    /// the AX dimensions filter their translations by the LanguageCode it stores.
    /// </summary>
    public class InstanceRegistrationTests
    {
        [Fact]
        public void InstanceRowStoresTheSourcesCodeOfTheInstanceLanguage()
        {
            var instance = new BI4AXInstance { Name = "Sales", Language = "1031" };
            instance.DataSources.Add(new AXDatabaseDataSource
            {
                AXDataSourceLanguages = new List<SLangDesc> { new SLangDesc { ISOCode = "en-us", LCID = 1033 }, new SLangDesc { ISOCode = "de", LCID = 1031 } }
            });

            string sql = instance.InsertInstanceToDBString();

            Assert.Contains("INSERT INTO [setup].[Instance]", sql);
            Assert.EndsWith("@Language = N'1031', @LanguageCode = N'de';", sql);
        }
    }
}
