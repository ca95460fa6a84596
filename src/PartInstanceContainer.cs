using UnityEngine;

// Carries the PartInstance of a spawned part or case; PartsDatabase.InstantiatePart fills it.
public class PartInstanceContainer : MonoBehaviour
{
    [SerializeField] private PartInstance m_instance;

    public PartInstance GetInstance() => m_instance;
    public void SetInstance(PartInstance _instance) => m_instance = _instance;
}
