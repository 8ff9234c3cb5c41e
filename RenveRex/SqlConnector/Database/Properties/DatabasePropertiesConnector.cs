/*
 * Reads and changes the size, maximum size and autogrowth of the database's first PRIMARY data
 * file and first log file through the SMO database held by a wrapped connector. The getters turn
 * SMO's kilobyte values into whole megabytes, rounding halves away from zero. The update methods
 * read the target settings from the data source's Info in megabytes, convert them to kilobytes,
 * and commit them with Alter. Failures come out as ConnectorException, with a separate error code
 * for each method. Dispose only asks the connector to close its connection.
 */
using RenveRex.Model.Interface.Nav;
using RenveRex.Utility.Exceptions;

using System;
using System.Collections.Generic;
using RenveRex.Model.Dynamics.Nav;
using RenveRex.Utility;
using System.Data.SqlClient;
using RenveRex.Model;
using Microsoft.SqlServer.Management.Smo;

using RenveRex.Model.Interface.Connector;

namespace RenveRex.SqlConnector.Database.Properties
{
    public class DatabasePropertiesConnector : IDisposable, IDatabasePropertiesConnector
    {
        /// <summary>
        /// Both the SMO database and the settings are read through this connector on every access,
        /// so each call sees whatever database and data source the connector holds at that moment.
        /// </summary>
        private RenveRex.Model.Interface.IDatabaseConnector _connector;

        public DatabasePropertiesConnector(RenveRex.Model.Interface.IDatabaseConnector connector) 
        {
            _connector = connector;
        }

        private Microsoft.SqlServer.Management.Smo.Database DynamicsDatabase
        {
            get { return _connector.DynamicsDatabase; }
        }
        private DatabaseDataSource DataSource
        {
            get { return _connector.DataSource; }
        }
        public bool OpenConnection()
        {
            return _connector.OpenConnection();
        }
        public void CloseConnection()
        {
            _connector.CloseConnection();
        }

