using System;
using RenveRex.Model.General.Instance;

namespace RenveRex.Utility.SSIS
{
    public static class Helper
    {
        /// <summary>
        /// The analysis partitions (current, intermediate, archive) are merged and processed by the SSIS
        /// process flow: they need that flow enabled and a server of a version an SSIS connector exists for,
        /// major version 13 to 16 (SQL Server 2016 to 2022). The process type is the callers' check.
        /// </summary>
        public static bool CanUseAnalysisPartition(bool isSSISEditPFEnabled, ProcessType processType, string serverEdition, string serverVersion)
        {
            int major;
            return isSSISEditPFEnabled && !string.IsNullOrEmpty(serverEdition)
                && int.TryParse((serverVersion ?? string.Empty).Split('.')[0], out major) && major >= 13 && major <= 16;
        }
    }
}
