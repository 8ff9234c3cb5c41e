using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using RenveRex.Common.HelpClasses;
using RenveRex.Model.Interface.Services;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.LoggerService.WizardLog;
using Xunit;

namespace RenveRex.Tests.App
{
    /// <summary>
    /// MefLibrary.InitializeParts fills App's imports (and its parts') from the catalog of the program's own assembly
    /// (the DirectoryCatalog beside it adds no parts). App is a WPF Application, which cannot load
    /// under Mono, so a plain object carries its import contracts. Under Mono AssemblyCatalog throws
    /// on the types with WPF fields and members, so the catalog holds the classes exported under App's
    /// contracts, and the exports are matched by definition, not created (their parts need a composed
    /// MefLibrary).
    /// </summary>
    public class AppCompositionTests
    {
        private class AppImports
        {
            [Import("SqlInstanceHelper")]
            public SqlInstanceHelper SqlInstanceHelper { get; set; }
            [Import(typeof(IBI4LogService))]
            private IBI4LogService WizardLogService { get; set; }
            // App's [Import("AppInstance")] AppInstance is left out: AppInstance does not load under
            // Mono, since its field "private Window _mainWindow;" needs PresentationFramework.
            [Import]
            private IAutoProcessService AutoProcessService { get; set; }
            [Import(typeof(IQuickUpdateService))]
            private IQuickUpdateService QuickUpdateService { get; set; }
            [Import(typeof(IWriteBackService))]
            private IWriteBackService WriteBackService { get; set; }
            [Import(typeof(ILoggerService))]
            private ILoggerService Logger { get; set; }
            // Imported by the services and tabs App's parts compose: the agent-job service and its job,
            // the licence provider.
            [Import(typeof(IAgentJobService))]
            private IAgentJobService AgentJobService { get; set; }
            [Import("DatabaseAgentJob")]
            private RenveRex.Model.DatabaseAgentJob DatabaseAgentJob { get; set; }
            [Import(typeof(RenveRex.Data.ILicenseProvider))]
            private RenveRex.Data.ILicenseProvider LicenseProvider { get; set; }
        }

        [Fact]
        public void EachOfAppsImportsHasExactlyOneExportInTheProgramsCatalog()
        {
            Type[] types;
            try { types = typeof(SqlInstanceHelper).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            var imports = AttributedModelServices.CreatePart(new AppImports()).ImportDefinitions;
            // The catalog holds the classes exported under App's contracts, read from their attributes:
            // reading every type would make Mono fail the types with WPF fields for the rest of the run.
            var contractNames = imports.Select(i => i.ContractName).ToList();
            var catalog = new TypeCatalog(types.Where(t => t.GetCustomAttributesData()
                .Where(a => typeof(ExportAttribute).IsAssignableFrom(a.AttributeType))
                .Any(a => contractNames.Contains(a.ConstructorArguments.Select(arg => arg.Value is Type type ? AttributedModelServices.GetContractName(type) : arg.Value as string)
                    .FirstOrDefault() ?? t.FullName))));

            Assert.Equal(9, imports.Count());
            Assert.All(imports, import => Assert.Single(catalog.GetExports(import)));
        }
    }
}
