/*
 * Runs subst.exe to bind a drive letter to a folder path or to remove that binding. Each call
 * waits up to ten seconds and then kills the process if it is still running. Neither method
 * returns anything or reads the exit code.
 */
using System;
using System.Diagnostics;

namespace RenveRex.Utility.Common
{

    public class DriveMapper
    {
        
        public void MappingDrive(string driveName, string path)
        {
                using (Process proc = new Process())
                {
                    // The drive name is passed without a colon. Example: "Z" and C:\Data give the
                    // arguments Z: "C:\Data".
                    string Args = string.Format("{0}: \"{1}\"", driveName, path);

                    proc.StartInfo.FileName = "subst.exe";
                    proc.StartInfo.Arguments = Args;
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.CreateNoWindow = false;
                    proc.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;

                    try
                    {
                        proc.Start();
                        proc.WaitForExit(10000);
                    }
                    finally
                    {
                        // Kill is wrapped because HasExited or Kill can throw, for example when
                        // Start itself failed or the process ended between the check and the kill.
                        try
                        {
                            if (!proc.HasExited) { proc.Kill(); }
                        }
                        catch (Exception) { }
                    }
                }
        }

        public void UnMappingDrive(string driveName)
        {
            using (Process proc = new Process())
            {
                string Args = string.Format("/d {0}: ", driveName);

                proc.StartInfo.FileName = "subst.exe";
                proc.StartInfo.Arguments = Args;
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = false;
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;

                try
                {
                    proc.Start();
                    proc.WaitForExit(10000);
                }
                finally
                {
                    try
                    {
                        if (!proc.HasExited) { proc.Kill(); }
                    }
                    catch (Exception) { }
                }
            }
        }
    }
}
