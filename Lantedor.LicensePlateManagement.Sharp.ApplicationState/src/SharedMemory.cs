/*
 * Wraps a named memory-mapped file guarded by a named mutex with the same suffix, so separate
 * processes can exchange one text string. The constructor creates or opens the map under the
 * mutex, but only when the current user is an administrator; otherwise the map stays null,
 * GetContent returns null and SetContent throws. SetContent writes the text and a '\0' terminator
 * from offset zero, and GetContent reads the whole view and cuts at that terminator. Each read and
 * write holds the mutex for the whole stream operation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Lantedor.LicensePlateManagement.Sharp.ApplicationState {

    public class SharedMemory : ISharedMemory {
        private const int DefaultCapacity = 2000;
        /// <summary>
        /// The Global\ prefix puts the mutex and map names in the global namespace, so processes in
        /// different sessions reach the same objects.
        /// </summary>
        private const string MutexPrefix = @"Global\Lantedor.Mutex.";
        private const string NamePrefix = @"Global\Lantedor.SharedMemory.";
        /// <summary>
        /// Only gates SetContent; the map itself is opened read-write either way.
        /// </summary>
        private readonly bool m_canWriteToMemory;
        private readonly int m_capacity;
        [ SuppressMessage( "Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable" ) ]
        private readonly MemoryMappedFile m_memory;
        [ SuppressMessage( "Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable" ) ]
        private readonly Mutex m_mutex;
        private bool m_disposed;

        public int Capacity {
            get {
                return m_capacity;
            }
        }

        public bool OwnIt {
            get {
                return m_canWriteToMemory;
            }
        }

        public SharedMemory( string name, bool ownIt, int capacity = DefaultCapacity ) {
            m_canWriteToMemory = ownIt;
            m_capacity = capacity;
            // The map gets one byte more than the stated capacity for the '\0' written after the
            // data; with the default, 2000 characters go into a 2001-byte map.
            capacity++;
            m_mutex = null;
            try {
                m_mutex = new Mutex( false, MutexPrefix + name );
                // Held while creating or opening, so two processes starting together do not both
                // set up the map at once.
                m_mutex.WaitOne();
                if ( IsAdministrator ) {
                    var securitySettings = new MemoryMappedFileSecurity();
                    // this allows non-administrators to connect to the memory map for reading, while only administrators may modify it. Following code comes from http://msdn.microsoft.com/en-us/magazine/cc163610.aspx#S5
                    // "Please be advised that your assignment of a resource to a ForeignGroup may constitute a security vulnerability."
                    securitySettings.AddAccessRule(
                        new AccessRule< MemoryMappedFileRights >(
                            new SecurityIdentifier( WellKnownSidType.BuiltinAdministratorsSid, null ),
                            MemoryMappedFileRights.FullControl,
                            AccessControlType.Allow ) );
                    securitySettings.AddAccessRule(
                        new AccessRule< MemoryMappedFileRights >(
                            new SecurityIdentifier( WellKnownSidType.WorldSid, null ),
                            MemoryMappedFileRights.Read,
                            AccessControlType.Allow ) );
                    // The first caller creates the map with the security settings above and later
                    // callers open the existing one; DelayAllocatePages lets the system commit
                    // pages only as they are used.
                    m_memory = MemoryMappedFile.CreateOrOpen(
                        NamePrefix + name,
                        capacity,
                        MemoryMappedFileAccess.ReadWrite,
                        MemoryMappedFileOptions.DelayAllocatePages,
                        securitySettings,
                        HandleInheritability.None );
                }
                m_mutex.ReleaseMutex();
            } catch ( Exception ) {
                if ( m_mutex != null ) {
                    m_mutex.ReleaseMutex();
                }
            }
        }

        public void Dispose() {
            if ( m_disposed ) {
                return;
            }
            Dispose( true );
        }

        protected void Dispose( bool disposing ) {
            // Marked before releasing anything, so a second Dispose call returns at once.
            m_disposed = true;
            if ( disposing ) {
                if ( m_memory != null ) {
                    m_memory.Dispose();
                }
                if ( m_mutex != null ) {
                    m_mutex.Dispose();
                }
            }
        }

        public string GetContent() {
            if ( m_mutex == null || m_memory == null ) {
                return null;
            }
            m_mutex.WaitOne();
            string content;
            // A size of zero maps from the offset to the end of the map, so ReadToEnd returns the
            // whole capacity, including the zero bytes after the terminator.
            using ( MemoryMappedViewStream stream = m_memory.CreateViewStream( 0, 0, MemoryMappedFileAccess.ReadWrite ) ) {
                using ( var reader = new StreamReader( stream ) ) {
                    content = reader.ReadToEnd();
                }
            }
            m_mutex.ReleaseMutex();
            // Keeps the text before the first '\0', the terminator SetContent writes, so neither
            // the padding nor the tail of a longer earlier write is returned.
            return content.Split( '\0' )[ 0 ];
        }

        public void SetContent( string data ) {
            if ( m_mutex == null || m_memory == null ) {
                throw new InvalidOperationException( "Cannot write to shared memory when its not initialized" );
            }

            if ( !m_canWriteToMemory ) {
                throw new InvalidOperationException( "Cannot write to shared memory if you are not the owner" );
            }

            // Compares the character count with Capacity; the terminator goes into the extra byte
            // added in the constructor.
            if ( data.Length > Capacity ) {
                throw new ArgumentException( "Data length exceeds memory capacity" );
            }
            m_mutex.WaitOne();
            using ( MemoryMappedViewStream stream = m_memory.CreateViewStream( 0, 0, MemoryMappedFileAccess.ReadWrite ) ) {
                using ( var writer = new StreamWriter( stream ) ) {
                    writer.Write( data );
                    // Bytes after this terminator from an earlier, longer write stay in the map.
                    writer.Write( '\0' );
                }
            }
            m_mutex.ReleaseMutex();
        }

        /// <summary>
        /// True when the current Windows identity is in the built-in Administrators role; any
        /// exception while checking counts as false.
        /// </summary>
        private static bool IsAdministrator {
            get {
                try {
                    WindowsIdentity identity = WindowsIdentity.GetCurrent();
                    var principal = new WindowsPrincipal( identity );
                    return principal.IsInRole( WindowsBuiltInRole.Administrator );
                } catch ( Exception ) {
                    return false;
                }
            }
        }
    }

}
