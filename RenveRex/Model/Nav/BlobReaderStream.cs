/*
 * Exposes one blob column of a SqlDataReader's current row as a read-only, forward-only Stream.
 * Each Read continues from the running position. Callers must not move the reader to another row
 * while reading.
 */
using System;
using System.IO;
using Microsoft.Data.SqlClient;

namespace RenveRex.Model.Nav
{
    /// <summary>
    /// Reads one blob column of the reader's current row as a forward-only stream of the given length.
    /// </summary>
    public class BlobReaderStream : Stream
    {
        private readonly SqlDataReader reader;
        private readonly int column;
        private readonly long length;
        private long position;

        public BlobReaderStream(SqlDataReader reader, int column, int length)
        {
            this.reader = reader;
            this.column = column;
            this.length = length;
        }

        /// <summary>
        /// The request is capped at the bytes left, so it never reads past the given length.
        /// Example: length 10, position 8, count 4096 asks for 2. At the end it asks for 0, gets 0,
        /// and that 0 tells the caller the stream is done.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = (int)reader.GetBytes(column, position, buffer, offset, (int)Math.Min(count, length - position));
            position += read;
            return read;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => length;
        /// <summary>
        /// Position can be read but not set, since there is no seeking.
        /// </summary>
        public override long Position { get => position; set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
