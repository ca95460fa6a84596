/*
 * Holds one game's ID and three logo textures, read from table columns through ImportProp; the
 * name and description are looked up from localisation keys built on the ID.
 */
using UnityEngine;

namespace ElraTor
{
    public class EsportsGameDesc : HTMLTableReadable
    {
        private string m_id;
        private Texture m_logo;
        private Texture m_logoOnly;
        private Texture m_logoBackground;

        public string ID { get { return m_id; } }
        public Texture Logo { get { return m_logo; } }
        public Texture LogoOnly { get { return m_logoOnly; } }
        public Texture LogoBackground { get { return m_logoBackground; } }

        public bool ImportProp(string name, string value, GetString errorStack)
        {
            switch (name)
            {
                case "Id":
                    m_id = value;
                    return true;
                case "Logo":
                    m_logo = LoadLogo(value);
                    return true;
                case "Logo Only":
                    m_logoOnly = LoadLogo(value);
                    return true;
                case "Logo Background":
                    m_logoBackground = LoadLogo(value);
                    return true;
                case "Comment":
                    return true;
            }
            // Other column names return false; Comment is accepted and ignored.
            return false;
        }

        private static Texture LoadLogo(string _name)
        {
            var dir = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory("Game_Logos");
            // Each logo is resolved from the Game_Logos directory at import time; an empty cell, a
            // missing directory or a non-Texture asset gives null, so any logo may be absent.
            return dir != null && _name.Length > 0 ? dir.RetrieveAsset(_name) as Texture : null;
        }

        public string GetLocalisedName()
        {
            return ("Games/" + m_id + "_NAME").Localized();
        }

        public string GetLocalisedDescription()
        {
            return ("Games/" + m_id + "_DESCRIPTION").Localized();
        }
    }
}
