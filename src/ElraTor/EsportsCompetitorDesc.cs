/*
 * Filled column by column through ImportProp, then read through ID, GamePC and Face; the display
 * name comes from a localisation key built from the ID.
 */
using UnityEngine;

namespace ElraTor
{
    public class EsportsCompetitorDesc : HTMLTableReadable
    {
        private string m_id;
        private string m_gamePC;
        private Texture m_face;

        public string ID { get { return m_id; } }
        public string GamePC { get { return m_gamePC; } }
        public Texture Face { get { return m_face; } }

        public bool ImportProp(string name, string value, GetString errorStack)
        {
            switch (name)
            {
                case "Id":
                    m_id = value;
                    return true;
                case "Game PC":
                    m_gamePC = value;
                    return true;
                // The face is fetched from the Competitor_Faces asset directory while importing;
                // an empty cell, a missing directory or an asset that is not a Texture leaves it
                // null.
                case "Face":
                    var dir = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory("Competitor_Faces");
                    m_face = dir != null && value.Length > 0 ? dir.RetrieveAsset(value) as Texture : null;
                    return true;
                case "Comment":
                    return true;
            }
            return false;
        }

        public string GetLocalisedName()
        {
            return ("Competitor/" + m_id + "_NAME").Localized();
        }
    }
}
