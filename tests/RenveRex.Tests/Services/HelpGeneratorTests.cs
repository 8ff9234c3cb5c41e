using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace RenveRex.Tests.Services
{
    public class HelpGeneratorTests
    {
        [Fact]
        public void GeneratorReadsItsBase64ConfigAndReportsItsOwnErrorThenAnEmptyFinishWhenItsPrerequisitesAreMissing()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string config = "{\"RootDir\":\"" + Path.Combine(dir, "BI4HelpGenerator").Replace("\\", "\\\\") + "\",\"TemplateName\":\"Pdf.html\",\"CssTheme\":\"css_theme\"," +
                "\"TranslationId\":\"1033\",\"ConnectionString\":\"Data Source=127.0.0.1;Initial Catalog=DWH;Integrated Security=True;Connect Timeout=3\"," +
                "\"DimCubeFiles\":\"" + dir.Replace("\\", "\\\\") + "\",\"CleanTmpDir\":true}";
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RenveRex.HelpGenerator.exe");
            string argument = Convert.ToBase64String(Encoding.UTF8.GetBytes(config));
            bool onMono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(onMono ? "mono" : exe, (onMono ? "\"" + exe + "\" " : "") + argument)
            {
                UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir
            };

            var lines = new List<string>();
            using (var generator = Process.Start(start))
            {
                for (string line; (line = generator.StandardOutput.ReadLine()) != null;) lines.Add(line);
                Assert.True(generator.WaitForExit(30000));
            }

            Assert.Equal(2, lines.Count);
            Assert.StartsWith("LogType.ERROR:Error : ", lines[0]);
            Assert.Equal("LogType.FINISH:", lines[1]);
            Assert.False(Directory.Exists(Path.Combine(dir, "BI4HelpGenerator")));
        }
    }
}
