using Lantedor.QualaZo.Matching.Enumerations;
using System;
using System.IO;

namespace Lantedor.QualaZo.Matching.Security.Cryptography
{
    /// <summary>
    /// Provides the mechanism to encrypt/decrypt data. Use this class to access deactivation key functionalities.
    /// </summary>
    public static class Obfuscator
    {
        /// <summary>
        /// Try to detect whether or not the the the data inside the given stream is obfuscated.
        /// </summary>
        /// <param name="srcStream">
        /// The stream from where data should be read. The stream shall be positionned
        /// at the begining of the data to obfuscate and shall be readable and be advanceable.
        /// </param>
        /// <param name="encryptionType">Type of encryption that was detected (or none).</param>
        /// <returns><i>True</i> if the data obfuscation could be detected; <i>false</i> otherwise.</returns>
        /// <remarks>
        /// If data is obfuscated, this method shall return a valid <paramref name="encryptionType"/>.
        /// 
        /// This method shall not fail should the data not be obfuscated since certain user may come 
        /// from an old expired version and thus not having the obfuscated content.
        /// </remarks>
        /// <exception cref="ArgumentNullException">The stream has not been provided.</exception>
        /// <exception cref="InvalidOperationException">The stream can't be read / seek through.</exception>
        public static bool TryDetect(Stream srcStream, out EncryptionType encryptionType)
        {
            // The stream must be readable and seekable because Length is read and the reader steps
            // back inside the stream.
            if (srcStream == null)
                throw new ArgumentNullException(nameof(srcStream), "The provided stream has not been specified.");
            if (!srcStream.CanRead)
                throw new InvalidOperationException("The provided stream can't be read.");
            if (!srcStream.CanSeek)
                throw new InvalidOperationException("The provided stream can't be navigated.");

            // Set before the empty check so the out value is defined on every return path.
            encryptionType = EncryptionType.None;

            // Do not fail if we get an empty file.
            if (srcStream.Length == 0)
                return false;

            // The reader is disposed here, and its disposal closes the BinaryReader that wraps
            // srcStream, so the caller's stream is closed when this method returns.
            using (var reader = new CachedStreamReader(srcStream))
            {
                // Read through the stream until we reach the EOF
                while (!reader.Eof)
                {
                    try
                    {
                        // Each line is a 16-bit length header followed by that many bytes; the
                        // loop only checks that the whole stream parses in this format.
                        var bytes = reader.ReadLine();
                        if (bytes == null || bytes.Length == 0)
                            return true;
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }

                // Xor is reported only when every line parses with a length and a non-empty body
                // through to the end of the stream.
                encryptionType = EncryptionType.Xor;
            }

            return true;
        }

        #region Private Classes

        /// <summary>
        /// Row stream cache to improve read performance. In our case we're reading line by line, therefore this class
        /// is bigger benefit than <see cref="BufferedStream"/>.
        /// </summary>
        private sealed class CachedStreamReader : IDisposable
        {
            #region Constants

            /// <summary>
            /// Size of the line length header preceding each row.
            /// </summary>
            private const int LineInformationSize = 2;

            /// <summary>
            /// The default cached chunk size.
            /// </summary>
            private const int MaximumCachedChunkLength = 84000;

            #endregion

            #region Fields

            /// <summary>
            /// The cached chunk size.
            /// </summary>
            private readonly int m_bufferSize;

            /// <summary>
            /// Read-through cached chunk buffer.
            /// </summary>
            private readonly byte[] m_cachedChunk;

            /// <summary>
            /// The memory stream used to represent cached chunk buffer.
            /// </summary>
            private readonly MemoryStream m_cachedChunkStream;

            /// <summary>
            /// Cached chunk stream <see cref="BinaryReader"/>. Only disposed when the parent instance is disposed.
            /// </summary>
            private readonly BinaryReader m_cachedChunkStreamReader;

            /// <summary>
            /// <see cref="BinaryReader"/> used to read the source stream.
            /// </summary>
            private readonly BinaryReader m_sourceStreamReader;

            /// <summary>
            /// Object is disposed.
            /// </summary>
            private bool m_disposed;

            /// <summary>
            /// Indicates the line position inside the m_cachedChunk.
            /// </summary>
            private int m_position;

            /// <summary>
            /// Number of bytes actually loaded in the cached chunk.
            /// </summary>
            private int m_actualCacheLength = -1;

            /// <summary>
            /// Cached number of lines of the source stream.
            /// </summary>
            private int m_linesCount = -1;

            #endregion

            #region Properties

            /// <summary>
            /// Indicates whether or not the end of the stream has been reached.
            /// </summary>
            public bool Eof => NextChunkNeeded && !HasMoreChunks;

            /// <summary>
            /// Gets the real position in the stream.
            /// </summary>
            /// <remarks>
            /// Do not use m_sourceStreamReader.Position becasue it is affected by the cache
            /// and will not give the correct position.
            /// </remarks>
            public long Position => m_sourceStreamReader.BaseStream.Position - m_actualCacheLength + m_position;

            /// <summary>
            /// Gets a value indicating whether there are more chunks in the source stream.
            /// </summary>
            private bool HasMoreChunks => m_sourceStreamReader.BaseStream.Position < m_sourceStreamReader.BaseStream.Length;

            /// <summary>
            /// Gets a value indicating whether a new chunk should be loaded before reading the next row.
            /// </summary>
            private bool NextChunkNeeded => m_position >= m_actualCacheLength;

            #endregion

            #region Construction

            /// <summary>
            /// Initializes a new instance of the <see cref="CachedStreamReader"/> class.
            /// </summary>
            public CachedStreamReader(Stream sourceStream) : this(sourceStream, MaximumCachedChunkLength)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="CachedStreamReader"/> class.
            /// </summary>
            internal CachedStreamReader(Stream sourceStream, int chunckSize)
            {
                if (sourceStream == null)
                    throw new ArgumentNullException(nameof(sourceStream));

                // A chunk must be larger than the longest row plus its 2-byte header, or ReadLine
                // keeps reloading without moving forward.
                m_bufferSize = chunckSize;
                m_cachedChunk = new byte[m_bufferSize];
                m_sourceStreamReader = new BinaryReader(sourceStream);
                m_cachedChunkStream = new MemoryStream(m_cachedChunk);
                m_cachedChunkStreamReader = new BinaryReader(m_cachedChunkStream);
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or
            /// resetting unmanaged resources.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Dispose of the object and its children.
            /// </summary>
            /// <param name="disposing">Whether the object should fully dispose itself.</param>
            private void Dispose(bool disposing)
            {
                if (m_disposed) return;

                m_disposed = true;

                if (disposing)
                {
                    // Closing this BinaryReader also closes the source stream it wraps.
                    m_sourceStreamReader.Close();
                    m_cachedChunkStream.Dispose();
                    m_cachedChunkStreamReader.Close();
                }
            }

            /// <summary>
            /// Very expensive function that should only be used when needed. The number of lines is cached.
            /// The caller must garantee file structure integrity.
            /// </summary>
            /// <returns>Amount of lines of the file.</returns>
            /// <exception cref="IOException">The data is invalid (corrupted).</exception>
            public int CountNumLines()
            {
                if (m_linesCount != -1)
                    return m_linesCount;

                // Saved so the finally block can put the stream back where it was; the cached
                // chunk is not touched, so ReadLine keeps its place.
                var currPos = m_sourceStreamReader.BaseStream.Position;
                try
                {
                    m_linesCount = 0;

                    var buffer = new byte[m_bufferSize];
                    var sourceStreamLength = m_sourceStreamReader.BaseStream.Length;

                    // Move to start of file
                    m_sourceStreamReader.BaseStream.Seek(0, SeekOrigin.Begin);

                    do
                    {
                        var bytesCached = m_sourceStreamReader.Read(buffer, 0, buffer.Length);

                        var startOfStream = 0; // Keep track at which stream position we're at.
                        if (bytesCached == 0) // EOF
                            return m_linesCount;

                        // Two bytes or fewer hold at most a header with no body, which counts as a
                        // truncated file.
                        if (bytesCached <= 2)
                            throw new InvalidDataException("Stream is corrupt. Unexpected EOF.");

                        using (var chunck = new MemoryStream(buffer))
                        {
                            using (var chunckReader = new BinaryReader(chunck))
                            {
                                // Stops when two bytes or fewer are left, because they cannot hold
                                // the next header.
                                while (startOfStream < bytesCached - 2)
                                {
                                    // Read as UInt16, so lengths of 32768 and above stay positive.
                                    var lineLength = (int)chunckReader.ReadUInt16();

                                    // Check if line contains the bytes in the buffer.
                                    if (startOfStream + lineLength + 2 > bytesCached)
                                    {
                                        // A row cut off at the chunk end is recounted from its
                                        // header after the step back below; only at the real end
                                        // of the stream does it count as corrupt.
                                        if (sourceStreamLength != m_sourceStreamReader.BaseStream.Position)
                                            break; // We're not at EOS, we cannot trust this chunck. Move back to start of current chunck.

                                        // We're at EOF, chunck should contain chunks of correct size.
                                        throw new InvalidDataException("Stream is corrupt. Unexpected EOF.");
                                    }

                                    chunck.Seek(lineLength, SeekOrigin.Current);
                                    // For example, a row of 10 bytes moves the offset by 12, the
                                    // 2-byte header plus the data.
                                    startOfStream += lineLength + sizeof(ushort);
                                    ++m_linesCount;
                                }
                            }
                        }

                        // Steps the stream back to the first row not counted, so the next read
                        // starts on a row boundary. For example, 84000 bytes read with 83990 used
                        // steps back 10.
                        m_sourceStreamReader.BaseStream.Seek(-(bytesCached - startOfStream), SeekOrigin.Current);
                    }
                    while (m_sourceStreamReader.BaseStream.Position < m_sourceStreamReader.BaseStream.Length);
                }
                catch
                {
                    m_linesCount = -1;
                    throw;
                }
                finally
                {
                    // Move back to where we left off
                    m_sourceStreamReader.BaseStream.Seek(currPos, SeekOrigin.Begin);
                }

                return m_linesCount;
            }

            /// <summary>
            /// Reads a row from the source stream.
            /// </summary>
            /// <returns>
            /// A byte collection contaning data of the last row or null if the end of the stream is reached.
            /// </returns>
            /// <remarks>
            /// If for some reason the last chunk of data doesn't match  The row format, the 
            /// chunk will be corrected and be read again.
            /// </remarks>
            public byte[] ReadLine()
            {
                if (m_disposed)
                    throw new ObjectDisposedException("CachedStreamReader");

                // Is the chunk to discard?
                if (NextChunkNeeded && !LoadNextChunk())
                    return null;

                // The header is read before CanReadLine checks it, so a row cut off at the chunk
                // end has its length taken from a header that may be partial.
                var lineLength = m_cachedChunkStreamReader.ReadUInt16();

                // A row that runs past the loaded bytes is read again from the start of its header
                // once a new chunk is loaded.
                if (!CanReadLine(lineLength))
                {
                    // Chunk is misaligned, fix it!
                    if (!LoadNextChunk())
                        return null;

                    // If the row still does not fit after a reload, it is read anyway with no
                    // second check.
                    lineLength = m_cachedChunkStreamReader.ReadUInt16();                                        
                }

                return ReadBytes(lineLength);
            }

            /// <summary>
            /// Performs seek on the source stream reader.
            /// </summary>
            /// <param name="position"></param>
            /// <param name="seekOrigin"></param>
            public void Seek(long position, SeekOrigin seekOrigin)
            { 
                // Clearing both counters makes NextChunkNeeded true, so the next ReadLine reloads
                // from the new position, and AdjustSourceStreamPosition skips its step back.
                m_actualCacheLength = 0;
                m_position = 0;

                m_sourceStreamReader.BaseStream.Seek(position, seekOrigin);
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Moves the source stream back the length of the unread bytes.
            /// </summary>
            private void AdjustSourceStreamPosition()
            {
                // Validate that there's data to adjust
                if (m_actualCacheLength <= 0)
                    return;

                // Set source stream position to one row before the next unprocessed row
                m_sourceStreamReader.BaseStream.Seek(-(m_actualCacheLength - m_position), SeekOrigin.Current);
            }

            /// <summary>
            /// Determines whether a row of length <paramref name="lineLength"/> could be read in the current loaded chunk.
            /// </summary>
            /// <param name="lineLength">The length of the row.</param>
            /// <returns><i>True</i> if the row can be read; <i>false</i> otherwise and the next row should be read.</returns>
            private bool CanReadLine(int lineLength)
            {
                // The 2 covers the length header read just before this check.
                return m_position + lineLength + 2 <= m_actualCacheLength;
            }

            // Read next chunk from stream. Returns false if source stream doesn't have more bytes.
            private bool LoadNextChunk()
            {
                if (!HasMoreChunks)
                    return false;

                // Load chunk from stream
                ReadNextChunk();

                return true;
            }

            /// <summary>
            /// Reads the specified number of bytes from the current line in the read-through cached chunk.
            /// </summary>
            /// <param name="count">The number of bytes to read.</param>
            /// <returns>The read-through cached chunk line.</returns>
            private byte[] ReadBytes(int count)
            {
                // Increment position at buffer
                m_position += count + 2;

                var result = new byte[count];
                m_cachedChunkStream.Read(result, 0, result.Length);

                return result;
            }

            /// <summary>
            /// Reads the next chunk instance stored in the source stream and updates the <see cref="CachedStreamReader"/> state.
            /// </summary>
            private void ReadNextChunk()
            {
                // Set the data stream position back to its origin...
                AdjustSourceStreamPosition();

                m_actualCacheLength = m_sourceStreamReader.Read(m_cachedChunk, 0, m_cachedChunk.Length);
                m_position = 0;

                // Rewinding the chunk stream keeps its position in line with m_position, which is
                // reset to 0 just above.
                m_cachedChunkStream.Seek(0, SeekOrigin.Begin);
            }

            #endregion
        }

        #endregion
    }
}
