using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.Services
{
    /// <summary>
    /// The contracts the program imports by name or type (App, the services) are each exported by
    /// exactly one class of the program's assembly, so MEF can satisfy every import. Read from the
    /// attributes, since MEF's catalog loads every type, WPF's included, which Mono lacks.
    /// </summary>
    public class ServiceExportsTests
    {
        private static string Contract(CustomAttributeData export, Type exporter)
        {
            var arguments = export.ConstructorArguments;
            if (arguments.Count == 0) return exporter.FullName;
            return arguments[0].Value as string ?? ((Type)arguments[0].Value).FullName;
        }

        [Fact]
        public void EachImportedContractHasOneExport()
        {
            Type[] types;
            try { types = typeof(LoggerService).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }

            // App's own imports (the logger, the wizard log and the update services) are matched by AppCompositionTests.
            Assert.All(new[] { "RenveRex.Model.Interface.Services.IAgentJobService", "RenveRex.Data.ILicenseProvider", "DatabaseAgentJob" }, contract =>
                Assert.Single(types.Where(t => t.GetCustomAttributesData().Any(a => a.AttributeType == typeof(ExportAttribute) && Contract(a, t) == contract))));
        }
    }
}
