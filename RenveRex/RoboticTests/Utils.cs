/*
 * Copies a directory tree recursively, creating the target and each subdirectory as needed and
 * overwriting files of the same name; files already in the target but not in the source are left
 * in place.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RenveRex.RoboticTests
{
    public class Utils
    {
        public static void CopyAll(string source, string target)
        {
            CopyAll(new DirectoryInfo(source), new DirectoryInfo(target));
        }

        public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            // Check if the target directory exists, if not, create it.
            if (Directory.Exists(target.FullName) == false)
            {
                Directory.CreateDirectory(target.FullName);
            }

            // Copy each file into it’s new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                // Prints the destination path of each file before copying it.
                Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
                fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                // CreateSubdirectory succeeds when the subdirectory already exists, so repeated
                // copies into the same target do not fail.
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }
    }
}
