/*
 * Extracts a zip archive with an optional overwrite. Without overwrite it defers to the library's
 * ExtractToDirectory. With overwrite it resolves each entry under the destination, rejects any
 * entry whose path escapes it, creates folders, and replaces existing files.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace RenveRex.ViewModel
{
    internal static class ZipArchiveExtension
    {
        public static void ExtractToDirectory(this ZipArchive archive, string destinationDirectoryName, bool overwrite)
        {
			if (!overwrite)
			{
				archive.ExtractToDirectory(destinationDirectoryName);
				return;
			}

			string destinationFullPath = Path.GetFullPath(destinationDirectoryName);
			// The trailing separator stops the prefix check below from accepting a sibling such as
			// "out2" when the destination is "out".
			if (!destinationFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				destinationFullPath += Path.DirectorySeparatorChar;

			foreach (ZipArchiveEntry file in archive.Entries)
			{
				string completeFileName = Path.GetFullPath(Path.Combine(destinationFullPath, file.FullName));
				if (!completeFileName.StartsWith(destinationFullPath, StringComparison.OrdinalIgnoreCase))
					throw new IOException("Extracting Zip entry would have resulted in a file outside the specified destination directory.");
				// An entry whose FullName ends in a slash has an empty Name.
				if (file.Name == "")
				{// Assuming Empty for Directory
					Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));
					continue;
				}
				if (!Directory.Exists(Path.GetDirectoryName(completeFileName))) Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));
				file.ExtractToFile(completeFileName, true);
			}
		}
    }
}
