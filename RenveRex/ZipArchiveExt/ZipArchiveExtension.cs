/*
 * Adds a ZipArchive.ExtractToDirectory overload that can overwrite existing files. Without
 * overwrite it defers to the framework method; otherwise it extracts entry by entry and rejects
 * any entry that would land outside the destination.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace RenveRex.ZipArchiveExt
{
    public static class ZipArchiveExtension
    {
        public static void ExtractToDirectory(this ZipArchive archive, string destinationDirectoryName, bool overwrite)
        {
            if (!overwrite)
            {
                archive.ExtractToDirectory(destinationDirectoryName);
                return;
            }

            string baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(destinationDirectoryName) ? "." : destinationDirectoryName);
            // The trailing separator stops the prefix check from accepting a sibling such as
            // C:\outside when the base is C:\out.
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFullPath += Path.DirectorySeparatorChar;

            foreach (ZipArchiveEntry file in archive.Entries)
            {

                string completeFileName = Path.GetFullPath(Path.Combine(baseFullPath, file.FullName));

                // Entries extracted before a rejected one stay on disk.
                if (!completeFileName.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                    throw new IOException("Extracting Zip entry would have resulted in a file outside the specified destination directory.");

                // An empty Name means the entry path ends in a separator.
                if (file.Name == "")
                {// Assuming Empty for Directory
                    Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));
                    continue;
                }

                if (!Directory.Exists(Path.GetDirectoryName(completeFileName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));

                file.ExtractToFile(completeFileName, overwrite: true);
            }
        }
    }
}
