using UnityEngine;

// A keyboard, mouse, mouse pad or monitor standing on a workstation; its part is the one it was spawned for.
public class Peripheral : MonoBehaviour
{
    public string m_partId;
    public LEDConfig m_LEDConfig = new LEDConfig();

    public string AssetPath
    {
        get { return GetPartInstance().GetPartId(); }
    }

    public PartInstance GetPartInstance()
    {
        PartInstanceContainer holder = GetComponent<PartInstanceContainer>();
        return holder && holder.GetInstance() != null ? holder.GetInstance() : new PartInstance(m_partId);
    }

    public PartDesc GetDesc()
    {
        return GetPartInstance().GetPart();
    }
}
