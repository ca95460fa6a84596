/*
 * Turns this transform from look input. Awake reads the starting yaw and pitch and any saved
 * sensitivity. Update waits out a short frame count and then calls UpdateLook, which adds input to
 * rotationX (yaw) and rotationY (pitch), wraps and clamps them, and rebuilds localRotation. Other
 * code may write both angles and call UpdateLook to set a view directly.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public static string Pref = "MouseSensitivity";

    //http://wiki.unity3d.com/index.php/MouseLook
    //Note in order to work on scenes running at 60 frames,
    //we must multiply by 60. This is done where we use sensitivityX/sensitivityY below.
    private enum Axes { MouseXandY = 0, MouseX = 1, MouseY = 2 }
    private Axes Axis = Axes.MouseXandY;

    public float rotationX;
    public float rotationY;
    public bool m_dlcScene;
    public bool m_resetRotationOnEnable;

    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    /// <summary>
    /// Update skips this many frames before applying look; the config reset event sets it to 0 so
    /// look resumes at once.
    /// </summary>
    private int m_lockForFrames = 5;

    public bool IsLookCameraLocked { get; set; }

    void
    Awake()
    {
        var config = FindObjectOfType<FreebuildConfig>();
        if (config != null)
        {
            config.RaiseResetConfigure += isFreebuildReset;
        }
        // Pitch is kept in -180..180 and negated because it is applied around Vector3.left: a
        // local x of 350 gives DeltaAngle -10, so rotationY is 10.
        rotationY = -Mathf.DeltaAngle(0f, transform.localEulerAngles.x);
        rotationX = transform.localEulerAngles.y;

        if (m_dlcScene)
        {
            rotationX = 0;
            rotationY = 0;
        }

        if(PlayerPrefs.HasKey(Pref))
        {
            sensitivityX = sensitivityY = PlayerPrefs.GetFloat(Pref);
        }
    }

    public void
    OnEnable()
    {
        if (m_resetRotationOnEnable)
        {
            rotationX = 0;
            rotationY = 0;
        }
    }

    void
    isFreebuildReset(object sender, System.EventArgs e)
    {
        m_lockForFrames = 0;
    }

    void
    Update()
    {
        if (m_lockForFrames > 0)
        {
            m_lockForFrames--;
            return;
        }

        UpdateLook();
    }

    public void
    UpdateLook()
    {
        if (Axis == Axes.MouseXandY && !IsLookCameraLocked)
        {
            rotationX += PCBSInput.m_mouseX.Get() * sensitivityX;
            rotationY += PCBSInput.m_mouseY.Get() * sensitivityY * (PCBSInput.m_invertY ? -1 : 1);

            // Stick input is a rate, so it is scaled by 60 * deltaTime, a factor of 1 at 60 fps
            // and 2 at 30 fps; the mouse deltas above are per frame, unscaled, and alone follow
            // invert-Y.
            rotationX += PCBSInput.m_lookX.Get() * sensitivityX * 60 * Time.deltaTime;
            rotationY += PCBSInput.m_lookY.Get() * sensitivityY * 60 * Time.deltaTime;

            Adjust360andClamp();

            transform.localRotation = Quaternion.AngleAxis(rotationX, Vector3.up);
            transform.localRotation *= Quaternion.AngleAxis(rotationY, Vector3.left);
        }
    }

    private void
    Adjust360andClamp()
    {
        // Wraps by at most one turn, then clamps, so with the default limits yaw stays within
        // -360..360 and pitch within -60..60.
        if (rotationX < -360)
            rotationX += 360;
        else if (rotationX > 360)
            rotationX -= 360;

        if (rotationY < -360)
            rotationY += 360;
        else if (rotationY > 360)
            rotationY -= 360;

        rotationX = Mathf.Clamp(rotationX, minimumX, maximumX);
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
    }
}
