/*
 * Writes one offload file holding records of a single data type. A version string and a header
 * come first, then the records, which pass through an optional encryption layer and, for most data
 * types, a GZip layer. The constructor creates the file under a temporary name and writes a
 * placeholder header, and the Append overloads serialize records through the stream chain under a
 * shared lock. Close flushes the chain, hashes the stored data bytes, rewrites the header in place
 * with the hash and flags, then moves the temporary file to its final name. Dispose, which Close
 * also calls, releases the streams and deletes the temporary file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Configuration;
using Lantedor.IO;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.LicensePlateManagement.Common.Entities;
using Lantedor.LicensePlateManagement.Common;
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.Serialization;
using System.Collections.Generic;
using System.Security;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    internal sealed class BinaryFileWriterStrategy : IFileWriterStrategy
    {
        /// <summary>
        /// Written as the first value of every file, ahead of the header.
        /// </summary>
        private const string CurrentOffloadVersion = "1.4";
        /// <summary>
        /// Looked for in the application base directory when the public key setting is empty.
        /// </summary>
        private const string DefaultOffloadPublicKeyFileName = "OffloadPublicKey.xml";
        private readonly OffloadDataType m_offloadDataType;
        private const string LogSourceName = "Offload";

        private bool m_disposed;
        /// <summary>
        /// Holds the RSA-encrypted key and IV, both null when encryption is off. They are set
        /// before the placeholder header is written, so that header already carries them.
        /// </summary>
        private byte[] m_encryptionIv;
        private byte[] m_encryptionKey;
        /// <summary>
        /// Bottom of the write chain, and the only stream the header is written to.
        /// </summary>
        private Stream m_fileStream;
        private bool m_isCompressed;
        private bool m_isEncrypted;
        /// <summary>
        /// Offsets of the header and of the first data byte, recorded by WriteInitialHeader. Close
        /// rewrites the header between them and hashes from m_dataPosition to the end.
        /// </summary>
        private long m_headerPosition;
        private long m_dataPosition;
        /// <summary>
        /// Top of the write chain: the file stream itself, or a CryptoStream and/or GZipStream
        /// wrapped around it.
        /// </summary>
        private Stream m_srcStream;
        private BinaryWriter m_srcWriter;

        public string FilePath { get; }
        public string SrcFilePath { get; }

        /// <summary>
        /// Counts only bytes that have reached the file stream, so data still buffered in the GZip
        /// or crypto layer is not included yet.
        /// </summary>
        public bool LimitReached => m_fileStream.Length > LimitLength;

        public long LimitLength { get; }

        /// <summary>
        /// Serializes Append, Close and Dispose against one another.
        /// </summary>
        private readonly object m_fileAccessSyncRoot = new object();

        public BinaryFileWriterStrategy(OffloadDataType offloadDataType, PatrollerInfo patrollerInfo)
        {
            Guard.EnumValueIsDefined(typeof(OffloadDataType), offloadDataType, "offloadDataType");
            Guard.IsNot(offloadDataType, OffloadDataType.OffloadDataTypeUnknown, "offloadDataType");
            Guard.ArgumentNotNull(patrollerInfo, "patrollerInfo");

            m_offloadDataType = offloadDataType;
            // The setting is in megabytes and may be fractional: 10 gives 10 * 1048576 = 10485760
            // bytes, and 0.5 gives 524288.
            LimitLength = Convert.ToInt64(Convert.ToDecimal(SettingsManager.SettingOffloadMaxFileSizeInMb) * (1024 * 1024));

            // Example: <guid>.Full.Read.offload, with the temporary file at
            // <guid>.Full.Read.offload.new.tmp. The GUID keeps names distinct across instances.
            var filename = new System.Text.StringBuilder();
            filename.Append(Guid.NewGuid());
            filename.Append(SettingsManager.SettingIsOffloadIncremental ? ".Inc" : ".Full");
            filename.Append(".");
            filename.Append(offloadDataType);
            filename.Append(".offload");

            var offloadFolder = OffloadAdapter.OffloadFolder;
            FilePath = Path.Combine(offloadFolder, filename.ToString());
            SrcFilePath = FilePath + ".new.tmp";

            // Errors here are only logged; if the folder is still missing, opening the file in
            // CreateSrcFile throws.
            CreateOffloadDirectory(offloadFolder);
            
            // A failure partway through setup can leave open streams and a partial temporary file.
            // Dispose(true) releases them and deletes the file before the exception is rethrown.
            try
            {
                CreateSrcFile(patrollerInfo);
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        #region Create and dispose

        /// <remarks>
        /// WARNING! This method has hidden dependences. If not called, the file won't disappear.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Idempotent under the lock. It disposes from the top of the chain down, so each wrapper
        /// flushes into a still-open stream, and close errors are logged rather than thrown.
        /// </summary>
        private void Dispose(bool disposing)
        {
            lock (m_fileAccessSyncRoot)
            {
                if (m_disposed)
                {
                    return;
                }
                m_disposed = true;

                if (!disposing)
                {
                    return;
                }

                DisposeWithErrorHandling(m_srcWriter, "binary writer");
                DisposeWithErrorHandling(m_srcStream, "source stream");
                DisposeWithErrorHandling(m_fileStream, "file stream");

                m_srcWriter = null;
                m_fileStream = null;
                m_srcWriter = null;

                m_dataPosition = 0;
                m_headerPosition = 0;

                try
                {
                    // Also runs after a successful Close, by which time the temporary file has
                    // already been moved to FilePath.
                    FileManager.Delete(SrcFilePath);
                }
                catch (FileManager.FileManagerException ex)
                {
                    MessageManager.This.PostWarning(LogSourceName, "Error while deleting temporary file '" + SrcFilePath + "'.", ex);
                }
            }
        }

        /// <summary>
        /// Lets callers create the offload folder without opening a file.
        /// </summary>
        public static void CreateOffloadDirectory()
        {
            var offloadFolder = OffloadAdapter.OffloadFolder;
            CreateOffloadDirectory(offloadFolder);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Each Append overload accepts only the data type fixed at construction. It writes through
        /// m_srcWriter, so records are compressed and encrypted as configured, and the lock keeps
        /// writes from interleaving with Close or Dispose.
        /// </summary>
        public void Append(HitData hitData)
        {
            lock (m_fileAccessSyncRoot)
            {
                if (m_offloadDataType != OffloadDataType.Hit)
                {
                    throw new InvalidOperationException("Patroller hits were not expected.");
                }

                HitDataHelper.Serialize(hitData, m_srcWriter);
            }
        }

        public void Append(PatrollerReadData patrollerReadData)
        {
            lock (m_fileAccessSyncRoot)
            {
                if (m_offloadDataType != OffloadDataType.Read)
                {
                    throw new InvalidOperationException("Patroller reads were not expected.");
                }

                PatrollerReadDataHelper.Serialize(patrollerReadData, m_srcWriter);
            }
        }

        public void Append(PositionData positionData)
        {
            lock (m_fileAccessSyncRoot)
            {
                if (m_offloadDataType != OffloadDataType.PatrollerPosition)
                {
                    throw new InvalidOperationException("Patroller positions were not expected.");
                }

                PositionDataHelper.Serialize(positionData, m_srcWriter);
            }
        }

        public void Append(UserLoginData userLoginData)
        {
            lock (m_fileAccessSyncRoot)
            {
                if (m_offloadDataType != OffloadDataType.UserLogin)
                {
                    throw new InvalidOperationException("User login data were not expected.");
                }

                userLoginData.Serialize(m_srcWriter);
            }
        }

        public void Close(OffloadHeader header)
        {
            lock (m_fileAccessSyncRoot)
            {
                // Closing the writer and the streams writes the GZip trailer and the final cipher
                // block, so the data is complete before it is hashed.
                m_srcWriter.Flush();
                m_srcWriter.Close();
                m_srcStream.Close();
                m_fileStream.Close();
                m_fileStream = null;
                m_srcWriter = null;
                m_srcStream = null;

                UpdateHeader(header);
                try
                {
                    // Write the updated header can only be done with a good file access mode
                    using (var fileStream = new FileStream(SrcFilePath, FileMode.Open, FileAccess.Write, FileShare.None))
                    using (var bw = new BinaryWriter(fileStream, FileManager.Utf8EncodingNoBom, true))
                    {
                        // The final header overwrites the placeholder. The position check then
                        // throws if its serialized size differs, since a different size would
                        // overlap the data or leave a gap before it.
                        fileStream.Seek(m_headerPosition, SeekOrigin.Begin);
                        header.Serialize(bw);
                        bw.Flush();
                        if (fileStream.Position != m_dataPosition)
                        {
                            throw new Exception(string.Format(
                                "Generated offload file is corrupted: writing the final header is at position {0} while expecting {1}.",
                                fileStream.Position, m_dataPosition));
                        }
                    }

                    // The move happens only when the rewrite succeeded. The finally block disposes
                    // either way, deleting the temporary file if it is still there.
                    FileManager.Move(SrcFilePath, FilePath);
                }
                finally
                {
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// Passes data through unchanged; this strategy does not reorder positions or reads.
        /// </summary>
        public IEnumerable<PositionData> GetPositions(IEnumerable<PositionData> positions)
        {
            return positions;
        }

        public IEnumerable<PatrollerReadData> GetReads(IEnumerable<PatrollerReadData> reads)
        {
            return reads;
        }

        /// <summary>
        /// Only one dataType can be handled per strategy
        /// </summary>
        public void SelectDataType(OffloadDataType offloadDataType)
        {
            if (m_offloadDataType == offloadDataType)
            {
                return;
            }

            // Any type other than the one given at construction is rejected, so
            // FileWriterContext.Open must create a new instance to switch types.
            throw new InvalidOperationException("BinaryFileWriterStrategy support only one data type per instance.");
        }
        #endregion

        #region private methods
        /// <summary>
        /// Logs instead of throwing, so a failure surfaces later when the file is opened.
        /// </summary>
        private static void CreateOffloadDirectory(string offloadFolder)
        {
            try
            {
                if (!Directory.Exists(offloadFolder))
                {
                    Directory.CreateDirectory(offloadFolder);
                }
            }
            catch (Exception ex)
            {
                MessageManager.This.PostError(LogSourceName, "Could not create the offload folder " + offloadFolder + ": " + ex.Message, ex);
            }
        }

        private void CreateSrcFile(PatrollerInfo patrollerInfo)
        {
            m_fileStream = new FileStream(SrcFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
            m_srcStream = m_fileStream;

            // Encryption is set up first, so the CryptoStream wraps the file stream and the
            // GZipStream wraps it. Data is therefore compressed, then encrypted. The header is
            // written straight to m_fileStream, bypassing both layers.
            SetupEncryption();
            SetupCompression();
            m_srcWriter = new BinaryWriter(m_srcStream);

            WriteInitialHeader(m_fileStream, patrollerInfo);
        }

        private void SetupCompression()
        {
            // Positions and user logins are stored uncompressed; every other type is compressed.
            m_isCompressed = m_offloadDataType != OffloadDataType.PatrollerPosition && m_offloadDataType != OffloadDataType.UserLogin;
            if (!m_isCompressed)
            {
                return;
            }

            // When GZip wraps the file stream directly, it leaves it open so Dispose can close it
            // separately. Over a CryptoStream, closing GZip also closes the crypto layer, which
            // writes its final block.
            var shouldLeaveOpen = m_srcStream == m_fileStream;
            m_srcStream = new GZipStream(m_srcStream, CompressionMode.Compress, shouldLeaveOpen);
        }

        /// <summary>
        /// A new random Rijndael key and IV are generated for each file. Only their RSA-encrypted
        /// forms, made with the public key and PKCS#1 v1.5 padding (false selects it over OAEP),
        /// are kept for the header, so decrypting needs the matching private key.
        /// </summary>
        private void SetupEncryption()
        {
            if (!SettingsManager.SettingOffloadUseEncryption)
            {
                return;
            }

            // Get public key
            var publicKeyFilePath = SettingsManager.SettingOffloadPublicKey;
            if (string.IsNullOrEmpty(publicKeyFilePath))
            {
                publicKeyFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultOffloadPublicKeyFileName);
            }

            using (var rijndaelManaged = new RijndaelManaged())
            using (var rsaCryptoServiceProvider = new RSACryptoServiceProvider())
            {
                string publicKey;
                try
                {
                    publicKey = File.ReadAllText(publicKeyFilePath);
                }
                catch (Exception ex)
                {
                    // Any read failure is rethrown with setup instructions, and the constructor
                    // then disposes and deletes the temporary file.
                    throw new Exception("Offload public key not found or not accessible." + Environment.NewLine + "Make sure the public key has been manually copied from Security Center to your Patroller MobileClient folder and is accessible." + Environment.NewLine + "The path of the offload public key file can also be changed in the PCT offload section.", ex);
                }

                rsaCryptoServiceProvider.FromXmlString(publicKey);
                m_isEncrypted = true;
                m_encryptionKey = rsaCryptoServiceProvider.Encrypt(rijndaelManaged.Key, false);
                m_encryptionIv = rsaCryptoServiceProvider.Encrypt(rijndaelManaged.IV, false);

                m_srcStream = new CryptoStream(m_srcStream, rijndaelManaged.CreateEncryptor(), CryptoStreamMode.Write);
            }
        }

        private void UpdateHeader(OffloadHeader header)
        {
            using (var readStream = new FileStream(SrcFilePath, FileMode.Open, FileAccess.Read))
            {
                // Hashes the stored bytes (compressed and/or encrypted), not the raw records. The
                // MD5 result becomes lowercase hex without dashes, which is always 32 characters,
                // the same length as the placeholder.
                readStream.Seek(m_dataPosition, SeekOrigin.Begin);
                using (var md5CryptoServiceProvider = new MD5CryptoServiceProvider())
                {
                    var hashBytes = md5CryptoServiceProvider.ComputeHash(readStream);
                    header.Hash = BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
                }
            }

            if (m_isEncrypted)
            {
                // Flags are OR-ed into whatever Info the caller's header already has.
                header.Info |= HeaderInfo.Encrypted;
                header.EncryptionIv = m_encryptionIv;
                header.EncryptionKey = m_encryptionKey;
            }

            if (m_isCompressed)
            {
                header.Info |= HeaderInfo.Compressed;
            }
        }

        private void WriteInitialHeader(Stream fileStream, PatrollerInfo patrollerInfo)
        {
            // leaveOpen is true, so disposing this writer keeps the file stream open for the data
            // writes that follow.
            using (var headerWriter = new BinaryWriter(fileStream, FileManager.Utf8EncodingNoBom, true))
            {
                // Placeholder values. The hash is 32 zeros, so the final 32-character MD5 hex
                // takes the same space.
                var header = new OffloadHeader
                {
                    DataType = OffloadDataType.OffloadDataTypeUnknown,
                    EncryptionIv = m_encryptionIv,
                    EncryptionKey = m_encryptionKey,
                    FirstEvent = DateTime.MinValue,
                    Info = HeaderInfo.None,
                    LastEvent = DateTime.MinValue,
                    NumberOfEvents = 0,
                    PatrollerInfo = patrollerInfo,
                    Hash = new string('0', 32)
                };

                // The version comes before m_headerPosition, so the header rewrite in Close leaves
                // it untouched.
                SerializationHelper.SerializeString(headerWriter, CurrentOffloadVersion);
                headerWriter.Flush();
                m_headerPosition = fileStream.Position;
                header.Serialize(headerWriter);
                headerWriter.Flush();
                // Everything from here on is record data, and this is where the MD5 hash starts.
                m_dataPosition = fileStream.Position;
            }
        }

        /// <summary>
        /// Null objects are skipped. Disk-full errors are logged at debug level and others as
        /// warnings; none propagate.
        /// </summary>
        private void DisposeWithErrorHandling(IDisposable objectToDispose, string objectName)
        {
            try
            {
                if (objectToDispose != null)
                {
                    objectToDispose.Dispose();
                }
            }
            catch (Exception ex)
            {
                if (ex.IsDiskFull())
                {
                    MessageManager.This.PostDebugInfo(LogSourceName, "Disk full error while closing " + objectName + ".");
                }
                else
                {
                    MessageManager.This.PostWarning(LogSourceName, "Error while closing '" + objectName + "': " + ex.Message, ex);
                }
            }
        }
        #endregion
    }
}
