using UnityEngine;

// An AM3/AM4 CPU socket: its locking lever and the cover, merged apart from the board's mesh.
public class AM3Slot : MonoBehaviour
{
    public Transform slotPin;
    public Transform slotShield;
}
