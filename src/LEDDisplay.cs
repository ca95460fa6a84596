using UnityEngine;

// A small display on a part (e.g. a motherboard's POST code readout); kept apart when meshes are merged.
public class LEDDisplay : MonoBehaviour
{
}
