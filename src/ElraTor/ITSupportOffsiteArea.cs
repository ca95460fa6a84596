/*
 * Marks a destination area in the scene, exposing the inspector-set teleport destination, unique
 * name and ambient audio that ITSupportGoOffsiteState and the area manager read.
 */
using UnityEngine;

namespace ElraTor
{
    public class ITSupportOffsiteArea : MonoBehaviour
    {
        [SerializeField]
        private Transform m_teleportDestination = null;
        public Transform Destination => m_teleportDestination;

        [SerializeField]
        private string m_uniqueAreaName = "UNSET";
        public string AreaName => m_uniqueAreaName;

        [SerializeField]
        private Transform m_ambientAudio = null;
        public Transform AmbientAudio => m_ambientAudio;

        public void Initalise()
        {

        }
    }
}
