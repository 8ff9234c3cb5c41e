/*
 * Decodes a whole MemoryStream as UTF-8 text, rewinding it first and leaving Position at the end;
 * a null stream gives "".
 */
using System.Text;
using System.IO;

namespace RenveRex.Utility
{
    public static class StreamExtension
    {
        const int dataLength = 4096;
        public static string WriteToString(this MemoryStream stream)
        {
            if (stream==null) return "";
            // For use with a MemoryStream.
            stream.Position = 0;
            byte[] data = new byte[stream.Length];
            int read;
            int index = 0;
            int count = dataLength;
            if (stream.Length < dataLength) count = (int)stream.Length;

            // Reads in chunks of at most 4096 bytes into a buffer sized to the stream. For
            // example, 10000 bytes are read as 4096, 4096 and 1808; count then becomes 0, Read
            // returns 0 and the loop ends.
            while ((read = stream.Read(data, index, count)) != 0)
            {
                index += read;
                long restLen = stream.Length - stream.Position;
                if (restLen > dataLength) count = dataLength;
                else count = (int)restLen;
            }
            return System.Text.Encoding.UTF8.GetString(data);
   

        }
    }
}
