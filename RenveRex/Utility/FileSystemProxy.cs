/*
 * Thin static wrappers over System.IO's File, Directory and Path. Shorter overloads pass defaults
 * to the fullest overload: a null encoding picks the constructor or call that takes no encoding,
 * and a null or empty search pattern becomes "*" with top-directory-only search. FileExists and
 * FolderExists rewrap any exception as BI4Exception with code ERROR_293, and UploadBlockBlob
 * always throws that exception; other members let System.IO exceptions pass unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility
{
    /// <summary>
    /// Has no fields; each member works directly on the file system.
    /// </summary>
    public class FileSystemProxy
    {
        /// <summary>
        /// Platform separator, '\' on Windows and '/' on Unix-like systems.
        /// </summary>
        public static char DirectorySeparatorChar
        {
            get { return System.IO.Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Directory.Move throws if the destination already exists.
        /// </summary>
        public static void MoveDirectory(string sourceDirName, string destinationDirName)
        {
            Directory.Move(sourceDirName, destinationDirName);
        }

        /// <summary>
        /// Defaults to overwriting the file with the writer's default encoding.
        /// </summary>
        public static StreamWriter GetStreamWriter(string path)
        {
            return GetStreamWriter(path, false, null);
        }
        public static StreamWriter GetStreamWriter(string path, bool append)
        {
            return GetStreamWriter(path, append, null);
        }
        /// <summary>
        /// Null encoding chooses the two-argument constructor instead of passing null on; the
        /// caller owns the writer and must dispose it.
        /// </summary>
        public static StreamWriter GetStreamWriter(string path, bool append, Encoding encoding)
        {
            return encoding == null ? new StreamWriter(path, append) : new StreamWriter(path, append, encoding);
        }

        public static Stream OpenFile(string path, FileMode mode)
        {
            // The returned stream stays open until the caller disposes it.
            return File.Open(path, mode);
        }

        public static StreamReader GetStreamReader(string path)
        {
            return GetStreamReader(path, null);
        }
        public static StreamReader GetStreamReader(string path, Encoding encoding)
        {
            // With no encoding given, the reader detects it from a byte order mark and otherwise
            // reads UTF-8.
            return encoding == null ? new StreamReader(path) : new StreamReader(path, encoding);
        }

        /// <summary>
        /// Always fails: the inner exception's message is kept, and that exception's own
        /// InnerException, if any, becomes the BI4Exception's inner exception.
        /// </summary>
        public static void UploadBlockBlob(string localPath, string remotePath)
        {
            try
            {
                throw new Exception("Not supported on windows file system!");
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_293", ex.Message, innerException: ex.InnerException, whereOccurred: "FileHelper.FolderExists");
            }
        }
        /// <summary>
        /// File.Exists returns false rather than throwing for null, empty or invalid paths and for
        /// denied access, so the catch rarely runs.
        /// </summary>
        public static bool FileExists(string path)
        {
            try
            {
                return File.Exists(path);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_293", ex.Message, innerException: ex.InnerException, whereOccurred: "FileHelper.FolderExists");
            }
        }
        /// <summary>
        /// Same check as DirectoryExists, but errors come back as BI4Exception.
        /// </summary>
        public static bool FolderExists(string folder)
        {
            try
            {
               return Directory.Exists(folder);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_293", ex.Message, innerException: ex.InnerException, whereOccurred: "FileHelper.FolderExists");
            }
        }
        public static bool DirectoryExists(string folder)
        {
            return Directory.Exists(folder);
        }

        public static void CreateDirectory(string folder)
        {
            Directory.CreateDirectory(folder);
        }

        public static void DeleteDirectory(string folder)
        {
            // Non-recursive, so a directory that still has contents causes an IOException.
            Directory.Delete(folder, false);
        }
        public static void DeleteDirectory(string folder, bool recursive)
        {
            Directory.Delete(folder, recursive);
        }

        public static void DeleteFile(string file)
        {
            File.Delete(file);
        }

        public static void CreateFile(string file)
        {
            // File.Create truncates an existing file to zero length; disposing the returned stream
            // releases the handle so the file can be opened again at once.
            File.Create(file).Dispose();
        }

        public static IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
        {
            // Lazy: files are found as the caller iterates, not up front.
            return Directory.EnumerateFiles(path, searchPattern, searchOption);
        }

     

        public static string[] GetDirectories(string path)
        {
            return GetDirectories(path, string.Empty, SearchOption.TopDirectoryOnly);
        }
        public static string[] GetDirectories(string path, SearchOption searchOption)
        {
            return GetDirectories(path, string.Empty, searchOption);
        }
        public static string[] GetDirectories(string path, string searchPattern)
        {
            return GetDirectories(path, searchPattern, SearchOption.TopDirectoryOnly);
        }
        public static string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            // e.g. GetDirectories(path) passes an empty pattern, which becomes "*", searching only
            // the top directory.
            return Directory.GetDirectories(path, string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern, searchOption);
        }

        public static string[] GetFiles(string path)
        {
            return GetFiles(path, string.Empty, SearchOption.TopDirectoryOnly);
        }
        public static string[] GetFiles(string path, string searchPattern)
        {
            return GetFiles(path, searchPattern, SearchOption.TopDirectoryOnly);
        }
        public static string[] GetFiles(string path, SearchOption searchOption)
        {
            return GetFiles(path, string.Empty, searchOption);
        }
        public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            // A null or empty pattern becomes "*", so every file matches.
            return Directory.GetFiles(path, string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern, searchOption);
        }

      

        public static void WriteAllText(string path, string content)
        {
            // Replaces any existing content and writes UTF-8 without a byte order mark.
            File.WriteAllText(path, content);
        }
        public static string ReadAllText(string path)
        {
            return ReadAllText(path, null);
        }
        public static string ReadAllText(string path, Encoding encoding)
        {
            // Without an encoding, File.ReadAllText detects it from a byte order mark.
            return encoding == null ? File.ReadAllText(path) : File.ReadAllText(path, encoding);
        }
    }
}
