/*
 * Each frame the rotate control is held, horizontal mouse motion adds yaw and vertical motion
 * changes pitch, kept between m_minPitch and m_maxPitch. LockRotate stops this entirely.
 */
using UnityEngine;

// A bench's close-up camera: while the rotate control is held the mouse turns it round its target, or in place.
public class CameraOrbit : MonoBehaviour
{
    public Transform m_target;
    public float m_speed = 3f;
    public float m_minPitch = -80f;
    public float m_maxPitch = 80f;
    public bool stationaryRotation;

    private bool m_locked;

    public void LockRotate(bool _lock)
    {
        m_locked = _lock;
    }

    public bool IsRotating()
    {
        return isActiveAndEnabled && !m_locked && PCBSInput.m_cameraRotate.IsHeld();
    }

    private void Update()
    {
        if (!IsRotating())
        {
            return;
        }
        float yaw = PCBSInput.m_mouseX.Get() * m_speed;
        // Euler x runs from 0 to 360, so 350 is read as -10 before it is clamped.
        float pitchNow = transform.eulerAngles.x > 180f ? transform.eulerAngles.x - 360f : transform.eulerAngles.x;
        // This is only the change that stays inside the clamp. At 75 with limit 80 and a wanted
        // +9, the change is 5.
        float pitch = Mathf.Clamp(pitchNow - PCBSInput.m_mouseY.Get() * m_speed, m_minPitch, m_maxPitch) - pitchNow;
        Transform pivot = m_target ? m_target : transform.parent;
        // Without a target or a parent to orbit, the camera turns in place, and roll is reset to
        // zero.
        if (stationaryRotation || !pivot)
        {
            transform.rotation = Quaternion.Euler(pitchNow + pitch, transform.eulerAngles.y + yaw, 0f);
        }
        else
        {
            transform.RotateAround(pivot.position, Vector3.up, yaw);
            transform.RotateAround(pivot.position, transform.right, pitch);
        }
    }
}
