/*
 * Holds string names and values in a dictionary keyed by name, one value per name, lets callers
 * enumerate them, and tests whether all pairs of a model are present with equal values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lantedor.LicensePlateManagement.Sharp.ApplicationState {

    public class ValuePairs : IEnumerable< KeyValuePair< string, string > > {

        public int Count {
            get {
                return m_pairs.Count;
            }
        }

        public void Clear() {
            m_pairs.Clear();
        }

        /// <summary>
        /// Returns null for a name that is not present.
        /// </summary>
        public string GetValue( string name ) {
            if ( m_pairs.ContainsKey( name ) ) {
                return m_pairs[ name ];
            }
            return null;
        }

        public bool MatchAll( ValuePairs model ) {
            // A model with more entries than this set must hold a name missing here, so this
            // returns false early.
            if ( Count < model.Count ) {
                return false;
            }
            foreach ( KeyValuePair< string, string > kvp in model ) {
                if ( !m_pairs.ContainsKey( kvp.Key ) ) {
                    return false;
                }
                // Values are compared by string equality; an empty model matches any set.
                if ( m_pairs[ kvp.Key ] != kvp.Value ) {
                    return false;
                }
            }
            return true;
        }

        public void SetValue( string name, string value ) {
            // Setting an existing name overwrites its value instead of adding a second entry.
            if ( !m_pairs.ContainsKey( name ) ) {
                m_pairs.Add( name, value );
            } else {
                m_pairs[ name ] = value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return m_pairs.GetEnumerator();
        }

        IEnumerator< KeyValuePair< string, string > > IEnumerable< KeyValuePair< string, string > >.GetEnumerator() {
            return m_pairs.GetEnumerator();
        }

        private readonly Dictionary< string, string > m_pairs = new Dictionary< string, string >();
    }

}
