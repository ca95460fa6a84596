using UnityEngine;

// The running PC inside a case: memory taken by open programs and how fast its boot drive works.
public class ComputerSim : MonoBehaviour
{
    private float m_memoryUsedGb;

    public void AllocateMemory(float _gb)
    {
        m_memoryUsedGb = Mathf.Max(0f, m_memoryUsedGb + _gb);
    }

    // 1 per 150 MB/s of the boot drive (at least 1), halved while programs need more than the RAM.
    public int GetStorageSpeedFactor()
    {
        Case pc = GetComponentInParent<Case>();
        ComputerSave save = pc ? pc.m_computer : null;
        PartInstance boot = save == null || save.motherboardID == null ? null : save.GetBiosConfig().GetBootDrive();
        PartDescStorage drive = boot == null ? null : boot.GetPart() as PartDescStorage;
        int factor = drive == null ? 1 : Mathf.Max(1, drive.m_speedMbs / 150);
        return save != null && m_memoryUsedGb > save.GetRAM() ? Mathf.Max(1, factor / 2) : factor;
    }
}
