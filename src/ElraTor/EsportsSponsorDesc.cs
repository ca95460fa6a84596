/*
 * Represents one sponsor row from an HTML table. ImportProp is fed each column name and cell
 * value: it keeps the ID and fetches the chat logo from the sponsor logo asset directory.
 * GetLocalisedName builds its localisation key from the ID.
 */
using UnityEngine;

namespace ElraTor
{
    public class EsportsSponsorDesc : HTMLTableReadable
    {
        private string m_id;
        private Texture m_chatLogo;

        public string ID { get { return m_id; } }
        public Texture ChatLogo { get { return m_chatLogo; } }

        /// <summary>
        /// Returns true for the known columns, including Comment, which is ignored. Returns false
        /// for any other column.
        /// </summary>
        public bool ImportProp(string name, string value, GetString errorStack)
        {
            switch (name)
            {
                case "Id":
                    m_id = value;
                    return true;
                case "Chat Logo":
                    var dir = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory("Sponsor_Logos");
                    // An empty cell or a missing directory leaves the logo null.
                    m_chatLogo = dir != null && value.Length > 0 ? dir.RetrieveAsset(value) as Texture : null;
                    return true;
                case "Comment":
                    return true;
            }
            return false;
        }

        public string GetLocalisedName()
        {
            return ("Sponsor/" + m_id + "_NAME").Localized();
        }
    }
}
