/*
 * Carries one error record from a package run: where it arose, its message and the package name,
 * all as plain settable strings.
 */
using System;

namespace RenveRex.SSIS.Model
{
    public class BI4DtsError
    {
        public BI4DtsError()
        {

        }

        public BI4DtsError(string Source, string Description, string PackageName)
        {
            this.Description = Description;
            this.PackageName = PackageName;
            this.Source = Source;
        }

        public string Source { get; set; }
        public String Description { get; set; }
        public string PackageName { get; set; }
    }
}
