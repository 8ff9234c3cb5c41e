/*
 * Tracks which wizard data sources are loaded as flags that reset methods clear in groups and
 * AreAllWizardDataSourcesLoaded combines into one readiness check, which also requires the current
 * target mode to match LastLoadedMode.
 */
namespace RenveRex.Model.WizardDataSource
{
    public class WizardSourcesLoadInfo
    {
        public bool IsAnalysisDbLoaded { get; set; }
        public bool IsTabularDbLoaded { get; set; }
        public bool AreTabularCubePartitionsLoaded { get; set; }
        /// <summary>
        /// While null, IsAnalysisLoaded returns false for every mode.
        /// </summary>
        public InstanceTargetMode? LastLoadedMode { get; set; } = null;
        public bool IsMetadataLoaded { get; set; }
        public bool IsPbiDatamartMetadataLoaded { get; set; }
        public bool AreFrameworkTablesLoaded { get; set; }
        public bool IsMergedTablesCollectionLoaded { get; set; }
        public WizardSourcesLoadInfo()
        { }
        /// <summary>
        /// Leaves IsPbiDatamartMetadataLoaded and LastLoadedMode unchanged.
        /// </summary>
        public void SetLoadedFalse() 
        {
            IsMergedTablesCollectionLoaded = false;
            IsMetadataLoaded = false;
            AreFrameworkTablesLoaded = false;
            IsAnalysisDbLoaded = false;
            IsTabularDbLoaded = false;
            AreTabularCubePartitionsLoaded = false;
        }
        public void SetAnalysisDbLoadedFalse() 
        { 
            IsAnalysisDbLoaded = false;
            IsTabularDbLoaded = false;
        }
       
        /// <summary>
        /// IsPbiDatamartMetadataLoaded and AreTabularCubePartitionsLoaded take no part in this
        /// check.
        /// </summary>
        public bool AreAllWizardDataSourcesLoaded(InstanceTargetMode currentTargetMode) 
        {
            return IsMergedTablesCollectionLoaded && AreFrameworkTablesLoaded && IsMetadataLoaded && IsAnalysisLoaded(currentTargetMode);
        }
        public bool IsAnalysisLoaded(InstanceTargetMode currentTargetMode) 
        {
            // A mode change, e.g. last loaded Tabular but now Dwh, gives false even when
            // IsAnalysisDbLoaded is true.
            if (currentTargetMode == LastLoadedMode)
            {
                if (currentTargetMode == InstanceTargetMode.Analysis_MultiDim) return IsAnalysisDbLoaded;
                else if (currentTargetMode == InstanceTargetMode.Analysis_Tabular || currentTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint) return IsTabularDbLoaded;
                else if (currentTargetMode == InstanceTargetMode.Dwh) return IsAnalysisDbLoaded;
            }
            // Reached on a mode mismatch or a mode not listed above.
            return false;
        }
        public void SetMetadataLoadedFalse() 
        { 
            IsMetadataLoaded = false;
            // Also clearing IsAnalysisDbLoaded makes MultiDim and Dwh analysis count as unloaded,
            // while the tabular flag stays set.
            IsAnalysisDbLoaded = false; 
        }
        public void SetPbiDatamartMetadataLoadedFalse() => IsPbiDatamartMetadataLoaded = false;
        public void SetFrameworkTablesLoadedFalse() 
        { 
            AreFrameworkTablesLoaded = false;
            IsAnalysisDbLoaded = false;
        }
    }
}
