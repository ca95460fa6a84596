using UnityEngine;

// A screw holding a part in. A screw that needs a standoff under it names the standoff's prefab.
public class Screw : MonoBehaviour
{
    public bool m_isStandOff;
    public Screw m_requiresStandOff;
}
