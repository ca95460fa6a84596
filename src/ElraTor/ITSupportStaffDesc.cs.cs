/*
 * A staff entry read from a table, with text looked up through keys built from "Staff/", the id
 * and a suffix. ImportProp returns false for every property, so the id is set only through
 * Initialise.
 */
using UnityEngine;

namespace ElraTor
{
    public class ITSupportStaffDesc : ITSupportEntityBase, HTMLTableReadable
    {
        public bool ImportProp( string name, string value, GetString errorStack )
        {
            return false;           
        }

        public void Initialise( string id )
        {
            // An empty id logs an error and returns before m_id is set or the entity is
            // registered.
            if( string.IsNullOrEmpty( id ) )
            {
                Debug.LogError( "ITSupportStaffDesc: Given ID is not valid: " + id );
                return;
            }
            m_id = id;
            RegisterEntity();
        }

        public override string GetEmailLookUp()
        {
            // The email key is returned as a key, not localised, unlike the name and role lookups.
            return "Staff/" + m_id + "_EMAIL";
        }

        public override string GetDisplayNameLocalised()
        {
            string localisationKey = "Staff/" + m_id + "_NAME";
            return localisationKey.Localized();
        }

        public string GetRoleLocalised()
        {
            string localisationKey = "Staff/" + m_id + "_ROLE";
            return localisationKey.Localized();
        }
    }
}
