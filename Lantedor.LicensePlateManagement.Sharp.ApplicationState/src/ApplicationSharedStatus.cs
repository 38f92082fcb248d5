/*
 * Keeps a set of named string statuses that several processes share through an ISharedMemory
 * block. The constructor and Refresh replace the local ValuePairs with whatever the memory holds,
 * GetStatus and MatchAll answer from that local copy, and SetStatus, allowed only when the memory
 * reports ownership, updates the copy and writes the whole set back. The stored text is a version
 * tag followed by name=value entries joined by '|', for example "1.0|A=1|B=2".
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace Lantedor.LicensePlateManagement.Sharp.ApplicationState {

    public class ApplicationSharedStatus {
        private const int DefaultCapacity = 10000;
        private const string LatestVersion = "1.0";
        private const string StatusSeparator = "|";
        private const string ValueSeparator = "=";
        private readonly bool m_isOwner;
        private readonly ISharedMemory m_sharedMemory;
        [JsonIgnore]
        private readonly ValuePairs m_statusNames = new ValuePairs();

        public ApplicationSharedStatus( ISharedMemory memory ) {
            m_isOwner = memory.OwnIt;
            m_sharedMemory = memory;
            Refresh();
        }

        /// <summary>
        /// Reads only the local copy, so call Refresh to see a newer commit from the owner.
        /// </summary>
        public string GetStatus( string statusName ) {
            return m_statusNames.GetValue( statusName );
        }

        public bool MatchAll( ValuePairs conditions ) {
            return m_statusNames.MatchAll( conditions );
        }

        /// <summary>
        /// Clears the local set before reloading, so values set with delayCommit and never
        /// committed are lost.
        /// </summary>
        public void Refresh() {
            string serializedContent = m_sharedMemory.GetContent();
            UnserializeContent( serializedContent, m_statusNames );
        }

        public void SetStatus( string statusName, string value, bool delayCommit = false ) {
            if ( !m_isOwner ) {
                throw new InvalidOperationException( "Cannot write to application status if you are not the owner" );
            }

            // Neither '=' nor '|' may appear, or a later load would split the text into different
            // or discarded entries.
            if ( statusName.Contains( ValueSeparator ) ) {
                throw new ArgumentException( "Status name cannot contain character " + ValueSeparator );
            }

            if ( value.Contains( ValueSeparator ) ) {
                throw new ArgumentException( "Value cannot contain character " + ValueSeparator );
            }

            if ( statusName.Contains( StatusSeparator ) ) {
                throw new ArgumentException( "Status name cannot contain character " + StatusSeparator );
            }

            if ( value.Contains( StatusSeparator ) ) {
                throw new ArgumentException( "Value cannot contain character " + StatusSeparator );
            }

            m_statusNames.SetValue( statusName, value );
            // With delayCommit the value stays local; the next committing call writes it too,
            // because the whole set is serialized each time.
            if ( !delayCommit ) {
                m_sharedMemory.SetContent( SerializeContent( m_statusNames ) );
            }
        }

        private string SerializeContent( ValuePairs statusNames ) {
            var builder = new StringBuilder();
            foreach ( var kvp in statusNames ) {
                if ( builder.Length > 0 ) {
                    builder.Append( StatusSeparator );
                }
                builder.AppendFormat( "{0}{1}{2}", kvp.Key, ValueSeparator, kvp.Value );
            }
            // An empty set still yields "1.0|", which loads back as an empty set.
            return LatestVersion + StatusSeparator + builder;
        }

        private void UnserializeContent( string content, ValuePairs statuses ) {
            statuses.Clear();
            // Null content, as returned when no map was opened, and empty content both leave the
            // set empty.
            if ( string.IsNullOrEmpty( content ) ) {
                return;
            }

            string[] parts = content.Split( StatusSeparator[ 0 ] );
            // Content with any other version tag is ignored and the set stays empty.
            if ( parts[ 0 ] == LatestVersion ) {
                UnserializeVersion10( parts, statuses );
            }
        }

        private void UnserializeVersion10( string[] parts, ValuePairs statuses ) {
            // 1st entry is version number, skip it
            for ( int i = 1; i < parts.Length; ++i ) {
                string part = parts[ i ];
                string[] pair = part.Split( ValueSeparator[ 0 ] );
                // Entries without exactly one '=', such as the empty entry after a trailing '|',
                // are skipped.
                if ( pair.Length == 2 ) {
                    statuses.SetValue( pair[ 0 ], pair[ 1 ] );
                }
            }
        }
    }

}
