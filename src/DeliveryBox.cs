using UnityEngine;

public static class DeliveryBox
{
    // True when the player stands within _distance of _position; _flat measures across the floor only.
    public static bool DLC2IsPlayerTooClose(float _distance, Vector3 _position, bool _flat)
    {
        WorkshopController ctrl = WorkshopController.Get();
        if (!ctrl || !ctrl.PlayerController)
        {
            return false;
        }
        Vector3 offset = ctrl.PlayerController.transform.position - _position;
        if (_flat)
        {
            offset.y = 0f;
        }
        return offset.sqrMagnitude < _distance * _distance;
    }
}
