/*
 * Raises the near clip plane of every loaded camera to a configured minimum when ApplyChanges is
 * called. Planes already at or above that minimum are left as they are.
 */
using UnityEngine;

public class OpenGLManager : MonoBehaviour {

    [Header("Camera Options:")]
    [SerializeField, Tooltip("If a scene camera near plane is under, will be set to this value")]
    float m_desiredMinCameraNear = 0.1f;

    public void ApplyChanges()
    {
        ApplyCameraChanges();
    }

    void ApplyCameraChanges()
    {
        Camera[] cameras = Resources.FindObjectsOfTypeAll<Camera>();
        for(int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i].nearClipPlane < m_desiredMinCameraNear)
                cameras[i].nearClipPlane = m_desiredMinCameraNear;
        }
    }
}
