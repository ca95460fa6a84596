using UnityEngine;

// The pump of a water loop: an AIO's pump head (see Radiator.m_pump) or a pump-reservoir.
public class Pump : MonoBehaviour
{
}
