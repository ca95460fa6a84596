/*
 * Moves a CharacterController along the camera's horizontal facing from move input, once per frame
 * in either Update or FixedUpdate. It plays timed footsteps chosen by the floor triggers it is
 * touching and either applies a constant downward step or holds the body at a reference height.
 * SetTeleported resets that height after outside code moves the body.
 */
using System.Collections.Generic;
using UnityEngine;


public class Walk : MonoBehaviour
{
    public Transform cam;
    public float walkSpeed;
    public float stepFrequency;
    [SerializeField]
    [Tooltip("Movement is multiplied by this factor")]
    private float m_runSpeedFactor = 1.5f;

    CharacterController controller;
    /// <summary>
    /// Shared between Update and FixedUpdate so each frame is moved by only one of them.
    /// </summary>
    bool movedThisFrame;
    bool playLeft;
    float timeToSound;

    /// <summary>
    /// Height kept when gravity is off; set at Initialise and by SetTeleported.
    /// </summary>
    Vector3 m_startingPoint;
    Transform m_transform;
    public bool m_hasGravity;
    public bool m_allowRun;

    List<FloorInfo> m_touchingFloorInfos = new List<FloorInfo>();
    bool m_initialised = false;

    public FloorMaterial 
    FloorMaterial
    {
        get
        {
            // The floor entered last wins; with no floor trigger touched it reads as Workshop.
            return (m_touchingFloorInfos.Count > 0 ? m_touchingFloorInfos[m_touchingFloorInfos.Count - 1].Material : FloorMaterial.Workshop);
        }
    }

    public bool 
    IsMovementLocked
    {
        get;
        set;
    }

    void 
    Start()
    {
        // SetTeleported can run before Start, so both call this guarded, run-once setup.
        Initialise();
    }

    void
    Initialise()
    {
        if (m_initialised)
        {
            return;
        }

        m_transform = GetComponent<Transform>();
        controller = GetComponent<CharacterController>();
        m_startingPoint = m_transform.position;
        m_initialised = true;
    }

    public void 
    EnableRun(bool _enable)
    {
        m_allowRun = _enable;
    }

    public void
    SetTeleported()
    {
        Initialise();
        m_startingPoint = m_transform.position;
    }

    void 
    Update()
    {
        // With a fixed step of 0.02, a 0.01 frame moves here and FixedUpdate skips; a 0.033 frame
        // skips here and each fixed step moves by 0.02 instead.
        movedThisFrame = Time.deltaTime < Time.fixedDeltaTime;
        if (movedThisFrame)
            Move(Time.deltaTime);
    }

    void 
    FixedUpdate ()
    {
        if (!movedThisFrame)
            Move(Time.fixedDeltaTime);       
    }

    void 
    Move(float timeDelta)
    {
        if (!IsMovementLocked)
        {
            Vector3 forward = cam.forward;
            // Flattening the camera axes keeps looking up or down from slowing or lifting the
            // walk.
            forward.y = 0;
            forward.Normalize();

            Vector3 right = cam.right;
            right.y = 0;
            right.Normalize();

            Vector2 playerInput = new Vector2(PCBSInput.m_moveX.Get(), PCBSInput.m_moveY.Get());
            float plInputMagnitude = playerInput.magnitude;
            if (plInputMagnitude > 1)
            {
                // Caps input length at 1 so diagonals are not faster: (1, 1) becomes (0.707,
                // 0.707), while lighter stick input keeps its size.
                playerInput /= plInputMagnitude;
            }

            Vector3 move = (forward * playerInput.y + right * playerInput.x) * walkSpeed * timeDelta;

            //allow running if PCBS module allow it and the button is pressed
            if (m_allowRun && PCBSInput.m_run.IsHeld())
            {
                move *= m_runSpeedFactor;
            }

            if (move.magnitude > 0.001f)
            {
                timeToSound -= timeDelta;
                if (timeToSound <= 0)
                {
                    Transform footStepSound = GetFootstepSoundForFloorMaterial(FloorMaterial, playLeft);
                    if (footStepSound != null)
                    {
                        SoundPlayer.Get().PlaySoundAtSource(footStepSound, m_transform);
                    }

                    playLeft = !playLeft;
                    // Adding the period keeps any overshoot, so steps stay evenly spaced; the foot
                    // alternates after each step.
                    timeToSound += stepFrequency;
                }

            }
            else
            {
                // At rest the timer is reset, so the first step after starting waits a full
                // period.
                timeToSound = stepFrequency;
            }

            if(m_hasGravity) {
                // The fall rate is constant at 9.8 units per second, not accelerating.
                Vector3 additionalMove = Vector3.down * 9.8f * Time.deltaTime;
                move += additionalMove;
            }

            controller.Move(move);

            if( !m_hasGravity ) {
                if( !Mathf.Approximately( m_startingPoint.y, m_transform.position.y ) ) {
                    // Without gravity, any vertical drift from the controller is undone by
                    // snapping back to the reference height.
                    m_transform.position = new Vector3( m_transform.position.x, m_startingPoint.y, m_transform.position.z );
                }
            }
        }
    }

    private Transform 
    GetFootstepSoundForFloorMaterial( FloorMaterial floorMaterial, bool leftFoot)
    {
        switch (floorMaterial)
        {
            case FloorMaterial.Workshop:
                // Only the workshop floor alternates left and right sources; grass and wood use
                // one each.
                return leftFoot ? SoundPlayer.Get().m_leftFootstepSounds : SoundPlayer.Get().m_rightFootstepSounds;
            case FloorMaterial.Grass:
                return SoundPlayer.Get().m_grassFootstepSounds;
            case FloorMaterial.Wood:
                return SoundPlayer.Get().m_woodFootstepSounds;
            default:
                Debug.LogError("Unhandled case.");
                return null;
        }
    }

    public void
    OnTriggerEnter(Collider other)
    {
        FloorInfo floorInfo = other.GetComponent<FloorInfo>();
        if (floorInfo != null)
        {
            // Duplicates are allowed; each exit removes one matching entry.
            m_touchingFloorInfos.Add(floorInfo);
        }
    }

    public void
    OnTriggerExit(Collider other)
    {
        FloorInfo floorInfo = other.GetComponent<FloorInfo>();
        if (floorInfo != null)
        {
            m_touchingFloorInfos.Remove(floorInfo);
        }
    }
}
