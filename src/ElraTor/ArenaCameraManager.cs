/*
 * Each LateUpdate, turns the main camera off while any cut-scene camera is enabled and active in
 * the hierarchy, and back on once none is.
 */
using UnityEngine;

namespace ElraTor
{
    public class ArenaCameraManager : MonoBehaviour
    {
        [SerializeField]
        private Camera m_mainCamera;

        [SerializeField]
        private Camera[] m_cutSceneCameras;

        void LateUpdate()
        {
            bool activeCollection = false;

            for (int ii = 0; ii < m_cutSceneCameras.Length; ++ii)
            {
                if (m_cutSceneCameras[ii].isActiveAndEnabled && m_cutSceneCameras[ii].gameObject.activeInHierarchy)
                {
                    activeCollection = true;
                    break;
                }
            }

            // An empty cut-scene array leaves the main camera enabled.
            m_mainCamera.enabled = !activeCollection;
        }
    }
}
