/*
 * Gives other code one entry point to the player. Camera and movement locks go to the MouseLook
 * and Walk set in the inspector. SetPosition teleports the player: it places the body, aims the
 * view through AdjustCameraRotation, and then has Walk take the new position as its reference.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private Walk m_movement;

    [SerializeField]
    private Camera m_camera;

    [SerializeField]
    private MouseLook m_mouseLook;

    CharacterController m_characterController;

    public bool 
    IsMovementLocked
    {
        get;
        set;
    }

    public Camera 
    MainCamera
    {
        get { return m_camera; }
    }

    public MouseLook 
    MouseLook { get { return m_mouseLook; } }

    /// <summary>
    /// Fetched from this object on first use, then cached.
    /// </summary>
    public CharacterController
    CharacterController
    {
        get
        {
            if (m_characterController == null)
            {
                m_characterController = GetComponent<CharacterController>();
            }
            return m_characterController;
        }
    }

    public void 
    LockCameraAndMovement(bool value)
    {

        LockCamera(value);
        LockMovement(value);
    }

    /// <summary>
    /// Locking keeps MouseLook's Update running but stops UpdateLook from rotating; EnableCamera
    /// instead disables the component outright.
    /// </summary>
    public void 
    LockCamera(bool value)
    {
        m_mouseLook.IsLookCameraLocked = value;
    }

    public void 
    EnableCamera(bool value)
    {
        MouseLook.enabled = value;
    }

    public void 
    LockMovement(bool value)
    {
        m_movement.IsMovementLocked = value;
    }

    public void 
    EnableMovement( bool value)
    {
        m_movement.enabled = value;
    }

    public void
    SetTeleported()
    {
        m_movement.SetTeleported();
    }

    public void 
    SetPosition(Transform t, bool _useAdjustedRotation = true, bool _useTargetHeight = false)
    {
        if (_useTargetHeight)
            transform.position = new Vector3(t.position.x, t.position.y, t.position.z);
        else
        {
            // Keeps the current height unless gravity is on; then a ray cast down at most 10 units
            // from the target onto SceneCollision puts the feet at the hit plus skinWidth, so a
            // hit at y 0 with skinWidth 0.08 gives y 0.08.
            Vector3 position = new Vector3(t.position.x, transform.position.y, t.position.z);
            if (m_movement != null && m_movement.m_hasGravity)
            {
                RaycastHit hit;
                Ray ray = new Ray(t.position, Vector3.down);
                if (Physics.Raycast(ray, out hit, 10.0f, LayerMask.GetMask("SceneCollision")))
                {
                    position.y = hit.point.y + CharacterController.skinWidth;
                }
                else
                {
                    Debug.LogWarning("PlayerController:SetPosition:Unable to find ground, player will probably fall into position...");
                }
            }
            transform.position = position;
        }

        AdjustCameraRotation(_useAdjustedRotation, t);
        // Must follow the move, since Walk copies the current position as its reference height.
        m_movement.SetTeleported();
    }

    public void 
    AdjustCameraRotation(bool _useAdjustedRotation, Transform t)
    {
        if (!_useAdjustedRotation)
        {
            m_mouseLook.rotationY = t.eulerAngles.x;
            m_mouseLook.rotationX = t.eulerAngles.y;
        }
        else
        {
            // Negates pitch to match MouseLook's Vector3.left convention and turns yaw by 90:
            // target angles (10, 30, 0) give rotationY -10 and rotationX 120.
            m_mouseLook.rotationY = -t.eulerAngles.x;
            m_mouseLook.rotationX = t.eulerAngles.y  + 90f;
        }

        // While the camera is locked this does nothing, so the stored angles show only once it is
        // unlocked.
        m_mouseLook.UpdateLook();
    }
        

    public void 
    SetCameraSensitivity(float value)
    {
        m_mouseLook.sensitivityX = value;
        m_mouseLook.sensitivityY = value;
    }
}
