using Microsoft.SqlServer.Management.Smo;

namespace RenveRex.Model
{
    /// <summary>
    /// A data or log file of the warehouse database as the database properties show and edit it. ID is -1
    /// for a file not created yet. Sizes are in KB, as SMO gives them. SMO's DataFile and LogFile share these
    /// properties without a common type that holds them: they are read as dynamic.
    /// </summary>
    public class DataBaseFile
    {
        public DataBaseFile() { }

        public DataBaseFile(dynamic file)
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
        public string Name { get; set; }
        public string FileName { get; set; }
        public double Size { get; set; }
        public double Growth { get; set; }
        public FileGrowthType GrowthType { get; set; }
        public double MaxSize { get; set; }
        public bool IsPrimary { get; set; }

        /// <summary>Gives the server's file this file's size and growth; true when any of them changed.</summary>
        public bool Alter(dynamic file)
        {
            bool changed = file.Size != Size || file.Growth != Growth || file.GrowthType != GrowthType || file.MaxSize != MaxSize;
            file.Size = Size;
            file.Growth = Growth;
            file.GrowthType = GrowthType;
            file.MaxSize = MaxSize;
            return changed;
        }

        public DataFile DataFile(FileGroup fileGroup)
        {
            var file = new DataFile(fileGroup, Name, FileName);
            Alter(file);
            return file;
        }

        public LogFile LogFile(Microsoft.SqlServer.Management.Smo.Database database)
        {
            var file = new LogFile(database, Name, FileName);
            Alter(file);
            return file;
        }
    }
}
