/*
 * Writes an object graph to a file with BinaryFormatter and reads it back, casting the result to
 * the caller's type. Both methods open a FileStream, run the formatter and close the stream, then
 * close it again in finally. Path-too-long, missing-directory and missing-file errors are wrapped
 * in BI4SerializationException together with the path. Any other exception becomes a BI4Exception
 * whose message starts with the path. The methods share no state between calls.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using RenveRex.Utility.Serialization;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility.Serialization
{
    public static class FileBinarySerialization
    {
        /// <summary>
        /// Serialize object
        /// </summary>  
        public static void FileSerialize(object obj, string filePath)
        {
            FileStream fs = null;
            // A null or empty path makes the method do nothing: no file is created and no
            // exception is thrown.
            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    // FileMode.Create truncates an existing file, so if Serialize throws partway,
                    // the old contents are already gone.
                    fs = new FileStream(filePath, FileMode.Create);
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(fs, obj);
                    fs.Flush();
                    fs.Close();
                }
                catch (PathTooLongException ex)
                {
                    throw new BI4SerializationException("", ex.Message4BI(), ex, filePath, "FileBinarySerialization.FileSerialize");
                }
                catch (DirectoryNotFoundException ex)
                {
                    throw new BI4SerializationException("", ex.Message4BI(), ex, filePath, "FileBinarySerialization.FileSerialize");
                }
                catch (FileNotFoundException ex)
                {
                    throw new BI4SerializationException("", ex.Message4BI(), ex, filePath, "FileBinarySerialization.FileSerialize");
                }
                catch (Exception ex)
                {
                    // This catch comes after the specific IO catches, so it only receives the
                    // remaining errors, such as a SerializationException for a type that is not
                    // serializable.
                    throw new BI4Exception("", "File: " + filePath + "\n" + ex.Message, ex, "FileBinarySerialization.FileSerialize");
                }
                finally
                {
                    // On success the stream was already closed above, so this mainly covers a
                    // failure after the stream was opened.
                    if (fs != null) fs.Close();
                }
            }
        }

        /// <summary>
        /// Deserialize object, and cast to given type
        /// </summary>  
        public static T FileDeSerialize<T>(string filePath)
        {
            FileStream fs = null;
            object obj;

            try
            {
                // There is no empty-path guard here, so a null or empty path makes the constructor
                // throw, and the general catch wraps that as BI4Exception.
                fs = new FileStream(filePath, FileMode.Open);
                BinaryFormatter bf = new BinaryFormatter();
                obj = bf.Deserialize(fs);
                fs.Flush();
                fs.Close();
            }
            catch (PathTooLongException ex)
            {
                throw new BI4SerializationException("", ex.Message4BI(), ex, filePath, "FileBinarySerialization.FileSerialize<T>");
            }
            catch (DirectoryNotFoundException ex)
            {
                throw new BI4SerializationException("", ex.Message4BI(), ex, filePath, "FileBinarySerialization.FileSerialize<T>");
            }
            catch (FileNotFoundException ex)
            {
                throw new BI4SerializationException("", ex.Message4BI(), ex, filePath, "FileBinarySerialization.FileSerialize<T>");
            }
            catch (Exception ex)
            {
                throw new BI4Exception("", "File: " + filePath + "\n" + ex.Message, ex, "FileBinarySerialization.FileSerialize<T>");
            }
            finally
            {
                if (fs != null) fs.Close();
            }

            // The cast runs outside the try, so a stored object of another type throws an
            // unwrapped InvalidCastException.
            return (T)obj;
        }
    }
}
