using UnityEngine;

// Marks a collider (e.g. a solid side panel) that the cursor cannot see through on the bench.
public class CaseRayBlocker : MonoBehaviour
{
}
