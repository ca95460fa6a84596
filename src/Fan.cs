using UnityEngine;

// On a fan part (or each fan of a radiator): it blows along its forward axis and its rotator
// spins while the PC runs and the fan has power.
public class Fan : MonoBehaviour
{
    public GameObject rotator;
    public float m_rpm = 1200f;

    // A case fan is put in to blow into the case, or out of it when its part is flipped.
    public void CheckFanOrientation()
    {
        Case c = GetComponentInParent<Case>();
        ComponentPC part = GetComponentInParent<ComponentPC>();
        if (!c || !part || part.GetPartInstance() == null)
        {
            return;
        }
        bool intake = !part.GetPartInstance().IsFlipped();
        bool blowsIn = Vector3.Dot(transform.forward, c.m_pipePathing.GetCentre() - transform.position) > 0f;
        if (intake != blowsIn)
        {
            transform.Rotate(Vector3.up, 180f);
        }
    }

    private void Update()
    {
        Case c = GetComponentInParent<Case>();
        ComponentPC part = GetComponentInParent<ComponentPC>();
        if (rotator && c && c.IsRunning() && part && part.IsPoweredFan())
        {
            rotator.transform.Rotate(Vector3.forward, m_rpm * 6f * Time.deltaTime);
        }
    }
}
