using UnityEngine;

namespace ElraTor
{
    public class EsportsSpawnPosition : MonoBehaviour
    {
        public enum SpawnPosType
        {
            WORKSHOP
        }

        [SerializeField] SpawnPosType m_type;

        // The transform of the first marker of the given type in the scene, or null.
        public static Transform Find(SpawnPosType _type)
        {
            foreach (var pos in FindObjectsOfType<EsportsSpawnPosition>())
            {
                if (pos.m_type == _type)
                {
                    return pos.transform;
                }
            }
            return null;
        }
    }
}
