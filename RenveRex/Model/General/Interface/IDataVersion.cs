/*
 * Groups type and version strings for analysis, RenveRex, data source and SQL, and reports whether
 * translation is needed.
 */
namespace RenveRex.Model.General.Interface
{
    public interface IDataVersion
    {
        string AnalysisType { get; set; }
        string AnalysisVersion { get; set; }

        string RenveRexVersion { get; set; }
        string DataSourceVersion { get; set; }

        string SqlType { get; set; }
        string SqlVersion { get; set; }

        bool TranslateNeeded();
    }
}
