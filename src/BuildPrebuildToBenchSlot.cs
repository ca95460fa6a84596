/*
 * Stages a prebuilt computer. Start generates it from the prebuild spec, loads it into the slot,
 * initializes the case, connects cables to the workstation's connectors, powers it on and jumps
 * the virtual computer to the OS. Every frame the main camera is repositioned around the case for
 * the current screen size.
 */
using UnityEngine;

public class BuildPrebuildToBenchSlot : MonoBehaviour
{
    public string m_prebuildId;
    public BenchSlot m_slot;

    private Case m_case;

    public void Start()
    {
        ComputerSpec prebuild = CareerDesc.GetPreBuild(m_prebuildId);

        if (prebuild == null)
        {
            Debug.LogErrorFormat("Unknown computer {0}", m_prebuildId);
        }

        WorkshopController.Get().slsys.LoadComputerToSlot(prebuild.GenerateComputer(), m_slot, true);

        var station = m_slot.GetComponentInParent<WorkStation>();

        m_case = m_slot.GetCaseInSlot();
        m_case.Init();
        m_case.ConnectCables(GameController.Get().GetCableType(), station.m_connectors, true);
        m_case.GetMotherboard().TurnOn();

        station.GetComponentInChildren<VirtualComputer>().JumpStraightToOS(true);

        UpdateCamPos(Screen.width, Screen.height);
    }

    void UpdateCamPos(int width, int height)
    {
        BoxCollider box = m_case.GetComponent<BoxCollider>();
        // Framing uses one fifth of the case collider's size.
        Vector3 caseBounds = box.size * 0.2f;

        // Distance at which height h fills half the vertical field of view: d = h / tan(fov/2);
        // with a 60° fov and h = 0.2, d ≈ 0.2 / 0.577 ≈ 0.35.
        float tan = Mathf.Tan(Camera.main.fieldOfView / 2.0f * Mathf.Deg2Rad);
        float height_distance = caseBounds.y / tan;

        Camera.main.transform.position = m_case.transform.position + new Vector3(0, caseBounds.y / 2, 0)
            - Camera.main.transform.forward * height_distance;

        // The sideways offset scales with the aspect ratio; the camera is then moved left by a
        // third of it.
        float width_distance = height_distance * (width / (float)height) * tan;

        Camera.main.transform.position -= Camera.main.transform.right * width_distance * 0.333f;
    }

    void Update()
    {
        UpdateCamPos(Screen.width, Screen.height);
    }
}
