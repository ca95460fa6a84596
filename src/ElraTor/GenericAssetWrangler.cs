/*
 * Scene singleton holding named asset directories set in the inspector. GetDirectory finds a
 * directory by id, ignoring case, and RetrieveAsset on that directory looks an asset up by object
 * name through an uppercase name index built on first use.
 */
using UnityEngine;
using PCBS;

namespace ElraTor
{
    public class GenericAssetWrangler : SceneOnlySingleton<GenericAssetWrangler>
    {
        [System.Serializable]
        public class AssetDirectory
        {
            public string m_id;
            public string m_path;
            public UnityEngine.Object[] m_assets;

            [SerializeField]
            private System.Collections.Generic.Dictionary<string, UnityEngine.Object> m_assetDictionary = 
                new System.Collections.Generic.Dictionary<string, UnityEngine.Object>();

            /// <summary>
            /// Set only after a successful build, so a null asset array logs an error on every
            /// lookup instead of once.
            /// </summary>
            private bool m_dictionaryInitalised = false;

            public void EditorUpdateAssets()
            {
            }

            private void InitaliseDictionary()
            {
                if (m_assets == null)
                {
                    Debug.LogError("GenericAssetWrangler:No assets found: " + m_path);
                    return;
                }

                // Null entries are skipped; assets whose names differ only in case collapse to one
                // key, and the later one wins.
                for (int assetIndex = 0; assetIndex < m_assets.Length; ++assetIndex)
                {
                    // Don't deal with null assets
                    if (m_assets[assetIndex] == null)
                        continue;

                    // Keep the dictionary entries case-insensitive (for game modifiers)
                    m_assetDictionary[m_assets[assetIndex].name.ToUpper()] = m_assets[assetIndex];
                }

                m_dictionaryInitalised = true;
            }

            /// <summary>
            /// The requested name is uppercased, so Logo_Red finds an asset named logo_red. A miss
            /// returns null and logs a warning unless _showMissingInfo is false. The index is built
            /// once, so assets added to m_assets afterwards are not found.
            /// </summary>
            public Object RetrieveAsset(string _fileName, bool _showMissingInfo = true)
            {
                if (m_dictionaryInitalised == false)
                {
                    InitaliseDictionary();
                }

                // Dictionary keys are case-insensitive, so convert to uppercase (for game modifiers)
                _fileName = _fileName.ToUpper();

                Object val;
                if (!m_assetDictionary.TryGetValue(_fileName, out val))
                {
                    if (_showMissingInfo)
                    {
                        Debug.LogWarningFormat("GenericAssetWrangler:Unable to find asset [{0}] in [{1}]", _fileName, m_id);
                    }

                    return null;
                }
                return val;
            }
        }

        [SerializeField]
        private AssetDirectory[] m_assetDirectories;

        public AssetDirectory[] AllAssets { get { return m_assetDirectories; } }

        public AssetDirectory GetDirectory(string _id)
        {
            if (m_assetDirectories == null)
            {
                return null;
            }

            for (int assetIndex = 0; assetIndex < m_assetDirectories.Length; ++assetIndex)
            {
                // The first directory whose id matches wins; no array or no match returns null.
                if (string.Equals(_id, m_assetDirectories[assetIndex].m_id, System.StringComparison.OrdinalIgnoreCase))
                {
                    return m_assetDirectories[assetIndex];
                }
            }
            return null;
        }
    }
}
