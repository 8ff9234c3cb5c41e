/*
 * Builds a wkhtmltopdf command line from a page address, optional header and footer text and an
 * output path, then runs it without a window. A timeout, a non-zero exit code or a missing output
 * file becomes an exception; the two failure cases carry the program's error output.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Codaxy.WkHtmlToPdf
{
    public class PdfDocument
    {
        public string Url { get; set; }
        public string HeaderLeft { get; set; }
        public string HeaderRight { get; set; }
        public string FooterCenter { get; set; }
    }

    /// <summary>
    /// Converts a page to PDF by running the wkhtmltopdf program: the one at
    /// WkHtmlToPdfPath, or where that file is absent, the one on the PATH.
    /// </summary>
    public static class PdfConvert
    {
        public static void ConvertHtmlToPdf(PdfDocument document, PdfConvertEnvironment environment, PdfOutput output)
        {
            // File.Exists is false for a null or empty path, so an unset path also falls back to
            // the PATH.
            string program = File.Exists(environment.WkHtmlToPdfPath) ? environment.WkHtmlToPdfPath : "wkhtmltopdf";

            var arguments = new StringBuilder("-q");
            AddOption(arguments, "--header-left", document.HeaderLeft);
            AddOption(arguments, "--header-right", document.HeaderRight);
            AddOption(arguments, "--footer-center", document.FooterCenter);
            arguments.AppendFormat(" \"{0}\" \"{1}\"", document.Url, output.OutputFilePath);

            var startInfo = new ProcessStartInfo(program, arguments.ToString())
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            using (var process = Process.Start(startInfo))
            {
                // Standard error is read asynchronously before waiting, so a full error pipe
                // cannot stall the program while this code waits for it to exit.
                var error = process.StandardError.ReadToEndAsync();
                // WaitForExit takes milliseconds. The process is killed before the timeout
                // exception is thrown.
                if (!process.WaitForExit(environment.Timeout))
                {
                    process.Kill();
                    throw new PdfConvertTimeoutException();
                }
                // A failing exit code and a missing output file both count as failure. By then the
                // process has exited, so error.Result holds all of standard error.
                if (process.ExitCode != 0 || !File.Exists(output.OutputFilePath))
                    throw new PdfConvertException("Html to PDF conversion of '" + document.Url + "' failed. Wkhtmltopdf output: \r\n" + error.Result);
            }
        }

        /// <summary>
        /// Null or empty values add nothing. For example, HeaderLeft "Page" appends --header-left
        /// "Page".
        /// </summary>
        static void AddOption(StringBuilder arguments, string option, string value)
        {
            if (!string.IsNullOrEmpty(value))
                arguments.AppendFormat(" {0} \"{1}\"", option, value);
        }
    }
}
