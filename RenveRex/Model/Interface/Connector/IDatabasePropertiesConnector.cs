/*
 * Contract for reading the size, maximum size and growth of a database's data (MDF) and log (LDF)
 * files, and for writing them through UpdateDBFiles.
 */
using System.Collections.Generic;


namespace RenveRex.Model.Interface.Connector
{
    public interface IDatabasePropertiesConnector 
    {
        bool OpenConnection();

        void CloseConnection();

    

        Dictionary<string, int> GetLDFFileGrowth();

        int GetLDFFileMaxSize();

        int GetLDFFileSize();

        Dictionary<string, int> GetMDFFileGrowth();

        int GetMDFFileMaxSize();

        int GetMDFFileSize();

        bool UpdateDBFiles();


    }
}
