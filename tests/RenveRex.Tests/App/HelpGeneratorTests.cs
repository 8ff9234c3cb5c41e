/*
 * Two tests of the help generator's input. The first starts the generator as a child process in a
 * fresh temp folder, passing its JSON config base64-encoded as the only argument. It then reads
 * the first three lines of standard output and checks the template files unpacked under RootDir.
 * The second builds the config from a warehouse data source and checks that
 * System.Data.SqlClient's builder parses its connection string back intact.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace RenveRex.Tests.App
{
    public class HelpGeneratorTests
    {
        [Fact]
        public void GeneratorReadsItsBase64ConfigAndExtractsItsTemplateFilesBeforeBuildingTheHtml()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // Backslashes are doubled because the paths go into JSON string literals, where a lone
            // backslash starts an escape: C:\Temp\x is written as C:\\Temp\\x and decodes back to
            // C:\Temp\x.
            string config = "{\"RootDir\":\"" + Path.Combine(dir, "BI4HelpGenerator").Replace("\\", "\\\\") + "\",\"TemplateName\":\"Pdf.html\",\"CssTheme\":\"css_theme\"," +
                "\"TranslationId\":\"1033\",\"ConnectionString\":\"Data Source=127.0.0.1;Initial Catalog=DWH;Integrated Security=True;Connect Timeout=3\"," +
                "\"DimCubeFiles\":\"" + dir.Replace("\\", "\\\\") + "\",\"CleanTmpDir\":true}";
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RenveRex.HelpGenerator.exe");
            string argument = Convert.ToBase64String(Encoding.UTF8.GetBytes(config));
            // The Mono.Runtime type resolves only under Mono; there the exe is run through the
            // mono launcher with its quoted path before the argument, and elsewhere it is started
            // directly.
            bool onMono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(onMono ? "mono" : exe, (onMono ? "\"" + exe + "\" " : "") + argument)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir
            };

            var lines = new List<string>();
            using (var generator = Process.Start(start))
            {
                // Standard error is redirected, so it is drained asynchronously into an empty
                // handler; a full error pipe could otherwise block the child while the test reads
                // standard output.
                generator.ErrorDataReceived += (s, e) => { };
                generator.BeginErrorReadLine();
                // ReadLine runs before the count test, so the loop ends at end of stream or after
                // a fourth line is read and dropped; with fewer than three lines, lines[2] below
                // throws and fails the test.
                for (string line; (line = generator.StandardOutput.ReadLine()) != null && lines.Count < 3;) lines.Add(line);
                if (!generator.WaitForExit(30000)) generator.Kill();
            }

            // The embedded BI4HelpGenerator.zip is extracted beside it; building the html then needs a browser and the warehouse.
            Assert.Equal("LogType.INFO:Generating html script...", lines[2]);
            string template = File.ReadAllText(Path.Combine(dir, "BI4HelpGenerator", "Pdf.html"));
            Assert.Contains("function Transform(showTopProcs, showTopTables)", template);
            Assert.True(File.Exists(Path.Combine(dir, "BI4HelpGenerator", "json2html.min.js")));
            Assert.True(Directory.Exists(Path.Combine(dir, "BI4HelpGenerator", "css_theme")));
        }

        /// <summary>
        /// The help generation dialog hands the generator the warehouse's connection string (built with
        /// Microsoft.Data.SqlClient, trusting the server certificate) in its config; the generator, like the
        /// program's other System.Data.SqlClient readers of it, must be able to open it.
        /// </summary>
        [Fact]
        public void ConfigHandsTheGeneratorAWarehouseConnectionStringSystemDataSqlClientAccepts()
        {
            var warehouse = new RenveRex.Model.DatabaseDataSource("127.0.0.1", "DWH", new RenveRex.Model.DatabaseCredentials { AuthenticationType = RenveRex.Model.AuthenticationType.Sql, UserName = "bi", Password = "p;w'd" });
            var config = new RenveRex.Resource.Dialogs.ConfigData("root", "Pdf.html", "css_theme", "1033", 0, warehouse.GetConnectionString(true, false), "wizard", true,
                "1.0", "127.0.0.1", "DWH", "127.0.0.1", "AS", false, 0, true, false);

            // This builder throws ArgumentException on any keyword it does not support, so
            // constructing it is already part of the check.
            var cs = new System.Data.SqlClient.SqlConnectionStringBuilder(config.ConnectionString);

            Assert.Equal("127.0.0.1", cs.DataSource);
            Assert.Equal("DWH", cs.InitialCatalog);
            // A password holding ; and ' only comes back whole if the connection string quoted it
            // correctly.
            Assert.Equal("p;w'd", cs.Password);
            Assert.True(cs.TrustServerCertificate);
        }
    }
}
