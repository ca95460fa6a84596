using UnityEngine;

// ReSharper disable once CheckNamespace
public class DebugMenu : MonoBehaviour
{
	public FreeMovement freeCamera;
}
