/*
 * Drives a sliding door from trigger occupancy. While any collider is inside the trigger, the open
 * progress climbs toward 1 at one unit per second; otherwise it falls toward 0, and the animator
 * gets the value every frame. Leaving the fully closed state fires the opened event. Reaching it
 * plays the impact sound and fires the closed event, and a change of direction plays the open or
 * close sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class AutomaticDoor : MonoBehaviour
{
    public AutomaticDoor()
    {
        // The hashed id is static, so every door shares it; hashing the name once lets each
        // SetFloat call skip a string lookup.
        m_animationProgressParameterId = Animator.StringToHash(AnimationProgressParameter);
    }

    public Animator m_animator;
    public UnityEvent m_onOpened;
    public UnityEvent m_onClosed;

    private static int m_animationProgressParameterId;

    /// <summary>
    /// Enter increments and exit decrements, so with several colliders inside the door stays open
    /// until the last one leaves.
    /// </summary>
    private int m_detectedObjectsCount;

    private float m_openProgress;
    private float m_previousDirection;
    private SoundPlayer m_soundPlayer = null;

    public void Start()
    {
        m_soundPlayer = SoundPlayer.Get();
        // Starting as "closing" means an empty trigger on the first frame plays no close sound.
        m_previousDirection = -1.0f;
    }

    public void Update()
    {
        float previousOpenProgress = m_openProgress;
        float direction = m_detectedObjectsCount > 0 ? 1.0f : -1.0f;
        // Progress moves by deltaTime, so a full open or close takes one second; at 60 fps each
        // frame adds about 0.0167.
        m_openProgress = Mathf.Clamp01(
            m_openProgress + direction * Time.deltaTime
        );
        m_animator.SetFloat(m_animationProgressParameterId, m_openProgress);

        // Each edge is detected against the previous frame's progress, so the events fire once per
        // transition and not every frame the door is ajar.
        if (Mathf.Approximately(previousOpenProgress, 0.0f)
            && !Mathf.Approximately(m_openProgress, 0.0f))
        {
            m_onOpened.Invoke();
        }
        else if (!Mathf.Approximately(previousOpenProgress, 0.0f)
            && Mathf.Approximately(m_openProgress, 0.0f))
        {
            m_soundPlayer.PlaySoundAtSource(m_soundPlayer.m_slidingDoorHitSound, transform);
            m_onClosed.Invoke();
        }

        if (!Mathf.Approximately(direction, m_previousDirection))
        {
            if (direction > 0.0f)
            {
                m_soundPlayer.PlaySoundAtSource(m_soundPlayer.m_slidingDoorOpenSound, transform);
            }
            else
            {
                m_soundPlayer.PlaySoundAtSource(m_soundPlayer.m_slidingDoorCloseSound, transform);
            }
        }

        m_previousDirection = direction;
    }

    public void OnTriggerEnter(Collider other)
    {
        ++m_detectedObjectsCount;
    }

    public void OnTriggerExit(Collider other)
    {
        --m_detectedObjectsCount;
    }

    private static string AnimationProgressParameter = "OpenProgress";
}