        /// <summary>
        /// Returns a single entry keyed by the growth type's name. A KB growth is reported in MB,
        /// while a percent growth is reported unchanged. There is no null check here, so a missing
        /// database surfaces as ERROR_135 rather than -2.
        /// </summary>
        public Dictionary<string, int> GetLDFFileGrowth()
        {
            try
            {
                Dictionary<string, int> f = new Dictionary<string, int>();

                // The enum's text is compared upper-cased, but the dictionary key keeps its
                // original case. Example: Growth 1536 KB gives 1536/1024 = 1.5, which rounds to 2
                // MB.
                if (DynamicsDatabase.LogFiles[0].GrowthType.ToString().ToUpper().Trim() == "KB")
                    f.Add(DynamicsDatabase.LogFiles[0].GrowthType.ToString(), (int)Math.Round(DynamicsDatabase.LogFiles[0].Growth / 1024.0, MidpointRounding.AwayFromZero));
                else
                    f.Add(DynamicsDatabase.LogFiles[0].GrowthType.ToString(), (int)DynamicsDatabase.LogFiles[0].Growth);

                return f;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
            {
                throw new ConnectorException("ERROR_135", re.Message4BI(), re, "DatabasePropertiesConnector.GetLDFFileGrowth");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_135", e.Message4BI(), e, "DatabasePropertiesConnector.GetLDFFileGrowth");
            }
        }

        /// <summary>
        /// A MaxSize of -1, which UpdateDBLogFiles writes for unrestricted growth, comes back as 0
        /// here, because -1/1024 is about -0.001 and rounds to 0.
        /// </summary>
        public int GetLDFFileMaxSize()
        {
            int sizeMb;
            if (DynamicsDatabase != null)
            {
                try
                {
                    sizeMb = (int)Math.Round(DynamicsDatabase.LogFiles[0].MaxSize / 1024.0, MidpointRounding.AwayFromZero);
                }
                catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
                {
                    throw new ConnectorException("ERROR_136", re.Message4BI(), re, "DatabasePropertiesConnector.GetLDFFileMaxSize");
                }
                catch (Exception e)
                {
                    throw new ConnectorException("ERROR_136", e.Message4BI(), e, "DatabasePropertiesConnector.GetLDFFileMaxSize");
                }

            }
            else
            {
                // -2 marks that no database is loaded. Real sizes rounded from SMO values are
                // never negative enough to collide with it.
                sizeMb = -2;
            }

            return sizeMb;
        }

        /// <summary>
        /// Same conversion as the maximum size. Example: 204800 KB is reported as 200 MB.
        /// </summary>
        public int GetLDFFileSize()
        {
            int sizeMb;
            if (DynamicsDatabase != null)
            {
                try
                {
                    sizeMb = (int)Math.Round(DynamicsDatabase.LogFiles[0].Size / 1024.0, MidpointRounding.AwayFromZero);
                }
                catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
                {
                    throw new ConnectorException("ERROR_137", re.Message4BI(), re, "DatabasePropertiesConnector.GetLDFFileSize");
                }
                catch (Exception e)
                {
                    throw new ConnectorException("ERROR_137", e.Message4BI(), e, "DatabasePropertiesConnector.GetLDFFileSize");
                }

            }
            else
            {
                sizeMb = -2;
            }

            return sizeMb;
        }

        /// <summary>
        /// Mirrors GetLDFFileGrowth for the first file of the PRIMARY filegroup, including the
        /// missing null check; failures surface as ERROR_138.
        /// </summary>
        public Dictionary<string, int> GetMDFFileGrowth()
        {
            try
            {
                Dictionary<string, int> f = new Dictionary<string, int>();

                if (DynamicsDatabase.FileGroups["PRIMARY"].Files[0].GrowthType.ToString().ToUpper().Trim() == "KB")
                    f.Add(DynamicsDatabase.FileGroups["PRIMARY"].Files[0].GrowthType.ToString(), (int)Math.Round(DynamicsDatabase.FileGroups["PRIMARY"].Files[0].Growth / 1024.0, MidpointRounding.AwayFromZero));
                else
                    f.Add(DynamicsDatabase.FileGroups["PRIMARY"].Files[0].GrowthType.ToString(), (int)DynamicsDatabase.FileGroups["PRIMARY"].Files[0].Growth);

                return f;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
            {
                throw new ConnectorException("ERROR_138", re.Message4BI(), re, "DatabasePropertiesConnector.GetMDFFileGrowth");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_138", e.Message4BI(), e, "DatabasePropertiesConnector.GetMDFFileGrowth");
            }
        }

        public int GetMDFFileSize()
        {
            try
            {
                // Here the null check sits inside the try, so only lookup failures, such as a
                // missing PRIMARY filegroup or file, become ERROR_139.
                if (DynamicsDatabase != null)
                    return (int)Math.Round(DynamicsDatabase.FileGroups["PRIMARY"].Files[0].Size / 1024.0, MidpointRounding.AwayFromZero);
                else
                    return -2;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
            {
                throw new ConnectorException("ERROR_139", re.Message4BI(), re, "DatabasePropertiesConnector.GetMDFFileSize");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_139", e.Message4BI(), e, "DatabasePropertiesConnector.GetMDFFileSize");
            }
        }

        public int GetMDFFileMaxSize()
        {
            try
            {
                if (DynamicsDatabase != null)
                    return (int)Math.Round(DynamicsDatabase.FileGroups["PRIMARY"].Files[0].MaxSize / 1024.0, MidpointRounding.AwayFromZero);
                else
                    return -2;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
            {
                throw new ConnectorException("ERROR_140", re.Message4BI(), re, "DatabasePropertiesConnector.GetMDFFileMaxSize");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_140", e.Message4BI(), e, "DatabasePropertiesConnector.GetMDFFileMaxSize");
            }
        }

        /// <summary>
        /// Applies the data-file settings in three steps: size, then cap, then growth mode. Shrink
        /// acts on the server at once, whereas the Size, MaxSize and growth assignments only take
        /// effect when Alter runs at the end.
        /// </summary>
        private bool UpdateDBDataFiles()
        {
            string StatusMessage = string.Empty;

            try
            {
                // Grows by assigning Size when the file is below the target. Example: a target of
                // 500 MB becomes 512000 KB, so a 400000 KB file is set to 512000. An equal or
                // larger file goes to Shrink, whose target is in MB; TruncateOnly releases only
                // free space at the file's end, so the file can stay above the target.
                if (DynamicsDatabase.FileGroups["PRIMARY"].Files[0].Size < DataSource.Info.DataFileSize * 1024)
                    DynamicsDatabase.FileGroups["PRIMARY"].Files[0].Size = DataSource.Info.DataFileSize * 1024;
                else
                    DynamicsDatabase.FileGroups["PRIMARY"].Files[0].Shrink(DataSource.Info.DataFileSize, ShrinkMethod.TruncateOnly);

                if (DataSource.Info.EnableDataFileAutoGrowth)
                {
                    if (DataSource.Info.DataFileRestrictedGrowthInt == 0)
                    {
                        // A RestrictedGrowthInt of 0 means a capped size taken from the MB
                        // setting. Any other value sets MaxSize -1, which SMO uses as
                        // unrestricted.
                        DynamicsDatabase.FileGroups["PRIMARY"].Files[0].MaxSize = DataSource.Info.DataFileRestrictedGrowthMB * 1024;

                        // Both values are in KB, so this compares the cap just assigned with the
                        // current size. Example: a 2048 MB cap becomes 2097152 KB. When the two
                        // match, the file is shrunk to the cap in MB.
                        if (DynamicsDatabase.FileGroups["PRIMARY"].Files[0].MaxSize == DynamicsDatabase.FileGroups["PRIMARY"].Files[0].Size)
                            DynamicsDatabase.FileGroups["PRIMARY"].Files[0].Shrink(DataSource.Info.DataFileRestrictedGrowthMB, ShrinkMethod.TruncateOnly);
                    }
                    else
                        DynamicsDatabase.FileGroups["PRIMARY"].Files[0].MaxSize = -1;

                    FileGrowthType type;
                    double growthValue = DataSource.Info.DataFileAutogrowth;

                    // Only the exact text "%" selects percent growth. Any other value is taken as
                    // MB and multiplied by 1024. Example: 64 becomes 65536 KB.
                    if (DataSource.Info.SelectedDataFileGrowth == "%")
                    {
                        type = FileGrowthType.Percent;
                    }
                    else
                    {
                        type = FileGrowthType.KB;
                        growthValue *= 1024;
                    }

                    DynamicsDatabase.FileGroups["PRIMARY"].Files[0].GrowthType = type;
                    DynamicsDatabase.FileGroups["PRIMARY"].Files[0].Growth = growthValue;

                }
                else
                    DynamicsDatabase.FileGroups["PRIMARY"].Files[0].GrowthType = FileGrowthType.None;

                // Sends every property change queued above to the server in one statement. Without
                // this call, only the Shrink would have taken effect.
                DynamicsDatabase.Alter();

            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
            {
                throw new ConnectorException("ERROR_141", re.Message4BI(), re, "DatabasePropertiesConnector.UpdateDBDataFiles");
            }
            catch (AssemblyLoadException ae)
            {
                // StatusMessage is never assigned in this method, so the rethrown exception always
                // carries an empty status.
                throw new AssemblyLoadException(ae.Code, ae.Message4BI(), ae, StatusMessage, "DatabasePropertiesConnector.UpdateDBDataFiles");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_141", e.Message, e, "DatabasePropertiesConnector.UpdateDBDataFiles");
            }

            return true;
        }

        /// <summary>
        /// Follows the same steps as UpdateDBDataFiles, but for the first log file, using the Log*
        /// settings and error code ERROR_142.
        /// </summary>
        private bool UpdateDBLogFiles()
        {
            string StatusMessage = string.Empty;

            try
            {
                if (DynamicsDatabase.LogFiles[0].Size < DataSource.Info.LogFileSize * 1024)
                    DynamicsDatabase.LogFiles[0].Size = DataSource.Info.LogFileSize * 1024;
                else
                    DynamicsDatabase.LogFiles[0].Shrink(DataSource.Info.LogFileSize, ShrinkMethod.TruncateOnly);

                if (DataSource.Info.EnableLogFileAutoGrowth)
                {
                    if (DataSource.Info.LogFileRestrictedGrowthInt == 0)
                    {
                        // A LogFileRestrictedGrowthInt of 0 caps the log at the MB setting. Any
                        // other value sets MaxSize -1 (unrestricted).
                        DynamicsDatabase.LogFiles[0].MaxSize = DataSource.Info.LogFileRestrictedGrowthMB * 1024;

                        // As for the data file, the comparison is in KB, and an exact match
                        // triggers a truncate-only shrink to the cap in MB.
                        if (DynamicsDatabase.LogFiles[0].MaxSize == DynamicsDatabase.LogFiles[0].Size)
                            DynamicsDatabase.LogFiles[0].Shrink(DataSource.Info.LogFileRestrictedGrowthMB, ShrinkMethod.TruncateOnly);
                    }
                    else
                        DynamicsDatabase.LogFiles[0].MaxSize = -1;

                    FileGrowthType type;
                    double growthValue = DataSource.Info.LogFileAutogrowth;

                    if (DataSource.Info.SelectedLogFileAutoGrowth == "%")
                    {
                        type = FileGrowthType.Percent;
                    }
                    else
                    {
                        type = FileGrowthType.KB;
                        growthValue *= 1024;
                    }

                    DynamicsDatabase.LogFiles[0].GrowthType = type;
                    DynamicsDatabase.LogFiles[0].Growth = growthValue;

                }
                else
                    DynamicsDatabase.LogFiles[0].GrowthType = FileGrowthType.None;

                DynamicsDatabase.Alter();

            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
            {
                throw new ConnectorException("ERROR_142", re.Message4BI(), re, "DatabasePropertiesConnector.UpdateDBLogFiles");
            }
            catch (AssemblyLoadException ae)
            {
                throw new AssemblyLoadException(ae.Code, ae.Message4BI(), ae, StatusMessage, "DatabasePropertiesConnector.UpdateDBLogFiles");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_142", e.Message, e, "DatabasePropertiesConnector.UpdateDBLogFiles");
            }

            return true;
        }

        /// <summary>
        /// Each update either returns true or throws, so the log update runs only after the data
        /// update has finished. Because each one calls Alter separately, a failing log update still
        /// leaves the data-file changes applied.
        /// </summary>
        public bool UpdateDBFiles()
        {
            return (UpdateDBDataFiles() && UpdateDBLogFiles());
        }

        /// <summary>
        /// Closes the connection through the connector but does not dispose the connector itself.
        /// </summary>
        public void Dispose()
        {
            if (_connector != null)
                _connector.CloseConnection();
        }
    }
}
