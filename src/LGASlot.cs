using UnityEngine;

// An LGA CPU socket: its retention lever (a Pin) and load plate, merged apart from the board's mesh.
public class LGASlot : MonoBehaviour
{
    public Pin pin;
    public GameObject shield;
}
