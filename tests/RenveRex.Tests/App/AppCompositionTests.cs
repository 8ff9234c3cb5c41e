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
    /// MefLibrary.InitializeParts fills App's imports from the catalog of the program's own assembly
    /// (the DirectoryCatalog beside it adds no parts). App is a WPF Application, which cannot load
    /// under Mono, so a plain object carries its import contracts. Under Mono AssemblyCatalog throws
    /// on the types with WPF fields and members, so the catalog holds the types MEF can read, and the
    /// exports are matched by definition, not created (their parts need a composed MefLibrary).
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
        }

        private static bool Readable(Type type)
        {
            try { new TypeCatalog(type).SelectMany(part => part.ExportDefinitions).ToList(); return true; }
            catch (Exception) { return false; }
        }

        [Fact]
        public void EachOfAppsImportsHasExactlyOneExportInTheProgramsCatalog()
        {
            Type[] types;
            try { types = typeof(SqlInstanceHelper).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            var catalog = new TypeCatalog(types.Where(Readable));

            var imports = AttributedModelServices.CreatePart(new AppImports()).ImportDefinitions;

            Assert.Equal(6, imports.Count());
            Assert.All(imports, import => Assert.Single(catalog.GetExports(import)));
        }
    }
}
