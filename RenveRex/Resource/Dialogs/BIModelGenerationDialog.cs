/*
 * Plain data types for a model generation dialog: a log severity enum, a settings record passed as
 * one object, and a name and identifier pair for a language list.
 */
namespace RenveRex.Resource.Dialogs
{
    /// <summary>
    /// With no explicit values, INFO through FINISH are numbered 0 to 3 in declaration order.
    /// </summary>
    enum LogType
    {
        INFO,
        WARNING,
        ERROR,
        FINISH
    }

    class ConfigData
    {
        public string RootDir { get; set; }
        public string TemplateName { get; set; }
        public string CssTheme { get; set; }
        public string TranslationId { get; set; }
        /// <summary>
        /// Counts are plain ints with no range check, so zero or negative values are stored as
        /// given.
        /// </summary>
        public int TopTablesCnt { get; set; }
        public string ConnectionString { get; set; }
        public string DimCubeFiles { get; set; }
        public string BI4Version { get; set; }
        public string DWServer { get; set; }
        public string DWDB { get; set; }
        public string ADServer { get; set; }
        public string ADDB { get; set; }
        public bool ShowTopProcs { get; set; }
        public int VirtualCubesCount { get; set; }
        public bool SaveTempHtmlFileToDisk { get; set; }
        public bool CleanTmpDir { get; set; }
        public bool ShowCalculations { get; set; }

      /// <summary>
      /// Parameter order differs from property order. SaveTempHtmlFileToDisk comes right after
      /// DimCubeFiles, and ShowTopProcs, VirtualCubesCount, CleanTmpDir and ShowCalculations end
      /// the list, so callers must follow this signature and not the property list.
      /// </summary>
      public ConfigData(string RootDir, string TemplateName, string CssTheme, string TranslationId, int TopTablesCnt, string ConnectionString, string DimCubeFiles, bool SaveTempHtmlFileToDisk, string BI4Version, string DWServer, string DWDB, string ADServer, string ADDB, bool ShowTopProcs, int VirtualCubesCount, bool CleanTmpDir, bool ShowCalculations)
      {
         this.RootDir = RootDir;
         this.TemplateName = TemplateName;
         this.CssTheme = CssTheme;
         this.TranslationId = TranslationId;
         this.TopTablesCnt = TopTablesCnt;
         this.ConnectionString = ConnectionString;
         this.DimCubeFiles = DimCubeFiles;
         this.SaveTempHtmlFileToDisk = SaveTempHtmlFileToDisk;
         this.BI4Version = BI4Version;
         this.DWServer = DWServer;
         this.DWDB = DWDB;
         this.ADServer = ADServer;
         this.ADDB = ADDB;
         this.ShowTopProcs = ShowTopProcs;
         this.VirtualCubesCount = VirtualCubesCount;
         this.CleanTmpDir = CleanTmpDir;
         this.ShowCalculations = ShowCalculations;
      }
   }

    /// <summary>
    /// The constructor takes PascalCase parameters and stores them in lowercase properties, so any
    /// binding path or lookup must use languageName and languageId exactly as spelled.
    /// </summary>
    internal class ComboBoxPairs
    {
        public string languageName { get; set; }

        public string languageId { get; set; }

        public ComboBoxPairs(string LanguageName, string LanguageId)
        {
            this.languageName = LanguageName;
            this.languageId = LanguageId;

        }
    }

}
