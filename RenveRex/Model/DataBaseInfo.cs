using Microsoft.SqlServer.Management.Smo;
using System.Collections.Generic;

namespace RenveRex.Model
{
    /// <summary>
    /// Settings of a warehouse database as read from the server: recovery model, collation and
    /// its data and log files.
    /// </summary>
    public class DataBaseInfo
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string Collation { get; set; }
        public bool Exists { get; set; }
        public string RecoveryModel { get; set; }
        public string DefaultServerDataPath { get; set; }
        public string DefaultServerLogPath { get; set; }
        public List<string> ServerCollationCollection { get; set; } = new List<string>();
        public List<DataBaseFile> DataFiles { get; } = new List<DataBaseFile>();
        public List<DataBaseFile> LogFiles { get; } = new List<DataBaseFile>();

        public void AddDataFile(DataBaseFile file)
        {
            DataFiles.Add(file);
        }

        public void AddLogFile(DataBaseFile file)
        {
            LogFiles.Add(file);
        }
    }

    /// <summary>
    /// A data or log file of a database; ID -1 marks a file still to be created.
    /// </summary>
    public class DataBaseFile
    {
        public DataBaseFile()
        {
        }

        public DataBaseFile(DataFile file)
        {
            Read(file);
        }

        public DataBaseFile(LogFile file)
        {
            Read(file);
        }

        /// <summary>
        /// Takes the settings of an SMO data or log file.
        /// </summary>
        private void Read(dynamic file)
        {
            ID = file.ID;
            Name = file.Name;
            FileName = file.FileName;
            Size = file.Size;
            Growth = file.Growth;
            GrowthType = file.GrowthType;
            MaxSize = file.MaxSize;
        }

        public int ID { get; set; } = -1;
        public bool IsPrimary { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Sizes in KB, as SMO keeps them.
        /// </summary>
        public double Size { get; set; }
        public double Growth { get; set; }
        public FileGrowthType GrowthType { get; set; }
        public double MaxSize { get; set; }

        /// <summary>
        /// Writes the changed settings to the SMO file; true when anything changed.
        /// </summary>
        public bool Alter(dynamic file)
        {
            bool changed = false;
            if (file.Size != Size) { file.Size = Size; changed = true; }
            if (file.Growth != Growth) { file.Growth = Growth; changed = true; }
            if (file.GrowthType != GrowthType) { file.GrowthType = GrowthType; changed = true; }
            if (file.MaxSize != MaxSize) { file.MaxSize = MaxSize; changed = true; }
            return changed;
        }

        public DataFile DataFile(FileGroup fileGroup)
        {
            return new DataFile(fileGroup, Name, FileName) { Size = Size, Growth = Growth, GrowthType = GrowthType, MaxSize = MaxSize };
        }

        public LogFile LogFile(Microsoft.SqlServer.Management.Smo.Database database)
        {
            return new LogFile(database, Name, FileName) { Size = Size, Growth = Growth, GrowthType = GrowthType, MaxSize = MaxSize };
        }
    }

    /// <summary>
    /// The analysis database as read from the server, with its objects as a tree.
    /// </summary>
    public class AnalysisDataBaseInfo
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public bool Exists { get; set; }
        public List<AnalysisObject> AnalysisObjects { get; set; } = new List<AnalysisObject>();
    }
}
