using UnityEngine;

// The screws that hold a PSU of one size in a case.
public class PSUScrewSet : MonoBehaviour
{
    public PSUSize m_forPSU;
}
