using UnityEngine;

namespace PCBS
{
    // The first instance to wake is the one; later ones destroy their object. Unless
    // m_nonPersistent is set before base.Awake runs, the instance's root object survives scene
    // loads.
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        [SerializeField]
        protected bool m_nonPersistent;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                }
                return s_instance;
            }
        }

        protected virtual void Awake()
        {
            if (s_instance != null && s_instance != this)
            {
                Destroy(gameObject);
                return;
            }
            s_instance = this as T;
            if (!m_nonPersistent)
            {
                DontDestroyOnLoad(transform.root.gameObject);
            }
        }

        protected virtual void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }
    }
}
