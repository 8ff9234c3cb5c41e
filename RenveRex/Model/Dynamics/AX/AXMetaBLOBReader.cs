/*
 * Copies raw blob bytes into a caller's stream, and checks a four-byte header against a fixed
 * signature.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace RenveRex.Model.Dynamics.AX
{
    public class AXMetaBLOBReader
    {     

        private static byte[] BlobMagic = new byte[] { 0x2, 0x45, 0x7D, 0x5B };

        /// <summary>
        /// Writes every byte of reader into ResultStream at that stream's current position; an
        /// empty array writes nothing.
        /// </summary>
        public static void GetDecompressedStream2009(Byte[] reader, bool decompress, ref MemoryStream ResultStream)
        {
            int start = 0;
            int streamLength = reader.Length;
           
            if (streamLength > 0)
            {
                using (Stream dataStream = new MemoryStream(reader))
                {
                    dataStream.CopyTo(ResultStream);
                }
            }
        }          

        /// <summary>
        /// True only when the first four bytes equal BlobMagic; an array shorter than four bytes
        /// throws.
        /// </summary>
        private static bool BlobMagicOk(byte[] checkMagic)
        {
            for (int i = 0; i < 4; i++)
            {
                if (checkMagic[i] != BlobMagic[i])
                {
                    return false;
                }
            }
            return true;
        }

       
    }
}
