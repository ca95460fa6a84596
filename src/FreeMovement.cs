/*
 * Turns look input into yaw and pitch and moves along the facing axes each frame.
 */
using UnityEngine;

// Debug fly camera: move and look input steer the object freely (run is faster), in real time.
public class FreeMovement : MonoBehaviour
{
    public float m_speed = 4f;
    public float m_lookSpeed = 3f;

    private float m_yaw;
    private float m_pitch;

    private void OnEnable()
    {
        m_yaw = transform.eulerAngles.y;
        // eulerAngles gives 0 to 360, so 350 becomes -10 and the ±89 clamp works from the start.
        m_pitch = transform.eulerAngles.x > 180f ? transform.eulerAngles.x - 360f : transform.eulerAngles.x;
    }

    private void Update()
    {
        m_yaw += (PCBSInput.m_mouseX.Get() + PCBSInput.m_lookX.Get()) * m_lookSpeed;
        m_pitch = Mathf.Clamp(m_pitch - (PCBSInput.m_mouseY.Get() + PCBSInput.m_lookY.Get()) * m_lookSpeed, -89f, 89f);
        transform.rotation = Quaternion.Euler(m_pitch, m_yaw, 0f);

        // Unscaled time keeps it moving while the game's time scale is 0.
        float step = m_speed * (PCBSInput.m_run.IsHeld() ? 3f : 1f) * Time.unscaledDeltaTime;
        transform.position += (transform.forward * PCBSInput.m_moveY.Get() + transform.right * PCBSInput.m_moveX.Get()) * step;
    }
}
