/*
 * Loads staff descriptions from a table text asset into a dictionary keyed by staff id and looks
 * them up. Intialise must run before GetStaff or GetStaffIterator, because m_staff is only
 * assigned there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
    public class ITSupportStaff : MonoBehaviour
    {
        [SerializeField]
        private TextAsset m_staffData;

        private Dictionary<string, ITSupportStaffDesc> m_staff;

        public Dictionary<string, ITSupportStaffDesc>.ValueCollection GetStaffIterator()
        {
            // Returns the dictionary's live value view rather than a copy.
            return m_staff.Values;
        }

        public void Intialise()
        {
            m_staff = HTMLTableReader.GetContents<ITSupportStaffDesc>( m_staffData );
            
            foreach( var staffPair in m_staff )
            {
                // Each description receives its dictionary key as its id and registers itself.
                staffPair.Value.Initialise( staffPair.Key );
            }
        }

        public ITSupportStaffDesc GetStaff( string id, bool showError = true )
        {
            // Empty ids and unknown ids both return null; showError only controls whether a
            // message is logged.
            if( string.IsNullOrEmpty( id ) )
            {
                if( showError )
                {
                    Debug.LogError( "ITSupportStaff:GetStaff:id cannot be null or empty" );
                }
                return null;
            }

            if( !m_staff.ContainsKey( id ) )
            {
                if( showError )
                {
                    Debug.LogWarning( "ITSupportStaff: Unable to retrieve staff: " + id );
                }
                return null;
            }

            return m_staff[id];
        }
    }
}
